using UnityEngine;
using System.Collections;

public class FrogWeapon : MonoBehaviour
{
    /// <summary>
    /// Compared to the minion count with &lt;=, so an attack still starts with exactly 12 minions
    /// present.
    /// </summary>
    public float maxMinions = 12;//don't add more than this before an attack is complete
    public float ballisticAngle = 60;//default ballistic angle
    public float destroyTime = 10;//if it doesn't land, destroy it after this
    public float range = 50;//range of frog fire
    public float chargingAttk = 0.5f;//time it takes to charge before firing
    public float postFireCDMin = 1;//after firing, we wait at least this long
    public float postFireCDMax = 3;//wait this long at most
    

    public GameObject _frogBomb;//the frog bomb will be assigned through unity
    public GameObject spit;//the spitting sound will be assigned through unity

    public AudioClip atk1;//firing sounds
    public AudioClip atk2;
    public AudioClip atk3;
    public AudioClip atk4;
    public AudioClip rel1;//charging sounds
    public AudioClip rel2;
    public AudioClip rel3;

    GameObject myTarget;
    bool firing;
    Animator animator;
    GameObject[] minions;

    /*
     * This is the script for the Frog's weapon. It uses the ballistic equation
     * to land on the player.
     * 
     * IMPORTANT: CHECK THE MAX NUMBER OF MINIONS BEFORE ADDING MORE
     * 
     * The attack only counts the minions when it is called, not while it runs.
     */

    private void Start()
    {
        // Needs a parent; the Animator is looked up among the parent's children.
        animator = transform.parent.GetComponentInChildren<Animator>();//get the
        //frog's animator
    }

    private void Update()
    {
    }

    /*
     * Your basic common equation, ladies and gentlemen! http://hyperphysics.
     * phy-astr.gsu.edu/hbase/traj.html#c1 for more info :D
     */

    public Vector3 BallisticVel(Transform target, float angle)
    {
        // Launch speed for the given angle is v = sqrt(d·g / sin 2a), with d the horizontal
        // distance corrected by h / tan a. E.g. d = 20, h = 0, a = 60°, g = 9.81 gives about
        // 15.05.
        Vector3 dir = target.position - transform.position; //get target direction
        float h = dir.y;//get y
        dir.y = 0;// retain horizontal direction
        float dist = dir.magnitude; //dir is now horizontal
        float a = angle * Mathf.Deg2Rad; // change angle to radians
        // dir now points up at angle a, so its normalized form is the launch direction.
        dir.y = dist * Mathf.Tan(a); // set dir to trajectory
        dist += h / Mathf.Tan(a); // find the distance of projectile

        // Velocity calculation from horizontal speed and ensure the
        // object does not go flying
        float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));

        // A negative dist makes Sqrt return NaN, which fails this test and falls back to (0, 0,
        // 1).
        if (vel > 0)//if we have an actual velocity
        {
            return vel * dir.normalized;
        }
        else
        {
            return new Vector3(0, 0, 1);//default velocity direction
        }
    }

    public void Attack(GameObject target)
    {//using OnCollisionEnter on the frog to detect the Player and subsequently
        //call this function
        myTarget = target;//set this to the target
        // One attack at a time; calls while firing only replace myTarget, which DoAttack reads
        // after charging.
        if (!firing)
        {
            //this code simply wont activate if we have too many minions,
            //avoiding physics slowdown on the game
            minions = GameObject.FindGameObjectsWithTag("minion");
            if (minions.Length <= maxMinions)
            {
                StartCoroutine(DoAttack());
            }
        }
    }

    IEnumerator DoAttack()
    {
        firing = true;
        animator.SetBool("Attacking", true);//attack!
        // The int Range excludes its upper bound: 0 to 2 here, 0 to 3 for the firing sounds.
        int randomTrack = UnityEngine.Random.Range(0, 3);
        if (randomTrack == 0)
        { audio.PlayOneShot(rel1); }
        if (randomTrack == 1)
        { audio.PlayOneShot(rel2); }
        if (randomTrack == 2)
        { audio.PlayOneShot(rel3); }//screech!

        yield return new WaitForSeconds(chargingAttk);//wait...

        /*
         * This just creates the bomb and lets it go! Its velocity is also
         * decided through the equation we saw earlier.
         */
        Instantiate(spit, transform.position, Quaternion.identity);
        Vector3 weapon_end = (transform.position);
        GameObject newProjectile = Instantiate(_frogBomb, weapon_end,
                Quaternion.identity) as GameObject;
        // _frogBomb must carry a Rigidbody.
        newProjectile.rigidbody.velocity = BallisticVel(myTarget.transform, ballisticAngle);
        newProjectile.SendMessage("getDad", this.gameObject, SendMessageOptions.DontRequireReceiver);//tell the bomb who threw it
        Destroy(newProjectile, destroyTime);//...and explode... 

        animator.SetBool("Attacking", false);//reset back to idle :)
        int randomTrackB = UnityEngine.Random.Range(0, 4);
        if (randomTrackB == 0)
        { audio.PlayOneShot(atk1); }
        if (randomTrackB == 1)
        { audio.PlayOneShot(atk2); }
        if (randomTrackB == 2)
        { audio.PlayOneShot(atk3); }
        if (randomTrackB == 3)
        { audio.PlayOneShot(atk4); }//EXPLOSION!

        // firing stays true through this wait, so shots come every chargingAttk plus 1 to 3 s,
        // e.g. 1.5 to 3.5 s with the defaults.
        float rateOfFire = UnityEngine.Random.Range(postFireCDMin, postFireCDMax);
        yield return new WaitForSeconds(rateOfFire);

        firing = false;//done!
    }

    public void YouHit()
    {//the bomb hit, tell the frog
        SendMessageUpwards("HeyYouHit", SendMessageOptions.DontRequireReceiver);
    }

    public void YouMiss()
    {
        SendMessageUpwards("HeyYouMiss", SendMessageOptions.DontRequireReceiver);
    }
}
