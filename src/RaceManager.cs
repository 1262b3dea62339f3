//! Which vehicle each racer drives, and whether the AI racers are shown.
public class RaceManager {

    public static bool  isAIHidden;
    // vehicle id of each racer by index; racers past the end drive the default vehicle, 0.
    public static int[] characters = new int[0];

    public static int getCharacterForCompetitor( int competitor ) {
        if( competitor < characters.Length ) {
            return characters[competitor];
        }
        return 0;
    }

    public static void hideAI( bool hide ) {
        isAIHidden = hide;
        if( LevelDetails.self ) {
            foreach( Motorcycle_Controller car in LevelDetails.self.spawnedCars ) {
                if( car.myID != 0 ) {
                    car.gameObject.SetActive( ! hide );
                }
            }
        }
    }
}
