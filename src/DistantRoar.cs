using UnityEngine;

public class DistantRoar : MonoBehaviour {

    public AudioClip dr1;
    public AudioClip dr2;
    public AudioClip dr3;

    public bool bossCinematic;
    public bool used;

    void Start() 
    {
    }

    // Update is called once per frame
    void Update() 
    {
    }

    public void DoRoar()//plays a random roar, only once
    {
        if(!used)
        {
            // The int overload excludes the upper bound, giving 0, 1 or 2.
            int randomTrack = UnityEngine.Random.Range(0,3);//play a random sound
        if(randomTrack == 0)
        { audio.PlayOneShot(dr1); }
        if (randomTrack == 1)
        { audio.PlayOneShot(dr2); }
        if (randomTrack == 2)
        { audio.PlayOneShot(dr3); }
        }

        // Set on every call, so only the first call ever plays.
        used = true;//so the roar doesn't play again
    }
}
