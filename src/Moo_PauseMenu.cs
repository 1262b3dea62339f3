public class Moo_PauseMenu {
    public static bool inPauseMenu;
}
