/*
 * Wraps Google Play Games sign-in, sign-out, score and achievement reporting, and the leaderboard
 * and achievement screens. Awake activates the Play Games platform and then tries to sign in.
 * isLogin becomes true only inside the sign-in callback, and both report methods skip their call
 * while it is false. The two show methods sign in on demand before opening their screens.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPGS : MonoBehaviour {
	
	public PlayGamesClientConfiguration config;
	
	string leaderboard = string.Empty;
	string achievement = string.Empty;
	
	public bool isLogin = false;
	
	void Awake() {
		ActiveGPGS ();
		Login ();
	}
	
	public bool IsLogin() {
		return isLogin;
	}
	
	public void ActiveGPGS() {
		// An Authenticate request is made first. The platform is then built with a default
		// configuration and activated as the active social platform.
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Debug.Log ("google play service Active Before Auth Success");
			} else {
				Debug.Log ("google play service Active Before Auth Failed");
			}
		});
		
		config = new PlayGamesClientConfiguration.Builder ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.Activate ();
	}
	
	public void Login() {
		// When the local user is already signed in, Authenticate is skipped and isLogin keeps
		// whatever value it had.
		if(!Social.localUser.authenticated) {
			
			Social.localUser.Authenticate((bool success) => {
				if(success) {
					isLogin = true;
					Debug.Log ("google play service login success");
				}
				else {
					Debug.Log ("google play service login failed");
				}
			});
		}
	}
	
	/// <summary>
	/// The cast assumes Social.Active is the PlayGamesPlatform activated in ActiveGPGS; any other
	/// platform makes it throw InvalidCastException.
	/// </summary>
	public void Logout() {
		((PlayGamesPlatform)Social.Active).SignOut();
		isLogin = false;
		Debug.Log ("google play service logout");
	}
	
	public string Get_GPGS_ID() {
		return ((PlayGamesPlatform)Social.Active).GetUserId ();
	}
	
	public void SendLeaderBoardScore(int score) {  
		if (isLogin) {
			// The board id comes from SyndraGPGS, and the field is overwritten on every report.
			leaderboard = SyndraGPGS.leaderboard_world_ranking;
			Social.ReportScore(score, leaderboard, (bool success) => {
				if (success) {
					Debug.Log ("google play service SendLeaderBoardScore success");
				} else {
					Debug.Log ("google play service SendLeaderBoardScore failed");
				}
			});
		}
	}
	
	public void SendAchievementScore(string id, double score) {
		if (isLogin) {
			Social.ReportProgress (id, score, (bool success) => {
				if (success) {
					Debug.Log ("google play service SendAchievementScore success");
				} else {
					Debug.Log ("google play service SendAchievementScore failed");
				}
			});
		}
	}
	
	public void ShowLeaderBoard() {
		Login ();
		// This second Authenticate only gates the UI; its result does not update isLogin.
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				Social.ShowLeaderboardUI();
			}
		});
	}
	
	public void ShowAchieveBoard() {
		Login ();
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				Social.ShowAchievementsUI();
			}
		});
	}
}
