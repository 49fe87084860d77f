/*
 * Instant-kill zone: any object with Health that collides with it, or is passed to
 * KillWhatIsInside, takes 1000 plain damage.
 */
using UnityEngine;

public class KillingArea : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	
	void OnCollisionEnter(Collision collision)
	{
		Health unit = collision.transform.GetComponent<Health>();
		if (unit)
		{
			// 1000 exceeds the default healthMax of 100, but not a tutorial enemy's 100000.
			float killing = 1000f;
			unit.Damage(killing, false, false, false, false, false);
		}
	}
	
	public void KillWhatIsInside(GameObject unit)
	{
		Health unit1 = unit.transform.GetComponent<Health>();
		if (unit1)
		{
			float killing = 1000f;
			unit1.Damage(killing, false, false, false, false, false);
		}
	}
	
}
