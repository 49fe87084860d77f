using UnityEngine;
//This is some careful code that applies two doomed souls to certain positions. There
//are two vars that store doomed souls, and once both are stored, they are pulled
//towards each other until they collide and take damage.

public class HandClap : MonoBehaviour {

    GameObject obj1;//the initial doomed spirit . . . ?
    GameObject obj2;//the second doomed spirit
    bool smack;//slapping stage 1/2
	bool smacking;//slapping stage 2/2, this is a word now
	
    public float smackSpeed = 10;//how fast the objects close in
    public float damage = 40;//how much damage they take on impact
	
    public GameObject hcEffect;//the effect created when the two souls collide
	
    private void Start()
    {
    }


    void Update()
    {
        // smack is only raised by GetDoomedSoul; turning it into smacking here lets FreeDoomedSoul
        // refuse releases once motion starts.
        if(smack)//IF WE AWAITING SMAWK
        {
            smacking = true;//REAL MOTION
			smack = false;//dont awk
        }
        if(smacking)//smaaooomwkwak
        {//If both objects are real (souls)
            if(obj1 && obj2)
            {//move both of them towards eachother at smackSpeed!
                // Both move, so the gap closes at twice smackSpeed: 20 units per second by
                // default, so a pair 23.5 apart reaches 3.5 in 1 s.
                obj1.transform.LookAt(obj2.transform);
                obj1.transform.Translate(Vector3.forward * smackSpeed * Time.deltaTime);
                obj2.transform.LookAt(obj1.transform);
                obj2.transform.Translate(Vector3.forward * smackSpeed * Time.deltaTime);

                if(Vector3.Distance(obj1.transform.position,obj2.transform.position) <= 3.5f)
                {//when it percieves that the objs are *3.5m* away from one another
                    //every frame, it "kills" both
                    Health health1 = obj1.GetComponent<Health>();
                    Health health2 = obj2.GetComponent<Health>();
                    health1.Damage(damage, false, false, false, false, false);
                    health2.Damage(damage, false, false, false, false, false);
                    health1.deathPoints2 = 4;//this single piece of code is helping us should
                    health2.deathPoints2 = 4;//they both explode or not
                    if (hcEffect)
                    {//make a *FART*
                        // 1.75 is half the 3.5 threshold, about the midpoint between them.
                        Instantiate(hcEffect, obj1.transform.position + 
                            obj1.transform.forward * 1.75f, 
                            Quaternion.identity);
                    }
                    obj1 = null;//clear both of these and restate clap and clapping
                    obj2 = null;
                    smacking = false;
                }
            }
            else//we're missing an item? then restart and basically wait
            {
                obj1 = null;
                obj2 = null;
                smacking = false;
            }
        }

    }

    public void GetDoomedSoul(GameObject obj)
    {//if it wants to... THIS IS HOW IT GETS THE SOULS!
        // A third soul while both slots are full is ignored.
        if(!obj1)//CLAP CLAP CLAP CLAP! A NEW SOUL JUST WALKED IN!
        {
            obj1 = obj;//FOR LIFE!
        }
        else if(!obj2 && obj != obj1)//I just want to make sure that
            //the obj doesn't get assigned to both directions. Most
            //of the time, it wouldn't, but this is just one of
            //those "emergency games" that might help ya out!
        {//:D
            obj2 = obj;
        }

        if(obj1 && obj2)//:/?!?!?!!!!???
        {
            smack = true;//make it smack... SEE IT WORKS
        }
    }

    //lets go of a stored soul while no smack is happening
    public void FreeDoomedSoul(GameObject obj)
    {
        // Clears obj1 first if set, otherwise obj2, and only when no pair is moving.
        if(!smacking)
        {
            if(obj1)
            {
                obj1 = null;
            }
            else if(obj2)
            {
                obj2 = null;
            }
        }
    }
}
