using UnityEngine;

/// <summary>
/// Runs while an enemy is knocked airborne: AI off, gravity on, until it lands.
/// </summary>
public class Recovery : MonoBehaviour {
	NavMeshAgent agent; 
	UnitAI unit; 
	Health health;
	
	TakeSlam takeSlam;
	Animator animator;
	
	
	public float slamAoE = 20;
	public float slamDmg = 25;
	
	bool slam = false;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Called each time the component is enabled
	void OnEnable ()
	{
		// Fetched on each enable because the component is switched off on landing and re-enabled
		// on the next knock.
		agent = GetComponent<NavMeshAgent>();
		animator = GetComponentInChildren<Animator>();
		unit = GetComponent<UnitAI>();
		health = GetComponent<Health>();
		takeSlam = GetComponent<TakeSlam>();
		unit.target = null;
		unit.enabled = false;
		unit.rigidbody.useGravity = true;
		
		animator.SetBool("Airborne", true);
		
		gameObject.SendMessage("AirCondition", true, SendMessageOptions.DontRequireReceiver);
		
		slam = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

		// Ground is only checked while not rising, so the upward launch is never taken as a landing
		// and a unit already at rest still lands.
		if(rigidbody.velocity.y <= 0)
		{
			health.rigidbody.drag = 0;
			
			bool IsGrounded = false;
			RaycastHit hit;
			
			if(Physics.Raycast(transform.position, -Vector3.up, out hit))
			{
				// Grounded means a hit within 1.1 units on a surface tilted under about 26 degrees
				// (normal y > 0.9), ignoring triggers.
				IsGrounded = (hit.distance <= 1.1f && hit.normal.y > 0.9f && hit.collider.isTrigger != true);
			}
			
			if(IsGrounded)
			{
				unit.rigidbody.useGravity = false;
				
				gameObject.SendMessage("AirCondition", false, SendMessageOptions.DontRequireReceiver);
				
				unit.rigidbody.velocity = Vector3.zero;
				unit.rigidbody.angularVelocity = Vector3.zero;
				
				health.directionUpDown = true;
				agent.enabled = true;
				unit.enabled = true;
				
				animator.SetBool("Airborne", false);
				
				// Slam() called while airborne turns the landing into area damage.
				if(slam == true)
					takeSlam.AreaDamageEnemies(transform.position, slamAoE, slamDmg);
				
				enabled = false;
			}
		}
	}
	
	public void Slam()
	{
		slam = true;
	}
}
