using UnityEngine;

public class TakeSlam : MonoBehaviour {
	public GameObject _effect;
	
	public AudioClip slam;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void AreaDamageEnemies (Vector3 location, float radius, float damage)
	{
		//Filters out what colliders are within the radius provided
		Collider[] hitColliders = Physics.OverlapSphere(location, radius);
		
		//Goes through the array list of colliders
		foreach(Collider hit in hitColliders)
		{
			Health health = hit.GetComponent<Health>();
			
			UnitPlayer player = hit.GetComponent<UnitPlayer>();
			
			// The player is skipped, so the slam only hurts other units.
			if (health && !player)
			{				
				float distance = (location - health.transform.position).magnitude;
				// With radius 20 and damage 25, a target 10 units away takes 12.5.
				float d = 1 - (distance / radius);
       			float dmg = damage * d;
				
				health.Damage(dmg, false, false, false, false, true);
				
				if(_effect)
				{
					
					// The sound plays only when an effect is set, once per damaged target.
					if(slam)
					{
						audio.PlayOneShot(slam);
					}
					
					GameObject effect = Instantiate(_effect, transform.position, Quaternion.identity) as GameObject;
					
					effect.transform.Rotate(-90, 0, 0);
	
					Destroy(effect, 2);
				}
			}
		}
	}
}
