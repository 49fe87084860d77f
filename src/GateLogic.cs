using UnityEngine;

//this script is what counts how many souls have been gathered in a certain session
//after we have gathered enough, it opens the doors. It started out as a script that
//simply collected the souls, and it was later added on to to do all of this.
public class GateLogic : MonoBehaviour {

    public int soulsGathered = 0;//global count of souls in a session
    public int soulsRequired = 0;//the souls required will change among gates
    public AudioClip musicOutBattle;//cutsey music
    public AudioClip musicOnBattle;//battle music
    public AudioClip gated;//this door is locked
    public AudioClip defeated;//these souls are done turning around
    GameObject currentGate;//to store the gate it's looking for
    GateTrigger gt;

    DeathScreen ds;

    private void Start()
    {
        // DeathScreen must sit on this same object.
        ds = GetComponent<DeathScreen>();
    }

    private void Update()
    {
        // The gate opens once the count reaches soulsRequired, even past it within one frame.
        // currentGate must also be set, since both counts start at 0.
        if (soulsGathered >= soulsRequired && currentGate)
        {//if we have reached the souls required for a certain gate... get a certain
            //gate's gate trigger code (name confusion)
            gt = currentGate.GetComponentInChildren<GateTrigger>();
            gt.OpenGates();//tell the trigger to open it's gates
            // Disabling the trigger stops its Update, including the Open button and the music
            // switch.
            gt.enabled = false;//stop it from ever happening again
            currentGate.collider.enabled = false;//don't let us bump the trigger
            currentGate = null;//the next gate entered sets it again
            soulsGathered = 0;//clear the soul count so it'll know to work again
            ds.AddCheckNumber();//add to the respawn checkpoint location
        }
    }

    /*This essentially is called by the trigger script, when it's activated. It needs
     * certain info so that it can act accordingly
     * 
     * Set souls required and current gate IS!
     */

    public void SoulsDoomed(int soulsInGate, GameObject gate)
    {
        soulsRequired = soulsInGate;
        currentGate = gate;
    }

    /*
     * This is the emergency open switch, you can force open the gate here!
     * 
     * FURTHERMORE, this simply sets up each gate for force opening so each gate
     * individually force opens
     */
    public void ForceOpenGates()
    {
        if(currentGate)
        {
            gt = currentGate.GetComponentInChildren<GateTrigger>();
            gt.ForceOpenGates();
        }
    }

    public void PlayMusic()
    {
        audio.Stop();
        audio.clip = musicOutBattle;
        audio.Play();
    }
}
