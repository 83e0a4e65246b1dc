/*
 * Reads the shipped ball data for a new player and checks its thirty entries, the four event balls
 * with their not-for-sale text, and the prices of the balls on sale.
 */
using System.Linq;
using Xunit;

public class BallDataTests
{
	[Fact]
	public void ShippedBallDataGivesThirtyBallsWithTheEventBallsNotForSale()
	{
		Play.NewPlayer();
		var balls = Global.BallRead("Xml/BallData");
		Assert.Equal(30, balls.Count);
		Assert.Equal(new[] { 5, 6, 20, 29 }, Enumerable.Range(0, 30).Where(i => balls[i].sellType == 1));
		Assert.All(new[] { 5, 6, 20, 29 }, i => Assert.NotEqual("", balls[i].noneSellString));
		Assert.All(balls.Where(b => b.sellType == 0 && b.Num != 0 && b.Num != 10), b => Assert.True(b.Price > 0));
	}
}
