using UnityEngine;
using System.Collections;

public class TutorialLogic : MonoBehaviour {
	public Transform spawnPoint;
	public GameObject[] tutorialEnemies;
	public Texture[] xboxTutorialHints;
	public Texture[] PCTutorialHints;
	public float timeBeforeCreation = 1f;
	public float fTimeBeforeGUI = 3.0f;
	public float fTimerForGUI = 0.0f;
	public int currentEnemy = 0;

	bool performing = false; // So we can't spawn two things at once

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		fTimerForGUI += Time.deltaTime;
	}

	void OnGUI() {
		int numInput = Input.GetJoystickNames().Length;

		if (numInput == 0) {
			if (fTimerForGUI >= fTimeBeforeGUI) {
				// Top-centre box: at 1920x1080 it is 768x324, placed at (576, 10.8).
				Rect screenSize = new Rect(Screen.width * 0.3f, Screen.height * 0.01f, Screen.width *  0.4f, Screen.height * 0.3f);
				if (currentEnemy < PCTutorialHints.Length) {
					GUI.DrawTexture(screenSize, PCTutorialHints[currentEnemy]);
				}
			}
		} else {
			if (fTimerForGUI >= fTimeBeforeGUI) {
				Rect screenSize = new Rect(Screen.width * 0.3f, Screen.height * 0.01f, Screen.width *  0.4f, Screen.height * 0.3f);
				if (currentEnemy < xboxTutorialHints.Length) {
					GUI.DrawTexture(screenSize, xboxTutorialHints[currentEnemy]);
				}
			}
		}
	}

	// This fucntion will call the coroutine to start the creation
	public void CreateNext() {
		// Start the coroutine
		StartCoroutine(PerformingCreation());
		// Set only after StartCoroutine, because the coroutine checks performing before its first
		// yield, and setting it earlier would make this call skip its own spawn. Calls made during
		// the wait see true and do nothing.
		performing = true;
		// Hides the hint for fTimeBeforeGUI seconds after each request.
		fTimerForGUI = 0f;
	}

	// Making the group of enemies for tutorials
	IEnumerator PerformingCreation() {
		if (!performing) {
			yield return new WaitForSeconds (timeBeforeCreation);
			if (spawnPoint && (tutorialEnemies.Length > 0)) {
				if (currentEnemy < tutorialEnemies.Length) {
					GameObject newEnemy = Instantiate (tutorialEnemies [currentEnemy], spawnPoint.position, Quaternion.identity) as GameObject;
					newEnemy.transform.Rotate (0f, -90f, 0f);
					newEnemy.transform.parent = transform;
				}
			}

			currentEnemy++;
			performing = false;
		}
	}
}
