using UnityEngine;
using System.Collections;
using System;
/*
 * This script displays the death screen and allows the player to respawn from
 * the last checkpoint they bothered to go to, including where on the map they 
 * go
*/
public class DeathScreen : MonoBehaviour {

    /// <summary>
    /// Stays false until ShowScreen sets it; while false, Update only tracks the spawn point and
    /// OnGUI draws nothing.
    /// </summary>
    public bool startScript;//we don't start this script yet, only after the Player fails.
    private int iSelect;//to help us change between textures
    private bool bPressed;//checks if a button is pressed or not
    private bool usingController;//checks if we're using a gamepad or not
    //screen and button textures
    public Texture tDeathScreen;
    public Texture ResumeSelect;
    public Texture ResumeUnselect;
    public Texture QuitSelect;
    public Texture QuitUnselect;
    /// <summary>
    /// OnGUI indexes this with iTipNumber, which cycles 0 to 3, so at least four entries must be
    /// assigned.
    /// </summary>
    public Texture[] Tips;//array and their particular textures, well
    //really just textures. There's at least 4.

    private Transform SpawnPoint;//where he spawns at
    /// <summary>
    /// No upper bound here: numbers past 8, or ones whose CheckPoint field is empty, leave
    /// SpawnPoint at the last point picked.
    /// </summary>
    public int CheckPointNumber;//which point he spawns at, the higher the number
    //the closer to the end he respawns at
    private int iTipNumber;//wut tip for dat tip gui.
    public GameObject _Halbjorn;//the player object

    public Transform CheckPoint;//checkpoints, the first one is the starting
    //point
    public Transform CheckPoint1;
    public Transform CheckPoint2;
    public Transform CheckPoint3;
    public Transform CheckPoint4;
    public Transform CheckPoint5;
    public Transform CheckPoint6;
    public Transform CheckPoint7;
    public Transform CheckPoint8;

    public AudioClip CheckPointSound;
    public AudioClip DeathScreenMusic;

    public int level = 1;
    private GateLogic gl;
	
    private void Start()
    {
        if (CheckPoint)//Starting point is CheckPoint 0.
        {
            SpawnPoint = CheckPoint;
        }
		
        // Needs an object tagged Logic carrying GateLogic, since ShowScreen and the respawn both
        // use gl.
        gl = GameObject.FindWithTag("Logic")
			.GetComponent<GateLogic>();//find the gate logic
    }

    private void Update()
    {
        // Runs every frame, so a change from AddCheckNumber moves SpawnPoint on the next Update.
        if(CheckPointNumber == 1 && CheckPoint1)//there is no way to save
        {//this, so we just check to see which number we're at, and check if the 
            //Transform is null. If it's not, we set it to that point's location
            SpawnPoint = CheckPoint1;
        }
        if(CheckPointNumber == 2 && CheckPoint2)
        {
            SpawnPoint = CheckPoint2;
        }
        if(CheckPointNumber == 3 && CheckPoint3)
        {
            SpawnPoint = CheckPoint3;
        }
        if (CheckPointNumber == 4 && CheckPoint4)
        {
            SpawnPoint = CheckPoint4;
        }
        if (CheckPointNumber == 5 && CheckPoint5)
        {
            SpawnPoint = CheckPoint5;
        }
        if (CheckPointNumber == 6 && CheckPoint6)
        {
            SpawnPoint = CheckPoint6;
        }
        if (CheckPointNumber == 7 && CheckPoint7)
        {
            SpawnPoint = CheckPoint7;
        }
        if (CheckPointNumber == 8 && CheckPoint8)
        {
            SpawnPoint = CheckPoint8;
        }
        if(startScript)//If the Player doesn't die nothing should be blocked
        {//out.
            iSelect = Mathf.Clamp(iSelect, 0, 1);//keep the menu within 0 and 1
            //for both selections

            if(!usingController)
            {
                float keyboardCheck = Input.GetAxis("Vertical");
                // bPressed latches one selection per push; the stick must come back inside the
                // ±0.3 dead zone before the next push counts.
                if (!bPressed && (keyboardCheck > 0.3f))//pushing up selects
                {//the resume option
                    iSelect = 0;
                    bPressed = true;
                }
                if (!bPressed && (keyboardCheck < -0.3f))
                {
                    iSelect = 1;
                    bPressed = true;
                }
                if (keyboardCheck < 0.3 && keyboardCheck > -0.3f)
                {
                    bPressed = false;
                }
            }

            // usingController only changes through CheckController, so the keyboard axis is read
            // until that is called.
            if(usingController)
            {
                float controllerCheck = Input.GetAxis("VerticalC");
                if (!bPressed && (controllerCheck > 0.3f))
                {//same thing with the gamepad axis
                    iSelect = 0;
                    bPressed = true;
                }
                if (!bPressed && (controllerCheck < -0.3f))
                {
                    iSelect = 1;
                    bPressed = true;
                }
                if (controllerCheck < 0.3 && controllerCheck > -0.3f)
                {
                    bPressed = false;
                }
            }

            if (Input.GetButtonDown("Enter"))//respawn or quit
            {
                if(iSelect == 0)
                {
                    // With no SpawnPoint the menu stays up and nothing respawns, but the tip below
                    // still advances.
                    if (SpawnPoint)
                    {
                        startScript = false;//stop the code
                        _Halbjorn.gameObject.SetActive(true);//Activate Halbjorn
                        // Places the player 1 unit lower on z than the checkpoint, e.g. a
                        // checkpoint at z = 10 puts him at z = 9.
                        _Halbjorn.transform.position = new Vector3(SpawnPoint.transform.position.x,
                            SpawnPoint.transform.position.y, 
                            SpawnPoint.transform.position.z-1.0f);//Transform the 
                        //x, y, and z with a small offset for the z
                        _Halbjorn.transform.rotation = SpawnPoint.transform.rotation;
                        PlayerDeath pd = _Halbjorn.GetComponent<PlayerDeath>();
                        pd.OnRessurection();
                        // Replaces the death music ShowScreen put on gl's AudioSource with the
                        // out-of-battle track.
                        gl.PlayMusic();
                    }

                    //==============tip change==============
                    iTipNumber++;
                    // Tips cycle 0, 1, 2, 3, 0 on every resume press.
                    if (iTipNumber >= 4)//the tips restart once we reach 4.
                    {
                        iTipNumber = 0;
                    }
                }

                if(iSelect == 1)
                {
                    // The scene named MainMenu must be in the build settings for this load to find
                    // it.
                    Application.LoadLevel("MainMenu");
                }
            }
        }

    }

    public void scriptIsAlive()//start showing the death screen
    {
        StartCoroutine(ShowScreen());
    }

    IEnumerator ShowScreen()//wait, switch the music and start this script
    {
        // The menu and death music start 3 seconds after scriptIsAlive; Enter does nothing until
        // then.
        yield return new WaitForSeconds(3);

		// Play death sound/music
		gl.audio.Stop();
		gl.audio.clip = DeathScreenMusic;
		gl.audio.Play();
		
		// Enable death menu
        startScript = true;
    }

    public void AddCheckNumber()//move the respawn point one checkpoint further
    {
        // GateLogic calls this once per opened gate; Update then moves SpawnPoint on the next
        // frame.
        CheckPointNumber++;
        if (CheckPointSound)//play sound.
        {
            // GateLogic finds this component on its own object, so this is the same AudioSource as
            // the music; PlayOneShot layers on top without changing its clip.
            audio.PlayOneShot(CheckPointSound);
        }
    }

    private void OnGUI()//draw screens and icon
    {
        if(startScript)//only if we die
        {
            float width = Screen.width;
            float height = Screen.height;
            Rect buttonRect = new Rect(Screen.width * 0f, Screen.height * 0f, width, height);
            GUI.DrawTexture(buttonRect, tDeathScreen);//draw this on screen

            Rect restartRect = new Rect(Screen.width * 0.4f, Screen.height * 0.35f,
                Screen.width * 0.20f, Screen.height * 0.15f);
            GUI.DrawTexture(restartRect, ResumeUnselect);
            //resume button

            Rect quitRect = new Rect(Screen.width * 0.40f, Screen.height * 0.55f, 
                Screen.width * 0.20f, Screen.height * 0.15f);
            GUI.DrawTexture(quitRect, QuitUnselect);
            //quit button

            Rect tipRand = new Rect(Screen.width * 0.20f, Screen.height * 0.65f,
                Screen.width * 0.60f, Screen.height * 0.40f);
            GUI.DrawTexture(tipRand, Tips[iTipNumber]);
            //the tips

            //check to see which option they are hovering over and change it
            //to the "Select" color
            if (iSelect == 0)
            {
                // The selected texture is drawn over the unselected one at the same rect, so it
                // must be drawn after it.
                Rect restartRect1 = new Rect(Screen.width * 0.40f, Screen.height * 0.35f,
                    Screen.width * 0.20f, Screen.height * 0.15f);
                GUI.DrawTexture(restartRect1, ResumeSelect);
            }
            if (iSelect == 1)
            {
                Rect quitRect1 = new Rect(Screen.width * 0.40f, Screen.height * 0.55f,
                    Screen.width * 0.20f, Screen.height * 0.15f);
                GUI.DrawTexture(quitRect1, QuitSelect);
            }
            // Mouse hover works only when no joystick names are reported, and then sets iSelect on
            // every GUI pass.
            if (Input.GetJoystickNames().Length <= 0)
            {//if we're not using a controller, we use the mouse.
                Debug.Log("joystick is unplugged");
                Screen.lockCursor = false;
                Debug.Log(Screen.lockCursor);
                Vector2 pos = Input.mousePosition;//find mouse position
                // Input.mousePosition counts y from the bottom, GUI rects from the top; at height
                // 1080, mouse y 1000 becomes 80.
                pos.y = Screen.height - pos.y;//find mouse position Y axis

                if (restartRect.Contains(pos))//if the mouse is on the resume
                {//option
                    iSelect = 0;
                }
                if (quitRect.Contains(pos))//if the mouse is on the quit option
                {
                    iSelect = 1;
                }
            }
        }
    }

    public void CheckController(bool control)
    {// called from the Main Menu to  let us know we're using a controller
        usingController = control;
    }
}
