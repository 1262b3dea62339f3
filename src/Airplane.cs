//! One of the game's vehicles, and the path of its prefab in Resources.
public class Airplane {
    public int      id;
    public string   resString;

    public Airplane( int inId, string inResString ) {
        id = inId;
        resString = inResString;
    }
}
