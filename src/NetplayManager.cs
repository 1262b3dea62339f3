public class NetplayManager {
    public static bool onlineMode;
}
