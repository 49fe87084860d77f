using UnityEngine;

//add an AudioSource Component
[RequireComponent(typeof(AudioSource))]

public class FlameSound : MonoBehaviour
{
    public AudioClip flameStart;//intro to flames on
    public AudioClip flameCont;//flames still on
    private bool introPlayed;//the intro has started since the flames came on

    private void Start()
    {
        audio.clip = flameStart;//make this the initial clip
    }

    private void Update()
    {
        // An enabled collider stands for flames on; after the first Play, later restarts use
        // flameCont. The clip is only swapped while nothing plays, as a new clip stops the source.
        if(gameObject.collider.enabled && !audio.isPlaying)//if the flames are
        {//on and nothing is playing, switch to the continuous sound once
            //the intro has played, and play
            if (introPlayed)
            {
                audio.clip = flameCont;
            }
            audio.Play();
            introPlayed = true;
        }
        // Resetting to flameStart makes the intro play first next time.
        if (!gameObject.collider.enabled)
        {
            audio.Stop();
            audio.clip = flameStart;
            introPlayed = false;
        }
    }
}
