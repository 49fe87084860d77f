/*
 * Fades in a full-screen texture and loads the next level once PortWhatIsInside is called. The
 * fade alpha climbs from 0 to 1 over fLoaded seconds. After a 1 s wait, LoadLevel ends rage mode
 * and loads Level2 or Level3; other nextLevel values load nothing.
 */
using UnityEngine;
using System.Collections;

public class NextLevelPortal : MonoBehaviour
{
	public int nextLevel = 2;
	public Texture tLoadLevel;
	private float fLoaded = 1f;
	private float fLoading;
	private float LoadingAlpha;
	private float fLoadAlpha;
	private bool bNextLevel;
	private RageMode rg;
	// Use this for initialization
	void Start ()
	{
		// Requires an object tagged Player that carries RageMode.
		rg = GameObject.FindGameObjectWithTag("Player").GetComponent<RageMode>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(bNextLevel == true)
		{
			fLoading += Time.deltaTime;
			LoadingAlpha = fLoading / fLoaded;
			fLoadAlpha = Mathf.Clamp(LoadingAlpha, 0f, 1f);
		}
	}
	
	public void PortWhatIsInside()
	{
		bNextLevel = true;
		StartCoroutine(LoadLevel());
	}
	
	public void OnGUI()
	{
		if(bNextLevel == true)
		{
			Color c = GUI.color;
			c.a = fLoadAlpha;
			GUI.color = c;
			
			float width = Screen.width;
			float height = Screen.height;
			Rect HitRect = new Rect(Screen.width * 0, Screen.height * 0 , width, height);
			GUI.DrawTexture(HitRect, tLoadLevel);
			
			c.a = 1f;
			GUI.color = c;
		}
	}
	
	private IEnumerator LoadLevel() {
		yield return new WaitForSeconds(1f);
		if(nextLevel == 2){			
			rg.EndRage();
			Application.LoadLevel("Level2");
		}
		if(nextLevel == 3){			
			rg.EndRage();
			Application.LoadLevel("Level3");
		}
		yield return null;
	}
}
