using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and builds its scene with the example's Scene builder.
/// </summary>
public abstract class Host
{
	protected GameObject logic;
	protected GameObject player;

	protected Host()
	{
		Engine.Reset();
	}

	/// <summary>
	/// The Logic object, the player on the ground at the origin and the main camera, with a pad
	/// reported so that the player moves.
	/// </summary>
	protected void Level()
	{
		logic = Scene.Logic();
		logic.GetComponent<CheckForController>().usingController = true;
		player = Scene.Player(logic, new Vector3(0f, 0.5f, 0f));
		logic.GetComponent<DeathScreen>()._Halbjorn = player;
		Scene.Ground();
	}

	/// <summary>
	/// Holds the button for one frame, then lets it go for one.
	/// </summary>
	protected static void Press(string button)
	{
		Input.SetButton(button, true);
		Engine.Step();
		Input.SetButton(button, false);
		Engine.Step();
	}

	/// <summary>
	/// Pushes the axis for one frame, then lets it back to rest for one.
	/// </summary>
	protected static void Nudge(string axis, float value)
	{
		Input.SetAxis(axis, value);
		Engine.Step();
		Input.SetAxis(axis, 0f);
		Engine.Step();
	}

	protected static bool Shows(string texture)
	{
		return GUI.drawn.Any(d => d.texture != null && d.texture.name == texture);
	}

	protected static bool Heard(Component source, string clip)
	{
		return source.GetComponent<AudioSource>().played.Any(c => c.name == clip);
	}
}
