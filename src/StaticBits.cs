public class StaticBits {
    public static string moreGamesURL;
}
