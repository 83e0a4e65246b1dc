using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void ShotHitsBlockLowersItsHpByTheBallsAttackAndTheTurnMovesTheRowDown()
	{
		Play.BootWith(("Balls_1", 1), ("SelectBall", 1));
		Play.StartRun();
		BlockInfo block = GameEngine.CurrentBlocks[0].GetComponent<BlockInfo>();
		block.HP = 9;
		Vector3 at = block.transform.position;
		Play.Shoot(at.x, at.y);
		for (int i = 0; i < 180 && block.HP == 9; i++) Host.Frame();
		Assert.Equal(9 - Global.BallInfo[1].Attack, block.HP);
		Assert.Equal(block.HP.ToString(), block.txt_HP.text);
		Play.UntilTurn(1);
		Assert.Equal("1", Play.Text("Label_Score"));
		Assert.Equal(at.y - 3.125f, block.transform.position.y, 3);
		Assert.Equal(0, Host.Errors);
	}
}
