using UnityEngine;
using Xunit;

public class KnockbackTests : Host
{
	// An uppercut shot made as Claws makes it, next to its target.
	void Uppercut(GameObject target)
	{
		Claws claws = player.GetComponentInChildren<Claws>();
		GameObject shot = Object.Instantiate(claws._UpperProjectile, target.transform.position - new Vector3(0f, 0f, 1.5f), Quaternion.identity) as GameObject;
		shot.GetComponent<LockProjectile>().target = target;
	}

	[Fact]
	public void ForceHitLaunchesTheNextSlamsAndTheLandingHurtsNeighbours()
	{
		Level();
		GameObject enemy = Scene.Slasher(null, new Vector3(20f, 1f, 0f));
		GameObject neighbour = Scene.Slasher(null, new Vector3(23f, 1f, 0f));
		Engine.Run(0.5f);
		Uppercut(enemy);
		Engine.Run(0.4f);
		Assert.True(enemy.transform.position.y > 1.5f);
		Assert.False(enemy.GetComponent<UnitAI>().enabled);
		Assert.False(enemy.GetComponent<NavMeshAgent>().enabled);
		Assert.True(enemy.GetComponent<Recovery>().enabled);

		Uppercut(enemy);
		Engine.Run(0.6f);
		Assert.InRange(enemy.transform.position.y, 0.95f, 1.05f);
		Assert.True(enemy.GetComponent<UnitAI>().enabled);
		Assert.True(enemy.GetComponent<NavMeshAgent>().enabled);
		Assert.False(enemy.GetComponent<Recovery>().enabled);
		Assert.True(neighbour.GetComponent<Health>().health < 90f);
	}
}
