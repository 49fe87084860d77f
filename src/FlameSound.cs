using UnityEngine;

//add an AudioSource Component
[RequireComponent(typeof(AudioSource))]

public class FlameSound : MonoBehaviour
{
    public AudioClip flameStart;//intro to flames on
    public AudioClip flameCont;//flames still on

    private void Start()
    {
        audio.clip = flameStart;//make this the initial clip
    }

    private void Update()
    {
        // An enabled collider stands for flames on; after the first Play, later restarts use
        // flameCont.
        if(gameObject.collider.enabled && !audio.isPlaying)//if the flames are
        {//on and nothing is playing, play and switch to the continuous
            //sound
            audio.Play();
            audio.clip = flameCont;
        }
        // Resetting to flameStart makes the intro play first next time.
        if (!gameObject.collider.enabled)
        {
            audio.Stop();
            audio.clip = flameStart;
        }
    }
}
