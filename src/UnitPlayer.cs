/*
 * Drives the player character each frame. It turns the character from a second horizontal axis,
 * builds a CharacterController move from stick input, gravity, slope sliding and jumping, and
 * applies that move. The same Update pass fades a tattoo glow with rage energy, runs the
 * slowed-time blink with its TeleportAtk, fires a radial rage blast when energy is full, and plays
 * breathing and footstep sounds. Start must run first, because Update relies on the components,
 * tagged scene objects and material it caches. Trigger and collision callbacks pass level events
 * to the objects touched and push gib rigidbodies.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]

public class UnitPlayer : Unit {
  /// <summary>
  /// Set only through CheckController. While false, Update skips the whole stick-movement, footstep
  /// and blink block.
  /// </summary>
  bool usingController;
	public bool cheaterGarvivan;
	
	/// <summary>
	/// Per-frame displacement handed to control.Move. It keeps its last value on any frame where
	/// the stick block does not rebuild it.
	/// </summary>
	private Vector3 movement = Vector3.zero;
	/// <summary>
	/// World-space velocity for this frame, before scaling by deltaTime. Its y component carries
	/// the vertical speed.
	/// </summary>
	private Vector3 move = Vector3.zero;
	
	// For rageSpirit mechanic
	public float rageSpiritEnergy = 0.0f;
	public float rageSpEnMax = 100;
	public float rageDmg = 200;
	public float rageRadius = 20;
	
	public bool isGod = false;

	// Used for customizable capsule
	public float SlopeLimit = 0.5f;
	public float acceleration = 0.5f;
	/// <summary>
	/// Holds the current vertical speed, not an acceleration. It grows downward in the air, is
	/// pinned at -0.1 on the ground, and is set to jumpSpeed on a jump.
	/// </summary>
	public float gravity = 0;
	public float jumpSpeed = 5f;

	// Used for blinking
	public float blinkPower = 3.0f;
	public float blinkDuration = 15;
	/// <summary>
	/// Counts scaled game time, so it advances slower while Time.timeScale is lowered.
	/// </summary>
	private float blinkCounter = 0.0f;
	public float slowPower = 0.25f;
	private float gravityWeakPower = 2.0f;
	private float gravityStrongPower = 5.0f;
	public bool canJump = true;
	/// <summary>
	/// Multiplies vertical speed. It becomes gravityStrongPower during a blink and is reset to
	/// gravityWeakPower when the blink ends.
	/// </summary>
	private float gravityPower = 2.0f;
	
	private bool isBlinking = false;
	private bool enraging = false;
	public bool inRageMode = false;

	// Used for animations
	private float footDown = 0.0f;
	private float footTimer = 0.0f;
	private float foot4Down = 0.0f;
	private float foot4Timer = 0.0f;

	// Used for controlling other scripts
	public Claws weapon;
	private Health health;
	private Animator animator;
	private TeleportAtk tpAtk;
	private Pause pause;
	private CameraOrientation co;

	// Used for colliding with crates and other rigidbodies
	public float pushForce = 10f;

	// Used for visual effects
	public Material material;
	public Texture crosshair;
	public Material normalMat;
	public Material rageMat;
	protected ParticleSystem particleT1;
	protected ParticleSystem particleT2;
	protected ParticleSystem particleT3;
	protected ParticleSystem particleT4;
	protected ParticleSystem rageFX1;
	protected ParticleSystem rageFX2;
	public ParticleSystem handLFX1;
	public ParticleSystem handLFX2;
	public ParticleSystem handRFX1;
	public ParticleSystem handRFX2;
	private GameObject teleport1;
	private GameObject teleport2;
	private GameObject teleport3;
	private GameObject teleport4;
	private GameObject rageO1;
	private GameObject rageO2;
	private GameObject handLO1;
	private GameObject handLO2;
	private GameObject handRO1;
	private GameObject handRO2;
	private GameObject cam;
	public GameObject halMat;
	private float tattooEmission;

	// Vars
	public float tattooStart = 0.2f;
	public float tattooEnd = 1.5f;

	// Used for SFX
	public AudioClip teleStart;
	public AudioClip teleFinish;
	public AudioClip rageStart;
	public AudioClip rageRoar;
	public AudioClip breath;
	public AudioClip[] footSteps;
	public AudioClip[] foot4Steps;

	// Used for raycasting
	public LayerMask ignoreLayers;

	public CharacterController control;
	public bool locked = false;
	private float curSpeed = 0.0f;
	/// <summary>
	/// Saved so the turn speed can be restored after a blink raises it to fastTurnSpeed.
	/// </summary>
	private float oldTurnSpeed = 0.0f;
	/// <summary>
	/// Physics.gravity.y, which is negative, added to gravity each airborne frame.
	/// </summary>
	private float halGrav = 0.0f;

	public override void Start () {
		base.Start ();
		animator = GetComponentInChildren<Animator>();
		control = GetComponent<CharacterController>();
		health = GetComponent<Health>();
		weapon = GetComponentInChildren<Claws>();
		tpAtk = GetComponentInChildren<TeleportAtk>();
		co = GetComponentInChildren<CameraOrientation>();
		cam = GameObject.FindGameObjectWithTag("MainCamera");

		SkinnedMeshRenderer rend = GetComponentInChildren<SkinnedMeshRenderer>();
		// Reading Renderer.material gives this renderer its own material instance, so _IllumFloat
		// changes affect only this character.
		material = rend.material;

		tattooEmission = tattooStart;

		material.SetFloat("_IllumFloat",tattooEmission);

		oldTurnSpeed = this.turnSpeed;
		halGrav = Physics.gravity.y;
		pause = GameObject.FindGameObjectWithTag("Logic").GetComponent<Pause>();

		// With no CharacterController the component disables itself and stops before the agent
		// setup and effect lookups.
		if(!control)
		{
			Debug.LogError("UnitPlayer.Start() " + name + " could not get CharacterController!");
			enabled = false;
			return;
		}
		
		// The agent is told not to move or turn the transform, so only control.Move and the Rotate
		// in Update position the player.
		agent.updatePosition = false;
		agent.updateRotation = false;
						
	// Effects

		halMat = GameObject.FindGameObjectWithTag("halMat");

		teleport1 = GameObject.FindWithTag("tGlow");
		teleport2 = GameObject.FindWithTag("tSmoke");
		teleport3 = GameObject.FindWithTag("tTrail");
		teleport4 = GameObject.FindWithTag("tExplo");

		rageO1 = GameObject.FindWithTag("rageFull");
		rageO2 = GameObject.FindWithTag("rageBurst");

		handLO1 = GameObject.FindWithTag("rageHL1");
		handLO2 = GameObject.FindWithTag("rageHL2");
		handRO1 = GameObject.FindWithTag("rageHR1");
		handRO2 = GameObject.FindWithTag("rageHR2");
				
		// Each particle system is fetched only if its tagged object was found. rageO1 stays a
		// GameObject because Update toggles it active rather than playing it.
		if (teleport1)
		{
			particleT1 = teleport1.transform.GetComponent<ParticleSystem>();
		}

		if (teleport2)
		{
			particleT2 = teleport2.transform.GetComponent<ParticleSystem>();
		}

		if (teleport3)
		{
			particleT3 = teleport3.transform.GetComponent<ParticleSystem>();
		}

		if (teleport4)
		{
			particleT4 = teleport4.transform.GetComponent<ParticleSystem>();
		}

		if (rageO2)
		{
			rageFX2 = rageO2.transform.GetComponent<ParticleSystem>();
		}
		
		if (handLO1)
		{
			handLFX1 = handLO1.transform.GetComponent<ParticleSystem>();
		}

		if (handLO2)
		{
			handLFX2 = handLO2.transform.GetComponent<ParticleSystem>();
		}

		if (handRO1)
		{
			handRFX1 = handRO1.transform.GetComponent<ParticleSystem>();
		}

		if (handRO2)
		{
			handRFX2 = handRO2.transform.GetComponent<ParticleSystem>();
		}
	}
	
	public override void Update ()
	{
		// Turning happens every frame, outside the usingController check.
		transform.Rotate(0, Input.GetAxis("Horizontal 2") * turnSpeed * Time.deltaTime, 0);

		rageSpiritEnergy = Mathf.Clamp(rageSpiritEnergy, 0, rageSpEnMax);

		// For example, 50 of 100 energy gives 0.2 + 0.5 = 0.7. At full energy the glow jumps to
		// tattooEnd and the full-rage object is shown.
		tattooEmission = tattooStart + (rageSpiritEnergy / rageSpEnMax);
		if (rageSpiritEnergy == rageSpEnMax)
		{
			tattooEmission = tattooEnd;
			if (rageO1) rageO1.SetActive(true);
		}
		else if (rageO1)
		{
			rageO1.SetActive(false);
		}

		material.SetFloat("_IllumFloat",tattooEmission);

		// Level skip helper keys
		if ( cheaterGarvivan )
		{
			if (Input.GetButtonDown("Level1"))
			{
				Application.LoadLevel("Scene01");
			}
			
			if (Input.GetButtonDown("Level2"))
			{
				Application.LoadLevel("Level2");
			}
			
			if (Input.GetButtonDown("Level3"))
			{
				Application.LoadLevel("Level3");
			}
		}
		
		// For example, with healthMax 90 the breathing loop starts at 30 health or less, and only
		// when nothing else is playing.
		if (health.health <= health.healthMax / 3)
		{
			if (!this.audio.isPlaying)
			{
				this.audio.clip = breath;
				this.audio.Play();
			}
		}
		else {
			this.audio.clip = null;
		}

		if(usingController)
		{
			move = new Vector3(Input.GetAxis( "HorizontalC" ), 0.0f, Input.GetAxis( "VerticalC" ));
			// The input is normalized before TransformDirection, so diagonal input is not faster;
			// the speed scale is applied next.
			move.Normalize();
			
			move = transform.TransformDirection(move);
			
			float horizontal = Input.GetAxis( "HorizontalC" );
			float vertical = Input.GetAxis( "VerticalC" );
			curSpeed = moveSpeed;
			// For example, h 0.3 and v 0.4 give 0.7 × moveSpeed, while h 0.8 and v 0.8 give 1.6,
			// which is clamped to moveSpeed.
			curSpeed *= Mathf.Abs(horizontal) + Mathf.Abs(vertical);
			curSpeed = Mathf.Clamp(curSpeed, 0.0f, moveSpeed);
			
			// When locked, x and z keep the normalized direction length of at most 1 instead of
			// curSpeed.
			if (!locked)
			{
				move.x *= curSpeed;
				move.z *= curSpeed;
			}

			if(!control.isGrounded)
			{
				gravity += halGrav * Time.deltaTime;
			}
			else
			{
				// A small constant downward speed keeps the controller pressed to the ground, so
				// isGrounded stays true.
				gravity = -1f * 0.1f;
			}
			
			Vector3 groundNormal = Vector3.up;
			RaycastHit groundHit = new RaycastHit();
			// ~ignoreLayers inverts the mask, so the cast hits every layer except those listed.
			if(Physics.SphereCast(transform.position, control.radius, Vector3.down, out groundHit, float.PositiveInfinity, ~ignoreLayers))
			{
				groundNormal = groundHit.normal;
				// Vector3.Angle returns degrees, matching CharacterController.slopeLimit. On a
				// steeper surface the input move is replaced by the normal's horizontal part,
				// which pushes the player down the slope.
				if(Vector3.Angle(groundHit.normal, Vector3.up) > control.slopeLimit)
				{
					Vector3 slide = new Vector3(groundHit.normal.x, 0.0f, groundHit.normal.z);
					move = slide * moveSpeed;
				}
			}

			// A normal y above 0.75 means a slope of less than about 41 degrees.
			if (Input.GetButtonDown("Jump") && control.isGrounded && groundNormal.y > 0.75f && canJump)
					{
						gravity = jumpSpeed; 
					}

			move.y = gravity * gravityPower;

			movement = move * Time.deltaTime;
	
			// Mathf.Sign gives -1 only for negative vertical input, so moving backward sends a
			// negative Speed.
			animator.SetFloat("Speed", new Vector2(horizontal, vertical).magnitude * Mathf.Sign(vertical));
			animator.SetFloat("Direction", horizontal);

			// A step sound plays when the curve reaches 0.99 after a frame where it was not
			// exactly 1, and at least 0.1 s has passed since the last step.
			if (footDown != 1.0f && animator.GetFloat("FootDown") >= 0.99f && footSteps.Length > 0 && footTimer >= 0.1f)
			{
				int x = UnityEngine.Random.Range(0, footSteps.Length);
				audio.PlayOneShot(footSteps[x]);
				footTimer = 0.0f;
			}
			
			if (foot4Down != 1.0f && animator.GetFloat("4FootDown") >= 0.89f && foot4Steps.Length > 0 && foot4Timer >= 0.1f)
			{
				int x = UnityEngine.Random.Range(0, foot4Steps.Length);
				audio.PlayOneShot(foot4Steps[x]);
				foot4Timer = 0.0f;
			}

			// These are stored after the checks, so the next frame compares against this frame's
			// values.
			foot4Down = animator.GetFloat("4FootDown");
			foot4Timer += Time.deltaTime;

			footDown = animator.GetFloat("FootDown");
			footTimer += Time.deltaTime;
		  
		  // Starting a blink slows time to slowPower, makes the player invulnerable through isGod,
		  // speeds up turning and enables the teleport attack.
		  if(Input.GetButtonDown("Fire3") && isBlinking == false && locked == false && pause.paused == false)
			{
				isBlinking = true;
				isGod = true;
				Time.timeScale = slowPower;
				turnSpeed = fastTurnSpeed;
				particleT1.Emit(10);
				particleT2.Play();
				tpAtk.enabled = true;
				audio.PlayOneShot(teleStart);
			}
			
			if( isBlinking )
			{
				// During a blink only x and z are rescaled by blinkPower. Vertical speed uses the
				// stronger gravity multiplier.
				movement.x = move.x * blinkPower * Time.deltaTime;
				movement.z = move.z * blinkPower * Time.deltaTime;
				gravityPower = gravityStrongPower;
				
				// The counter uses scaled time, so with the defaults of 15 and 0.25 a blink lasts
				// about 60 real seconds.
				blinkCounter += Time.deltaTime;
				
			}
						
			// Ending a blink undoes every change made when it started, then calls
			// health.Locked(true).
			if( blinkCounter > blinkDuration )
			{
				isBlinking = false;
				isGod = false;
				tpAtk.DisCol();
				Time.timeScale = 1;
				blinkCounter = 0;
				gravityPower = gravityWeakPower;
				turnSpeed = oldTurnSpeed;
				particleT4.Emit(100);
				particleT2.Stop();
				audio.PlayOneShot(teleFinish);
				health.Locked(true);
			}
		}
		
		// This runs whether or not usingController is set, so the last computed movement is
		// applied again each frame.
		if (control.enabled)
		{
			control.Move(movement);
		}

		if (cam.camera.enabled)
		{
			// A ray through the viewport centre aims the claws wherever the crosshair points.
			Ray aimRay = Camera.main.ViewportPointToRay(new Vector3(0.50f, 0.50f, 0.0f));
			if (weapon)
				weapon.transform.rotation = Quaternion.LookRotation(aimRay.direction);
		}

		// The blast hits every collider in rageRadius that has a Health and no UnitPlayer, so the
		// player is never damaged by it.
		if (Input.GetButtonDown("Rage") && rageSpiritEnergy == rageSpEnMax && !inRageMode)
		{
			inRageMode = true;
			enraging = true;

			Collider[] ragees = Physics.OverlapSphere(transform.position, rageRadius);
			for (int i = 0; i < ragees.Length; i++)
			{
				Health rageH = ragees[i].GetComponent<Health>();
				UnitPlayer rageP = ragees[i].GetComponent<UnitPlayer>();
				
				if (rageH && !rageP)
				{
					float rageDist = (transform.position - rageH.transform.position).magnitude;
					// Damage falls off with distance. At 5 units with radius 20 the factor is
					// 0.75, giving 150 of the default 200.
					float rageMod = 1.0f - (rageDist/rageRadius);
					rageH.Damage(rageDmg * rageMod,false,false,false,true,false);
						
					Vector3 Pushdir = transform.TransformDirection(Vector3.forward);
					rageH.DirForce(Pushdir);
				}
			}

		}

		// The enraging flag makes the sounds, burst effect, RageMode start and material swap
		// happen once, on the frame rage begins.
		if (enraging)
		{
			rageFX2.Play();
			if (rageStart)
			{
				audio.PlayOneShot(rageStart);
			}

			if (rageRoar)
			{
				audio.PlayOneShot(rageRoar);
			}
			
			RageMode rm = GetComponent<RageMode>();
			if (rm)
			{
				rm.StartRage();
			}
			
			halMat.renderer.material = rageMat;
			enraging = false;
		}

		if (inRageMode)
		{
			curSpeed = curSpeed/Time.timeScale;
		}
		
		base.Update ();
	}

	void OnGUI () {
		if (crosshair)
		{
			// The texture is centred on screen. For example, a 64-pixel texture on a 1920-wide
			// screen starts at x = 928.
			Rect position = new Rect(Screen.width * 0.5f - crosshair.width * 0.5f, Screen.height * 0.5f - crosshair.height * 0.5f, crosshair.width, crosshair.height);
			GUI.DrawTexture(position, crosshair);
		}
	}

	void OnTriggerEnter(Collider check)
	{
		// Each component type is checked on its own, so one trigger can fire several of these
		// handlers.
		OutroTriggerScript _OutroTrigger = check.GetComponent<OutroTriggerScript>();
		if (_OutroTrigger) {
			_OutroTrigger.OutroTrigger();
		}
		
		// Trigger gate
		NextLevelPortal _NextLevelPortal = check.GetComponent<NextLevelPortal>();
		if (_NextLevelPortal) {
			_NextLevelPortal.PortWhatIsInside();
		}

		// Object clean up
		GateTrigger _GateTrigger = check.GetComponent<GateTrigger>();
		if (_GateTrigger) {
			_GateTrigger.CloseGates();
		}

		// Trigger atk hint
		TutorialTrigger _TT = check.GetComponent<TutorialTrigger>();
		if (_TT) {
			_TT.StartAtkHint();
		}

		// Trigger roar
		DistantRoar _DR = check.GetComponent<DistantRoar>();
		if (_DR) {
			// The boss movie plays only while the roar is unused. DoRoar is still called every
			// time.
			if (_DR.bossCinematic)
			{
				if (!_DR.used)
				{
					co.PlayMovie();
				}
			}
			_DR.DoRoar();
		}
	}

	void OnTriggerStay(Collider check)
	{
		// Killarea functions
		KillingArea _KillingArea = check.GetComponent<KillingArea>();
		if (_KillingArea) {
			_KillingArea.KillWhatIsInside(this.gameObject);
		}
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if( hit.gameObject.CompareTag("Gibs"))
		{
			Rigidbody body = hit.collider.attachedRigidbody;
			// Only non-kinematic rigidbodies on Gibs-tagged objects are pushed.
			if( body == null || body.isKinematic)
				return;
			
			// Mostly downward hits, such as standing on a gib, are ignored.
			if( hit.moveDirection.y < -0.8f )
				return;
			
			Vector3 push = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
			// Velocity is replaced, not added to, so each hit sets a horizontal push of pushForce.
			body.velocity = push * pushForce;
		}
	}

	public void CheckController (bool control) {
		// The parameter named control hides the CharacterController field inside this method.
		usingController = control;
		movement = Vector3.zero;//no stale step is applied while input is off
	}
}
