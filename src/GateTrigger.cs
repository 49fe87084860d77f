using UnityEngine;

//this code is AGAIN assigned on a disabled object with a trigger.
public class GateTrigger : MonoBehaviour {

    //many many objects for opening / closing doors
    public GameObject _gate1;
    public GameObject _gate2;
    public GameObject _gate3;
    public GameObject _gate4;
    public GameObject _gate5;
    public GameObject _gate6;
    public GameObject _gate7;
    public GameObject _gate8;

    public int soulsInGate;//how many souls are in the gate

    public GameObject[] slashersGated;//slashers that are woken up when the
    //gate closes
    public GameObject[] bombersGated;

    ParticleSystem particle1;//each gate's particle system
    ParticleSystem particle2;
    ParticleSystem particle3;
    ParticleSystem particle4;
    ParticleSystem particle5;
    ParticleSystem particle6;
    ParticleSystem particle7;
    ParticleSystem particle8;
    GameObject logic;

    float defeatCounter;//used to keep track of when a certain song ends,
    //or rather, ENOUGH of a certain song has ended, to do something like allow
    //the battle music to restart after doing the "souls defeated" music :D
    bool canPlay;
    bool canPlay2;

    bool canClose = true;//some generic code that stops me from doing something

    public bool arcGate;//for opening the platform space that you fight on with
    //the final boss... it's arc-y
    ParticleSystem arc;//the arc's particle system
    GateLogic gl;

    //SO this is a super unexciting list of variables, I have no idea why
    //I did it this way or if it is even the right way, but I do know that
    //it works...
    void Start()
    {
        // Needs an object tagged Logic with GateLogic; Update reads gl.audio every frame.
        logic = GameObject.FindWithTag("Logic");
        if (arcGate)
        {
            // With arcGate set, an object tagged Arc with a ParticleSystem must exist.
            arc = GameObject.FindGameObjectWithTag("Arc").GetComponent<ParticleSystem>();
        }
        gl = logic.GetComponent<GateLogic>();
        // Gate slots are optional; an empty one, or a gate without a ParticleSystem, is skipped by
        // every later null check.
        if(_gate1)
        {
            particle1 = _gate1.GetComponent<ParticleSystem>();
        }
        if(_gate2)
        {
            particle2 = _gate2.GetComponent<ParticleSystem>();
        }
        if(_gate3)
        {
            particle3 = _gate3.GetComponent<ParticleSystem>();
        }
        if(_gate4)
        {
            particle4 = _gate4.GetComponent<ParticleSystem>();
        }
        if(_gate5)
        {
            particle5 = _gate5.GetComponent<ParticleSystem>();
        }
        if(_gate6)
        {
            particle6 = _gate6.GetComponent<ParticleSystem>();
        }
        if(_gate7)
        {
            particle7 = _gate7.GetComponent<ParticleSystem>();
        }
        if(_gate8)
        {
            particle8 = _gate8.GetComponent<ParticleSystem>();
        }
    }

    
    void Update()
    {
        // canPlay comes from ForceOpenGates, canPlay2 from CloseGates; the counter runs only while
        // one of them is set.
        if(canPlay || canPlay2)//this resets the music, as described above
        {
            defeatCounter += Time.deltaTime;
        }

        //2 seconds before the song ends, this code will change the song
        if(defeatCounter >= gl.audio.clip.length - 2)
        {
            gl.audio.Stop();
            if (canPlay)
            {
                gl.audio.clip = gl.musicOutBattle;
            }
            // Checked after canPlay, so battle music wins if both are set.
            if (canPlay2)
            {
                gl.audio.clip = gl.musicOnBattle;
            }
                gl.audio.Play();
                // Clearing both flags and the counter stops the switch repeating.
                canPlay = false;
                canPlay2 = false;
                defeatCounter = 0;
        }

        // Any GateTrigger still updating reacts to Open; GateLogic disables the trigger of an
        // opened gate.
        if(Input.GetButtonDown("Open"))
        {//open the gates, testing reasons, but it should be a
            //keyboard exclusive thing as an escape methods...
            ForceOpenGates();
        }
    }

    /// <summary>
    /// Closes only once: canClose ends false whatever happens, and only OpenGates or ForceOpenGates
    /// set it back.
    /// </summary>
    public void CloseGates()
    {
        if (canClose)
        {
            gl.audio.Stop();
            gl.audio.clip = gl.gated;//do SOULS ARE DOOMED
            gl.audio.Play();
            // Update swaps in battle music 2 s before the gated clip ends.
            canPlay2 = true;//this lets us know that we want battle music to
            //play eventually
            gl.SoulsDoomed(soulsInGate, gameObject);
        //turn every gate on

            if (_gate1)
            {
                // Enabled colliders make the gates block the player.
                _gate1.collider.enabled = true;
            }
            if (_gate2)
            {
                _gate2.collider.enabled = true;
            }
            if (_gate3)
            {
                _gate3.collider.enabled = true;
            }
            if (_gate4)
            {
                _gate4.collider.enabled = true;
            }
            if (_gate5)
            {
                _gate5.collider.enabled = true;
            }
            if (_gate6)
            {
                _gate6.collider.enabled = true;
            }
            if (_gate7)
            {
                _gate7.collider.enabled = true;
            }
            if (_gate8)
            {
                _gate8.collider.enabled = true;
            }
        //play some smoke and fire rising out of the ground
            if (particle1)
            {
                particle1.Play();
            }
            if(particle2)
            {
                particle2.Play();
            }
            if(particle3)
            {
                particle3.Play();
            }
            if(particle4)
            {
                particle4.Play();
            }
            if(particle5)
            {
                particle5.Play();
            }
            if(particle6)
            {
                particle6.Play();
            }
            if(particle7)
            {
                particle7.Play();
            }
            if(particle8)
            {
                particle8.Play();
            }
        //code to summon attacks !let the kracken out!
            foreach (GameObject minion in slashersGated)
            {
            //slashers
                if (minion)
                {
                    // Every assigned slasher needs UnitAI, every bomber UnitAIBomber; empty
                    // entries are skipped.
                    UnitAI ai = minion.GetComponent<UnitAI>();
                    ai.awareRange = ai.bigAwareRange;
                }
            
            }
        //and bombers
            foreach (GameObject minion in bombersGated)
            {
                if (minion)
                {
                    UnitAIBomber ai = minion.GetComponent<UnitAIBomber>();
                    ai.awareRange = ai.bigAwareRange;
                }
            }
        }
        canClose = false;//and wrap it up
    }

    public void OpenGates()//called from the gate logic code, opens gates like a LOGIC gate,
        //LOLZORS
    {
        // Ignored unless CloseGates ran since the last opening.
        if (!canClose)
        {//if we can't close them, then we know we've closed them already

            gl.audio.Stop();
            gl.audio.clip = gl.musicOutBattle;//switch back to music outside of battle
            gl.audio.Play();
            canPlay2 = false;//no battle music after the gates open
            defeatCounter = 0;

            if (_gate1)
            {
                _gate1.collider.enabled = false;
            }
            if (_gate2)
            {
                _gate2.collider.enabled = false;
            }
            if (_gate3)
            {
                _gate3.collider.enabled = false;
            }
            if (_gate4)
            {
                _gate4.collider.enabled = false;
            }
            if (_gate5)
            {
                _gate5.collider.enabled = false;
            }
            if (_gate6)
            {
                _gate6.collider.enabled = false;
            }
            if (_gate7)
            {
                _gate7.collider.enabled = false;
            }
            if (_gate8)
            {
                _gate8.collider.enabled = false;
            }
        //turn off the pretty particles
            if (particle1)
            {
                particle1.Stop();
            }
            if (particle2)
            {
                particle2.Stop();
            }
            if (particle3)
            {
                particle3.Stop();
            }
            if (particle4)
            {
                particle4.Stop();
            }
            if (particle5)
            {
                particle5.Stop();
            }
            if (particle6)
            {
                particle6.Stop();
            }
            if (particle7)
            {
                particle7.Stop();
            }
            if (particle8)
            {
                particle8.Stop();
            }
            if(arcGate)
            {
                // Only here is the arc stopped; ForceOpenGates leaves it running.
                arc.Stop();
            }
            canClose = true;//and bam
        }
    }

    public void ForceOpenGates()
    {//essentially the same thing
        // Unlike OpenGates this does not go through GateLogic, so soulsGathered, currentGate and
        // the checkpoint count stay as they are.
        if (!canClose)
        {
            gl.audio.Stop();
            gl.audio.clip = gl.defeated; //defeated souls
            gl.audio.Play();
            // Update swaps in out-of-battle music 2 s before the defeated clip ends.
            canPlay = true;//play outside battle music
            canPlay2 = false;//and no battle music
            defeatCounter = 0;//counted from the defeated clip's start

            if (_gate1)
            {
                _gate1.collider.enabled = false;
            }
            if (_gate2)
            {
                _gate2.collider.enabled = false;
            }
            if (_gate3)
            {
                _gate3.collider.enabled = false;
            }
            if (_gate4)
            {
                _gate4.collider.enabled = false;
            }
            if (_gate5)
            {
                _gate5.collider.enabled = false;
            }
            if (_gate6)
            {
                _gate6.collider.enabled = false;
            }
            if (_gate7)
            {
                _gate7.collider.enabled = false;
            }
            if (_gate8)
            {
                _gate8.collider.enabled = false;
            }
            if (particle1)
            {
                particle1.Stop();
            }
            if (particle2)
            {
                particle2.Stop();
            }
            if (particle3)
            {
                particle3.Stop();
            }
            if (particle4)
            {
                particle4.Stop();
            }
            if (particle5)
            {
                particle5.Stop();
            }
            if (particle6)
            {
                particle6.Stop();
            }
            if (particle7)
            {
                particle7.Stop();
            }
            if (particle8)
            {
                particle8.Stop();
            }
            canClose = true;
        }
    }
}
