/*
 * Spirit that flies forward at speed towards the Player-tagged object and re-aims at random
 * intervals. Within 0.5 units of the target it adds 1 to rageSpiritEnergy, spawns the collect
 * effect and destroys itself.
 */
using UnityEngine;

public class RageSpirit : MonoBehaviour
{
	GameObject target;
	UnitPlayer player;
	
	float timer = 0;
	float dTimer = 0;

	public float speed = 6;
	
	public GameObject collect;
	// Use this for initialization
	void Start ()
	{
		target = GameObject.FindGameObjectWithTag("Player");
		
		if(target)	
		{
			player = target.GetComponent<UnitPlayer>();
			transform.LookAt(target.transform.position);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Destroy takes effect at the end of the frame, so the rest of Update still runs; the
		// target checks below guard that.
		if(!target)
		{
			Destroy(gameObject);
		}
		
		timer += Time.deltaTime;
		
		dTimer += Time.deltaTime;
		
		// With int arguments, Random.Range returns 0, 1 or 2. Once timer passes 2, the spirit
		// re-aims every 0.1 s. At timer 0.5, it re-aims only on frames that roll 0.
		float threshold = Random.Range(0,3);
		
		if(timer > threshold && dTimer > 0.1)
		{
			if(target)
				transform.LookAt(target.transform.position);
			dTimer = 0;
		}
		
		transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
		
		if(target && Vector3.Distance(transform.position, target.transform.position) < 0.5f)
		{
			player.rageSpiritEnergy += 1;
			
			Instantiate(collect, transform.position, transform.rotation);
			
			Destroy(gameObject);
		}
	}
}
