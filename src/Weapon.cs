using UnityEngine;
using System.Collections;

/// <summary>
/// Melee weapon that cycles through atkH horizontal shots, then atkV vertical shots, then a
/// cooldown swing that fires nothing.
/// </summary>
public class Weapon : MonoBehaviour {
	// Prefab of the bullet that will be fired
	public GameObject _projectileH;
	public GameObject _projectileV;
	public float _initialVelocity = 1.0f;
	
	public float range = 10.0f;
	public float rateOfFireMin = 1.0f;
	public float rateOfFireMax = 1.0f;

	public int atkH; // number of projectiles in horizontal attack
	public int atkV; // number of projectiles in vertical attack
	public float coolDown; // timer delay between attack types
	public float destroyTime = 2.0f;
	public float shotVol = 1.0f;

	private bool firing = false;
	private Animator animator;
	private BladeRegen blade;
	
	private int changeAtkH = 0; //counter to track how many times this attack has been used 
	private int changeAtkV = 0;
	
	public AudioClip atk1;
	public AudioClip atk2;
	public AudioClip atk3;

	// Use this for initialization
	void Start () {
		// Both are looked up from the parent, so this needs a parent holding them.
		animator = transform.parent.GetComponentInChildren<Animator>();
		blade = transform.parent.GetComponentInChildren<BladeRegen>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Ignored while a previous attack, including its cooldown, is still running.
	/// </summary>
	public void Attack()
	{
		if(!firing)
		{
			StartCoroutine(DoAttack());
		}	
	}

	private IEnumerator DoAttack()
	{	
		firing = true;
		animator.SetBool("Attacking",true);
		
			// Wait a bit so that the attack will sync with the point the weapon does it's high

			yield return new WaitForSeconds(0.23f);

		RaycastHit hit;
		// Without a raycast hit nothing is fired and the cycle doesn't advance.
		if(Physics.Raycast(transform.position, transform.forward, out hit))
		{
				if (changeAtkH < atkH) // Horizontal atk
				{
					// The counter advances even when no prefab is set, so the cycle still moves
					// on.
					changeAtkH++;
					
					if(_projectileH != null)
					{	
						// Spawned 1.25 units ahead along the aim.
						Vector3 weapon_end = transform.position + transform.forward * 1.25f;
						GameObject newProjectile = Instantiate(_projectileH, weapon_end, Quaternion.identity) as GameObject;
						newProjectile.transform.forward = transform.forward;
						newProjectile.rigidbody.velocity = newProjectile.transform.forward * _initialVelocity;
						// Tells the projectile which weapon fired it. Prefabs without a getDad
						// handler are allowed.
						newProjectile.transform.gameObject.SendMessage("getDad", this.gameObject, SendMessageOptions.DontRequireReceiver);
						Destroy(newProjectile, destroyTime);

						// Remove a wort of the weapon
						if (blade)
						{
							blade.LoseBlade();
						}
						
						animator.SetBool("Attacking",false);
						
						int randomTrack = UnityEngine.Random.Range( 0, 3 );
						
						if ( randomTrack == 0 )
						{
							audio.PlayOneShot(atk1, shotVol);
						}
						
						if ( randomTrack == 1 )
						{
							audio.PlayOneShot(atk2, shotVol);
						}
						
						if ( randomTrack == 2 )
						{
							audio.PlayOneShot(atk3, shotVol);
						}
					}	
				}
				else if (changeAtkV < atkV) // Vertical atk
				{
					changeAtkV++;
					
					if(_projectileV != null)
					{	
						Vector3 weapon_end = transform.position + transform.forward * 1.25f;
						GameObject newProjectile = Instantiate(_projectileV, weapon_end, Quaternion.identity) as GameObject;
						newProjectile.transform.forward = transform.forward;
						newProjectile.rigidbody.velocity = newProjectile.transform.forward * _initialVelocity;
						newProjectile.transform.gameObject.SendMessage("getDad", this.gameObject, SendMessageOptions.DontRequireReceiver);
						Destroy(newProjectile, destroyTime);

						// Remove a wort of the weapon
						if (blade)
						{
							blade.LoseBlade();
						}
						
						animator.SetBool("Attacking",false);
						
						int randomTrack = UnityEngine.Random.Range( 0, 3 );
						
						if ( randomTrack == 0 )
						{
							audio.PlayOneShot(atk1, shotVol);
						}
						
						if ( randomTrack == 1 )
						{
							audio.PlayOneShot(atk2, shotVol);
						}
						
						if ( randomTrack == 2 )
						{
							audio.PlayOneShot(atk3, shotVol);
						}
					}
				}
				else
				{
					
					animator.SetBool("Attacking",false);

					// Re-growth of the weapon
					if (blade)
					{
						blade.RegenBlade();
					}

					// The blade regrows and the counters reset only after coolDown. firing stays
					// true meanwhile, so Attack is ignored.
					yield return new WaitForSeconds(coolDown);

					changeAtkH = 0;
					changeAtkV = 0;
				}
			}
		
		
		// Float Range includes both ends, so with the defaults of 1 every attack waits exactly 1
		// second.
		float rateOfFire = UnityEngine.Random.Range(rateOfFireMin, rateOfFireMax);
		
		yield return new WaitForSeconds(rateOfFire);
		
		animator.SetBool("Attacking",false);

		firing = false;
	}
	
	
	/// <summary>
	/// Relays the hit upward to whichever parent handles HeyYouHit.
	/// </summary>
	public void YouHit()
	{
		SendMessageUpwards("HeyYouHit", SendMessageOptions.DontRequireReceiver);
	}
	
	public void YouMiss()
	{
		SendMessageUpwards("HeyYouMiss", SendMessageOptions.DontRequireReceiver);
	}

}
