/*
 * A homing projectile that speeds up, shrinks and then swells as it flies toward target, or flies
 * straight ahead when there is no target. On collision it either damages a Health unit, passing
 * its direction for knockback and playing a hit sound, or spawns a world effect and plays a miss
 * sound. Both cases hide the projectile and stop its effects, and Vanish destroys it five seconds
 * after Start.
 */
using UnityEngine;
using System.Collections;

public class LockProjectile : MonoBehaviour {
	
	
	private TrailRenderer tail;
	private ParticleSystem particle;
	private Light halo;
	public GameObject worldHitEffect;
	
    public GameObject target;
	/// <summary>
	/// The float Random.Range can return any value from damageMin to damageMax, so 5 to 10 with
	/// defaults.
	/// </summary>
	public float damageMin = 5f;
	public float damageMax = 10f;
	public float projectileSpeed = 3f;
	public float projectileMaxSpeed = 30f;
	public float slowAcc = 1f;
	public float fastAcc = 3f;
	public float timeToChangeAcc = 1f;
	public bool ally;
	/// <summary>
	/// Passed to Damage as force. true gives the uppercut knockback and heavy sounds, false gives
	/// the punch path and light sounds.
	/// </summary>
	public bool uppercut = true;
	public Vector3 targetScale = new Vector3(15f,15f,15f);
	public float scaleTransformation = 0.3f;
	private float counter;
	
	//Audio Effects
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
	
	public GameObject multipleSounds;

	private Health targetHealth;

	// Use this for initialization
	void Start () {
		
		tail = GetComponent<TrailRenderer>();
		particle = GetComponent<ParticleSystem>();
		halo = GetComponent<Light>();
		
		if(target)
		{
			// Update reads targetHealth whenever a target is set, so the target needs a Health
			// component.
			targetHealth = target.GetComponent<Health>();
		}

		// The lifetime starts here, so after a hit the object stays hidden until the 5 s are up.
		StartCoroutine(Vanish());
		
		// Spawns multipleSounds only when no object tagged MUS exists yet.
		if (!GameObject.FindGameObjectWithTag("MUS") && multipleSounds)
		{
			Instantiate(multipleSounds, transform.position, transform.rotation);
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		counter += Time.deltaTime;
		
		// Speed ramps at slowAcc per second until timeToChangeAcc, then at fastAcc. With defaults
		// it goes from 3 to about 4 after 1 s and about 7 after 2 s, capped at 30.
		if(counter < timeToChangeAcc)
		{
			projectileSpeed += slowAcc * Time.deltaTime;
		}
		
		if(counter >= timeToChangeAcc)
		{
			projectileSpeed += fastAcc * Time.deltaTime;
		}
		
		if(target) 
		{
			// Aims each frame at the target's position raised along its up axis by unitHeight, so
			// the projectile curves after a moving target.
			transform.LookAt(target.transform.position + target.transform.up * targetHealth.unitHeight);
        	transform.Translate(Vector3.forward * Time.deltaTime * projectileSpeed);
		}
		
		if(!target) 
		{
        	transform.Translate(Vector3.forward * Time.deltaTime * projectileSpeed);
		}
		
        // The lower bound of 0 keeps negative acceleration from reversing the projectile.
        projectileSpeed = Mathf.Clamp(projectileSpeed, 0, projectileMaxSpeed);
		
	}
	
	void FixedUpdate () {
		
		if(counter < timeToChangeAcc)
		{
			// Scale eases from 30 toward targetScale during the first phase (22.5 at the halfway
			// point with defaults), then grows by scaleTransformation on every physics step.
			transform.localScale = Vector3.Lerp(new Vector3(30f,30f,30f), targetScale, (counter/timeToChangeAcc));
		}
		
		if(counter >= timeToChangeAcc)
		{
			transform.localScale += new Vector3(scaleTransformation,scaleTransformation,scaleTransformation);
		}
		
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		
		// ClearFX goes to this object and its children before the hit is handled.
		BroadcastMessage("ClearFX", SendMessageOptions.DontRequireReceiver);
		
		Health unit = collision.transform.GetComponent<Health>();
		
        if (unit) 
		{
			float damage = Random.Range(damageMin, damageMax);
			unit.Damage(damage, uppercut, ally, false, false, false);
			// Knockback directions are handed over right after Damage: forward is the flight
			// direction, and right is the projectile's right axis.
			Vector3 moveDir = transform.TransformDirection(Vector3.forward);
			unit.DirForce(moveDir);
			Vector3 moveRightDir = transform.TransformDirection(Vector3.right);
			unit.DirRForce(moveRightDir);
			// The integer Range excludes its upper bound, so randomTrack is 0, 1 or 2.
			int randomTrack = Random.Range(0, 3);
			if (!uppercut && randomTrack == 0) 
			{
				audio.PlayOneShot(lHit1);
			}
			if (!uppercut && randomTrack == 1) 
			{
				audio.PlayOneShot(lHit2);
			}
			if (!uppercut && randomTrack == 2) 
			{
				audio.PlayOneShot(lHit3);
			}
			if (uppercut && randomTrack == 0) 
			{
				audio.PlayOneShot(hHit1);
			}
			if (uppercut && randomTrack == 1) 
			{
				audio.PlayOneShot(hHit2);
			}
			if (uppercut && randomTrack == 2) 
			{
				audio.PlayOneShot(hHit3);
			}
			// The projectile is only hidden and stops colliding; Vanish removes it later.
			collider.enabled = false;
			renderer.enabled = false;
			tail.enabled = false;
			halo.enabled = false;
			if (!uppercut) 
			{
				// Halo is looked up by name. If this renderer has none, the halos on the objects
				// tagged huHalo1 and huHalo2 are switched off instead.
				if (renderer.GetComponent("Halo")) 
				{
					(renderer.GetComponent("Halo") as Behaviour).enabled = false;
				}
				else 
				{
					GameObject huHalo1 = GameObject.FindWithTag("huHalo1");
					GameObject huHalo2 = GameObject.FindWithTag("huHalo2");
					if (huHalo1.GetComponent("Halo")) 
					{
						(huHalo1.GetComponent("Halo") as Behaviour).enabled = false;
					}
					if (huHalo2.GetComponent("Halo")) 
					{
						(huHalo2.GetComponent("Halo") as Behaviour).enabled = false;
					}
				}
			}
			if (particle) 
			{
				particle.Stop();
			}
		} 
		else 
		{
			if(worldHitEffect)
			{
				Instantiate(worldHitEffect, transform.position, Quaternion.identity);
			}
			// The integer Range excludes its upper bound, so a miss picks track 0 or 1.
			int randomTrack = Random.Range(0, 2);
			if (!uppercut && randomTrack == 0) 
			{
				audio.PlayOneShot(lMiss1);
			}
			if (!uppercut && randomTrack == 1) 
			{
				audio.PlayOneShot(lMiss2);
			}
			if (uppercut && randomTrack == 0) 
			{
				audio.PlayOneShot(hMiss1);
			}
			if (uppercut && randomTrack == 1) 
			{
				audio.PlayOneShot(hMiss2);
			}
			collider.enabled = false;
			renderer.enabled = false;
			tail.enabled = false;
			halo.enabled = false;
			if (!uppercut) 
			{
				if (renderer.GetComponent("Halo")) 
				{
					(renderer.GetComponent("Halo") as Behaviour).enabled = false;
				}
				if (renderer.GetComponent("Halo")) 
				{
					(renderer.GetComponent("Halo") as Behaviour).enabled = false;
				}
			}
			if (particle) 
			{
				particle.Stop();
			}
		}
    }
	
	IEnumerator Vanish() {
		yield return new WaitForSeconds(5f);
		Destroy(gameObject);
		yield return null;
	}
}
