/*
 * Shows an end screen once OutroTrigger is called. From then on, Update holds Time.timeScale at 0
 * every frame and OnGUI draws a full-screen texture with a back button over it. Pressing Enter
 * restores the time scale and loads the MainMenu scene.
 */
using UnityEngine;

public class OutroTriggerScript : MonoBehaviour {
	
	public Texture ComingSoon;
	public Texture BackSelected;

	int iSelect = 0;
	
	bool bIsTriggered = false;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(bIsTriggered)
		{
			// This is set on every frame while triggered, so the game stays frozen even if another
			// script writes the time scale.
			Time.timeScale = 0.0f;
			
			if(Input.GetButtonDown("Enter") && iSelect == 0)
			{
				Time.timeScale = 1.0f;
				Application.LoadLevel("MainMenu");
				
				bIsTriggered = false;
			}
		}
	}
	
	public void OutroTrigger()
	{
		bIsTriggered = true;
	}
	
	void OnGUI()
	{
		if (bIsTriggered && iSelect == 0)
		{
		float xDim = Screen.width;
        float yDim = Screen.height;
        
        Rect QuitRect = new Rect(Screen.width * 0f, Screen.height * 0f, xDim, yDim);
        GUI.DrawTexture(QuitRect, ComingSoon);
		
        Rect Cont = new Rect(Screen.width * 0.5f + Screen.width * 0.25f, Screen.height * 0.5f + Screen.width * 0.15f, 412.5f, 150);
        GUI.DrawTexture(Cont, BackSelected);
		}
	}
}
