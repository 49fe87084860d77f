using UnityEngine;
using Xunit;

public class MovementTests : Host
{
	[Fact]
	public void PadWalksThePlayerTurnsItAndJumps()
	{
		Level();
		Engine.Step();
		Input.SetAxis("VerticalC", 1f);
		Engine.Run(1f);
		Input.SetAxis("VerticalC", 0f);
		Engine.Step();
		Assert.InRange(player.transform.position.z, 1.9f, 2.1f);
		Assert.InRange(player.transform.position.y, 0.49f, 0.52f);
		Assert.True(player.GetComponent<CharacterController>().isGrounded);

		Input.SetAxis("Horizontal 2", 1f);
		Engine.Run(0.5f);
		Input.SetAxis("Horizontal 2", 0f);
		Assert.InRange(player.transform.eulerAngles.y, 89f, 91f);

		Press("Jump");
		Engine.Run(0.2f);
		Assert.True(player.transform.position.y > 1.5f);
		Engine.Run(1.5f);
		Assert.InRange(player.transform.position.y, 0.49f, 0.52f);
	}
}
