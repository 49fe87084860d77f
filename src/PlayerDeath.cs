/*
 * Handles the player's death and revival. OnDie spawns a ragdoll, forces the gates open and
 * deactivates the player object. OnRessurection runs HealStats, which removes the ragdoll, unlocks
 * the player, ends rage mode, restores the animator layers, refills health and raises
 * OnPlayerRespawn. Start needs an object tagged "Logic" carrying GateLogic.
 */
using UnityEngine;
using System.Collections;

public class PlayerDeath : MonoBehaviour {
	
	public GameObject _RagDoll;
	
	public AudioClip ressurection;
	
	private UnitPlayer player;
	
	private RageMode rg;
	
	private GameObject ragKill;

	GameObject logic;
	
	GateLogic gl;
	// Use this for initialization
		 
	void Start ()
	{
		player = GetComponent<UnitPlayer>();
		rg = GetComponent<RageMode>();
		
		logic =  GameObject.FindWithTag("Logic");
		gl = logic.GetComponent<GateLogic>();

	}
	
	
	public event PlayerRespawnHandler OnPlayerRespawn;
	public delegate void PlayerRespawnHandler();
	
	// Update is called once per frame
	void Update ()
	{
	}

	
	
	public void OnDie()
	{
		SendMessageUpwards("scriptIsAlive", SendMessageOptions.DontRequireReceiver);
		
		GameObject ragDoll = Instantiate(_RagDoll, transform.position, Quaternion.identity) as GameObject;
		
		ragDoll.transform.Rotate(1,1,1);
		
		// The ragdoll is kept so that HealStats can destroy it on revival.
		ragKill = ragDoll;
	
	gl.ForceOpenGates();

	player.gameObject.SetActive(false);
	}
	
	public void OnRessurection()
	{
		StartCoroutine(HealStats());
	}
	
	IEnumerator HealStats()
	{		
		Destroy(ragKill);
		
		yield return new WaitForSeconds(0.1f);
		
		player.locked = false;
		
		rg.EndRage();
		
		Animator anim = player.GetComponentInChildren<Animator>();
		
		anim.SetLayerWeight(1, 1);
		
		anim.SetLayerWeight(2, 1);
		
		audio.PlayOneShot(ressurection);
		
		Health health = GetComponent<Health>();
		
		health.health = health.healthMax;
		
		// The event is null when it has no subscribers.
		if(OnPlayerRespawn != null)
			OnPlayerRespawn();

		yield return null;
	}
}
