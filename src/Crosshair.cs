/*
 * Draws crosshairImage centred on screen every OnGUI call by offsetting its top-left corner by
 * half its size.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour {
	
	public Texture2D crosshairImage;
	public float ySpeed  = 5.0f;
	void Start () {
	}
	
	void Update () {
	
	}
	
	void OnGUI(){
		
		float posX = Screen.width/2 - crosshairImage.width/2;
		float posY = Screen.height/2 - crosshairImage.height/2;
		
		GUI.DrawTexture(new Rect(posX, posY, crosshairImage.width, crosshairImage.height), crosshairImage);
			
	}
	
}
