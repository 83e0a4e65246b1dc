/*
 * Plays the booted game through sign-in, score and achievement reporting, sharing, store links and
 * native share calls, then checks what ended up in the Play Games platform's Scores and
 * Achievements, the recorded Android activities and Application.openedURLs. PlayUntilGameOver gets
 * a run to its end, and the score each test checks is the turn count at that moment. Printed
 * captures managed console output and NativePrinted captures process-level stdout around an
 * action. Most tests start through Play.BootWith, some with saved key and value pairs such as
 * ("EXP", 45).
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Leaderboard id that the reported score and the leaderboard printout are matched against.
	/// </summary>
	const string Board = SyndraGPGS.leaderboard_world_ranking;

	/// <summary>
	/// The cast throws InvalidCastException if the active social platform is not a
	/// PlayGamesPlatform.
	/// </summary>
	static PlayGamesPlatform Games { get { return (PlayGamesPlatform)Social.Active; } }

	static void PlayUntilGameOver()
	{
		// The cap of 30 shots makes a run that never ends fail the assertion below instead of
		// looping forever.
		for (int i = 0; i < 30 && !GameEngine.bGameOver; i++)
		{
			int turn = GameEngine.turn;
			Play.Shoot(GameEngine.firstLandingPos.x, 10f);
			// Waits for the turn after the one read before the shot, so each iteration covers
			// exactly one turn.
			Play.UntilTurn(turn + 1);
		}
		Assert.True(GameEngine.bGameOver);
	}

	static string Printed(Action act)
	{
		TextWriter was = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try
		{
			act();
		}
		finally
		{
			// Restoring the writer in finally keeps a throwing action from leaving later output
			// redirected into the StringWriter.
			Console.SetOut(was);
		}
		return text.ToString();
	}

	/// <summary>
	/// These libc calls exist only on Unix-like hosts. They work on raw descriptors, so native code
	/// writing to stdout is caught as well, which Console.SetOut cannot do.
	/// </summary>
	[DllImport("libc", EntryPoint = "dup")] static extern int Dup(int fd);
	[DllImport("libc", EntryPoint = "dup2")] static extern int Dup2(int fd, int to);
	[DllImport("libc", EntryPoint = "close")] static extern int Close(int fd);

	static string NativePrinted(Action act)
	{
		string file = Path.GetTempFileName();
		using (FileStream sink = new FileStream(file, FileMode.Open, FileAccess.Write))
		{
			// Keeps a duplicate of descriptor 1 so the real stdout can be put back after the
			// action.
			int saved = Dup(1);
			// dup2 returns the target descriptor on success, so any result other than 1 means
			// stdout was not redirected.
			Assert.True(Dup2((int)sink.SafeFileHandle.DangerousGetHandle(), 1) == 1);
			try
			{
				act();
			}
			finally
			{
				Dup2(saved, 1);
				// Closes the duplicate once stdout is restored, so each call leaves no extra
				// descriptor open.
				Close(saved);
			}
		}
		return File.ReadAllText(file);
	}

	static string[] Screenshots()
	{
		// Leaves out the saved prefs file, so only files the share flow wrote are counted.
		return Directory.GetFiles(Application.persistentDataPath).Where(f => !f.EndsWith("playerprefs.json")).ToArray();
	}

	[Fact]
	public void PlayGamesSignsInAtStartTakesTheBestScoreAndTheTierUpOfAGameOverAndShowsThem()
	{
		// Starting with 45 EXP, a single game over is expected to reach tier 1 and report mastery
		// level 1 at 100.
		Play.BootWith(("EXP", 45));
		Assert.True(Global.google.IsLogin());
		Assert.Equal(Social.localUser.id, Global.google.Get_GPGS_ID());
		Assert.NotEqual("", Global.google.Get_GPGS_ID());
		Play.StartRun();
		PlayUntilGameOver();
		int score = GameEngine.turn;
		// Tier and achievement are checked after the wait. The best score and the leaderboard are
		// checked only after returning home.
		Host.Wait(4f);
		Assert.Equal(1, PlayerData.Tier);
		Assert.Equal(100, Games.Achievements[SyndraGPGS.achievement_mastery_lv1]);
		Assert.True(Host.Click("btn_Home"));
		Host.Wait(1f);
		Assert.Equal(score, PlayerData.BestScore);
		Assert.Equal(score, Games.Scores[Board]);
		Assert.Contains(Board + ": " + PlayerData.BestScore, Printed(() => Host.Click("btn_Leaderboard")));
		Assert.Contains(SyndraGPGS.achievement_mastery_lv1 + ": 100", Printed(() => Host.Click("btn_Achievement")));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void LeaderboardKeepsTheBestScoreWhenALaterRunEndsLower()
	{
		Play.BootWith();
		Play.StartRun();
		PlayUntilGameOver();
		int best = PlayerData.BestScore;
		Assert.True(Host.Click("btn_Retry"));
		Host.Wait(1.5f);
		// The second run is one shot and then a quit, so it ends below the first run's best.
		Play.Shoot(GameEngine.firstLandingPos.x, 10f);
		Play.UntilTurn(1);
		Assert.True(Host.Click("btn_Pause"));
		Assert.True(Host.Click("btn_PauseHome"));
		Host.Wait(1f);
		Assert.Equal(best, PlayerData.BestScore);
		Assert.Equal(best, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(best, Games.Scores[Board]);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void SignedOutReportsAreDroppedUntilABoardButtonSignsThePlayerInAgain()
	{
		Play.BootWith(("EXP", 45));
		// After logout, the run's score and achievement must not reach the platform, and both
		// collections stay empty.
		Global.google.Logout();
		Assert.False(Global.google.IsLogin());
		Assert.Equal("", Global.google.Get_GPGS_ID());
		Play.StartRun();
		PlayUntilGameOver();
		Host.Wait(4f);
		Assert.True(Host.Click("btn_Home"));
		Host.Wait(1f);
		Assert.Equal(1, PlayerData.Tier);
		Assert.Empty(Games.Scores);
		Assert.Empty(Games.Achievements);
		Assert.True(Host.Click("btn_Leaderboard"));
		Assert.True(Global.google.IsLogin());
		Assert.Equal(Social.localUser.id, Global.google.Get_GPGS_ID());
		// This quit run sets no new best. Only the tier achievement is expected to be reported,
		// and the earlier score stays unreported.
		Play.StartRun();
		Host.Click("btn_Pause");
		Host.Click("btn_PauseHome");
		Host.Wait(1f);
		Assert.Equal(100, Games.Achievements[SyndraGPGS.achievement_mastery_lv1]);
		Assert.Empty(Games.Scores);
	}

	[Fact]
	public void ShareSavesAPngScreenshotSendsItAndUnlocksBall20()
	{
		Play.BootWith();
		Assert.Equal(0, PlayerData.Balls[20]);
		Assert.True(Host.Click("btn_Share"));
		// One frame lets the share flow write its screenshot before the files are listed.
		Host.Frame();
		string shot = Assert.Single(Screenshots());
		// Compares the file's first eight bytes with the fixed signature given.
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, File.ReadAllBytes(shot).Take(8));
		AndroidJavaObject intent = Assert.Single(AndroidDevice.StartedActivities);
		Assert.Equal("android.intent.action.SEND", intent.Get<string>("action"));
		Assert.Contains("android.intent.extra.STREAM=file://" + shot, intent.ToString());
		Assert.Equal(1, PlayerData.Balls[20]);
		Assert.Equal(1, PlayerPrefs.GetInt("Balls_20"));
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void ShareThatCompletesTheCollectionReportsItOnlyOnce()
	{
		// Every ball from 0 to 29 except 20 is owned, so the share's ball 20 completes the
		// collection.
		Play.BootWith(Enumerable.Range(0, 30).Where(i => i != 20).Select(i => ("Balls_" + i, 1)).ToArray());
		Host.Click("btn_Share");
		Host.Frame();
		Assert.Equal(1000, Games.Achievements[SyndraGPGS.achievement_collect_all_balls]);
		// The achievements are cleared so the second share can show that nothing is reported
		// again, while it still starts its own activity.
		Games.Achievements.Clear();
		Host.Click("btn_Share");
		Host.Frame();
		Assert.Equal(2, AndroidDevice.StartedActivities.Count);
		Assert.Empty(Games.Achievements);
	}

	[Fact]
	public void ShareGameSendsTheTextThroughAChooserAndReviewOpensTheStorePage()
	{
		Play.BootWith();
		Assert.True(Host.Click("btn_Review"));
		// The store URL opened by Review must reappear inside the shared text.
		string store = Assert.Single(Application.openedURLs);
		Assert.StartsWith("https://", store);
		Assert.True(Host.Click("btn_ShareGame"));
		AndroidJavaObject chooser = Assert.Single(AndroidDevice.StartedActivities);
		Assert.Equal("android.intent.action.CHOOSER", chooser.Get<string>("action"));
		string sent = chooser.ToString();
		Assert.Contains("action=android.intent.action.SEND type=text/plain", sent);
		Assert.Contains("android.intent.extra.TEXT=", sent);
		Assert.Contains(store, sent);
		Assert.Equal(0, Host.Errors);
	}

	[Fact]
	public void FacebookOpensThePageInTheAppWhenInstalledElseOnTheWeb()
	{
		Play.BootWith();
		Assert.True(Host.Click("btn_Facebook"));
		Assert.StartsWith("https://www.facebook.com/", Application.openedURLs.Last());
		AndroidDevice.InstalledPackages.AddRange(new[] { "com.android.chrome", "com.facebook.katana" });
		Assert.True(Host.Click("btn_Facebook"));
		Assert.StartsWith("fb://page/", Application.openedURLs.Last());
		Assert.Equal(2, Application.openedURLs.Count);
	}

	[Fact]
	public void NativeShareCallsReachThePlugin()
	{
		Play.BootWith();
		// The plugin writes outside Console, so only the descriptor-level capture sees its output.
		string printed = NativePrinted(() =>
		{
			GameEngine.CallSocialShare("Title", "Message");
			GameEngine.CallSocialShareAdvanced("Text", "Subject", "http://u", "/i.png");
		});
		Assert.Contains("alert \"Title\": Message", printed);
		Assert.Contains("subject \"Subject\", text \"Text\", url http://u, image /i.png", printed);
	}

	[Fact]
	public void PromotionsOpenTheirStoreLinks()
	{
		// A fresh player keeps the notice and exit promotions unclaimed.
		Play.NewPlayer();
		Play.Boot();
		Host.Click("btn_Review");
		string own = Application.openedURLs.Last();
		Assert.True(Host.Click("btn_NotiGo"));
		Assert.StartsWith("market://details?id=", Application.openedURLs.Last());
		Host.Back();
		Assert.True(Host.Click("Exit_Promos_1"));
		string first = Application.openedURLs.Last();
		// Compares everything before "?id=": the promotion must use the same store link form as
		// the game's own page but a different id. Three URLs come from review, notice and
		// promotion.
		Assert.Equal(own.Substring(0, own.IndexOf("?id=")), first.Substring(0, first.IndexOf("?id=")));
		Assert.NotEqual(own, first);
		Assert.Equal(3, Application.openedURLs.Count);
	}
}
