using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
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
	/// A trigger box across the path, z units ahead of the player.
	/// </summary>
	protected static GameObject Trigger(string name, float z)
	{
		GameObject area = new GameObject(name);
		area.transform.position = new Vector3(0f, 1f, z);
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.size = new Vector3(6f, 2f, 1f);
		box.isTrigger = true;
		return area;
	}

	/// <summary>
	/// Walks forward on the pad for two seconds.
	/// </summary>
	protected static void Walk()
	{
		Input.SetAxis("VerticalC", 1f);
		Engine.Run(2f);
		Input.SetAxis("VerticalC", 0f);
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

	/// <summary>
	/// A slasher that stands still: with neither wander nor patrol it never starts combat.
	/// </summary>
	protected static GameObject Dummy(Vector3 at)
	{
		GameObject enemy = Scene.Slasher(null, at);
		enemy.GetComponent<UnitAI>().canWander = false;
		return enemy;
	}

	/// <summary>
	/// A bomber: UnitAIBomber with its FrogWeapon lobbing bombs that spawn a minion on a miss.
	/// </summary>
	protected static GameObject Bomber(Vector3 at)
	{
		GameObject bomber = new GameObject("Bomber");
		bomber.layer = Scene.EnemyLayer;
		bomber.transform.position = at;
		bomber.AddComponent<SphereCollider>().radius = 1f;
		bomber.AddComponent<Rigidbody>();
		bomber.AddComponent<AudioSource>();
		Health health = bomber.AddComponent<Health>();
		health.unitHeight = 1f;
		health.upperForce = 1200f;
		bomber.AddComponent<BomberRecovery>().enabled = false;
		bomber.AddComponent<TakeSlam>();
		UnitAIBomber ai = Scene.Art(bomber.AddComponent<UnitAIBomber>());
		ai.enemyMask = 1 << Scene.PlayerLayer;
		ai._RagDoll = Engine.Prefab("BomberRagDoll");
		ai._RageSpirit = Engine.Prefab("RageSpirit");
		ai._RageSpirit.AddComponent<RageSpirit>().collect = Engine.Prefab("SpiritCollect");
		Scene.Child(bomber, "Model", Vector3.zero).AddComponent<Animator>();
		GameObject frog = Scene.Child(bomber, "Frog", new Vector3(0f, 0.5f, 1.4f));
		frog.AddComponent<AudioSource>();
		FrogWeapon weapon = Scene.Art(frog.AddComponent<FrogWeapon>());
		weapon._frogBomb = Bomb("FrogBomb");
		weapon.spit = Engine.Prefab("Spit");
		return bomber;
	}

	protected static GameObject Bomb(string name)
	{
		GameObject bomb = Engine.Prefab(name);
		bomb.AddComponent<SphereCollider>().radius = 0.3f;
		bomb.AddComponent<Rigidbody>();
		bomb.AddComponent<TrailRenderer>();
		bomb.AddComponent<AudioSource>();
		BallisticProjectile shot = Scene.Art(bomb.AddComponent<BallisticProjectile>());
		shot.uppercut = false;
		shot.worldHitEffect = Engine.Prefab("BombSplash");
		shot._minion = Engine.Prefab("Minion");
		shot._minion.tag = "minion";
		return bomb;
	}

	/// <summary>
	/// Something on the player's layer with no Health, for enemies to aim at.
	/// </summary>
	protected static GameObject Decoy(Vector3 at)
	{
		GameObject decoy = new GameObject("Decoy");
		decoy.layer = Scene.PlayerLayer;
		decoy.transform.position = at;
		decoy.AddComponent<SphereCollider>();
		return decoy;
	}

	protected static int Count(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name);
	}

	/// <summary>
	/// Steps frames until the condition holds, for at most the given seconds.
	/// </summary>
	protected static bool Until(Func<bool> condition, float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.02f)
		{
			if (condition())
				return true;
			Engine.Step();
		}
		return condition();
	}

	/// <summary>
	/// The attack button, then the attack clip's curve reaching 1, as the animator controller
	/// plays it: Fire1 picks the hand by RightToLeft, Fire2 is the uppercut.
	/// </summary>
	protected void Attack(string button)
	{
		Animator animator = player.GetComponentInChildren<Animator>();
		Input.SetAxis(button, 1f);
		Engine.Step();
		Input.SetAxis(button, 0f);
		Assert.True(animator.GetBool(button));
		string curve = button == "Fire2" ? "Fire2Trigger" : animator.GetBool("RightToLeft") ? "Fire1Trigger_Right" : "Fire1Trigger_Left";
		animator.SetFloat(curve, 1f);
		Engine.Step();
		animator.SetFloat(curve, 0f);
		Engine.Step();
	}

	/// <summary>
	/// A slasher's blade shot in flight, with the given damage.
	/// </summary>
	protected static Projectile Shoot(Vector3 at, Vector3 velocity, float damage)
	{
		GameObject bolt = UnityEngine.Object.Instantiate(Scene.Bolt(), at, Quaternion.LookRotation(velocity)) as GameObject;
		bolt.rigidbody.velocity = velocity;
		Projectile shot = bolt.GetComponent<Projectile>();
		shot.damageMin = damage;
		shot.damageMax = damage;
		return shot;
	}

	/// <summary>
	/// What the scripts log while the given steps run.
	/// </summary>
	protected static string Logged(Action run)
	{
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try
		{
			run();
		}
		finally
		{
			Console.SetError(error);
		}
		return log.ToString();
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
