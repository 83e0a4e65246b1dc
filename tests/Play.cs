// The tests' driver: a new player on a fresh save folder, the game booted at PreLoad through the host, and
// the statics that outlive a boot reset here (the game's code is not changed for tests).
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>A fresh save folder; PlayerPrefs set after this and before Boot are the player's saved data.</summary>
	public static string NewPlayer()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
		return path;
	}

	/// <summary>Boots at PreLoad and waits until the game scene runs.</summary>
	public static void Boot(int seed = 1, float wait = 2f)
	{
		Global.Skins.Clear();
		Global.bCreated = false;
		Global.bAllOwnBalls = Global.bAllNoneEventBalls = false;
		Notification.bShown = false;
		typeof(GameEngine).GetField("bRetry", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		HeyZapInit.nLastShowAD = 0;
		Ball.bCheckLanding = false;
		Heyzap.AdService.NoFill = false;
		AndroidDevice.InstalledPackages.Clear();
		AndroidDevice.StartedActivities.Clear();
		Application.openedURLs.Clear();
		UnityEngine.Random.InitState(seed);
		Host.Boot();
		Host.Wait(wait);
	}

	/// <summary>A returning player (notice and tutorial seen) with these saved ints.</summary>
	public static void BootWith(params (string key, int value)[] saved)
	{
		NewPlayer();
		PlayerPrefs.SetInt("bViewTuto", 1);
		PlayerPrefs.SetInt("Promotion_4", 1);
		foreach ((string key, int value) in saved) PlayerPrefs.SetInt(key, value);
		Boot();
	}

	public static GameEngine Engine { get { return GameObject.Find("GameEngine").GetComponent<GameEngine>(); } }
	public static ShopManager Shop { get { return GameObject.Find("ShopManager").GetComponent<ShopManager>(); } }
	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }

	public static void StartRun()
	{
		Assert.True(Host.Click("btn_Start"));
		Host.Wait(0.6f);
	}

	/// <summary>Aims from the shooting point at a world point and lets go.</summary>
	public static void Shoot(float x, float y)
	{
		Vector3 from = GameEngine.firstLandingPos;
		Host.Touch(from.x, -5f);
		Host.Drag(x, y);
		Host.Release();
	}

	/// <summary>Waits until every ball has landed and the turn moved on, up to a limit.</summary>
	public static void UntilTurn(int turn, float limit = 20f)
	{
		for (float t = 0; t < limit && GameEngine.turn < turn; t += 0.1f) Host.Wait(0.1f);
		Host.Wait(0.5f);
	}
}
