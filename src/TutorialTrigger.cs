/*
 * Runs one tutorial step: StartAtkHint either asks the TutorialLogic on the "Logic"-tagged object
 * to spawn its next enemy or, for the last group, spawns its own prefab, and may also play the
 * "Arc" particles.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	public bool used;
	TutorialLogic logic;
	public bool lastGroup;
	public bool startArc;
	public Transform spawnPoint;
	public GameObject enemies;

	ParticleSystem arc;

	// Use this for initialization
	void Start () {
		GameObject dl = GameObject.FindGameObjectWithTag("Logic");
		logic = dl.GetComponent<TutorialLogic>();

		GameObject parObj = GameObject.FindGameObjectWithTag ("Arc");
		arc = parObj.GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Starts the next set of tutorial enemies.
	/// </summary>
	public void StartAtkHint() {
		if (!used) {
			if(!lastGroup) {
				logic.CreateNext();
			}
			else {
				GameObject newEnemy = Instantiate(enemies, spawnPoint.position, Quaternion.identity) as GameObject;
				newEnemy.transform.Rotate(0f, -90f, 0f);
				newEnemy.transform.parent = logic.transform;
				// Does by hand what CreateNext's coroutine does, so the hint index moves on and
				// the hint stays hidden for fTimeBeforeGUI seconds.
				logic.currentEnemy++;
				logic.fTimerForGUI = 0f;
			}
			if(startArc) {
				arc.Play();
			}
			// Set after either branch, so later calls do nothing.
			used = true;
		}
	}
}
