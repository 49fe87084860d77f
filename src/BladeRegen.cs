/*
 * Hides the blade's renderer in LoseBlade and shows it again in RegenBlade. Both isLeftBlade
 * branches do the same thing, so the flag has no effect.
 */
using UnityEngine;

public class BladeRegen : MonoBehaviour
{
	public bool isLeftBlade = true;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void LoseBlade()
	{
		if (this.isLeftBlade)
		{
			renderer.enabled = false;
		}
		if (!this.isLeftBlade)
		{
			renderer.enabled = false;
		}
	}

	public void RegenBlade()
	{
		if (this.isLeftBlade)
		{
			renderer.enabled = true;
		}
		if (!this.isLeftBlade)
		{
			renderer.enabled = true;
		}
	}
}
