using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	public LevelTests() : base("Level_B") { }

	[Fact]
	public void LevelStartsCleanly()
	{
		Level.Save(slot: 1, players: 1, char1: 2);
		var s = Level.Build();
		Host.Run(8f);
		Assert.Empty(Host.Errors);
		Assert.Equal("PlayerB(Clone)", s.Game.player1.name);
		Assert.True(s.ControlX.activeSelf);
	}
}
