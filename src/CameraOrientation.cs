/*
 * Drives a third-person camera pivot on the player, along with the level's cutscenes. Each
 * LateUpdate pulls the main camera in when geometry blocks its view of the player, or eases it
 * back out up to maxDistance. It then sets the pivot's pitch from the Vertical 2 axis and its yaw
 * from the parent, and gives the main camera that rotation plus its own clamped pitch.
 * PlayCinematic hands view and audio to the camera tagged 2ndCam, plays an animation and waits,
 * stepping currentCinematic from 0 to 3. The last step damages enemies around the player, plays
 * OutroCinematic and, once it ends, loads MainMenu.
 */
using System.Collections;
using UnityEngine;

public class CameraOrientation : MonoBehaviour
{
	private float cameraRotationX;
	public float turnSpeed = 180f;
	public float cameraRotationXMax = 60f;
	public float lerpSpeed = 2f;
	public float invertY = 1f;
	public LayerMask ignoreLayers;
	public Transform camPosHolder;
	private float rotationX;
    public float rotationXMax = 90f;
    public float rotationXMin = 270f;
	private float rotationY;
	private PlayerDeath _playerDeath;
	public float maxDistance = 4.5f;
	public int currentLevel = 2;
	public MovieTexture OutroCinematic;
	private GameObject cam2;
	private GameObject cam1;
	private AudioListener lis2;
	private AudioListener lis1;
	private UnitPlayer player;
	private int currentCinematic;
	private bool startFinal;

	private void Start()
	{
		// The parent must carry PlayerDeath and UnitPlayer; OnDestroy removes this handler again.
		transform.parent.GetComponent<PlayerDeath>().OnPlayerRespawn += OnPlayerRespawn;
		player = transform.parent.GetComponent<UnitPlayer>();
		cam2 = GameObject.FindGameObjectWithTag("2ndCam");
		cam1 = GameObject.FindGameObjectWithTag("MainCamera");
		if (cam2)
		{
			lis2 = cam2.GetComponent<AudioListener>();
		}
		// A MainCamera-tagged object is required, while 2ndCam is optional; when it exists the
		// first cinematic starts at once.
		lis1 = cam1.GetComponent<AudioListener>();
		if (cam2)
		{
			StartCoroutine(PlayCinematic());
		}
	}

	private void Awake()
	{
	}

	private void LateUpdate()
	{
		if (startFinal)
		{
			// OutroCinematic is started only in the last cinematic step, so this check matters
			// only after startFinal is set.
			if (!OutroCinematic.isPlaying)
			{
				Application.LoadLevel("MainMenu");
			}
		}
       
		RaycastHit raycastHit;
		// The mask is inverted, so every layer except ignoreLayers can block the line from
		// camPosHolder to a point 1 unit below the pivot.
		if (Physics.Linecast(this.camPosHolder.position, transform.position - new Vector3(0f, 1f, 0f), out raycastHit, ~this.ignoreLayers.value))
		{
			if (cam1.camera.enabled && Physics.Linecast(Camera.main.transform.position, transform.position - new Vector3(0f, 1f, 0f), out raycastHit, ~this.ignoreLayers.value))
			{
				// Moves the camera along its own forward axis by the distance to whatever is
				// blocking the view.
				Camera.main.transform.Translate((Vector3.forward * raycastHit.distance), Space.Self);
			}
		}
		else if (cam1.camera.enabled && Vector3.Distance(Camera.main.transform.position, transform.position) <= this.maxDistance)
		{
			// With a clear view the camera backs off at lerpSpeed units per second, and stops once
			// it is farther than maxDistance from the pivot.
			Camera.main.transform.Translate(-Vector3.forward * this.lerpSpeed * Time.deltaTime, Space.Self);
		}
		this.rotationX -= Input.GetAxis("Vertical 2") * this.invertY * this.turnSpeed * Time.deltaTime;
		Vector3 eulerAngles = transform.parent.eulerAngles;
		// Yaw is copied from the parent, so horizontal turning comes from the player body.
		this.rotationY = eulerAngles.y;
        // rotationXMin is an angle in 0..360, so the lower bound is rotationXMin - 360: with the
        // defaults pitch ranges from -90 to 90.
        this.rotationX = Mathf.Clamp(this.rotationX, this.rotationXMin - 360f, this.rotationXMax);
		transform.rotation = Quaternion.Euler(this.rotationX, this.rotationY, 0f);
		// Extra camera pitch, following invertY as the pivot's does and clamped to ±60 by default,
		// added on top of the pivot rotation.
		this.cameraRotationX -= Input.GetAxis("Vertical 2") * this.invertY * this.turnSpeed * Time.deltaTime;
		this.cameraRotationX = Mathf.Clamp(this.cameraRotationX, -this.cameraRotationXMax, this.cameraRotationXMax);

		// Only the active main camera is steered, so cam2 keeps its animation during cinematics.
		if (cam1.camera.enabled)
		{
			Camera.main.transform.rotation = transform.rotation;
			Camera.main.transform.Rotate(this.cameraRotationX, 0f, 0f);
		}
	}

	public void PlayMovie()
	{
		StartCoroutine(PlayCinematic());
	}

	private IEnumerator PlayCinematic()
	{
		if (currentCinematic == 0)
		{
			cam2.camera.enabled = true;
			lis2.enabled = true;
			cam1.camera.enabled = false;
			lis1.enabled = false;
			player.control.enabled = false;

			if (currentLevel == 2)
			{
				cam2.animation.Play("Level2_Intro");
			}
			if (currentLevel == 3)
			{
				cam2.animation.Play("Level3_Intro");
			}
			if (currentLevel == 2)
			{
				// The intro waits 26 s on level 2 and 23 s on level 3. On any other level nothing
				// is yielded, and control returns in the same frame.
				yield return new WaitForSeconds(26f);
			}
			if (currentLevel == 3)
			{
				yield return new WaitForSeconds(23f);
			}

			cam1.camera.enabled = true;
			lis1.enabled = true;
			cam2.camera.enabled = false;
			lis2.enabled = false;
			player.control.enabled = true;

			currentCinematic += 1;
		}
		else if (currentCinematic == 1)
		{
			cam2.camera.enabled = true;
			lis2.enabled = true;
			cam1.camera.enabled = false;
			lis1.enabled = false;
			player.control.enabled = false;

			if (currentLevel == 3)
			{
				cam2.animation.Play("Level3_boss");
			}
			
			yield return new WaitForSeconds(12f);

			cam1.camera.enabled = true;
			lis1.enabled = true;
			cam2.camera.enabled = false;
			lis2.enabled = false;
			player.control.enabled = true;

			currentCinematic += 1;
		}
		else if (currentCinematic == 2)
		{
			cam2.camera.enabled = true;
			lis2.enabled = true;
			cam1.camera.enabled = false;
			lis1.enabled = false;
			player.control.enabled = false;
			// WaitForSeconds counts scaled time, so at 0.66 the 1.32 s wait below lasts about 2
			// real seconds.
			Time.timeScale = 0.66f;
			if (currentLevel == 3)
			{
				cam2.animation.Play("EndOfGame");
			}

			yield return new WaitForSeconds(1.32f);

			cam1.camera.enabled = true;
			lis1.enabled = true;
			cam2.camera.enabled = false;
			lis2.enabled = false;
			player.control.enabled = true;
			currentCinematic++;
			// currentCinematic is already 3 here, so this call runs the second half of the ending
			// right away.
			PlayMovie();

		}
		else if (currentCinematic == 3)
		{
			cam2.camera.enabled = true;
			lis2.enabled = true;
			cam1.camera.enabled = false;
			lis1.enabled = false;
			player.control.enabled = false;

			if (currentLevel == 3)
			{
				cam2.animation.Play("EndOfGame2");
			}

			// This wait is still scaled by 0.66, about 3 real seconds, before normal speed
			// returns.
			yield return new WaitForSeconds(2f);
			Time.timeScale = 1f;
			cam1.camera.enabled = true;
			lis1.enabled = true;
			cam2.camera.enabled = false;
			lis2.enabled = false;
			player.control.enabled = true;
			// After this, a further PlayMovie would replay step 0.
			currentCinematic = 0;
			// An object tagged Logic with a TakeSlam component is required. The blast uses a
			// 500-unit radius around the player.
			var slamAll = GameObject.FindGameObjectWithTag("Logic").GetComponent<TakeSlam>();
			slamAll.AreaDamageEnemies(player.transform.position, 500f, 9000000f);
			startFinal = true;
			OutroCinematic.Play();
		}
	}

	private void OnGUI()
	{
		if (startFinal)
		{
			float width = Screen.width;
			float height = Screen.height;
			// The rectangle covers the whole screen, so the outro movie is drawn over everything
			// while startFinal is set.
			Rect position = new Rect(Screen.width * 0f, Screen.height * 0f, width, height);
			GUI.DrawTexture(position, OutroCinematic);
		}
	}

	private void OnPlayerRespawn()
	{
		Vector3 eulerAngles = transform.parent.eulerAngles;
		// After a respawn the pivot takes the parent's pitch and yaw, instead of keeping the
		// angles from before death.
		this.rotationX = eulerAngles.x;
		this.rotationY = eulerAngles.y;
	}

	private void OnDestroy()
	{
		if (transform.parent.GetComponent<PlayerDeath>() != null)
		{
			// This unsubscribes only when the parent still has a PlayerDeath.
			transform.parent.GetComponent<PlayerDeath>().OnPlayerRespawn -= OnPlayerRespawn;
		}
	}

	public void InvertY()
	{
		// Toggles between 1 and -1; any other value becomes 1.
		if (this.invertY == 1f)
		{
			this.invertY = -1f;
		}
		else
		{
			this.invertY = 1f;
		}
	}
}
