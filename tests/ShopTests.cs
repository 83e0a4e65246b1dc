/*
 * Runs the skin and ball shops, gacha, rewarded and interstitial ads, promotions, daily bonus,
 * sound and reset flows. Each test checks the PlayerData fields and PlayerPrefs keys that result,
 * and some reboot with Play.Boot to show that values survive a relaunch. Gold amounts are traced
 * from the seeded value through each price or reward. Sold and NewBalls count which balls came
 * from buying or gacha. PlayToGameOver forces a one-shot game over for the result screen tests.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Packs today's date as year * 10000 + month * 100 + day, so month 3, day 7 adds 307. Tests
	/// compare it with the saved "Date" key.
	/// </summary>
	static int Today { get { return DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day; } }
	/// <summary>
	/// Indices 1 to 29 without 5, 6, 20 and 29, which gives 25 entries. The tests expect 5 and 6
	/// from promotions and 20 from sharing, and expect gacha never to give these or 29.
	/// </summary>
	static readonly int[] Sold = Enumerable.Range(1, 29).Where(i => i != 5 && i != 6 && i != 20 && i != 29).ToArray();

	static void ScrollTo(string list, int from, int to)
	{
		// Each item step scrolls one ItemSpacing, and the sign follows the direction. Going from 0
		// to 5 scrolls by -5 spacings, and going from 5 to 1 by +4.
		Assert.True(Host.Scroll(list, -Scenes.SceneBuilder.ItemSpacing * (to - from)));
		Assert.Equal(to, ShopManager.ItemNum);
	}

	static bool Shown(string name) { return Play.Find(name) != null; }

	/// <summary>
	/// Counts owned balls from Sold, also leaving out 10, so gacha gains can be counted from a
	/// fresh save.
	/// </summary>
	static int NewBalls { get { return Sold.Count(i => i != 10 && PlayerData.Balls[i] == 1); } }

	/// <summary>Lets the first row reach the bottom after one shot; the run ends there.</summary>
	static void PlayToGameOver()
	{
		BlockInfo block = GameEngine.CurrentBlocks[0].GetComponent<BlockInfo>();
		// HP 999 keeps the single shot from destroying the block before the turn ends.
		block.HP = 999;
		block.phase = 7;
		Play.Shoot(0f, 10f);
		Play.UntilTurn(1);
		Host.Wait(1f);
		Assert.True(GameEngine.bGameOver);
		Assert.NotNull(Play.Find("Result_UI"));
	}

	[Fact]
	public void ReviveAdClearsBlocksBelowTwoAndPlayGoesOn()
	{
		Play.BootWith();
		Play.StartRun();
		PlayToGameOver();
		Assert.True(Host.Click("Revive_AD"));
		Host.Wait(0.5f);
		Assert.Null(Play.Find("Result_UI"));
		Assert.NotNull(Play.Find("InGame_UI"));
		Assert.False(GameEngine.bGameOver);
		// Reviving must remove every block below y 2 but leave others, so play can continue.
		Assert.DoesNotContain(GameEngine.CurrentBlocks, b => b.transform.position.y < 2);
		Assert.NotEmpty(GameEngine.CurrentBlocks);
		// The first Back opens the pause screen and the second closes it, so the next shot plays
		// on to turn 2.
		Host.Back();
		Assert.NotNull(Play.Find("Pause_UI"));
		Host.Back();
		Play.Shoot(0f, 10f);
		Play.UntilTurn(2);
		Assert.Equal(2, GameEngine.turn);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void SoundButtonMutesAndUnmutesAndIsSaved()
	{
		Play.BootWith();
		Assert.True(Host.Click("Main_Sound"));
		Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
		Assert.False(Global.BGM.enabled);
		Assert.False(GameEngine.SFX.enabled);
		Assert.Equal("button_soundoff", Play.Find("Main_Sound").GetComponent<UISprite>().spriteName);
		// Rebooting reloads Mute from prefs, so the music must stay silent and the icon must stay
		// off.
		Play.Boot();
		Assert.False(Global.BGM.isPlaying);
		Assert.Equal("button_soundoff", Play.Find("Main_Sound").GetComponent<UISprite>().spriteName);
		Host.Click("Main_Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("Mute"));
		Assert.True(Global.BGM.enabled && GameEngine.SFX.enabled && Global.BGM.isPlaying);
		Assert.Equal("Lobby", Global.BGM.clip.name);
		Assert.Equal("button_soundon", Play.Find("Main_Sound").GetComponent<UISprite>().spriteName);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void SkinShopShowsBuysAndSelectsASkinButNotWithoutGold()
	{
		// With 15000 gold, QUEEN at 10000 leaves 5000, which is below the next skin's 14000. That
		// Buy button is disabled and clicking it changes nothing.
		Play.BootWith(("Gold", 15000));
		Assert.True(Host.Click("btn_Shop"));
		Assert.Equal("SYNDRA", Play.Text("Skin_Name"));
		Assert.True(Shown("Skin_Selected"));
		ScrollTo("SkinScroll", 0, 1);
		Assert.Equal("QUEEN", Play.Text("Skin_Name"));
		Assert.Equal("10000", Play.Text("Skin_Price"));
		Assert.Equal("EXP Bonus +20%", Play.Text("Skin_EXP"));
		Assert.True(Host.Click("Skin_Buy"));
		Assert.Equal(5000, PlayerData.Gold);
		Assert.Equal(1, PlayerPrefs.GetInt("Skins_1"));
		Assert.Equal("Total EXP Bonus : 20%", Play.Text("Total_EXP"));
		ScrollTo("SkinScroll", 1, 2);
		Assert.Equal("14000", Play.Text("Skin_Price"));
		Assert.False(Play.Find("Skin_Buy").GetComponent<UIButton>().enabled);
		Host.Click("Skin_Buy");
		Assert.Equal(5000, PlayerData.Gold);
		Assert.Equal(0, PlayerData.Skins[2]);
		// Going back to the bought skin allows selecting it, which switches the active Syndra
		// object from 0 to 1.
		ScrollTo("SkinScroll", 2, 1);
		Assert.True(Host.Click("Skin_Select"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectSkin"));
		Assert.True(Play.Engine.Syndra[1].activeSelf);
		Assert.False(Play.Engine.Syndra[0].activeSelf);
		Assert.True(Shown("Skin_Selected"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void BallShopShowsBuysAndSelectsABallForTheNextRun()
	{
		Play.BootWith(("Gold", 2000));
		Assert.True(Host.Click("btn_Ball"));
		Assert.Equal("Basic", Play.Text("Ball_Name"));
		// Item 5 is a promotion ball, so it shows a description instead of a Buy button.
		ScrollTo("BallScroll", 0, 5);
		Assert.Equal("Get it from the first promotion.", Play.Text("Ball_Descript"));
		Assert.False(Shown("Ball_Buy"));
		ScrollTo("BallScroll", 5, 1);
		Assert.False(Shown("Ball_Descript"));
		Assert.Equal("Stone", Play.Text("Ball_Name"));
		Assert.Equal("Damage : 2", Play.Text("Ball_Attack"));
		Assert.Equal("1500", Play.Text("Ball_Price"));
		// 2000 minus Stone's 1500 leaves 500.
		Assert.True(Host.Click("Ball_Buy"));
		Assert.Equal(500, PlayerData.Gold);
		Assert.Equal(1, PlayerPrefs.GetInt("Balls_1"));
		Assert.True(Host.Click("Ball_Select"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectBall"));
		Assert.True(Shown("Ball_Selected"));
		Assert.True(Host.Click("btn_BallClose"));
		Play.StartRun();
		// The selected ball's Attack must appear on the next run's first ball.
		Assert.Equal(Global.BallInfo[1].Attack, GameEngine.Balls[0].Attack);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void BuyingNeedsEnoughGoldDownToTheLastCoin()
	{
		// Exactly 1500 is below the 2500 gacha price but buys Stone down to 0. The next item's Buy
		// is then disabled.
		Play.BootWith(("Gold", 1500));
		Host.Click("btn_Ball");
		Assert.False(Play.Find("Ball_Gacha").GetComponent<UIButton>().enabled);
		Host.Click("Ball_Gacha");
		Assert.Null(Play.Find("GachaPanel"));
		ScrollTo("BallScroll", 0, 1);
		Host.Click("Ball_Buy");
		Assert.Equal(0, PlayerData.Gold);
		Assert.Equal(1, PlayerData.Balls[1]);
		ScrollTo("BallScroll", 1, 2);
		Assert.False(Play.Find("Ball_Buy").GetComponent<UIButton>().enabled);
		Host.Click("Ball_Buy");
		Assert.Equal(0, PlayerData.Gold);
		Assert.Equal(0, PlayerData.Balls[2]);
	}

	[Fact]
	public void GachaGivesANewSoldBallAndOneMoreGivesAnother()
	{
		// 5000 pays for two gachas at 2500 each. After the second, gold is 0 and One More is
		// disabled.
		Play.BootWith(("Gold", 5000));
		Host.Click("btn_Ball");
		Assert.True(Host.Click("Ball_Gacha"));
		Assert.Equal(2500, PlayerData.Gold);
		Assert.NotNull(Play.Find("GachaPanel"));
		Host.Wait(5f);
		// Assert.Single fails unless exactly one new sold ball was given.
		int got = Assert.Single(Sold, i => i != 10 && PlayerData.Balls[i] == 1);
		Assert.Equal(Global.BallInfo[got].Name, Play.Text("GachaBallName"));
		Assert.True(Play.Find("btn_OneMore").GetComponent<UIButton>().enabled);
		Assert.True(Host.Click("btn_OneMore"));
		Host.Wait(0.5f);
		Assert.Equal(0, PlayerData.Gold);
		Assert.Equal(2, NewBalls);
		Assert.False(Play.Find("btn_OneMore").GetComponent<UIButton>().enabled);
		Host.Click("Button_OK");
		Host.Back();
		Assert.Null(Play.Find("BallShop_UI"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void GachaNeverGivesAnOwnedOrEventBallAndHidesWhenAllSoldBallsAreOwned()
	{
		// Every sold ball except 3 and 28 is owned, so two gachas must give exactly those two.
		// After that, all gacha buttons hide.
		Play.BootWith(Sold.Where(i => i != 3 && i != 28).Select(i => ("Balls_" + i, 1)).Append(("Gold", 5000)).ToArray());
		Host.Click("btn_Ball");
		Host.Click("Ball_Gacha");
		Host.Wait(5f);
		Host.Click("btn_OneMore");
		Host.Wait(0.5f);
		Assert.Equal(1, PlayerData.Balls[3]);
		Assert.Equal(1, PlayerData.Balls[28]);
		Assert.All(new[] { 5, 6, 20, 29 }, i => Assert.Equal(0, PlayerData.Balls[i]));
		Assert.False(Shown("btn_OneMore"));
		Host.Click("Button_OK");
		Assert.False(Shown("Ball_Gacha"));
		Assert.False(Shown("Ball_ADGacha"));
		Assert.False(Shown("BallGachaAD_Cool"));
	}

	[Fact]
	public void RewardedAdGivesGoldCountsDownAndHidesTheButtonsAtZero()
	{
		// Two ads remain for today. After one, the labels read (1/5), and after the second, every
		// ad button hides.
		Play.BootWith(("RemainAD", 2), ("Date", Today));
		Assert.True(Host.Click("Main_AD"));
		// Parses the reward from the label, which wraps the number in colour tags.
		Match m = Regex.Match(Play.Text("GetLabel"), @"^Get Gold \[FFE100FF\]\+(\d+)\[-\]$");
		Assert.True(m.Success);
		int gold = int.Parse(m.Groups[1].Value);
		Assert.InRange(gold, 500, 2000);
		Assert.Equal(gold, PlayerData.Gold);
		Assert.True(PlayerData.EXP > 0);
		Assert.Equal("(1/5)", Play.Text("Main_AD_Remain"));
		Host.Click("btn_Shop");
		Assert.Equal("(1/5)", Play.Text("Skin_AD_Remain"));
		Assert.True(Host.Click("Skin_AD"));
		Assert.Equal(0, PlayerPrefs.GetInt("RemainAD"));
		Assert.False(Shown("Skin_AD"));
		Host.Click("btn_SkinClose");
		Assert.False(Shown("Main_AD"));
		Host.Click("btn_Ball");
		Assert.False(Shown("Ball_AD"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void AdGachaGivesAFreeBallThenAFiveMinuteCountdownOrNoAds()
	{
		Play.BootWith();
		Host.Click("btn_Ball");
		Assert.True(Host.Click("Ball_ADGacha"));
		Host.Wait(5f);
		Assert.Equal(0, PlayerData.Gold);
		Assert.Equal(1, NewBalls);
		Host.Click("Button_OK");
		Assert.False(Shown("Ball_ADGacha"));
		// Right after an ad gacha, the timer reads 04:00 to 04:59 or 05:00.
		Assert.Matches(@"^0(4:[0-5]\d|5:00)$", Play.Text("GachaAD_Timer"));
		// With no ad fill, the next frame replaces the countdown with "No ADs".
		Heyzap.AdService.NoFill = true;
		Host.Frame();
		Assert.Equal("No ADs", Play.Text("GachaAD_Timer"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void RewardCooldownRunsFiveMinutesFromTheLastAdGacha()
	{
		Play.NewPlayer();
		PlayerPrefs.SetInt("Promotion_4", 1);
		// RewardTime is saved as a tick count six minutes in the past, so the cooldown is already
		// negative and the ad gacha shows.
		PlayerPrefs.SetString("RewardTime", (DateTime.Now.Ticks - TimeSpan.FromMinutes(6).Ticks).ToString());
		Play.Boot();
		Assert.True(GameEngine.GetRewardCoolDown() < 0);
		Host.Click("btn_Ball");
		Assert.True(Shown("Ball_ADGacha"));
		Assert.False(Shown("BallGachaAD_Cool"));
		GameEngine.UpdateRewardTime();
		// After UpdateRewardTime, the cooldown must fall between 299 seconds and five minutes in
		// ticks, which is 3,000,000,000 ticks at most.
		Assert.InRange(GameEngine.GetRewardCoolDown(), TimeSpan.FromSeconds(299).Ticks, TimeSpan.FromMinutes(5).Ticks);
		Assert.Equal(PlayerData.rewardTime.ToString(), PlayerPrefs.GetString("RewardTime"));
	}

	[Fact]
	public void DailyBonusGivesFiveHundredOnTheFirstRunOfTheDayOnly()
	{
		// 100 gold plus the 500 bonus gives 600. The second run on the same day adds nothing.
		Play.BootWith(("Gold", 100));
		Play.StartRun();
		PlayToGameOver();
		Assert.Equal("DailyBonus\n+500", Play.Text("Result_Label_DailyBonus"));
		Host.Click("btn_Home");
		Host.Wait(1f);
		Assert.Equal(600, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(Today, PlayerPrefs.GetInt("Date"));
		Play.StartRun();
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		Assert.Equal(600, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void NoticePromotionRewardsOnceMarksTheButtonsAndOpensTheStore()
	{
		Play.NewPlayer();
		Play.Boot();
		// A fresh player's notice claim gives 5000 gold, 250 EXP and ball 6, and marks promotion 2
		// as done on both exit and pause.
		Assert.True(Host.Click("btn_NotiGo"));
		Host.Wait(1f);
		Assert.Equal(5000, PlayerData.Gold);
		Assert.Equal(250, PlayerData.EXP);
		Assert.Equal(1, PlayerPrefs.GetInt("Balls_6"));
		Assert.NotNull(Play.Find("GetPopup"));
		Assert.Equal("Get Gold [FFE100FF]+5000[-]", Play.Text("GetLabel"));
		Assert.Null(Play.Find("NotiPopup"));
		Assert.True(Play.Engine.Exit_Promosed_2.activeSelf && Play.Engine.Pause_Promosed_2.activeSelf);
		Assert.False(Play.Engine.Exit_Promos_2.activeSelf || Play.Engine.Pause_Promos_2.activeSelf);
		Assert.StartsWith("market://details?id=", Application.openedURLs.Last());
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void PromotionPaysOnlyOnceEvenAfterARelaunch()
	{
		// Promotion 1 adds 5000 to the seeded 100 and gives ball 5. After a relaunch, calling
		// Promos_1 directly pays nothing more and opens no second URL.
		Play.BootWith(("Gold", 100));
		Host.Back();
		Assert.True(Host.Click("Exit_Promos_1"));
		Host.Wait(1f);
		Assert.Equal(5100, PlayerData.Gold);
		Assert.Equal(1, PlayerData.Balls[5]);
		Play.Boot();
		Host.Back();
		Assert.False(Shown("Exit_Promos_1"));
		Assert.True(Shown("Exit_Promosed_1"));
		Play.Engine.Promos_1();
		Host.Wait(1f);
		Assert.Equal(5100, PlayerData.Gold);
		Assert.Equal(250, PlayerData.EXP);
		Assert.Single(Application.openedURLs);
	}

	[Fact]
	public void BannerShowsAtStartAndInterstitialsComeAtMostOnceAMinute()
	{
		Play.BootWith();
		// Reads the private bannerView field through reflection to check the banner is visible.
		object banner = typeof(HeyZapInit).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Global.heyZap);
		Assert.True(((GoogleMobileAds.Api.BannerView)banner).Visible);
		// Boot may already have shown interstitials, so later counts are relative to this
		// baseline.
		int shown = Heyzap.HZInterstitialAd.Shown;
		Play.StartRun();
		Host.Click("btn_Pause");
		Host.Click("btn_PauseRetry");
		Host.Wait(1f);
		Assert.Equal(shown + 1, Heyzap.HZInterstitialAd.Shown);
		Assert.NotNull(Play.Find("InGame_UI"));
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		Assert.Equal(shown + 1, Heyzap.HZInterstitialAd.Shown);
		// Moves the last-shown time back 61 seconds so the one-minute gap has passed and the next
		// return home shows one.
		HeyZapInit.nLastShowAD -= TimeSpan.FromSeconds(61).Ticks;
		Play.StartRun();
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		Assert.Equal(shown + 2, Heyzap.HZInterstitialAd.Shown);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void ResetButtonClearsTheSavedData()
	{
		Play.BootWith(("Gold", 20000), ("Skins_1", 1));
		// Reset must delete the keys themselves, so after a reboot gold and the skin read as 0.
		Assert.True(Host.Click("btn_Reset"));
		Assert.False(PlayerPrefs.HasKey("Gold"));
		Assert.False(PlayerPrefs.HasKey("Skins_1"));
		Play.Boot();
		Assert.Equal(0, PlayerData.Gold);
		Assert.Equal(0, PlayerData.Skins[1]);
	}

	[Fact]
	public void ShopGoldLabelsShowTheGoldAndTheAdMarkerHidesAtZero()
	{
		Play.BootWith(("Gold", 1234), ("RemainAD", 1), ("Date", Today));
		Assert.Equal("1234", Play.Text("Gold"));
		Host.Click("btn_Shop");
		Assert.Equal("1234", Play.Text("Gold"));
		Host.Click("btn_SkinClose");
		Host.Click("btn_Ball");
		Assert.Equal("1234", Play.Text("Gold"));
		Host.Click("btn_BallClose");
		Play.StartRun();
		// Dropping RemainAD to 0 during a run hides the remaining-count label on the next frame
		// while Main_AD stays active.
		PlayerData.RemainAD = 0;
		Host.Frame();
		Assert.True(Play.Shop.Main_AD.gameObject.activeSelf);
		Assert.False(Play.Shop.Main_AD_Remain.gameObject.activeSelf);
	}
}
