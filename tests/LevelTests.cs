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
		var e = Level.Enemy(new Vector3(3, 0, 0), 2, "Inimigo1");
		Host.Run(8f);
		Assert.Empty(Host.Errors);
		Assert.Equal("PlayerB(Clone)", s.Game.player1.name);
		Assert.True(s.ControlX.activeSelf);
		Assert.Equal(2, s.Game.ordas);
		e.EnableAI(null);
		Host.Run(8f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TwoPlayersStartCleanly()
	{
		Level.Save(slot: 2, players: 2, char1: 1, char2: 3);
		var s = Level.Build();
		Host.Run(8f);
		Assert.Empty(Host.Errors);
		Assert.True(s.Control1.activeSelf);
		Assert.True(s.Control2.activeSelf);
	}
}
