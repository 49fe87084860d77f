/*
 * Turns fire input into claw attacks for the player. Update sets the animator's Fire1 and Fire2
 * booleans from the input axes, then watches three animator float curves and calls Attack or
 * UpperAttack when one first reaches 1. Each attack plays a random clip and sphere-casts from the
 * screen centre. A target beyond meleeRange gets a projectile whose LockProjectile target is set
 * to it, a target within meleeRange brings melee damage to enemies in a forward cone, and a miss
 * launches a projectile that is destroyed after destroyFailTime. Ranged hits shrink crossRadius
 * and misses widen it; Update clamps it and uses the same cast to place health-coloured markers on
 * the target.
 */
using System;
using UnityEngine;
using System.Collections;
public class Claws : MonoBehaviour {
	public GameObject _targetEffect;
	public GameObject _targetInnerEffect;
	public GameObject _targetEffectMediumHealth;
	public GameObject _targetInnerEffectMediumHealth;
	public GameObject _targetEffectLowHealth;
	public GameObject _targetInnerEffectLowHealth;
	public GameObject _projectile;
	public GameObject _projectile2;
	public GameObject _rageProjectile;
	public GameObject _rageProjectile2; 
	public GameObject _UpperProjectile;		
	public GameObject _rageUpperProjectile;
	public GameObject _FailedUpper;
	public GameObject _FailedProjectile;
	public Transform leftHandProjectileSpawn;
	public Transform rightHandProjectileSpawn;
	public Transform upperProjectileSpawn;
	public GameObject worldHitEffect;
	/// <summary>
	/// Input latches: set true once the axis drops below 0.5 and cleared when a press is accepted,
	/// so holding the button gives one attack per press.
	/// </summary>
	bool Attack1Fired;
	bool Attack2Fired;	
	/// <summary>
	/// Angle passed to the target markers as rotateX; it rises by 1 on each frame with a target
	/// under the crosshair and wraps to 0 once it passes 360.
	/// </summary>
	float rotDegrees = 0;
	public bool firing = false;
	UnitPlayer player;
	protected Animator animator;
	protected ParticleSystem particleL;
	protected ParticleSystem particleR;
	GameObject handL;
	GameObject handR;
	GameObject cam;
	
	public AudioClip atk1;
	public AudioClip atk2;
	public AudioClip atk3;	
	public AudioClip atk4;
	public AudioClip atk5;
	public AudioClip atk6;
	public AudioClip atk7;
	public AudioClip atk8;

	public AudioClip atk9;
	public AudioClip atk10;
	public AudioClip atk11;

	public AudioClip upper1;
	public AudioClip upper2;
	public AudioClip upper3;	
	public AudioClip upper4;
	public AudioClip upper5;
	public AudioClip upper6;
	public AudioClip upper7;
	public AudioClip upper8;

	public AudioClip upper9;
	public AudioClip upper10;
	public AudioClip upper11;

	public AudioClip melee1;
	public AudioClip melee2;
	public AudioClip melee3;

	
	// * Animation checks * //
	public float _fire1Trigger_Right;
	/// <summary>
	/// These public fields and _fire2Trigger hold the previous frame's animator curve values, so
	/// Update can tell the frame a curve first becomes exactly 1.
	/// </summary>
	public float _fire1Trigger_Left;
	public float _fire2Trigger;
	/// <summary>
	/// Countdown in seconds that keeps the animator's Fire1 or Fire2 bool true for a short time
	/// after a press (0.3 s and 0.22 s), then lets it drop.
	/// </summary>
	float _fire1Buffer;
	float _fire2Buffer;	

	// Attack strengths//
	public float damageMin = 9;
	/// <summary>
	/// Each melee hit draws its damage with Random.Range between damageMin and damageMax.
	/// </summary>
	public float damageMax = 10;
	
	
	public float _initialVelocity = 1.0f;					// Starting Velocity of projectile.
	public float preFireTimeAttack = 0.5f;
	public float postFireTimeAttack = 0.5f;
	public float preFireTimeAttackUpper = 0.5f;
	public float postFireTimeAttackUpper = 0.5f;
	/// <summary>
	/// Chooses the right hand's spawn point and prefabs when true and the left hand's when false;
	/// DoAttack flips it at the end of every run, so attacks alternate hands.
	/// </summary>
	bool rightToLeft = true;
	//melee range
	public float meleeRange = 3.5f;
	/// <summary>
	/// Maximum distance of every crosshair sphere cast, both for attacks and for the target
	/// markers.
	/// </summary>
	public float lockAtkRange = 150.0f;	
	// Attack Gubbins //		
	public GameObject meleeRHitFx;
	public GameObject meleeLHitFx;
	public GameObject upperHitFx;

	public float rageUpperRange = 50.0f;
	/// <summary>
	/// Compared with Vector3.Angle, which ranges from 0 to 180, so with 160 only enemies more than
	/// 160 degrees from forward, almost directly behind, are left out.
	/// </summary>
	public float rageUpperFieldOfView = 160.0f;


	public float destroyFailTime = 2.0f;
	// * Crosshair * //	
	public bool aimAssistance = true;
	/// <summary>
	/// Radius of the crosshair sphere cast. A ranged hit subtracts acuracyModifier and a miss adds
	/// it, for example 0.5 becomes 0.4 after a hit, and Update clamps the result to
	/// [minCrossRadius, maxCrossRadius] while aimAssistance is on.
	/// </summary>
	public float crossRadius = 0.5f;
	public float maxCrossRadius = 0.9f;
	public float minCrossRadius = 0.1f;
	public float acuracyModifier = 0.1f;
	/// <summary>
	/// A LayerMask of 0 selects no layers, so the casts find nothing until layers are picked in the
	/// inspector.
	/// </summary>
	public LayerMask enemyMask = 0;
	public float shotVol = 1;
	
	
	/// <summary>
	/// UnitPlayer and Animator are looked up among the parent's children, so this object needs such
	/// a parent. The hands are found by tag anywhere in the scene, and a particle system stays null
	/// if its tag is missing. The animator must have layers 1 to 3 for the weight calls.
	/// </summary>
	void Start()
	{
		player = transform.parent.GetComponentInChildren<UnitPlayer>();
		animator = transform.parent.GetComponentInChildren<Animator>();
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		handL = GameObject.FindWithTag("particleL");
		handR = GameObject.FindWithTag("particleR");
		
		if(handL)
		{
			particleL = handL.transform.GetComponent<ParticleSystem>();
		}
		
		if(handR)
		{
			particleR = handR.transform.GetComponent<ParticleSystem>();
		}
		animator.SetLayerWeight( 1, 1.0f);
		animator.SetLayerWeight( 2, 1.0f);
		animator.SetLayerWeight( 3, 0.9f);
	}

	/// <summary>
	/// Runs in this order: fire attacks on curve edges, save the curve values, turn button presses
	/// into animator booleans, then clamp crossRadius and draw target markers.
	/// </summary>
	void Update()
	{

		// * Checking to see if the animations are playing* //
		if(_fire1Trigger_Right != 1 && animator.GetFloat("Fire1Trigger_Right") == 1)
		{
			// Attacks start only while the main camera is enabled. The test above fires once per
			// rise of the curve to 1, not on every frame it stays at 1.
			if(cam.camera.enabled)
			{
				Attack();
			}
		}	
		
		if(_fire1Trigger_Left != 1 && animator.GetFloat("Fire1Trigger_Left") == 1)
		{
			if(cam.camera.enabled)
			{
				Attack();
			}	
		}
		
		if(_fire2Trigger != 1 && animator.GetFloat("Fire2Trigger") == 1)
		{
			if(cam.camera.enabled)
			{
				UpperAttack();
			}
		}

		// These values are saved after the edge checks so that next frame compares against this
		// frame's value; saving them before the checks would mean no edge is ever seen.
		_fire1Trigger_Right = animator.GetFloat("Fire1Trigger_Right");
		_fire1Trigger_Left = animator.GetFloat("Fire1Trigger_Left");
		_fire2Trigger = animator.GetFloat("Fire2Trigger");	
		// * 360 claw attack animation for crosshair * //		
		float fire1 = Input.GetAxis("Fire1");
		// The countdown runs every frame. After it goes below zero the Fire1 bool is cleared,
		// unless a new press in this frame sets it again below.
		_fire1Buffer -= Time.deltaTime;
		if(_fire1Buffer < 0)
		{
			animator.SetBool("Fire1", false);	
		}
		// An accepted press also sends rightToLeft so the animation plays the swing for the hand
		// that will fire.
		if(fire1 > 0.5f && Attack1Fired)
		{	
			animator.SetBool("Fire1", true);
			_fire1Buffer = 0.3f;
			animator.SetBool("RightToLeft", rightToLeft);
			Attack1Fired = false;
		}
		// Letting go of the button re-arms the latch for the next press.
		if( fire1 < 0.5 && !Attack1Fired)
		{
			Attack1Fired = true;
		}
			
		// * Backward uppercut attack animation for crosshair * //			
		float fire2 = Input.GetAxis("Fire2");
		// Same press, hold and release handling as Fire1, with a 0.22 s hold.
		_fire2Buffer -= Time.deltaTime;
		if(_fire2Buffer < 0)
		{
			animator.SetBool("Fire2", false);	
		}
		if(fire2 > 0.5f && Attack2Fired)
		{	
			animator.SetBool("Fire2", true);
			_fire2Buffer = 0.22f;
			Attack2Fired = false;
		}
		if( fire2 < 0.5 && !Attack2Fired)
		{
			Attack2Fired = true;
		}


		// Aim Assistance	
		if(aimAssistance)
		{	
			// Keeps the radius that the attacks changed inside its limits before it is used for
			// the cast below.
			if(crossRadius > maxCrossRadius)
			{
				crossRadius = maxCrossRadius;
			}
			if(crossRadius < minCrossRadius)
			{
				crossRadius = minCrossRadius;
			}
			
			if(cam.camera.enabled)
			{	
				RaycastHit hit;					
				// A ray through the viewport centre (0.5, 0.5), which is where Crosshair draws its
				// image.
				Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));				
				if(Physics.SphereCast(ray, crossRadius,out hit, lockAtkRange, enemyMask))
				{
					Health health= hit.transform.GetComponent<Health>();
					// The marker point is 2.5 units back along this object's forward and raised by
					// unitHeight along the target's up. For example, a target at (0,0,10) with
					// forward (0,0,1), up (0,1,0) and unitHeight 2 gives (0,2,7.5).
					Vector3 adjustedPos_ =  hit.transform.position + transform.forward * -2.5f +  hit.transform.up * (health ? health.unitHeight : 0); 
					rotDegrees += 1;
					// Markers appear only on targets with Health that are beyond melee range.
					if(health && Vector3.Distance(transform.position, hit.transform.position) > meleeRange )
					{
						// The thresholds split healthMax into thirds. With healthMax 90, health
						// above 60 uses the normal markers, above 30 the medium ones, above 0 the
						// low ones, and 0 or below shows none.
						if(health.health > health.healthMax / 3*2)
						{					
							// A new outer and inner marker pair is made on every frame the target
							// stays under the crosshair. Both face this object and share the
							// current rotDegrees.
							GameObject indicator = Instantiate(_targetEffect, adjustedPos_ ,Quaternion.identity) as GameObject;
							GameObject innerIndicator = Instantiate(_targetInnerEffect, adjustedPos_ ,Quaternion.identity) as GameObject;
							AimingEffect rotator = indicator.GetComponent<AimingEffect>();
							AimingEffect innerRotator = innerIndicator.GetComponent<AimingEffect>();
						
							if(gameObject )			
							{				 
								rotator.lookThere = transform.gameObject;
								rotator.rotateX = rotDegrees;
								innerRotator.lookThere = transform.gameObject;
								innerRotator.rotateX = rotDegrees;
							}
						}
						else if(health.health > health.healthMax / 3)
						{					
							GameObject indicator = Instantiate(_targetEffectMediumHealth, adjustedPos_ ,Quaternion.identity) as GameObject;
							GameObject innerIndicator = Instantiate(_targetInnerEffectMediumHealth, adjustedPos_ ,Quaternion.identity) as GameObject;
							AimingEffect rotator = indicator.GetComponent<AimingEffect>();
							AimingEffect innerRotator = innerIndicator.GetComponent<AimingEffect>();
						
							if(gameObject )			
							{				 
								rotator.lookThere = transform.gameObject;
								rotator.rotateX = rotDegrees;
								innerRotator.lookThere = transform.gameObject;
								innerRotator.rotateX = rotDegrees;
							}
						}
						else if(health.health > 0)					
						{					
							GameObject indicator = Instantiate(_targetEffectLowHealth, adjustedPos_ ,Quaternion.identity) as GameObject;
							GameObject innerIndicator = Instantiate(_targetInnerEffectLowHealth, adjustedPos_ ,Quaternion.identity) as GameObject;
							AimingEffect rotator = indicator.GetComponent<AimingEffect>();
							AimingEffect innerRotator = innerIndicator.GetComponent<AimingEffect>();
						
							if(gameObject )			
							{				 
								rotator.lookThere = transform.gameObject;
								rotator.rotateX = rotDegrees;
								innerRotator.lookThere = transform.gameObject;
								innerRotator.rotateX = rotDegrees;
							}
						}
					}					
				}
			}
			
			
			if(rotDegrees > 360)
			{
				rotDegrees = 0;
			}
		}
	}
	/// <summary>
	/// Does nothing while firing is set. Otherwise it runs DoAttack, plays one of five clips and
	/// emits one hand particle.
	/// </summary>
	public void Attack()
	{
		if(!firing)
		{
			StartCoroutine(DoAttack());															// Start coroutine of attacking.
			// The integer Range excludes its maximum, so this gives 0 to 4, one value for each of
			// atk1, atk2, atk3, atk10 and atk11.
			int randomTrack = UnityEngine.Random.Range(0,5);	
			
			if(randomTrack == 0)
			{
				audio.PlayOneShot(atk1, shotVol);
			}
			
			if(randomTrack == 1)
			{
				audio.PlayOneShot(atk2, shotVol);
			}
			if(randomTrack == 2)
			{
				audio.PlayOneShot(atk3, shotVol);	
			}
			if(randomTrack == 3)
			{
				audio.PlayOneShot(atk10, shotVol);
			}
			if(randomTrack == 4)
			{			
				audio.PlayOneShot(atk11, shotVol);
			}
			// DoAttack has no yield before its end, so it has already run and flipped rightToLeft
			// by this point; this test reads the flipped value.
			if(rightToLeft)
			{			
				particleR.Emit(1);
			}
			
			if(!rightToLeft)
			{			
				particleL.Emit(1);
			}
		}
	}
	
	/// <summary>
	/// Works like Attack, but with eleven upper clips (Range 0 to 10) and a particle from both
	/// hands. It needs particleL and particleR, which Start only finds when both tags exist.
	/// </summary>
	public void UpperAttack()
	{
		if(!firing)
		{
			StartCoroutine(DoUpperAttack());
			int randomTrack = UnityEngine.Random.Range(0,11);

			if(randomTrack == 0)
			{
				audio.PlayOneShot(upper1, shotVol);
			}

			if(randomTrack == 1)
			{
				audio.PlayOneShot(upper2, shotVol);
			}
			if(randomTrack == 2)
			{
				audio.PlayOneShot(upper3, shotVol);	
			}
			if(randomTrack == 3)
			{
				audio.PlayOneShot(upper4, shotVol);
			}
			if(randomTrack == 4)
			{			
				audio.PlayOneShot(upper5, shotVol);
			}
			if(randomTrack == 5)
			{
				audio.PlayOneShot(upper6, shotVol);
			}
			if(randomTrack == 6)
			{
				audio.PlayOneShot(upper7, shotVol);
			}
			if(randomTrack == 7)
			{
				audio.PlayOneShot(upper8, shotVol);
			}
			if(randomTrack == 8)
			{
				audio.PlayOneShot(upper9, shotVol);
			}
			if(randomTrack == 9)
			{
				audio.PlayOneShot(upper10, shotVol);
			}
			if(randomTrack == 10)
			{
				audio.PlayOneShot(upper11, shotVol);
			}
			particleR.Emit(1);
			particleL.Emit(1);
		}
	}
	
	/// <summary>
	/// Runs the whole claw attack. Its only yield comes last, so everything completes during the
	/// StartCoroutine call, within the same frame.
	/// </summary>
	IEnumerator DoAttack()
	{
		
		firing = true;	
		
		RaycastHit hit;					
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));				
		if(Physics.SphereCast(ray, crossRadius, out hit, lockAtkRange, enemyMask))
		{
			
			Health health= hit.transform.GetComponent<Health>();
			// Every one of the four projectile prefabs must be assigned; if any is missing, a hit
			// produces neither a projectile nor melee damage.
			if(health && _projectile && _projectile2 && _rageProjectile && _rageProjectile2)
			{
				// Distance to the hit target decides the mode: beyond meleeRange fires a
				// projectile, within it does melee damage.
				if(Vector3.Distance(this.transform.position, hit.transform.position) > meleeRange )
				{
					if(aimAssistance)
					{
						crossRadius -= acuracyModifier;
					}


					if(rightToLeft)
					{
						// Rage mode swaps in the rage prefab for the same hand and spawn point.
						if(!player.inRageMode)
						{
							GameObject newProjectile = Instantiate(_projectile, rightHandProjectileSpawn.position, Quaternion.identity) as GameObject;
							LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
							if(health)
							{						
								missile.target = hit.transform.gameObject;												
							}
						}
						else
						{
							GameObject newProjectile = Instantiate(_rageProjectile, rightHandProjectileSpawn.position, Quaternion.identity) as GameObject;					
							LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
							if(health)
							{						
								missile.target = hit.transform.gameObject;												
							}
						}
					}
					
					if(!rightToLeft)
					{
						if(!player.inRageMode)
						{
							GameObject newProjectile = Instantiate(_projectile2, leftHandProjectileSpawn.position, Quaternion.identity) as GameObject;
							LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
							if(health)
							{						
								missile.target = hit.transform.gameObject;												
							}	
						}
						else
						{
							GameObject newProjectile = Instantiate(_rageProjectile2, leftHandProjectileSpawn.position, Quaternion.identity) as GameObject;
							LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
							if(health)
							{						
								missile.target = hit.transform.gameObject;												
							}
						}		
					}
				}
				else
				{	
					// Melee checks every collider within meleeRange of this object, not only the
					// one the cast hit.
					Collider[] objectsInRange = Physics.OverlapSphere(transform.position, meleeRange);	
		
					foreach (Collider col in objectsInRange)
					{		
				
						Health healthE = col.GetComponent<Health>();
						UnitPlayer playerP = col.GetComponent<UnitPlayer>();
						// Objects with a UnitPlayer are skipped so the player cannot hit itself.
						if (healthE && !playerP)
						{
							Vector3 targetDelta = col.transform.position - transform.position;
							Vector3 targetDir = targetDelta.normalized;							
							// An angle under 45 degrees from forward forms a 90-degree cone. For
							// example, an enemy straight to the side is at 90 degrees and is not
							// hit.
							if(Vector3.Angle(transform.forward, targetDir) < 45.0f)
							{			
								float damage = UnityEngine.Random.Range(damageMin,damageMax);
								// The flags passed to Damage here differ from the upper attack's
								// melee only in the fourth position, which is false here.
								healthE.Damage(damage, false , false , false ,false ,false);
								Vector3 dir = transform.TransformDirection(Vector3.forward);
								healthE.DirForce(dir);							
								int randomTrack = UnityEngine.Random.Range(0,3);	
								if(randomTrack == 0)
								{
									audio.PlayOneShot(melee1, shotVol);
								}
								if(randomTrack == 1)
								{
									audio.PlayOneShot(melee2, shotVol);
								}
								if(randomTrack == 2)
								{
									audio.PlayOneShot(melee3, shotVol);	
								}
								if(rightToLeft)
								{
								// The hit effect is placed unitHeight + 3 above the target and
								// aligned to this object. The two hands then rotate it by mirrored
								// angles.
								GameObject clawMark = Instantiate(meleeRHitFx, healthE.transform.position + new Vector3(0, healthE.unitHeight + 3, 0), Quaternion.identity) as GameObject;
								clawMark.transform.rotation = transform.rotation;
								clawMark.transform.Rotate(60, -90, -90);
								}
								if(!rightToLeft)
								{
								GameObject clawMark = Instantiate(meleeLHitFx, healthE.transform.position + new Vector3(0, healthE.unitHeight + 3, 0), Quaternion.identity) as GameObject;
								clawMark.transform.rotation = transform.rotation;
								clawMark.transform.Rotate(60, 90, 90);
								}
							}
						}
					}
				}
			}	
		}
		else if(_FailedProjectile != null)
		{
			// A miss needs _FailedProjectile to be assigned. It widens crossRadius and throws the
			// prefab forward from the current hand.
			if(aimAssistance)
			{
				crossRadius += acuracyModifier;
			}
			
			
			if(rightToLeft)
			{	
				GameObject newProjectile = Instantiate(_FailedProjectile, rightHandProjectileSpawn.position, Quaternion.identity) as GameObject;
				// The prefab must have a Rigidbody. It moves at _initialVelocity along this
				// object's forward and is destroyed after destroyFailTime seconds.
				newProjectile.rigidbody.velocity = transform.forward * _initialVelocity;	
				Destroy(newProjectile, destroyFailTime);
			}
			
			if(!rightToLeft)
			{	
				GameObject newProjectile = Instantiate(_FailedProjectile, leftHandProjectileSpawn.position, Quaternion.identity) as GameObject;
				newProjectile.rigidbody.velocity = transform.forward * _initialVelocity;			
				Destroy(newProjectile, destroyFailTime);
			}
		}
		
		// Hands switch after every attack, whether it hit, missed or did melee.
		rightToLeft = !rightToLeft;
		firing = false;
		yield return null;
	}
	
	/// <summary>
	/// Rage mode ignores the crosshair and fires upper projectiles at every enemy around the
	/// player. Otherwise it works like DoAttack, with one spawn point and no hand alternation, and
	/// it also completes within the StartCoroutine call.
	/// </summary>
	IEnumerator DoUpperAttack()
	{
		
		firing = true;	
		
		if(player.inRageMode)
		{
			// One rage projectile is spawned at upperProjectileSpawn for each qualifying enemy
			// within rageUpperRange.
			Collider[] objectsInRange = Physics.OverlapSphere(transform.position, this.rageUpperRange);
			foreach (Collider col in objectsInRange)
			{
				Health healthE = col.GetComponent<Health>();
				UnitPlayer playerP = col.GetComponent<UnitPlayer>();
				if (healthE && !playerP)
				{
					Vector3 targetDelta = col.transform.position - transform.position;
					Vector3 targetDir = targetDelta.normalized;					
					if(Vector3.Angle(transform.forward, targetDir) < rageUpperFieldOfView)
					{
						Vector3 weapon_end = upperProjectileSpawn.position;
						
						GameObject newProjectile = Instantiate(_rageUpperProjectile, weapon_end, Quaternion.identity) as GameObject;
						LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
						if(healthE)
						{						
							missile.target = col.gameObject;			
						}
					}
				}
			}
		}
		else
		{
			RaycastHit hit;					
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));				
			// Outside rage mode, a hit needs only _UpperProjectile to be assigned for either the
			// projectile or the melee branch to run.
			if(Physics.SphereCast(ray, crossRadius, out hit, lockAtkRange, enemyMask))
			{				
				Health health= hit.transform.GetComponent<Health>();
				if(health && _UpperProjectile != null)
				{				
					if(Vector3.Distance(this.transform.position, hit.transform.position) > meleeRange )
					{
						
						if(aimAssistance)
						{
							crossRadius -= acuracyModifier;
						}
						Vector3 weapon_end = upperProjectileSpawn.position;
				
						GameObject newProjectile = Instantiate(_UpperProjectile, weapon_end, Quaternion.identity) as GameObject;		
				
						LockProjectile missile = newProjectile.GetComponent<LockProjectile>();
						if(health)
						{						
							missile.target = hit.transform.gameObject;												
						}
					}
					else
					{
						Collider[] objectsInRange = Physics.OverlapSphere(transform.position , meleeRange );
						foreach (Collider col in objectsInRange)
						{
					
							Health healthE = col.GetComponent<Health>();
							UnitPlayer playerP = col.GetComponent<UnitPlayer>();
							if (healthE && !playerP)
							{
								Vector3 targetDelta = col.transform.position - transform.position;
								Vector3 targetDir = targetDelta.normalized;
								if(Vector3.Angle(transform.forward, targetDir) < 45.0f)
								{	
									float damage = UnityEngine.Random.Range(damageMin,damageMax);
									// The same melee damage as DoAttack, except that the fourth
									// flag is true.
									healthE.Damage(damage, false , false , true  ,false ,false);
									Vector3 dir = transform.TransformDirection(Vector3.forward);
									healthE.DirForce(dir);
									int randomTrack = UnityEngine.Random.Range(0,3);	
									if(randomTrack == 0)
									{
										audio.PlayOneShot(melee1, shotVol);
									}
									if(randomTrack == 1)
									{
										audio.PlayOneShot(melee2, shotVol);
									}
									if(randomTrack == 2)
									{
										audio.PlayOneShot(melee3, shotVol);	
									}
									// This effect is placed at this object's position, raised by
									// half the target's unitHeight, not at the target.
									GameObject clawMark = Instantiate(upperHitFx, this.transform.position + new Vector3(0, healthE.unitHeight / 2, 0 ), Quaternion.identity) as GameObject;
									clawMark.transform.rotation = transform.rotation;
								}
							}
						}
					}
				}	
			}
			else if(_FailedUpper != null)
			{
				// Same miss handling as DoAttack, launched from upperProjectileSpawn.
				if(aimAssistance)
				{
					crossRadius += acuracyModifier;
				}
				
				Vector3 weapon_end = upperProjectileSpawn.position;
				
				GameObject newProjectile = Instantiate(_FailedUpper, weapon_end, Quaternion.identity) as GameObject;		
			
				newProjectile.rigidbody.velocity = transform.forward * _initialVelocity;
				
				Destroy(newProjectile, destroyFailTime);
			}
		}
		firing = false;
		yield return null;
	}	
}
