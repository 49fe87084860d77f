using UnityEngine;

/// <summary>
/// Cone attack: hits every non-player Health within reach whose direction lies within radius
/// degrees of forward.
/// </summary>
public class TeleportAtk : MonoBehaviour {
	bool attack = false;
	bool attacking = false;
	
	public float damageMin = 9;
	public float damageMax = 10;
	public float reach = 5;
	
	public float radius = 45;
	
	public LayerMask enemyMask = 0; //Filter to prevent it from attacking it's own kind
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The attacking latch limits the sweep to once per enable; DisCol clears it for the next
		// one.
		if(attack && !attacking)
		{
			attacking = true;
			Collider[] hitColliders = Physics.OverlapSphere(transform.position, reach);
			
			//Goes through the array list of colliders
			foreach(Collider hit in hitColliders)
			{
				Health health = hit.GetComponent<Health>();
				UnitPlayer player = hit.GetComponent<UnitPlayer>();
				//If there is a health script in that array and it's a monster...
				if (health && !player)
				{
					Vector3 targetDir = hit.transform.position - transform.position;
    		
    				Vector3 fwd = targetDir.normalized;
					
					// radius is a half-angle in degrees, so 45 covers a 90-degree cone in front.
					if(Vector3.Angle(transform.forward, fwd) < radius)
					{
						//Generate a random float within the damage
						float damage = Random.Range(damageMin, damageMax);
						//Pass the damage to the health script
						health.Damage(damage, false, false, true, false, false);
	
						//Pass in the vector that the projectile came from to the health script. This us for knockback.
						Vector3 Dir = transform.TransformDirection(Vector3.forward);
						health.DirForce(Dir);
					}	
				}
			}
		}
	}
	
	void OnEnable ()
	{
		attack = true;
	}
	
	/// <summary>
	/// Same sweep without the latch; every call hits the targets again.
	/// </summary>
	void Attack()
	{
			Collider[] hitColliders = Physics.OverlapSphere(transform.position, reach);
			
			//Goes through the array list of colliders
			foreach(Collider hit in hitColliders)
			{
				Health health = hit.GetComponent<Health>();
				UnitPlayer player = hit.GetComponent<UnitPlayer>();
				//If there is a health script in that array and it's a monster...
				if (health && !player)
				{
					Vector3 targetDir = hit.transform.position - transform.position;
    				
					Vector3 fwd = targetDir.normalized;
					
					if(Vector3.Angle(transform.forward, fwd) < radius)
					{
						//Generate a random float within the damage
						float damage = Random.Range(damageMin, damageMax);
						//Pass the damage to the health script
						health.Damage(damage, false, false, true, false, false);
	
						//Pass in the vector that the projectile came from to the health script. This us for knockback.
						Vector3 Dir = transform.TransformDirection(Vector3.forward);
						health.DirForce(Dir);
					}
				}
			}
	}
	
	/// <summary>
	/// Clears both flags and disables, so the next OnEnable arms a fresh attack.
	/// </summary>
	public void DisCol()
	{
		attack = false;
		attacking = false;
		
		enabled = false;
	}
}
