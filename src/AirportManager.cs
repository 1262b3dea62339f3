using System.Collections.Generic;

//! The game's vehicles.
public class AirportManager {

    public static List<Airplane> airplanes = new List<Airplane> {
        new Airplane( 0, "MAINBOOTY_police1" )
    };

    public static Airplane airplaneFromId( int id ) {
        foreach( Airplane plane in airplanes ) {
            if( plane.id == id ) {
                return plane;
            }
        }
        return null;
    }
}
