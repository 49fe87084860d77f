/*
 * Lobs bombs at random targets on a repeating cycle. After secondsToActivation, Update calls
 * Attack every frame. Attack does nothing while a shot is in progress, and it starts DoAttack only
 * if the count of objects tagged "minion" is at most maxMinions. DoAttack plays a charge sound,
 * waits, lobs a slash bomb or a rarer bomber bomb on a ballistic arc, then waits out a cooldown
 * that shrinks with each shot.
 */
using UnityEngine;
using System.Collections;

public class WaveShooter : MonoBehaviour {
	public GameObject _slashBomb;
	public GameObject _bomberBomb;
	public GameObject[] _targets;
	public GameObject spit;

	public float secondsToActivation = 1.0f;
	public float maxMinions = 12.0f;
	/// <summary>
	/// Range(0, 9) returns 0 through 8, so a bomber comes out 1 time in 9.
	/// </summary>
	public int chanceForBomber = 9;
	public float ballisticAngle = 60;
	public float destroyTime = 10;
	
	public float range = 50.0f;
	public float chargingAttk = 0.5f;
	public float postFireCDMin = 1.0f;
	public float postFireCD = 3.0f;
	public float speedUpAS = 0.05f;

	/// <summary>
	/// Stored so the coroutine aims at the target picked by Attack even after its wait.
	/// </summary>
	private GameObject myTarget;
	/// <summary>
	/// Grows by speedUpAS after every shot and is clamped to postFireCDMin.
	/// </summary>
	private float reduceCD = 0;
	private float counter = 0.0f;
	private bool firing = false;

	public AudioClip atk1;
	public AudioClip atk2;
	public AudioClip atk3;
	public AudioClip atk4;
	public AudioClip rel1;
	public AudioClip rel2;
	public AudioClip rel3;
		private GameObject[] minions;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The counter is never reset, so once active, a new attack is attempted every frame and
		// only the firing flag spaces shots.
		counter += Time.deltaTime;
		if(counter >= secondsToActivation && _targets.Length > 0)
		{
				int random = UnityEngine.Random.Range(0, _targets.Length);
				Attack(_targets[random]);
		}


	}

	/// <summary>
	/// For example, at 60 degrees over 10 units of flat distance with gravity 9.81: sqrt(10 × 9.81
	/// / sin 120°) ≈ 10.6, aimed 60 degrees above horizontal.
	/// </summary>
	public Vector3 BallisticVel( Transform target, float angle )
	{
		Vector3 dir = target.position - transform.position;  // get target direction
		float h = dir.y;  // get height difference
		dir.y = 0;  // retain only the horizontal direction
		float dist = dir.magnitude ;  // get horizontal distance
		float a = angle * Mathf.Deg2Rad;  // convert angle to radians
		dir.y = dist * Mathf.Tan( a );  // set dir to the elevation angle
		dist += h / Mathf.Tan( a );  // correct for small height differences
		
		// If the height correction makes dist negative, the square root is NaN, vel > 0 is false,
		// and the fallback vector is returned.
		float vel = Mathf.Sqrt( dist * Physics.gravity.magnitude / Mathf.Sin( 2 * a ) );
		if( vel > 0 )
			return vel * dir.normalized;
		
		return new Vector3( 0, 0, 1 );
	}

	public void Attack(GameObject target)
	{
		if(!firing)
		{
			myTarget = target;
			transform.LookAt(target.transform.position);

			minions = GameObject.FindGameObjectsWithTag("minion");
			if(minions.Length <= maxMinions)
			{
				StartCoroutine(DoAttack());
			}
		}
	}

	private IEnumerator DoAttack()
	{
		firing = true;

		int randomTrack = UnityEngine.Random.Range( 0, 3 );

		if ( randomTrack == 0 )
		{
			audio.PlayOneShot(rel1);
		}
		
		if ( randomTrack == 1 )
		{
			audio.PlayOneShot(rel2);
		}
		
		if ( randomTrack == 2 )
		{
			audio.PlayOneShot(rel3);
		}

		yield return new WaitForSeconds(chargingAttk);

		if (spit)
		{
			Instantiate(spit, transform.position, Quaternion.identity);
		}

		Vector3 weapon_end = transform.position + new Vector3(0f, 1f, 0f);

		int randomBomb = UnityEngine.Random.Range(0, chanceForBomber);

		if (randomBomb > 0 )
		{
			GameObject newProjectile = Instantiate(_slashBomb, weapon_end, Quaternion.identity) as GameObject;
			newProjectile.rigidbody.velocity = BallisticVel(myTarget.transform, ballisticAngle);
			Destroy(newProjectile, destroyTime);
		}

		if (randomBomb == 0)
		{
			GameObject newProjectile = Instantiate(_bomberBomb, weapon_end, Quaternion.identity) as GameObject;
			newProjectile.rigidbody.velocity = BallisticVel(myTarget.transform, ballisticAngle);
			Destroy(newProjectile, destroyTime);
		}

		int randomTrackB = UnityEngine.Random.Range( 0, 4 );
		
		if ( randomTrackB == 0 )
		{
			audio.PlayOneShot(atk1);
		}
		
		if ( randomTrackB == 1 )
		{
			audio.PlayOneShot(atk2);
		}
		
		if ( randomTrackB == 2 )
		{
			audio.PlayOneShot(atk3);
		}

		if ( randomTrackB == 3 )
		{
			audio.PlayOneShot(atk4);
		}
		
		// With the defaults the waits are 3.0, 2.95 and so on, reaching 2.0 s from the 21st shot.
		yield return new WaitForSeconds(postFireCD - reduceCD);

		reduceCD += speedUpAS;
		reduceCD = Mathf.Clamp(reduceCD, 0, postFireCDMin);

		firing = false;
	}
}
