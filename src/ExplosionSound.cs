using UnityEngine;

public class ExplosionSound : MonoBehaviour
{
    public AudioClip explosion;

    private GameObject[] pops;
    /* This script plays a sound once when the explosion it sits on is
     * created. It also checks a certain number of particle systems and 
     * adjusts its sound volume based on how many it finds. This is becaause
     * we want the particles to not arbitrarily crush our ears. We want it to
     * sound natural but also prevent any ear pollution or anything :P
     */

    private void Start()//the sound check function is here
    {
        // Counts every object tagged popExplosion at this moment, only once: one or none plays at
        // 1.0, two or three at 0.5, four or more at 0.1.
        pops = GameObject.FindGameObjectsWithTag("popExplosion");//the code that 
        //searches and stores a list of certain particles
        if (pops.Length <= 1)
        {//if only one is found, it should play at maximum volume, or the closest
            //something can get to this
            audio.PlayOneShot(explosion, 1.0f);
        }
        else if (pops.Length <= 3)
        {//a little quieter, still
            audio.PlayOneShot(explosion, 0.5f);
        }
        else
        {//not too loud, but not too quiet! just perfect :D
            audio.PlayOneShot(explosion, 0.1f);
        }
    }

    private void Update()
    {
    }
}
