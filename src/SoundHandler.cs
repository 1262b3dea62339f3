using UnityEngine;

//! Plays the game's sounds through the AudioSource on its object.
public class SoundHandler : MonoBehaviour {

    public static SoundHandler self;
    public AudioClip clip_Cone;

    void Awake() {
        self = this;
    }

    public static void playClip( AudioClip clip, bool oneShot, float volume ) {
        AudioSource source = self.GetComponent<AudioSource>();
        if( oneShot ) {
            source.PlayOneShot( clip, volume );
        } else {
            source.clip = clip;
            source.volume = volume;
            source.Play();
        }
    }
}
