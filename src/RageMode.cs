/*
 * Rage mode for the player. StartRage runs kBoom, which acts only while player.inRageMode is set.
 * kBoom stops the player, disables control, plays RageTrigger and refills health. After
 * timeBeforeSlow seconds it restores control, zeroes every rigidbody and starts the hand effects.
 * After timeOnSlow more seconds it runs Puff. Puff, also reached via EndRage, ends the mode.
 */
using UnityEngine;
using System.Collections;

public class RageMode : MonoBehaviour {
	UnitPlayer player;
	
	Health health;
	
	Animator animator;
	
	public float timeBeforeSlow = 2;
	public float timeOnSlow = 6;

	public bool tutorialRage = false;
	
	// Use this for initialization
	void Start ()
	{
		player = GetComponent<UnitPlayer>();
		health = GetComponent<Health>();
		
		animator = GetComponentInChildren<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void StartRage()
	{
		StartCoroutine(kBoom());
	}
	
	public void EndRage()
	{
		StartCoroutine(Puff());
	}
	
	IEnumerator kBoom()
	{
		if(player.inRageMode)
		{
			player.rigidbody.velocity = Vector3.zero;
			player.rigidbody.angularVelocity = Vector3.zero;
			player.control.enabled = false;
			
			animator.SetBool("RageTrigger", true);
			
			player.rigidbody.velocity = Vector3.zero;
			player.rigidbody.angularVelocity = Vector3.zero;
			
			health.health = health.healthMax;
			
			// WaitForSeconds counts scaled time, so these waits stretch or stall with
			// Time.timeScale.
			yield return new WaitForSeconds(timeBeforeSlow);
			
			animator.SetBool("RageTrigger", false);
			
			player.control.enabled = true;

			Time.timeScale = 1.0f;
			
			// This covers every active rigidbody in the scene, the player's included.
			Rigidbody[] units = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
			
			foreach (Rigidbody unit in units)
			{
				unit.rigidbody.velocity = Vector3.zero;
				unit.rigidbody.angularVelocity = Vector3.zero;
				
			}
			
			player.handLFX1.Play();
			player.handLFX2.Play();
			player.handRFX1.Play();
			player.handRFX2.Play();
			
			yield return new WaitForSeconds(timeOnSlow);
			
			// A direct EndRage call during this wait leaves this coroutine running, so Puff will
			// run again when the wait ends.
			StartCoroutine(Puff());
		}	
		
		yield return null;
	}
	
	IEnumerator Puff()
	{
		Rigidbody[] units = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
			
		foreach (Rigidbody unit in units)
		{
			unit.rigidbody.AddForce(Vector3.down);
		}
		
		player.handLFX1.Stop();
		player.handLFX2.Stop();
		player.handRFX1.Stop();
		player.handRFX2.Stop();
		
		player.inRageMode = false;
		
		// The tutorial rage keeps the gathered energy; otherwise it is spent.
		if(!tutorialRage)
			player.rageSpiritEnergy = 0;
		
		player.halMat.renderer.material = player.normalMat;
		
		player.material = player.halMat.renderer.material;
		
		yield return null;
	}
}
