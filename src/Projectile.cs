using UnityEngine;

/// <summary>
/// On its first collision it damages any Health hit, plays a sound and hides itself; the object is
/// not destroyed here, so the one-shot sound can keep playing.
/// </summary>
public class Projectile : MonoBehaviour {
	public float damageMin = 5;
	public float damageMax = 10;
	public bool uppercut = true;
	public bool ally = true;
	public GameObject worldHitEffect;
	
	private GameObject whoShot;	
	
	private TrailRenderer tail;
	private ParticleSystem particle;
	private Light halo;
	
	public AudioClip lMiss1;
	public AudioClip lMiss2;
	public AudioClip hMiss1;
	public AudioClip hMiss2;
	public AudioClip lHit1;
	public AudioClip lHit2;
	public AudioClip lHit3;
	public AudioClip hHit1;
	public AudioClip hHit2;
	public AudioClip hHit3;
	
	
	// Use this for initialization
	void Start ()
	{
		tail = GetComponent<TrailRenderer>();
		particle = GetComponentInChildren<ParticleSystem>();
		halo = GetComponent<Light>();
	}
	
	// Update is called during update frame
	void Update ()
	{
		
	}
	
	// Update is called during physics frame
	void FixedUpdate ()
	{
		
	}
	
	// Called when an event affects the object
	void OnCollisionEnter (Collision collision)
	{
		//Disables Sound For Bullets
		audio.Pause();

		// Only the collided transform itself is searched, not its parents.
		Health health = collision.transform.GetComponent<Health>(); 
		if(health)
		{
			//Generate a random float within the damage
			float damage = Random.Range(damageMin, damageMax);
			//Pass the damage to the health script
			health.Damage(damage, uppercut, ally, false, false, false);
			
			//Pass in the vector that the projectile came from to the health script. This us for knockback.
			Vector3 Dir = transform.TransformDirection(Vector3.forward);
			health.DirForce(Dir);
			
			//Pass in the right vector for that side effect action
			Vector3 RightDir = transform.TransformDirection(Vector3.right);
			health.DirRForce(RightDir);
			
			//This is if we want the GameObject to know it has hit something
			if(whoShot)
				whoShot.gameObject.SendMessage("YouHit", SendMessageOptions.RequireReceiver);
			
			//Hit Sounds
			int rVal = Random.Range(0, 3);
			// Integer Random.Range excludes the max, so 0..2 picks one of three clips; uppercut
			// chooses the h set, otherwise the l set.
			if(!uppercut && rVal == 0)
				audio.PlayOneShot(lHit1);
			if(!uppercut && rVal == 1)
				audio.PlayOneShot(lHit2);
			if(!uppercut && rVal == 2)
				audio.PlayOneShot(lHit3);
			if(uppercut && rVal == 0)
				audio.PlayOneShot(hHit1);
			if(uppercut && rVal == 1)
				audio.PlayOneShot(hHit2);
			if(uppercut && rVal == 2)
				audio.PlayOneShot(hHit3);
			
			//Disable stuff on projectile
			collider.enabled = false;
			// With the collider off, no further collision reaches this script.
			renderer.enabled = false;
			
			tail.enabled = false;
	
			halo.enabled = false;
			
			// The legacy Halo component has no typed class, so it is found by name as a Behaviour.
			if(gameObject.GetComponent("Halo") as Behaviour)
				(gameObject.GetComponent("Halo") as Behaviour).enabled = false;
		
			if(particle)
				particle.enableEmission = false;
		}
		else
		{
			// RequireReceiver logs an error if the shooter has no YouMiss method; the hit branch
			// does the same for YouHit.
			if(whoShot)
				whoShot.gameObject.SendMessage("YouMiss", SendMessageOptions.RequireReceiver);
			
			if(worldHitEffect)
			{
				Instantiate(worldHitEffect, transform.position, Quaternion.identity);
			}
			
			
			// Two miss clips per set, so the range is 0..1.
			int rVal = Random.Range(0, 2);
			if(!uppercut && rVal == 0)
				audio.PlayOneShot(lMiss1);
			if(!uppercut && rVal == 1)
				audio.PlayOneShot(lMiss2);
			if(uppercut && rVal == 0)
				audio.PlayOneShot(hMiss1);
			if(uppercut && rVal == 1)
				audio.PlayOneShot(hMiss2);
			
			
			
			collider.enabled = false;
			renderer.enabled = false;
			
			tail.enabled = false;
			halo.enabled = false;
			
			if(gameObject.GetComponent("Halo") as Behaviour)
				(gameObject.GetComponent("Halo") as Behaviour).enabled = false;
			
			if(particle) 
				particle.enableEmission = false;
		}	
	}

	/// <summary>
	/// Sets the shooter told about hits and misses; while unset, no message is sent.
	/// </summary>
	void getDad(GameObject shooter)
	{
		whoShot = shooter;
	}
}
