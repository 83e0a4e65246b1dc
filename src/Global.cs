/*
 * Keeps the game's shared state in static fields and fills it once at startup. On the first Awake
 * it reads ball data from XML, builds the skin and tier tables, loads prefabs and audio from
 * Resources, and restores saved progress from PlayerPrefs into PlayerData. It then derives tier,
 * bonus EXP and collection flags, and resets daily counters when the date changes. The bCreated
 * flag and DontDestroyOnLoad keep a single instance alive across scenes. Methods here write
 * changed values back under the same PlayerPrefs keys DataLoad reads, so those keys must stay in
 * step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

#region  SkinInformation
/// <summary>
/// Fixed data for one skin: display name, shop price, and the amount added to the EXP multiplier
/// when the skin is owned.
/// </summary>
public class SkinInformation
{
	public string Name;
	public int Price;
	public float BonusEXP;

	public SkinInformation(string name, int price, float exp)
	{
		Name = name;
		Price = price;
        BonusEXP = exp;
	}
}
#endregion

#region BallInformation
/// <summary>
/// One ball's data as parsed by BallRead from one element of the BallData XML; sellType 0 marks the
/// balls CheckAllBalls counts as non-event.
/// </summary>
public class BallInformation
{
	public int sellType; 
	public string Name;
	public int Num;
	public int Price;
	public float Size;
	public int Attack;
	public string spriteName;
	public string noneSellString;
	public bool trail;
	public float Color_1_R;
	public float Color_1_G;
	public float Color_1_B;
	public float Color_2_R;
	public float Color_2_G;
	public float Color_2_B;
	public float Trail_1_R;
	public float Trail_1_G;
	public float Trail_1_B;
	public float Trail_2_R;
	public float Trail_2_G;
	public float Trail_2_B;
}
#endregion

#region PlayerDataClass
/// <summary>
/// Static copy of the player's saved progress, filled by Global.DataLoad from PlayerPrefs and
/// shared by all scenes.
/// </summary>
public class PlayerData
{
	public static int BestScore;
	public static int Gold;
    /// <summary>
    /// Five slots, one per skin added in Global.SkinInfo, where 1 means owned; CalBonusEXP indexes
    /// both by the same position, so the lengths must match.
    /// </summary>
    public static int[] Skins = new int[5];
    /// <summary>
    /// Sized from the parsed ball list in Global.Awake, so index i refers to BallInfo[i]; 1 means
    /// owned.
    /// </summary>
    public static int[] Balls;
	public static int SelectSkin;
	public static int SelectBall;
	public static int Mute;
	public static int Language;
	public static int EXP;
	public static int Tier;
	public static int bViewTuto;
	public static int bDownPromotion_1;
	public static int bDownPromotion_2;
	public static int bDownPromotion_3;
	public static int bDownPromotion_4;
	public static int bShare;
	public static int RemainAD;
	public static long rewardTime;
	public static long nRewardCooldown = 3000000000L;
	
	/// <summary>
	/// Last launch day as year*10000 + month*100 + day, compared in CheckDate.
	/// </summary>
	public static int Date;
	public static bool DailyGold;
	public static int isPlaying;
}
#endregion

// 전역 변수 및 리소스 로드, 공통 함수 등
public class Global : MonoBehaviour {

    public static GameObject Block;
    /// <summary>
    /// Holds prefabs Ball_0 to Ball_29 from ResourceLoad; it is sized to 30 in Awake, separately
    /// from the ball count read from XML.
    /// </summary>
    public static GameObject[] Balls;    
    public static GameObject Item_Ball;
    public static GameObject Get_Item_Ball_Effect;
	public static GameObject Label_GetBall;
	public static GameObject BreakEffect;
	public static GameObject Ultimate_Effect;
	public static GameObject CoinParticle;
	public static GameObject ExplosionEffect;
	public static GameObject CoinBreakEffect;
	public static UILabel Label_HP;
	public static UILabel Label_Coin;

	public static AudioClip Lobby;
	public static AudioClip BGM_Sound;
	public static AudioClip BuyItem;
	public static AudioClip Dead;
	public static AudioClip Ball_Hit;
	public static AudioClip Ball_Start;
	public static AudioClip Start_Sound;
	public static AudioClip Ultimate;
	public static AudioClip GetGold;
	public static AudioClip BaseButton;
	public static AudioClip GetGoldAD;
	public static AudioClip Explosion;
	public static AudioClip BlockBreak;
	public static AudioClip Gacha;
	public static AudioClip GachaResult;
	public static AudioClip Shoot;

	/// <summary>
	/// EXP needed to pass each tier; RequireTotalEXP holds the running sums of these.
	/// </summary>
	public static int[] RequireTierEXP;
	public static int[] RequireTotalEXP;
	// 새로운 구슬을 얻었는지 확인하는 변수	
	public static int ownball = 0;
	public static int NonEventBall = 0;
	public static bool bAllOwnBalls = false;
	public static bool bAllNoneEventBalls = false;

    public static List<SkinInformation> Skins = new List<SkinInformation>();
	public static List<BallInformation> BallInfo = new List<BallInformation>();
    
    // 전역 씬 변수들
    public static bool bCreated = false;
	/// <summary>
	/// The AudioSource on this object, used for background music and switched on and off by
	/// SoundOnOff.
	/// </summary>
	public static AudioSource BGM;	
	public static float BonusEXP = 1.0f;

	public static int ShopType = 0;
	public static int AdCapacity = 5;
	public static int ADType = 0;
	/// <summary>
	/// Owned balls with sellType 0, compared with NonEventBall in CheckAllBalls.
	/// </summary>
	static int NoneEventOwnBall = 0;

	public static HeyZapInit heyZap;
	public static GPGS google;
	/// <summary>
	/// Lets UpdateAchievement run once, until something sets it back to true.
	/// </summary>
	public static bool isUpdateAchieve = true;

	/// <summary>
	/// Tier last recorded by UpdateAchievement.
	/// </summary>
	int CurrentTier;

	void Awake() {
		// A second copy, from loading this scene again, goes at once; the kept one holds the state.
		if(bCreated) {
			Destroy(this.transform.gameObject);
			return;
		}

		// Keeps the screen awake and caps the frame rate at 60 for the whole session, since this
		// block runs only once.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

		// These components are read from this same game object; CheckAllBalls uses google later in
		// this Awake.
		BGM = GetComponent<AudioSource> ();
		heyZap = GetComponent<HeyZapInit> ();
		google = GetComponent<GPGS> ();

        // 초기 정보 세팅
		BallInfo = BallRead ("Xml/BallData");
		// PlayerData.Balls takes its length from the parsed list, which DataLoad and CheckAllBalls
		// rely on to index BallInfo in step.
		PlayerData.Balls = new int[BallInfo.Count];
		Balls = new GameObject[30];

		// SkinInfo appends to a static list, so it must run only once; the bCreated guard above
		// ensures that.
		SkinInfo ();

		RequireTierEXP = new int[8];
		RequireTierEXP [0] = 50;
		RequireTierEXP [1] = 150;
		RequireTierEXP [2] = 450;
		RequireTierEXP [3] = 1000;
		RequireTierEXP [4] = 2000;
		RequireTierEXP [5] = 4000;
		RequireTierEXP [6] = 8000;
		RequireTierEXP [7] = 0;

		RequireTotalEXP = new int[8];
		// Running totals are 50, 200, 650, 1650, 3650, 7650 and 15650; because the last tier step
		// is 0, index 7 is 15650 again.
		RequireTotalEXP [0] = RequireTierEXP [0];
		RequireTotalEXP [1] = RequireTierEXP [0] + RequireTierEXP [1];
		RequireTotalEXP [2] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2];
		RequireTotalEXP [3] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2] + RequireTierEXP [3];
		RequireTotalEXP [4] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2] + RequireTierEXP [3] + RequireTierEXP [4];
		RequireTotalEXP [5] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2] + RequireTierEXP [3] + RequireTierEXP [4] + RequireTierEXP [5];
		RequireTotalEXP [6] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2] + RequireTierEXP [3] + RequireTierEXP [4] + RequireTierEXP [5] + RequireTierEXP [6];
		RequireTotalEXP [7] = RequireTierEXP [0] + RequireTierEXP [1] + RequireTierEXP [2] + RequireTierEXP [3] + RequireTierEXP [4] + RequireTierEXP [5] + RequireTierEXP [6] + RequireTierEXP [7];

        // 리소스 로드
        ResourceLoad();
		// Order matters: DataLoad must precede Tier, CalBonusEXP and CheckAllBalls, which read the
		// restored PlayerData values, and AudioLoad must precede the Lobby music below.
		AudioLoad ();
		DataLoad ();
		Tier ();
		CalBonusEXP ();
        CheckAllBalls();

		// Runs after DataLoad, so the saved Date, DailyGold and RemainAD are in place before being
		// compared or replaced.
		CheckDate ();

		if(PlayerData.Mute == 0) {
			BGM.clip = Lobby;
			BGM.Play();
		}

        // The object is marked persistent only after full setup; later copies are destroyed by the
        // guard at the top.
        DontDestroyOnLoad(this.transform.gameObject);
        bCreated = true;
    }

	// 00시 보상 초기화
	void CheckDate()
	{
		// month*100 + day stays below 10000 and day stays below 100, so any later calendar day
		// always packs to a larger integer.
		int cd = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
		// Only a strictly later day resets; a clock moved backwards leaves the stored Date and the
		// counters untouched.
		if(PlayerData.Date < cd) {
			PlayerData.Date = cd;
			PlayerPrefs.SetInt ("Date", PlayerData.Date);

			// DailyGold turns true on the first launch of a new day and stays saved until the bonus
			// is paid.
			PlayerData.DailyGold = true;
			PlayerPrefs.SetString("Daily", PlayerData.DailyGold.ToString());

			// Restores the full daily ad count of AdCapacity.
			PlayerData.RemainAD = AdCapacity;
			PlayerPrefs.SetInt ("RemainAD", PlayerData.RemainAD);
		}
		else {
			// On the same day, keeps the saved remaining count, or AdCapacity when none is saved.
			PlayerData.RemainAD = PlayerPrefs.GetInt ("RemainAD", AdCapacity);
		}
	}

	/// <summary>
	/// Recounts from scratch on each call, pairing PlayerData.Balls with BallInfo entry by entry.
	/// Example: 12 balls, 8 with sellType 0, all 8 owned plus 2 event balls gives ownball 10,
	/// NonEventBall 8 and NoneEventOwnBall 8, so only bAllNoneEventBalls is set.
	/// </summary>
	public static void CheckAllBalls() {
		ownball = 0;
		NonEventBall = 0;
		NoneEventOwnBall = 0;
		for(int i = 0; i < PlayerData.Balls.Length; i++) {
			if(PlayerData.Balls[i] == 1)
				ownball++;

			if(BallInfo[i].sellType == 0)
				NonEventBall++;

			if(BallInfo[i].sellType == 0 && PlayerData.Balls[i] == 1)
				NoneEventOwnBall++;
		}

		// The report goes through GPGS, which skips it unless the player is signed in; this method
		// only sets the flags true and does not clear them.
		if(ownball == PlayerData.Balls.Length) {
			bAllOwnBalls = true;
			google.SendAchievementScore(SyndraGPGS.achievement_collect_all_balls, 1000);
		}

		// With no sellType 0 balls at all, both counts are 0 and the flag is set.
		if(NoneEventOwnBall == NonEventBall) {
			bAllNoneEventBalls = true;
		}
	}

	void AudioLoad() {
		// Resources.Load returns null for a missing path, so a renamed asset appears later as a
		// null clip rather than failing here.
		Lobby = Resources.Load<AudioClip>("Audio/Lobby");
		BGM_Sound = Resources.Load<AudioClip>("Audio/BGM");
		BuyItem = Resources.Load<AudioClip>("Audio/BuyItem");
		Dead = Resources.Load<AudioClip>("Audio/Dead");
		Ball_Start = Resources.Load<AudioClip>("Audio/Syndra_q_Create");
		Ball_Hit = Resources.Load<AudioClip>("Audio/Ball_Hit");
		Start_Sound = Resources.Load<AudioClip>("Audio/StartButton");
		Ultimate = Resources.Load<AudioClip>("Audio/Syndra_Ultimate");
		GetGold = Resources.Load<AudioClip>("Audio/GetGold");
		BaseButton = Resources.Load<AudioClip>("Audio/BaseButton");
		GetGoldAD = Resources.Load<AudioClip>("Audio/GetGoldAD");
		Explosion = Resources.Load<AudioClip>("Audio/Explosion_2");
		BlockBreak = Resources.Load<AudioClip>("Audio/Block_Break");
		Gacha = Resources.Load<AudioClip> ("Audio/GachaEventSFX");
		GachaResult = Resources.Load<AudioClip> ("Audio/GachaResultNormal");
		Shoot = Resources.Load<AudioClip> ("Audio/Shoot");
	}

	void SkinInfo() {
		// A skin's position in this list is its index in PlayerData.Skins and its "Skins_" save
		// key, so the order must not change.
		Skins.Add (new SkinInformation ("SYNDRA", 0, 0.0f));
		Skins.Add (new SkinInformation ("QUEEN", 10000, 0.2f));
		Skins.Add (new SkinInformation ("JUSTICAR", 14000, 0.25f));
		Skins.Add (new SkinInformation ("ATLANTEAN", 14000, 0.25f));
		Skins.Add (new SkinInformation ("SNOW DAY", 20000, 0.3f));
	}

    // 게임 초기화
    public void ResetButton()
    {
        // Clears every saved key; the static PlayerData values in memory keep their current values
        // until reloaded or written again.
        PlayerPrefs.DeleteAll();
    }

	/// <summary>
	/// Picks the highest tier whose running total EXP has been reached: 700 EXP is at least 650 but
	/// below 1650, giving tier 3. Below 50 EXP no branch matches and the loaded Tier is kept; the
	/// result is saved either way.
	/// </summary>
	public static void Tier() {
		if (PlayerData.EXP >= RequireTotalEXP [6]) {
			PlayerData.Tier = 7;
		} else if (PlayerData.EXP >= RequireTotalEXP [5]) {
			PlayerData.Tier = 6;
		} else if (PlayerData.EXP >= RequireTotalEXP [4]) {
			PlayerData.Tier = 5;
		} else if (PlayerData.EXP >= RequireTotalEXP [3]) {
			PlayerData.Tier = 4;
		} else if (PlayerData.EXP >= RequireTotalEXP [2]) {
			PlayerData.Tier = 3;
		} else if (PlayerData.EXP >= RequireTotalEXP [1]) {
			PlayerData.Tier = 2;
		} else if (PlayerData.EXP >= RequireTotalEXP [0]) {
			PlayerData.Tier = 1;
		}

		PlayerPrefs.SetInt ("Tier", PlayerData.Tier);
	}

	void ResourceLoad() {
		// A missing prefab path leaves its field null.
		Block = (GameObject)Resources.Load("Prefabs/Block");
        Item_Ball = (GameObject)Resources.Load("Prefabs/Item_Ball");
        Get_Item_Ball_Effect = (GameObject)Resources.Load("Prefabs/Get_BallItem");
		Label_GetBall = (GameObject)Resources.Load("Prefabs/GetBall");
		BreakEffect = (GameObject)Resources.Load ("Prefabs/BreakParticle");
		Ultimate_Effect = (GameObject)Resources.Load("Prefabs/BlackOut");
		CoinParticle = (GameObject)Resources.Load("Prefabs/CoinParticle");
		ExplosionEffect = (GameObject)Resources.Load("Prefabs/Explosion");
		CoinBreakEffect = (GameObject)Resources.Load("Prefabs/CoinBreakParticle");
		Label_HP = Resources.Load<UILabel> ("Prefabs/Label_HP");
		Label_Coin = Resources.Load<UILabel> ("Prefabs/Label_GetGold");
		// Loads by index; any index without a matching prefab stays null.
		for(int i = 0; i < Balls.Length; i++) {
			Balls[i] = (GameObject) Resources.Load("Prefabs/Ball_" + i);
		}
	}

	void DataLoad() {
		PlayerData.BestScore = PlayerPrefs.GetInt ("BestScore", 0);
		PlayerData.Gold = PlayerPrefs.GetInt ("Gold", 0);
		PlayerData.EXP = PlayerPrefs.GetInt ("EXP", 0);
		PlayerData.Tier = PlayerPrefs.GetInt ("Tier", 0);
		PlayerData.SelectSkin = PlayerPrefs.GetInt ("SelectSkin", 0);
		PlayerData.SelectBall = PlayerPrefs.GetInt ("SelectBall", 0);
		// Saved as a string because PlayerPrefs has no long type; the "0" default parses to 0.
		PlayerData.rewardTime = long.Parse (PlayerPrefs.GetString ("RewardTime","0"));
		PlayerData.Mute = PlayerPrefs.GetInt ("Mute", 0);

		PlayerData.Date = PlayerPrefs.GetInt ("Date", 0);
		// Saved with bool.ToString as "True" or "False", which Convert.ToBoolean parses without
		// regard to case.
		PlayerData.DailyGold = Convert.ToBoolean(PlayerPrefs.GetString ("Daily", "false"));
	
		PlayerData.bDownPromotion_1 = PlayerPrefs.GetInt ("Promotion_1", 0);
		PlayerData.bDownPromotion_2 = PlayerPrefs.GetInt ("Promotion_2", 0);
		PlayerData.bDownPromotion_3 = PlayerPrefs.GetInt ("Promotion_3", 0);
		PlayerData.bDownPromotion_4 = PlayerPrefs.GetInt ("Promotion_4", 0);
		PlayerData.bShare = PlayerPrefs.GetInt ("Share", 0);
		PlayerData.bViewTuto = PlayerPrefs.GetInt ("bViewTuto", 0);

		PlayerData.isPlaying = PlayerPrefs.GetInt ("isPlaying", 0);

		// Skin 0 defaults to owned, so a new player has a skin to select.
		for(int i = 0; i < PlayerData.Skins.Length; i++) {
			if(i == 0) {
				PlayerData.Skins[i] = PlayerPrefs.GetInt("Skins_" + i, 1);
			}
			else {
				PlayerData.Skins[i] = PlayerPrefs.GetInt("Skins_" + i, 0);
			}
		}
		
		for(int i = 0; i < PlayerData.Balls.Length; i++) {
			// Balls 0 and 10 default to owned; every other ball starts unowned unless saved
			// otherwise.
			if(i == 0 || i == 10) {
				PlayerData.Balls[i] = PlayerPrefs.GetInt("Balls_" + i, 1);
			}
			else {
				PlayerData.Balls[i] = PlayerPrefs.GetInt("Balls_" + i, 0);
			}
		}
	}

    // Xml 파일 파싱해서 List에 넣기. 구슬 정보 가져올 때 사용
	public static List<BallInformation> BallRead(string filepath)
	{
		// The path is relative to a Resources folder without extension, and the asset's text is
		// parsed as one XML document.
		TextAsset textAsset = (TextAsset)Resources.Load(filepath, typeof(TextAsset));
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		
		// Each child of the BallData root becomes one BallInformation in document order, and that
		// order is the ball index used by PlayerData.Balls and the "Balls_" keys.
		XmlElement root = xmlDoc["BallData"];
		List<BallInformation> list = new List<BallInformation>();
		
		foreach (XmlElement node in root.ChildNodes)
		{
			BallInformation info = new BallInformation();
            // GetAttribute returns an empty string for a missing attribute, and Convert.ToInt32 or
            // ToSingle throws on it, so every numeric attribute must be present.
            info.Num = Convert.ToInt32(node.GetAttribute("NUM"));
            info.sellType = Convert.ToInt32(node.GetAttribute("TYPE"));
            info.Name = node.GetAttribute("NAME");
			info.Price = Convert.ToInt32(node.GetAttribute("PRICE"));
			info.Attack = Convert.ToInt32(node.GetAttribute ("ATTACK"));
			info.Size = Convert.ToSingle(node.GetAttribute("SIZE"));
			info.spriteName = node.GetAttribute ("SPRITE");
			info.noneSellString = node.GetAttribute ("NONESELL");
			// TRAIL must read true or false; Convert.ToBoolean rejects other text.
			info.trail = Convert.ToBoolean(node.GetAttribute("TRAIL"));

			info.Color_1_R = Convert.ToSingle(node.GetAttribute ("Color_1_R"));
			info.Color_1_G = Convert.ToSingle(node.GetAttribute ("Color_1_G"));
			info.Color_1_B = Convert.ToSingle(node.GetAttribute ("Color_1_B"));
			
			info.Color_2_R = Convert.ToSingle(node.GetAttribute ("Color_2_R"));
			info.Color_2_G = Convert.ToSingle(node.GetAttribute ("Color_2_G"));
			info.Color_2_B = Convert.ToSingle(node.GetAttribute ("Color_2_B"));
			
			// The XML names Trail_ and TrailEnd_ feed the Trail_1 and Trail_2 fields.
			info.Trail_1_R = Convert.ToSingle(node.GetAttribute ("Trail_R"));
			info.Trail_1_G = Convert.ToSingle(node.GetAttribute ("Trail_G"));
			info.Trail_1_B = Convert.ToSingle(node.GetAttribute ("Trail_B"));

			info.Trail_2_R = Convert.ToSingle(node.GetAttribute ("TrailEnd_R"));
			info.Trail_2_G = Convert.ToSingle(node.GetAttribute ("TrailEnd_G"));
			info.Trail_2_B = Convert.ToSingle(node.GetAttribute ("TrailEnd_B"));

			list.Add(info);
		}
		
		
		return list;
	}

	/// <summary>
	/// Starts from a multiplier of 1.0 and adds each owned skin's bonus: owning SYNDRA and QUEEN
	/// gives 1.0 + 0.0 + 0.2 = 1.2, and owning all five gives 2.0.
	/// </summary>
	public static void CalBonusEXP() {
		BonusEXP = 1.0f;

		for (int i = 0; i < Skins.Count; i++) {
			if(PlayerData.Skins[i] == 1) {
				BonusEXP += Skins[i].BonusEXP;
			}
		}
	}

	public static void SoundOnOff() {
		// Flips Mute between 0 and 1 and enables or disables both audio sources to match; any
		// other stored value is left unchanged but still saved.
		if(PlayerData.Mute == 0) {
			PlayerData.Mute = 1;
			Global.BGM.enabled = false;
            GameEngine.SFX.enabled = false;
		}

		else if(PlayerData.Mute == 1) {
			PlayerData.Mute = 0;
			Global.BGM.enabled = true;
            GameEngine.SFX.enabled = true;
            // Unmuting restarts the lobby track from the beginning, whatever clip was set before.
            Global.BGM.clip = Lobby;
			Global.BGM.Play ();
		}

		PlayerPrefs.SetInt ("Mute", PlayerData.Mute);
	}

	void UpdateAchievement() {
		// Returns at once unless isUpdateAchieve is set, then clears the flag so the body runs
		// once per setting.
		if(!isUpdateAchieve)
			return;

		isUpdateAchieve = false;
		if(CurrentTier != PlayerData.Tier) {
			CurrentTier = PlayerData.Tier;
		}
	}
}
