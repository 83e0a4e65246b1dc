/*
 * Plays the whole game through Play and Host and checks, by assertions, what the player sees and
 * what gets saved: boot and menu, daily resets, the tutorial, aiming and shooting, blocks, items,
 * bosses, gold and gauge, the ultimate, game over and tiers, pause and back key, and small
 * effects. Each test starts a fresh player, often with saved ints, boots the game and usually
 * starts a run. It then either plays through touches, clicks and waits, or sets engine statics and
 * calls the game's methods directly to reach a case quickly. Game time moves on through Host.Wait
 * and Host.Frame, so each check depends on the wait before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// The height the tests expect of the top row, 12.5 + 1.5625 = 14.0625; a turn's move puts a
	/// row 3.125 lower, so the row below sits at 10.9375.
	/// </summary>
	const float TopRow = 12.5f + 1.5625f;

	/// <summary>
	/// Builds a new list on each call, so a later call sees blocks that were added or removed
	/// since.
	/// </summary>
	static List<BlockInfo> Blocks() { return GameEngine.CurrentBlocks.Select(b => b.GetComponent<BlockInfo>()).ToList(); }

	/// <summary>The landing of the last ball, as the game calls it, then the rows' move.</summary>
	static void NextTurn()
	{
		// No ball is shot; the landing is called directly, and the one-second wait is what lets
		// the rows finish moving before the next check.
		Play.Engine.CheckLanding();
		Host.Wait(1f);
	}

	[Fact]
	public void BootShowsTheLogoByLanguageThenTheMenuWithTheSavedPlayer()
	{
		Play.NewPlayer();
		// Set after NewPlayer, which clears the language, so this boot picks the Korean logo.
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Korean");
		PlayerPrefs.SetInt("BestScore", 12);
		PlayerPrefs.SetInt("EXP", 60);
		// Only half a second of waiting, so the logo is still up; the 1.5 s wait below reaches the
		// menu.
		Play.Boot(wait: 0.5f);
		Assert.True(Play.Find("Korea") != null);
		Assert.Null(Play.Find("English"));
		Host.Wait(1.5f);
		Assert.Equal(30, Global.BallInfo.Count);
		Assert.Equal("12", Play.Text("BestScore"));
		Assert.Equal("Mastery_1", Play.Find("Main_Tier").GetComponent<UISprite>().spriteName);
		// The bar counts from the tier-1 threshold: 60 − 50 = 10, and tier 1 spans 50 to 200, a
		// width of 150, as the tier test below shows.
		Assert.Equal("10 / 150", Play.Text("Main_EXP"));
		Assert.Equal("Lobby", Global.BGM.clip.name);
		Assert.True(Global.BGM.isPlaying);
		Assert.True(Play.Find("NotiPopup") != null);

		Host.Click("btn_NotiClose");
		Play.StartRun();
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		Assert.True(Play.Find("Main_UI") != null);
		// Going home from a run must not bring the notice back.
		Assert.Null(Play.Find("NotiPopup"));

		AudioSource music = Global.BGM;
		// Loading PreLoad again without Play.Boot, which clears Global.Skins, so the checks below
		// show that a second boot neither starts new music nor adds the five skins again.
		UnityEngine.SceneManagement.SceneManager.LoadScene("PreLoad");
		Host.Wait(2f);
		Assert.Same(music, Global.BGM);
		Assert.Equal(5, Global.Skins.Count);
		Assert.True(Play.Find("Main_UI") != null);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void NewDayResetsTheDailyRewardsAndTheSameDayKeepsThem()
	{
		// The saved Date lies in the past, so boot treats it as a new day: RemainAD goes from 0
		// back to 5 and Date is rewritten as today's year * 10000 + month * 100 + day.
		Play.BootWith(("Date", 20000101), ("RemainAD", 0));
		Assert.True(PlayerData.DailyGold);
		Assert.Equal(5, PlayerData.RemainAD);
		Assert.Equal(DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day, PlayerPrefs.GetInt("Date"));

		PlayerPrefs.SetInt("RemainAD", 2);
		// Boot, not BootWith, keeps the same save folder; Date now equals today, so the RemainAD
		// of 2 is kept.
		Play.Boot();
		Assert.True(PlayerData.DailyGold);
		Assert.Equal(2, PlayerData.RemainAD);
	}

	[Fact]
	public void FirstRunStartsWithOneBlockItemAndBallUnderTheTutorialThatBackCloses()
	{
		Play.NewPlayer();
		Play.Boot();
		Host.Back();
		Play.StartRun();
		Assert.True(Play.Find("Tutorial") != null);
		// The tutorial pauses the game.
		Assert.Equal(0f, Time.timeScale);
		Assert.Single(GameEngine.CurrentBlocks);
		Assert.Single(GameEngine.Ball_Item);
		Assert.Single(GameEngine.Balls);
		Assert.Equal("x 1", Play.Text("Label_BallEA"));
		Assert.Equal("BEST 0", Play.Text("Label_BestScore"));

		// Back closes the tutorial without opening the pause menu, and the tutorial is then saved
		// as seen.
		Host.Back();
		Assert.Null(Play.Find("Tutorial"));
		Assert.Null(Play.Find("Pause_UI"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("bViewTuto"));
	}

	[Fact]
	public void TutorialButtonOpensThePopupAndItsCloseButtonShutsIt()
	{
		Play.BootWith();
		Host.Click("btn_Tutorial");
		Assert.True(Play.Find("Tutorial") != null);
		Host.Click("btn_TutorialClose");
		Assert.Null(Play.Find("Tutorial"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ShotHitsBlockLowersItsHpByTheBallsAttackAndTheTurnMovesTheRowsDown()
	{
		// Ball 1 is owned and selected, so the hit below takes away BallInfo[1].Attack.
		Play.BootWith(("Balls_1", 1), ("SelectBall", 1));
		Play.StartRun();
		BlockInfo block = Blocks()[0];
		// A known HP, so the loop below can stop at its first change and the expected value is 9
		// minus the attack.
		block.HP = 9;
		Vector3 at = block.transform.position;
		Play.Shoot(at.x, at.y);
		for (int i = 0; i < 180 && block.HP == 9; i++) Host.Frame();
		Assert.Equal(9 - Global.BallInfo[1].Attack, block.HP);
		Assert.Equal(block.HP.ToString(), block.txt_HP.text);
		Play.UntilTurn(1);
		Assert.Equal("1", Play.Text("Label_Score"));
		Assert.Equal(1, GameEngine.Score);
		// After the turn, the hit block sits one row step (3.125) lower and a new row sits one
		// step below TopRow.
		Assert.Equal(at.y - 3.125f, block.transform.position.y, 3);
		Assert.Contains(Blocks(), b => Math.Abs(b.transform.position.y - (TopRow - 3.125f)) < 0.01f);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void AimKeepsTheArrowBetweenItsAnglesAndIgnoresTouchesBelowTheLineOrWhileBallsFly()
	{
		Play.BootWith();
		Play.StartRun();
		Transform arrow = Play.Engine.DirectionArrow.transform;
		// A touch at y −16 lies below the aiming line and must not shoot.
		Host.Touch(0, -16);
		Host.Release();
		Assert.False(GameEngine.bShoot);

		Host.Touch(0, -5);
		// Dragging almost level to the right: dir.y is held at 0.25 and the arrow's z stays
		// between 12.5° and 15°, offset by −90.
		Host.Drag(10, -11.9f);
		Assert.Equal(0.25f, GameEngine.dir.y);
		Assert.InRange(arrow.rotation.z, 12.5f - 90f, 15f - 90f);
		// The same drag mirrored to the left keeps the arrow between 165° and 167.5°, offset by
		// −90.
		Host.Drag(-10, -11.9f);
		Assert.InRange(arrow.rotation.z, 165f - 90f, 167.5f - 90f);
		Host.Drag(3, 5);
		Vector2 aimed = GameEngine.dir;
		Host.Release();
		Assert.True(GameEngine.bShoot);
		Host.Wait(0.2f);
		// The ball leaves along the aimed direction, compared after normalizing both.
		Assert.Equal(aimed.normalized.x, GameEngine.Balls[0].GetComponent<Rigidbody2D>().velocity.normalized.x, 3);

		// A touch while balls are flying changes nothing: dir keeps its x and the arrow stays
		// hidden.
		Host.Touch(0, -5);
		Host.Drag(-8, 5);
		Host.Release();
		Assert.Equal(aimed.x, GameEngine.dir.x);
		Assert.False(Play.Engine.DirectionArrow.activeSelf);
	}

	[Fact]
	public void BallBouncesOffTheWallTakesTheItemAndTheFirstLandingSetsTheNextShot()
	{
		Play.BootWith();
		Play.StartRun();
		Ball ball = GameEngine.Balls[0];
		// Aiming low and far right makes the ball hit the right wall, so after 0.6 s it moves
		// left.
		Play.Shoot(10, -6);
		Host.Wait(0.6f);
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x < 0);
		Play.UntilTurn(1);
		// The ball lies on the floor at y −12, at the first landing point, where the next shot
		// starts.
		Assert.Equal(-12f, ball.transform.position.y);
		Assert.Equal(GameEngine.firstLandingPos.x, ball.transform.position.x, 3);
		Host.Wait(1f);
		Vector3 walker = Play.Engine.Syndra[0].transform.position;
		// The walker stands 2 units outward from the landing point: a landing at x 3 puts it at 5,
		// one at x −3 at −5.
		Assert.Equal(GameEngine.firstLandingPos.x + (GameEngine.firstLandingPos.x > 0 ? 2 : -2), walker.x, 3);

		GameObject item = GameEngine.Ball_Item.First(i => i.activeInHierarchy);
		Play.Shoot(item.transform.position.x, item.transform.position.y);
		Play.UntilTurn(2);
		Assert.Equal(2, GameEngine.Balls.Count);
		Assert.Equal("+ 1", Play.Engine.Label_GetBall.GetComponent<UILabel>().text);
		Assert.Equal("x 2", Play.Text("Label_BallEA"));
		for (int turn = 3; turn <= 8; turn++)
		{
			int balls = GameEngine.Balls.Count;
			item = GameEngine.Ball_Item.First(i => i.activeInHierarchy);
			// The label is hidden before each shot, so if it is still hidden after the turn no
			// ball was gained, read as "+ 0", and whatever it shows must match the real gain in
			// balls.
			Play.Engine.Label_GetBall.SetActive(false);
			Play.Shoot(item.transform.position.x, item.transform.position.y);
			Play.UntilTurn(turn);
			string label = Play.Engine.Label_GetBall.activeSelf ? Play.Engine.Label_GetBall.GetComponent<UILabel>().text : "+ 0";
			Assert.Equal("+ " + (GameEngine.Balls.Count - balls), label);
		}
	}

	[Fact]
	public void RowCountStaysWithinItsRangeAndEveryTenthTurnBringsTwoBosses()
	{
		Play.BootWith();
		Play.StartRun();
		int previous = 0;
		for (int turn = 1; turn <= 6; turn++)
		{
			NextTurn();
			// Phase 1 marks the newest row; its size stays within 1 to 4, and after a row of 4 the
			// next has at most 2.
			int row = GameEngine.Blocks.Count(b => b.activeInHierarchy && b.GetComponent<BlockInfo>().phase == 1);
			Assert.InRange(row, 1, 4);
			if (previous == 4) Assert.InRange(row, 1, 2);
			previous = row;
		}
		// The landing moves turn from 9 to 10, the turn that must bring two bosses of HP 22 with
		// Siege shown.
		GameEngine.turn = 9;
		Play.Engine.CheckLanding();
		List<BlockInfo> bosses = Blocks().Where(b => b.isBoss).ToList();
		Assert.Equal(2, bosses.Count);
		Assert.All(bosses, b => Assert.Equal(22, b.HP));
		Assert.All(bosses, b => Assert.True(b.Siege.activeSelf));
		Assert.InRange(Blocks().Count(b => b.transform.position.y == TopRow), 3, 4);
	}

	[Fact]
	public void EachBlockKindGivesItsGoldAndFillsTheGauge()
	{
		Play.BootWith();
		Play.StartRun();
		// Two turns first, so that the three cases below have blocks to use.
		NextTurn();
		NextTurn();
		List<BlockInfo> blocks = Blocks();
		(int kind, bool boss, int gold, int gauge)[] cases = { (0, false, 1, 1), (1, false, 10, 1), (0, true, 3, 2) };
		for (int i = 0; i < cases.Length; i++)
		{
			int gold = GameEngine.Gold, gauge = Play.Engine.Current_UltGuage;
			blocks[i].BlockType = cases[i].kind;
			blocks[i].isBoss = cases[i].boss;
			blocks[i].DestroyBlock();
			Assert.Equal(gold + cases[i].gold, GameEngine.Gold);
			Assert.Equal(gauge + cases[i].gauge, Play.Engine.Current_UltGuage);
			Assert.Contains(GameEngine.GoldLabelPool, l => l.gameObject.activeSelf && l.text == "+" + cases[i].gold);
		}
		Assert.Equal(GameEngine.Gold.ToString(), Play.Text("Label_Gold"));
	}

	[Fact]
	public void BombDestroysItsNeighboursAndShakesTheCameras()
	{
		Play.BootWith();
		Play.StartRun();
		for (int i = 0; i < 3; i++) NextTurn();
		List<BlockInfo> blocks = Blocks();
		// Lays the blocks on a grid of six per row, 3.75 apart in x and 3.125 in y; for example i
		// = 7 gives x −5.625, y 1.5625, so block 1 is next to block 0 and block 2 two columns
		// away.
		for (int i = 0; i < blocks.Count; i++) blocks[i].transform.position = new Vector3(-9.375f + 3.75f * (i % 6), 4.6875f - 3.125f * (i / 6), -1);
		blocks[0].BlockType = 2;
		// Kind 2 is the bomb: the adjacent block must go and the one two columns away must stay.
		blocks[0].DestroyBlock();
		Host.Wait(0.1f);
		Assert.False(blocks[1].gameObject.activeSelf);
		Assert.True(blocks[2].gameObject.activeSelf);
		Assert.Contains("isShake", Play.Engine.Camera_Anim.triggers);
		Assert.Contains("isShake", Play.Engine.UI_Camera_Anim.triggers);
	}

	[Fact]
	public void ClearingTheLastBlockGivesTheClearBonus()
	{
		Play.BootWith();
		Play.StartRun();
		BlockInfo block = Blocks()[0];
		block.BlockType = 0;
		Vector3 at = block.transform.position;
		Play.Shoot(at.x, at.y);
		for (int i = 0; i < 180 && block.gameObject.activeSelf; i++) Host.Frame();
		Assert.True(Play.Find("ClearBonus") != null);
		// One gold from the block plus a clear bonus of 3.
		Assert.Equal(1 + 3, GameEngine.Gold);
		// One gauge from the block plus 14, which is 20% of the full gauge of 70 used below.
		Assert.Equal(1 + 14, Play.Engine.Current_UltGuage);
		Assert.Equal("+3 Gold\n+20% Ultimate Guage", Play.Text("txt_ClearBonus"));
	}

	[Fact]
	public void UltimateWithAFullGaugeDestroysTheLowestRow()
	{
		Play.BootWith();
		Play.StartRun();
		NextTurn();
		// 70 fills the gauge, so the button appears.
		Play.Engine.GetUltimate(70);
		Assert.True(Play.Find("Ultimate_Button") != null);
		float lowest = Blocks().Min(b => b.transform.position.y);
		List<BlockInfo> upper = Blocks().Where(b => b.transform.position.y > lowest).ToList();
		int lowestRow = Blocks().Count - upper.Count;
		Host.Click("Ultimate_Button");
		Assert.True(Play.Find("BlackOut(Clone)") != null);
		Host.Wait(0.7f);
		Assert.Null(Play.Find("BlackOut(Clone)"));
		Assert.All(Blocks(), b => Assert.True(b.transform.position.y > lowest));
		Assert.All(upper, b => Assert.True(b.gameObject.activeSelf));
		// The gauge is spent on the ultimate, then each block of the destroyed row adds 1, so it
		// ends at the row's count.
		Assert.Equal(lowestRow, Play.Engine.Current_UltGuage);
		Assert.False(GameEngine.bShoot);
	}

	[Fact]
	public void BlockAtTheBottomEndsTheRunAndTheExpBarFillsIntoTheNextTier()
	{
		Play.BootWith(("EXP", 45), ("Skins_1", 1));
		Play.StartRun();
		GameEngine.Score = 9;
		// Phase 7 puts the block where the next move reaches the bottom, which ends the run.
		Blocks()[0].phase = 7;
		NextTurn();
		Assert.True(GameEngine.bGameOver);
		Assert.True(Play.Find("Result_UI") != null);
		// The landing raises the score from 9 to 10 before the result is shown.
		Assert.Equal("10", Play.Text("Result_Score"));
		Assert.Equal(10, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal("EXP +12", Play.Text("txt_EXP"));
		// 45 + 12 = 57: the EXP starts below the tier-1 threshold of 50 and ends above it.
		Assert.Equal(57, PlayerPrefs.GetInt("EXP"));
		Assert.True(Play.Find("Result_DailyBonus") != null);
		// Four seconds for the bar to fill; then it reads 57 − 50 = 7 of 150.
		Host.Wait(4f);
		Assert.Equal(1, PlayerData.Tier);
		Assert.Equal("Mastery_1", Play.Find("Result_Tier").GetComponent<UISprite>().spriteName);
		Assert.Equal("7 / 150", Play.Text("Result_EXP"));
	}

	[Fact]
	public void TierFollowsTheExpThresholdsAndTheTopTierUnlocksBall29()
	{
		// EXP 15650 gives tier 7 and unlocks ball 29.
		Play.BootWith(("EXP", 15650));
		Assert.Equal(7, PlayerData.Tier);
		Assert.Equal(1, PlayerPrefs.GetInt("Balls_29"));
		foreach ((int exp, int tier) in new[] { (50, 1), (199, 1), (200, 2), (650, 3), (1649, 3), (7650, 6), (15649, 6) })
		{
			// Tier is zeroed before each case, so Global.Tier works it out from EXP alone; from
			// the cases, tiers start at 50, 200, 650 and 1650, with 7650 in tier 6 and 15650 in
			// tier 7.
			PlayerData.Tier = 0;
			PlayerData.EXP = exp;
			Global.Tier();
			Assert.Equal(tier, PlayerData.Tier);
		}
	}

	[Fact]
	public void RestartAndHomeSaveGoldWithTheDailyBonusAndExpThenReload()
	{
		Play.BootWith();
		Play.StartRun();
		GameEngine.Gold = 7;
		GameEngine.Score = 3;
		Host.Click("btn_Pause");
		Host.Click("btn_PauseRetry");
		Host.Wait(1f);
		// 507 = 7 gold from the run + 500 of daily bonus, and EXP gets the score of 3.
		Assert.Equal(507, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(3, PlayerPrefs.GetInt("EXP"));
		Assert.True(Play.Find("InGame_UI") != null);
		Assert.Equal(0, GameEngine.turn);
		Assert.Single(GameEngine.Balls);

		GameEngine.Gold = 2;
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		// 509 = 507 + 2: no second daily bonus on going home.
		Assert.Equal(509, PlayerPrefs.GetInt("Gold"));
		Assert.True(Play.Find("Main_UI") != null);
		Assert.Null(Play.Find("InGame_UI"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void BackKeyPausesAndResumesInGameAndOpensTheExitPopupInTheMenu()
	{
		Play.BootWith();
		Play.StartRun();
		// In a run, Back pauses and a second Back resumes.
		Host.Back();
		Assert.True(Play.Find("Pause_UI") != null);
		Assert.Equal(0f, Time.timeScale);
		Host.Back();
		Assert.Null(Play.Find("Pause_UI"));
		Assert.Equal(1f, Time.timeScale);
		Host.Click("btn_Pause");
		Host.Click("btn_Resume");
		Assert.Null(Play.Find("Pause_UI"));

		// A second boot on the same save, to test Back in the menu.
		Play.Boot();
		Host.Click("btn_Shop");
		Host.Back();
		Assert.Null(Play.Find("SkinShop_UI"));
		Assert.True(Play.Find("Main_UI") != null);
		// In the menu, Back opens the exit popup.
		Host.Back();
		Host.Click("btn_ExitNo");
		Assert.Null(Play.Find("Exit_UI"));
		Host.Back();
		Host.Click("btn_ExitYes");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SmallPartsPlayTheirPart()
	{
		// EXP 49 is one below the tier-1 threshold of 50.
		Play.BootWith(("EXP", 49));
		Host.Click("btn_Shop");
		Assert.Contains("BaseButton", GameEngine.SFX.played);
		Camera preview = Play.Find("SkinPreview_Camera").GetComponent<Camera>();
		Assert.True(preview.enabled);
		Rect rect = preview.rect;
		// Compared after rounding to three decimals.
		Assert.Equal(new[] { 0.278f, 0.375f, 0.444f, 0.25f }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => MathF.Round(v, 3)));
		Host.Click("btn_SkinClose");
		// One frame after the shop closes, the preview camera is off.
		Host.Frame();
		Assert.False(preview.enabled);

		Play.StartRun();
		GameEngine.SFX.played.Clear();
		Host.Click("btn_Shop");
		// Clicking Shop during a run plays no button sound.
		Assert.DoesNotContain("BaseButton", GameEngine.SFX.played);
		BlockInfo block = Blocks()[0];
		block.DestroyBlock();
		GameObject effect = GameEngine.BreakEffectPool[0];
		Assert.True(effect.activeSelf);
		Host.Wait(0.6f);
		Assert.False(effect.activeSelf);

		Play.Engine.Main_TierUp_Effect.SetActive(true);
		Time.timeScale = 0;
		Host.Wait(0.5f);
		// With timeScale at 0, the tier-up particles still advance 0.5 s during a 0.5 s wait, so
		// they run on unscaled time.
		Assert.Equal(0.5f, Play.Engine.Main_TierUp_Effect.GetComponent<ParticleSystem>().simulatedTime, 2);
	}
}
