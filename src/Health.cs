/*
 * Tracks a unit's health and turns incoming damage into knockback, hit effects and death. Damage
 * is the single entry point: callers such as projectiles and kill zones pass an amount plus flags,
 * and Damage picks a coroutine (uppercut, ground or air punch, teleport attack, rage) that pushes
 * the rigidbody, turns off the NavMeshAgent and switches on the recovery components. Update
 * applies regeneration through that same Damage call, runs the hurt and combat timers, and drives
 * the screen overlays that OnGUI draws for the player. The coroutines share the direction,
 * directionUpDown, directionRightLeft and slam fields, and they set the deathPoints values that
 * Update adds up to decide when a tutorial enemy dies.
 */
using UnityEngine;
using System.Collections;

public class Health : MonoBehaviour 
{
	//public
	public bool debug = true;
	/// <summary>
	/// When set, Start raises healthMax to 100000, and Update ends the unit once the deathPoints
	/// sum equals dpRequired.
	/// </summary>
	public bool tutorialEnemy = false;
	public bool boss = false;
	public float unitHeight = 1.5f;
	public float health = 0f;
	public float healthMax = 100f;
	/// <summary>
	/// Negative values heal. Update passes regen * deltaTime to Damage every frame, so -5 restores
	/// 5 health per second, capped at healthMax.
	/// </summary>
	public float regen = -5f;
	/// <summary>
	/// Applied whole, once per offCombat seconds without a hit, so -50 heals 50 at a time.
	/// </summary>
	public float regenOutOfCombat = -50f;
	public float timeBeforePrison = 1f;
	public float timeInPrison = 3f;
	public float upperForce = 500f;
	public float upperPunchForce = 100f;
	public float downForce = 500f;
	public float punchForce = 10f;
	public float punchUpperForce = 10f;
	public float punchGroundForce = 190f;
	public float punchUpperGroundForce = 150f;
	public float teleAtkUpForce = 250f;
	public float teleAtkPunchForce = 250f;
	public float rageUpForce = 500f;
	public float ragePunchForce = 20f;
	public float rageDownForce = 500f;
	public float dragFactor = 6f;
	public float stunTime = 2f;
	public float lockTime = 0.4f;
	public float fHitTime = 1f;
	/// <summary>
	/// Compared by exact equality with deathPoints1 + deathPoints2 + deathPoints3. For example, 4
	/// is met by an uppercut (2) followed by a slam (deathPoints2 = 2).
	/// </summary>
	public float dpRequired = 1f;
	public bool pop;
	/// <summary>
	/// Toggles force hits between launch (true) and slam (false). TeleAtk and RageDmg set it to
	/// false, so the next force hit slams.
	/// </summary>
	public bool directionUpDown = true;
	/// <summary>
	/// Alternates the sideways push of successive punches between +directionR and -directionR.
	/// </summary>
	public bool directionRightLeft = true;
	
	/// <summary>
	/// Seconds without a hit before the out-of-combat heal is applied. inCombat counts toward it.
	/// </summary>
	private float offCombat = 5f;
	public float startGUIPulse = 0.5f;
	private float animHit;
	private float fOnHit;
	private float inCombat;
	private float deathPoints;
	private float deathPoints1;
	public float deathPoints2;
	private float deathPoints3;
	/// <summary>
	/// Set by the attacker through DirForce and DirRForce. These are the forward and right push
	/// directions used by every knockback coroutine.
	/// </summary>
	private Vector3 direction = Vector3.zero;
	private Vector3 directionR = Vector3.zero;
	private bool doingHitAnim;
	private bool bStartHurtTimer;
	private bool bIsHurt;
	private bool inAir;
	private bool slam;
	
	public GameObject hitEffect;
	public GameObject upperHitEffect;
	public GameObject meleeHitEffect;
	public GameObject noDamageEffect;
	public GameObject holdEffect;
	
	//Damage overlay
	public float DamageAlpha;
	private float alpha;
	public Texture HitGUI;
	public Texture DamageGUI;
	
	//Damage pulsation
	public float PulseDamageAlpha;
	private float PulseDamageAlphaTimer;
	public float PulseDamageAlphaTimerMin;
	public float PulseDamageAlphaTimerMax = 1f;
	public float StartPulsingPhase1 = 75f;
	public float StartPulsingPhase2 = 50f;
	public float StartPulsingPhase3 = 25f;
	/// <summary>
	/// Ping-pong state for the pulse timer: true while it counts down from
	/// PulseDamageAlphaTimerMax, false while it counts up from PulseDamageAlphaTimerMin.
	/// </summary>
	private bool PulseDamageAlphaTimerHitMax = false;
	private float pulseAlpha;
	public Texture DamagePulseGUI;
	
	//private
	private UnitPlayer player;
	private Recovery recovery;
	private BomberRecovery recoveryB;
    private Animator animator;
	private GameObject logic;
	private HandClap hc;
	private CameraOrientation co;
	private CharacterController control;
	private NavMeshAgent agent;

    void Start () 
	{
		control = GetComponent<CharacterController>();
		agent = GetComponent<NavMeshAgent>();
		recovery = GetComponent<Recovery>();
		recoveryB = GetComponent<BomberRecovery>();
		// Requires an object tagged Logic that carries HandClap. The prison phase of UpperCut
		// registers units with it.
		logic = GameObject.FindWithTag("Logic");
		hc = logic.GetComponent<HandClap>();
		
		if(tutorialEnemy)
		{
			healthMax = 100000f;
		}
		
		health = healthMax;
		
		// A CharacterController marks the player. Only such objects get player, the full-screen
		// overlays and the isGod check in Damage.
		if(control)
		{
			player = GetComponent<UnitPlayer>();
		}
		
		animator = GetComponentInChildren<Animator>();
    }

    void Update() 
	{
		// Constant regeneration
		Damage(regen * Time.deltaTime, false, false, false, false, false);
		inCombat += Time.deltaTime;
		
		//timer for HitEffects
		if(bStartHurtTimer == true)
		{
			// For fHitTime seconds after a hit, bIsHurt stays true (so HitGUI is drawn) and
			// inCombat is held at 0. After that the timer clears itself.
			fOnHit += Time.deltaTime;
			
			if(fOnHit <= fHitTime)
			{
				bIsHurt = true;
				inCombat = 0f;
			}
			else if (fOnHit > fHitTime)
			{
				bIsHurt = false;
				bStartHurtTimer = false;
				fOnHit = 0f;
			}
			
		}
		
		if(bStartHurtTimer == false)
		{
			// Fires once every offCombat seconds without hits (5 s with defaults), and then the
			// counter restarts.
			if(inCombat > offCombat)
			{
				Damage(regenOutOfCombat, false, false, false, false, false);
				inCombat = 0f;
			}
		}
		#region DamageAlpha
		//Damage Alpha Functions
		if(PulseDamageAlphaTimer >= PulseDamageAlphaTimerMax)
		{
			// The timer bounces between PulseDamageAlphaTimerMin and Max, and this flag flips at
			// each end.
			PulseDamageAlphaTimerHitMax = true;
		}
		
		if(PulseDamageAlphaTimer <= PulseDamageAlphaTimerMin)
		{
			PulseDamageAlphaTimerHitMax = false;
		}
		
		// The thresholds are absolute health values, and their rates add up. Below 75 the timer
		// moves 1/s, below 50 it moves 1+2 = 3/s, and below 25 it moves 1+2+4 = 7/s, so the pulse
		// quickens as health drops.
		if(health <= StartPulsingPhase1)
		{
			if(!PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer += 1f * Time.deltaTime;
			}
			
			if(PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer -= 1f * Time.deltaTime;
			}
		}
		
		if(health <= StartPulsingPhase2)
		{
			if(!PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer += 2f * Time.deltaTime;
			}
			
			if(PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer -= 2f * Time.deltaTime;
			}
		}
		
		if(health <= StartPulsingPhase3)
		{
			if(!PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer += 4f * Time.deltaTime;
			}
			
			if(PulseDamageAlphaTimerHitMax)
			{
				PulseDamageAlphaTimer -= 4f * Time.deltaTime;
			}
		}
		
		// Normalizes the timer to 0..1. With Max 1 and a timer of 0.4, the pulse alpha is 0.4.
		pulseAlpha = PulseDamageAlphaTimer / PulseDamageAlphaTimerMax;
		PulseDamageAlpha = Mathf.Clamp(pulseAlpha, 0f, 1f);
			
		// Overlay opacity grows as health falls: 25 of 100 gives 0.75.
		alpha = 1f - (health / healthMax);
		DamageAlpha = Mathf.Clamp(alpha, 0f, 1f);
		
		#endregion
		
		#region AirPunch
		if(doingHitAnim)
		{
			// Keeps the Animator's hitRecieved flag up for about 0.23 s after a hit, then clears
			// it.
			if(animHit < 0.23f)
			{
				animHit += Time.deltaTime;
			}
			else
			{
				animator.SetBool("hitRecieved", false);
				animHit = 0f;
				doingHitAnim = false;
			}
		}
		
		if(tutorialEnemy)
		{
			// Each attack coroutine overwrites deathPoints1-3, so the sum reflects the latest
			// combo step rather than a running total. A launch (2) then a slam (+2) gives 4, an
			// air punch gives 2+1 = 3, and rage gives 10, then 12 after its slam.
			deathPoints = deathPoints1 + deathPoints2 + deathPoints3;
			if(deathPoints == dpRequired)
			{
				gameObject.SendMessage("OnDie", SendMessageOptions.DontRequireReceiver);
				// Here pop is the field. It suppresses CreateNext, which is sent up the hierarchy
				// to any receiver.
				if(!pop)
				{
					gameObject.SendMessageUpwards("CreateNext", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		#endregion
		
	}
	
	void OnGUI()
	{
		// GUI.color alpha is set back to 1 after each tinted draw, so later GUI calls are not
		// faded.
		if(control)
		{
			Color c = GUI.color;
			c.a = DamageAlpha;
			GUI.color = c;
			
			float width = Screen.width;
			float height = Screen.height;
			Rect HitRect = new Rect(Screen.width * 0, Screen.height * 0 , width, height);
			GUI.DrawTexture(HitRect, DamageGUI);
			
			c.a = 1f;
			GUI.color = c;
		}
		
		if (debug)
		{
			// Label above the unit. GUI y runs down from the top, so the screen y is flipped, and
			// z > 0 skips units behind the camera.
			var wts = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0,2,0));
			wts.y = Screen.height - wts.y;
			if (wts.z > 0)
				GUI.Label(new Rect(wts.x, wts.y, 100, 20), health + "/" + healthMax);
		}
		
		if(control)
		{
			// HitGUI covers the screen during the hurt window at the alpha restored above.
			if(bIsHurt == true)
			{
	            	            
				float width = Screen.width;
				float height = Screen.height;
				Rect HitRect = new Rect(Screen.width * 0, Screen.height * 0 , width, height);
				GUI.DrawTexture(HitRect, HitGUI);
			}
			
			if(health <= StartPulsingPhase1)
			{
				Color c = GUI.color;
				c.a = PulseDamageAlpha;
				GUI.color = c;
				
				float width = Screen.width;
				float height = Screen.height;
				Rect DamageRect = new Rect(Screen.width * 0, Screen.height * 0 , width, height);
				GUI.DrawTexture(DamageRect, DamagePulseGUI);
				
				c.a = 1f;
				GUI.color = c;
			}
		}
	}
	
    /// <summary>
    /// Inside this method the pop parameter hides the field of the same name. A god-mode player,
    /// and an ally hit on a non-player, only get noDamageEffect. Every other call applies
    /// knockback, effects and the health change, and negative damage heals.
    /// </summary>
    public void Damage(float damage, bool force, bool ally, bool tpAtk, bool rage, bool pop) {
		if(control && player.isGod) 
		{
			if(noDamageEffect && damage > 0)
			{
				Instantiate(noDamageEffect, transform.position + new Vector3(0,1,0), transform.rotation);
			}
		}
		else if(!player && ally)
		{
			if(noDamageEffect && damage > 0)
			{
				Instantiate(noDamageEffect, transform.position + new Vector3(0,1,0), transform.rotation);
			}
		}
		else
		{
			// force selects the launch/slam coroutine. A plain positive hit without pop resets
			// deathPoints to 1 and uses the punch coroutine. tpAtk and rage start their own
			// coroutines on top of these.
			if(force)
			{
				StartCoroutine(UpperCut());
			}
			else if(!force && !pop && damage > 0)
			{
				deathPoints1 = 1;
				deathPoints2 = 0;
				deathPoints3 = 0;
				StartCoroutine(CheckForAirPunch());
			}
			
			if(tpAtk) 
			{
				StartCoroutine(TeleAtk());
			}
			if(rage) 
			{
				StartCoroutine(RageDmg());
			}
			
			// Effects and the hurt timer require damage > 0, so healing calls stay silent.
			if(hitEffect && damage > 0)
			{
				if(!pop)
				{
					Instantiate(hitEffect, transform.position + new Vector3(0,0.5f,0), transform.rotation);
				}
				bStartHurtTimer = true;
				
				if(animator)
				{
					animator.SetBool("hitRecieved", true);
					doingHitAnim = true;
				}
			}
			
			// A unit at 0 or below ignores further damage and healing, so this path sends OnDie
			// only once.
			if(health <= 0) return;
	        health -= damage;
			
			if(health <= 0)
			{
				// Boss death reassigns player to the UnitPlayer under Logic and plays that
				// player's CameraOrientation movie.
				if(boss)
				{
					player = logic.GetComponentInChildren<UnitPlayer>();
					co = player.GetComponentInChildren<CameraOrientation>();
					co.PlayMovie();
				}
	            gameObject.SendMessage("OnDie", SendMessageOptions.DontRequireReceiver);
			}
	        // Caps after healing: at 98 health, one second of regen -5 tops out at 100.
	        if(health >= healthMax) health = healthMax;
		}
	}
	
	/// <summary>
	/// Only true starts a lock. The timer alone releases it.
	/// </summary>
	public void Locked(bool locked) {
        if (locked) 
		{
            StartCoroutine(LockedTimer());
        }
    }
	
	/// <summary>
	/// Attackers report whether the unit is airborne. This picks the branch in CheckForAirPunch and
	/// skips the upward forces in UpperCut.
	/// </summary>
	public void AirCondition(bool airCond) 
	{
		inAir = airCond;
    }
	
	public void DirForce(Vector3 dir) 
	{
		direction = dir;
    }
	
	public void DirRForce(Vector3 dir) 
	{
		directionR = dir;
    }
	
    #region UpperCuts

    /// <summary>
    /// Two-step launch and slam, driven by directionUpDown. The launch flips it to false, so the
    /// tail holds the unit weightless in the HandClap prison. The next force hit removes drag,
    /// drives the unit down and sets slam, which the recovery components receive through Slam.
    /// </summary>
    IEnumerator UpperCut() {
		
		if(boss == false)
		{
			agent.enabled = false;
		}
		
		slam = false;
		 
		// Because of this wait, direction is read after Damage has returned, so a DirForce call
		// made right after Damage (as LockProjectile does) is seen here.
		yield return new WaitForSeconds(0.1f);
		
		if(directionUpDown)
		{
			// Drag slows the flight. The upward and forward forces apply only on the ground, so
			// launching an airborne unit adds nothing.
			rigidbody.drag = dragFactor;
			if(!inAir)
			{
				rigidbody.AddForce(Vector3.up * upperForce);
			}
			if(!inAir)
			{
				rigidbody.AddForce(direction * upperPunchForce);
			}
			directionUpDown = !directionUpDown;
			
			if(upperHitEffect)
			{
				Instantiate(upperHitEffect, transform.position + new Vector3(0,0.5f,0), Quaternion.Euler(-90,0,0));
			}
			deathPoints1 = 2;
			deathPoints2 = 0;
			deathPoints3 = 0;
		}
		else if(!directionUpDown) 
		{
			
			rigidbody.drag = 0;
			rigidbody.AddForce(Vector3.down * downForce);
			directionUpDown = true;
			
			slam = true;
			
			deathPoints2 = 2;
			deathPoints3 = 0;
		}
		// The recovery components are switched on after the push, but bosses keep recoveryB
		// disabled.
		yield return new WaitForSeconds(0.1f);
		if(recovery)
		{
			recovery.enabled = true;		
			if(slam)
			{
				recovery.Slam();
			} 
		}
		if(recoveryB)
		{
			if(boss == false)
			{
				recoveryB.enabled = true;		
			}
			if(slam)
			{
				recoveryB.Slam();
			} 
		}
		
		
		// Read after the waits. It is false after a launch, so the prison follows the launch,
		// unless another hit changed it in the meantime.
		if(!directionUpDown)
		{
			
			yield return new WaitForSeconds(timeBeforePrison);
			// Freezes the unit with gravity off while HandClap holds it. holdEffect is parented so
			// it follows the unit, and it is destroyed on release.
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			direction = Vector3.zero;
			hc.GetDoomedSoul(gameObject);
			GameObject newHoldFX = null;
			
			if(holdEffect)
			{
				newHoldFX = Instantiate(holdEffect, transform.position + new Vector3(0,1,0), transform.rotation) as GameObject;
				newHoldFX.transform.parent = transform;
			}
			yield return new WaitForSeconds(timeInPrison);
			rigidbody.useGravity = true;
			hc.FreeDoomedSoul(gameObject);
			
			if(newHoldFX){
				Destroy(newHoldFX);
			}
		}
		
	}
	#endregion
	
	#region Air or Ground Punch
	/// <summary>
	/// Plain hits. In the air the unit is stopped and nudged forward, sideways and up with gravity
	/// on. On the ground it waits 0.1 s and then takes the larger ground forces. The sideways sign
	/// alternates each hit.
	/// </summary>
	IEnumerator CheckForAirPunch()
	{
		if(inAir)
		{
			if(directionRightLeft)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.useGravity = true;
				rigidbody.AddForce(direction * punchForce);
				rigidbody.AddForce(directionR * punchForce);
				rigidbody.AddForce(Vector3.up * punchUpperForce);
				directionRightLeft = !directionRightLeft;
				deathPoints1 = 2;
				deathPoints2 = 1;
				deathPoints3 = 0;
			}
			else if (!directionRightLeft) 
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.useGravity = true;
				rigidbody.AddForce(direction * punchForce);
				rigidbody.AddForce(-directionR * punchForce);
				rigidbody.AddForce(Vector3.up * punchUpperForce);
				directionRightLeft = !directionRightLeft;
				deathPoints1 = 2;
				deathPoints2 = 1;
				deathPoints3 = 0;
			}
			
		}
		else 
		{
			if(boss == false)
			{
				agent.enabled = false;
			}
			
			slam = false;
			
			yield return new WaitForSeconds(0.1f);
			
			if(directionRightLeft)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.AddForce(direction * punchGroundForce);
				rigidbody.AddForce(directionR * punchGroundForce);
				rigidbody.AddForce(Vector3.up * punchUpperGroundForce);
				directionRightLeft = !directionRightLeft;
			}
			else if (!directionRightLeft) 
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.AddForce(direction * punchGroundForce);
				rigidbody.AddForce(-directionR * punchGroundForce);
				rigidbody.AddForce(Vector3.up * punchUpperGroundForce);
				directionRightLeft = !directionRightLeft;
			}
		
			yield return new WaitForSeconds(0.1f);
			if(recovery)
			{
				recovery.enabled = true;		
				if(slam)
				{
					recovery.Slam();
				} 
			}
			
			if(recoveryB)
			{
				if(boss == false)
				{
					recoveryB.enabled = true;		
				}
				if(slam)
				{
					recoveryB.Slam();
				} 
			}
		}	

		yield return null;
	}
	#endregion
	
	#region Tele Atk
	/// <summary>
	/// Launches like an uppercut but with the teleport forces, and leaves directionUpDown false so
	/// the next force hit slams. It sets deathPoints1 to 4.
	/// </summary>
	IEnumerator TeleAtk() {
		
		if(boss == false)
		{
			agent.enabled = false;
		}
		
		slam = false;
		 
		yield return new WaitForSeconds(0.1f);
		
		rigidbody.drag = dragFactor;
		rigidbody.AddForce(Vector3.up * teleAtkUpForce);
		rigidbody.AddForce(direction * teleAtkPunchForce);
		directionUpDown = false;
		
		deathPoints1 = 4;
		deathPoints2 = 0;
		deathPoints3 = 0;

		yield return new WaitForSeconds(0.1f);
		if(recovery)
		{
			recovery.enabled = true;		
			if(slam)
			{
				recovery.Slam();
			} 
		}
		
		if(recoveryB)
		{
			if(boss == false)
			{
				recoveryB.enabled = true;		
			}
			if(slam)
			{
				recoveryB.Slam();
			} 
		}
		
	}
	#endregion
	
	#region Rage Damage
	/// <summary>
	/// A complete launch and slam in one call: it launches, waits 0.1 + 0.75 s, then drives the
	/// unit down and passes slam to recovery. It scores 10 points, and 12 after the slam adds
	/// deathPoints2 = 2.
	/// </summary>
	IEnumerator RageDmg() {
		
		if(boss == false)
		{
			agent.enabled = false;
		}
		
		slam = false;
		
		yield return new WaitForSeconds(0.1f);
		
		rigidbody.drag = dragFactor;
		rigidbody.AddForce(Vector3.up * rageUpForce);
		rigidbody.AddForce(direction * ragePunchForce);
		
		directionUpDown = false;
		
		deathPoints1 = 10;
		deathPoints2 = 0;
		deathPoints3 = 0;
		
		if(upperHitEffect)
			{
				Instantiate(upperHitEffect, transform.position + new Vector3(0,0.5f,0), Quaternion.Euler(-90,0,0));
			}
		
		yield return new WaitForSeconds(0.1f);
		if(recovery)
		{
			recovery.enabled = true;		
			if(slam)
			{
				recovery.Slam();
			} 
		}
		
		if(recoveryB)
		{
			if(boss == false)
			{
				recoveryB.enabled = true;		
			}
			if(slam)
			{
				recoveryB.Slam();
			} 
		}
		
		yield return new WaitForSeconds(0.75f);
		
		rigidbody.AddForce(Vector3.down * rageDownForce);
			
		directionUpDown = true;
			
		slam = true;
			
		deathPoints2 = 2;
		deathPoints3 = 0;
		
		yield return new WaitForSeconds(0.1f);
		if(recovery)
		{
			recovery.enabled = true;		
			if(slam)
			{
				recovery.Slam();
			} 
		}
		
		if(recoveryB)
		{
			if(boss == false)
			{
				recoveryB.enabled = true;		
			}
			if(slam)
			{
				recoveryB.Slam();
			} 
		}
		
	}
	#endregion
	
	#region LockTimers
    /// <summary>
    /// Locks the player for 0.1 + lockTime seconds, 0.5 s with defaults. It uses player, which
    /// Start sets only when there is a CharacterController.
    /// </summary>
    IEnumerator LockedTimer() {
        player.locked = true;
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(lockTime);
        player.locked = false;
    }
	#endregion
}
