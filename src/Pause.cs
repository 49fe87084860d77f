/*
 * Pause menu driven by the Pause button, which toggles the Paused property; that property also
 * freezes or unfreezes Time.timeScale. While paused, Update moves iSelect with the vertical axis
 * and acts on Enter. OnGUI draws the menu or the controls page and highlights iSelect. With no
 * joystick attached, OnGUI also sets iSelect from the mouse hover. Drawing is skipped while the
 * DeathScreen's startScript is set.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	
	public bool debug = false;

	int iSelect = 0;
	
	bool bPressed = false;
	bool bInverted = false;
	
	public GUISkin mySkin;
	
	public Texture GreyPause;
	public Texture PausedText;
	
	public Texture ResumeSelect;
	public Texture ResumeUnselect;
	public Texture InvertSelect;
	public Texture InvertUnselect;
	public Texture ControlsSelect;
	public Texture ControlsUnselect;
	
	public Texture XboxControl;
	public Texture PCControl;
	public Texture BackSelect;
	public Texture BackUnselect;
	
	public Texture QuitSelect;
	public Texture QuitUnselect;
	public Texture InvertOn;
	public Texture InvertOff;
	
	public bool paused = false;
	
	bool bInControls = false;
	
	DeathScreen ds;
	
	// Use this for initialization
	void Start ()
	{
		// The scene starts running at normal speed whatever time scale was left from before.
		Time.timeScale = 1.0f;
		
		// OnGUI reads ds on every call, so a DeathScreen is expected on this same object.
		ds = GetComponent<DeathScreen>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//Pause
		if(Input.GetButtonDown("Pause"))
		{
			// This goes through the property rather than the field, so the time scale follows the
			// pause state.
			Paused = !Paused;
			bInControls = false;
			iSelect = 0;
		}
		
		if(paused)
		{
			// The clamp runs before the step below, so a step past either end leaves iSelect at -1
			// or 4 until the next Update pulls it back. The controls page has only entry 0, its
			// Back button.
			if(!bInControls)
				iSelect = Mathf.Clamp(iSelect, 0, 3);
			else
				iSelect = Mathf.Clamp(iSelect, 0, 0);
			
			//Up And Down
			float controllerCheck = Input.GetAxis("VerticalC");
			
			// bPressed latches a stick push so that holding it moves one entry only. For example,
			// a push to 0.8 steps up once, and the stick must return inside ±0.3 before it steps
			// again. A positive axis value moves up, which lowers the index.
			if(!bPressed && controllerCheck > 0.3f)
			{
				iSelect--;
				bPressed = true;
			}
			
			if(!bPressed && controllerCheck < -0.3f)
			{
				iSelect++;
				bPressed = true;
			}
			
			if(controllerCheck < 0.3 && controllerCheck > -0.3f)
				bPressed = false;
			
			//Options
			
			if(Input.GetButtonDown("Enter"))
			{
				if(!bInControls)
				{
					// Entries are 0 resume, 1 invert Y, 2 controls page and 3 quit to the main
					// menu.
					if(iSelect == 0)
					{
						Paused = false;
					}
					else if(iSelect == 1)
					{
						// The message goes to this object and its children. bInverted only tracks
						// the state for the on/off indicator.
						BroadcastMessage("InvertY", SendMessageOptions.DontRequireReceiver);
						bInverted = !bInverted;
					}
					else if(iSelect == 2)
					{
						iSelect = 0;
						bInControls = true;
					}
					else
					{
						// Unpausing first restores the time scale to 1 before the main menu loads.
						Paused = false;
						Application.LoadLevel("MainMenu");
					}
				}
				else
					bInControls = false;
			}
		}
	}
	
	void OnGUI()
	{
		// The cursor is locked only during play, outside the death screen.
		if(!paused && !ds.startScript)
			Screen.lockCursor = true;
		
		if(paused)
		{
		  if(!ds.startScript)
		  {
			if(!bInControls)
			{
			float xDim = Screen.width;
            float yDim = Screen.height;
			
            Rect GreyTex = new Rect(Screen.width * 0f, Screen.height * 0f, xDim, yDim);
            GUI.DrawTexture(GreyTex, GreyPause);
			
            Rect PausedT = new Rect(Screen.width * 0.35f, Screen.height * 0.15f, Screen.width * 0.3f, Screen.height * 0.15f);
            GUI.DrawTexture(PausedT, PausedText);
			
            // Rects are fractions of the screen. On a 1920x1080 screen, Resume sits at (768, 378)
            // with a size of 384x108.
            Rect Resume = new Rect(Screen.width * 0.4f, Screen.height * 0.35f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(Resume, ResumeUnselect);
			
            Rect Invert = new Rect(Screen.width * 0.4f, Screen.height * 0.45f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(Invert, InvertUnselect);
			
            Rect Controls = new Rect(Screen.width * 0.375f, Screen.height * 0.55f, Screen.width * 0.25f, Screen.height * 0.1f);
            GUI.DrawTexture(Controls, ControlsUnselect);
			
            Rect Quit = new Rect(Screen.width * 0.4f, Screen.height * 0.65f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(Quit, QuitUnselect);
			
			// The selected texture is drawn over the unselected one, in the same rect.
			if(iSelect == 0)
			{
            Rect ResumeSel = new Rect(Screen.width * 0.4f, Screen.height * 0.35f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(ResumeSel, ResumeSelect);
			}
			
			if(iSelect == 1)
			{
            Rect InvertSel = new Rect(Screen.width * 0.4f, Screen.height * 0.45f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(InvertSel, InvertSelect);
			}
			
			if(iSelect == 2)
			{
            Rect ControlsSel = new Rect(Screen.width * 0.375f, Screen.height * 0.55f, Screen.width * 0.25f, Screen.height * 0.1f);
            GUI.DrawTexture(ControlsSel, ControlsSelect);
			}
			else if(iSelect == 3)
			{
            Rect QuitSel = new Rect(Screen.width * 0.4f, Screen.height * 0.65f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(QuitSel, QuitSelect);
			}
			
			if(bInverted)
			{
            Rect Enabled = new Rect(Screen.width * 0.35f, Screen.height * 0.462f, Screen.width * 0.045f, Screen.height * 0.08f);
            GUI.DrawTexture(Enabled, InvertOn);
			}
			else
			{
            Rect Disabled = new Rect(Screen.width * 0.35f, Screen.height * 0.462f, Screen.width * 0.045f, Screen.height * 0.08f);
            GUI.DrawTexture(Disabled, InvertOff);
			}

			// With no joystick attached, the menu works by mouse. Input.mousePosition counts y
			// from the bottom, but GUI rects count it from the top, hence the flip. For example,
			// mouse y 700 at height 1080 becomes 380, which falls inside Resume (378 to 486).
			if(Input.GetJoystickNames().Length <= 0)
			{
				Screen.lockCursor = false;
				
				Vector2 mousePos = Input.mousePosition;
				
				mousePos.y = Screen.height - mousePos.y;
   
   		 		// Hover overwrites iSelect on every OnGUI call, so while the mouse rests on a
   		 		// button it wins over stick steps.
   		 		if (Resume.Contains(mousePos))
					iSelect = 0;

  		 		if (Invert.Contains(mousePos))
					iSelect = 1;

   		 		if (Controls.Contains(mousePos))
					iSelect = 2;

   		 		if (Quit.Contains(mousePos))
					iSelect = 3;
			}
			
		} //If !bInControls
		
		// Back is always drawn selected here. The control diagram shown depends on whether a
		// joystick is attached.
		if(bInControls)
		{
			float xDim = Screen.width;
            float yDim = Screen.height;
			
            Rect GreyTex = new Rect(Screen.width * 0f, Screen.height * 0f, xDim, yDim);
            GUI.DrawTexture(GreyTex, GreyPause);
			
            Rect PausedT = new Rect(Screen.width * 0.35f, Screen.height * 0.15f, Screen.width * 0.3f, Screen.height * 0.15f);
            GUI.DrawTexture(PausedT, PausedText);
			
            Rect Back = new Rect(Screen.width * 0.75f, Screen.height * 0.85f, Screen.width * 0.2f, Screen.height * 0.1f);
            GUI.DrawTexture(Back, BackSelect);
			
			if(Input.GetJoystickNames().Length <= 0)
			{
            Rect Controls = new Rect(Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.5f);
            GUI.DrawTexture(Controls, PCControl);
			
				Screen.lockCursor = false;
				
				Vector2 mousePos = Input.mousePosition;
				
				mousePos.y = Screen.height - mousePos.y;
   
   		 		if (Back.Contains(mousePos))
					iSelect = 0;
			}
			else
			{
            Rect Controls = new Rect(Screen.width * 0.225f, Screen.height * 0.35f, Screen.width * 0.55f, Screen.height * 0.5f);
            GUI.DrawTexture(Controls, XboxControl);
			}
		}
		
		} //If !startScript
		}

	}
	
	/// <summary>
	/// Setting paused directly skips the time scale change, so this property is the way to pause.
	/// </summary>
	public bool Paused
	{
		get { return paused;
		}
		set
		{
			paused = value;
			if(paused) 
			{
				Time.timeScale = 0f; // freeze game if paused
			} else 
			{
				Time.timeScale = 1f; //unfreeze
			}
		}
	}
}
