using UnityEngine;

public class TakeExplosiveSlam : MonoBehaviour {
	public GameObject _effect;
	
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
			if (health != null)
			{				
				float distance = (location - health.transform.position).magnitude;
				// Linear falloff: with radius 20 and damage 25, a target 5 units away takes 25 ×
				// 0.75 = 18.75.
				float d = 1 - (distance / radius);
       			float dmg = damage * d;
				
				health.Damage(dmg, false, false, false, false, true);
				
				if(_effect)
				{
					// One effect per damaged target, spawned at this object and removed after 2
					// seconds.
					GameObject effect = Instantiate(_effect, transform.position, Quaternion.identity) as GameObject;
					
					effect.transform.Rotate(-90, 0, 0);
	
					Destroy(effect, 2);
				}
			}
		}
	}
}
