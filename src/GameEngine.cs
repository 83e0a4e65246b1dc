/*
 * Runs one block-breaking game scene in Unity. It sets up the main menu, builds a row of blocks
 * and a ball pickup each turn, turns a single-finger drag into a launch direction, fires every
 * ball in a timed stream, and advances the turn when CheckLanding is called. Most game state lives
 * in static fields and lists that other scripts reach through the class, and Start resets them
 * because static values outlive a scene reload. A stack of open panels in loadedObjects drives the
 * back key, pausing and the time scale. At game over, EXP and best score are saved to PlayerPrefs
 * and an animated EXP bar steps through any tier-ups. Restart and Home bank the gold and reload
 * the scene, and a static flag decides whether the reloaded scene starts play at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

public class GameEngine : MonoBehaviour {
    /// <summary>
    /// Found by object name in Start. It is used to refresh shop items, show the reward popup and
    /// toggle the shop's ad buttons.
    /// </summary>
    ShopManager shopmgr;

    /// <summary>
    /// Static so that the static CreateBall can play sounds. Start assigns it from this object's
    /// AudioSource, so no sound can play before Start runs.
    /// </summary>
    public static AudioSource SFX;

    public Animator Camera_Anim, UI_Camera_Anim;
    public GameObject fade, Tutorial, MainAD, BallAD, ShopAD, BallGachaAD, GachaAD_Price, BallGachaAD_Cool;
    public UILabel GachaAD_Timer;
    public GameObject[] Syndra;
    public GameObject DirectionArrow, DirectionArrow_2;
    /// <summary>
    /// Stack of open panels with the topmost last. BackButton acts on the last entry, PopupClose
    /// and ShopPopupClose pop it, and RewardCooltime reads its name. Pause, TutorialPopup,
    /// ExitPopup, GameStart and GameOver push onto it.
    /// </summary>
    public static List<GameObject> loadedObjects = new List<GameObject>();

    public UILabel Label_BestScore, Label_Score, Label_Gold, Label_BallEA, Label_DPS;
    public GameObject Label_GetBall;
    GameObject CoinParticle;
    /// <summary>
    /// Gold counts only what was earned this run and is added to PlayerData.Gold in Restart or
    /// Home. Score rises with turn in CheckLanding and feeds EXP and the best score.
    /// </summary>
    public static int Gold, Score;
    public TweenAlpha Main_UI;
    public TweenPosition MainUI_Title;
    public UILabel BestScore, Main_EXP;
    public UIButton[] Main_Buttons;
    public UISprite Main_EXP_Bar, Main_Tier;
    /// <summary>
    /// EXP needed to clear the current tier, taken from Global.RequireTierEXP. It is also the
    /// denominator of both EXP bars.
    /// </summary>
    public static int NextLevelEXP;
    public GameObject Main_TierUp_Effect, Result_TierUp_Effect;
    public TweenAlpha InGame_UI;
    public GameObject ClearBonus;
    public UILabel txt_ClearBonus, txt_EXP, txt_Ultimate;

    public TweenAlpha Result_UI;
    public UILabel Result_EXP;
    public UISprite Result_EXP_Bar, Result_Tier;
    public UILabel Result_BestScore, Result_Score;
    public GameObject Result_AD, Revive_AD;

    public UILabel Result_Gold;
    public GameObject Result_DailyBonus;
    public UILabel Result_Label_DailyBonus;

    public GameObject Exit_Promos_1, Exit_Promosed_1, Exit_Promos_2, Exit_Promosed_2;
    public GameObject Pause_Promos_1, Pause_Promosed_1, Pause_Promos_2, Pause_Promosed_2;


    public GameObject Ultimate_Button;

    public GameObject Pause_UI, Exit_UI;
    public int Current_UltGuage;
    int Max_UltGuage;
    public UIProgressBar UltGuage;

    public UIButton Main_Sound;
    public UIButton[] Language;
    /// <summary>
    /// bShoot blocks aiming while balls fly or an ultimate resolves. bGameStart turns true 0.5 s
    /// after GameStart. bGameOver stops aiming and character movement.
    /// </summary>
    public static bool bShoot = false, bCreatingBlock = false, bGameOver = false, bGameStart = false;
    public static bool firstLanding;
    public static Vector3 firstLandingPos;
    /// <summary>
    /// BallStack counts balls made by CreateBall, and turn counts completed turns. newBalls and
    /// ballLanding are only zeroed in this class.
    /// </summary>
    public static int turn, BallStack, ballLanding, newBalls, BombEA = 0;
    /// <summary>
    /// Blocks is the pool of every block instance, active or not, and CreateBlock reuses inactive
    /// entries. This class only reads CurrentBlocks, using it as the set of blocks on the board.
    /// </summary>
    public static List<GameObject> Blocks = new List<GameObject>();
    public static List<GameObject> CurrentBlocks = new List<GameObject>();
    public static List<Ball> Balls = new List<Ball>();
    public static List<GameObject> Ball_Item = new List<GameObject>();
    /// <summary>
    /// Object pools for effects and labels. This class fills UltimateEffectPool itself. Start
    /// clears all of them so that entries from a destroyed scene are not reused.
    /// </summary>
    public static List<GameObject> EffectPool = new List<GameObject>();
    public static List<GameObject> GetBallLabelPool = new List<GameObject>();
    public static List<GameObject> BreakEffectPool = new List<GameObject>();
    public static List<GameObject> UltimateEffectPool = new List<GameObject>();
    public static List<UILabel> GoldLabelPool = new List<UILabel>();
    public static List<GameObject> ExplosionPool = new List<GameObject>();
    public static List<GameObject> GoldParticlePool = new List<GameObject>();

    public static bool bBonusBomb = false, isLoad = false, bBackPressed = false;
    /// <summary>
    /// Static so that it survives the reload in LoadScene. Restart sets it true, so the reloaded
    /// Start calls GameStart directly. Home sets it false, so the reload lands on the main menu.
    /// </summary>
    private static bool bRetry = false;
    public GameObject NotiPopup;

    int CurrentEXP;

    /// <summary>
    /// PosCheck marks which of the six columns are taken in the row being built, and
    /// ResetCreateBlock clears it after each row. BlockPos holds the six spawn points set in
    /// StartSetting.
    /// </summary>
    bool[] PosCheck = new bool[6];
    Vector3[] BlockPos = new Vector3[6];
    int pos, block, minBlock, BossBlock;
    /// <summary>
    /// Starts at the spawn row height, 12.5 + 1.5625 = 14.0625. Ultimate lowers it to the lowest
    /// block's y, and UltimateBreak restores it afterwards.
    /// </summary>
    float lastLine = 12.5f + 1.5625f;
    /// <summary>
    /// Set when a row reached the largest block count for its turn range. The next row without a
    /// pending boss is then drawn from a smaller range.
    /// </summary>
    bool bMaxBlock;
    /// <summary>
    /// Blocks picked for destruction by Ultimate or Revive. The coroutine that destroys them clears
    /// the list.
    /// </summary>
    List<BlockInfo> LastLineBlocks = new List<BlockInfo>();

    /// <summary>
    /// Field layout passed by reference to the native showAlertMessage function.
    /// </summary>
    public struct ConfigStruct
    {
        public string title;
        public string message;
    }

    /// <summary>
    /// Passed by reference to the native showSocialSharing function; the fields are marshalled in
    /// declaration order.
    /// </summary>
    public struct SocialSharingStruct
    {
        public string text;
        public string url;
        public string image;
        public string subject;
    }

	/// <summary>
	/// "__Internal" binds to functions linked into the player binary itself rather than to a
	/// separate library.
	/// </summary>
	[DllImport ("__Internal", EntryPoint = "showAlertMessage")]
	private static extern void showAlertMessage(ref ConfigStruct conf);

	[DllImport ("__Internal", EntryPoint = "showSocialSharing")]
	private static extern void showSocialSharing(ref SocialSharingStruct conf);

    private bool bDrag = false, bPause = false;
    private Vector3 touchPos;
    private Touch currentTouch;
    /// <summary>
    /// Launch direction from the last drag, reachable through the class. Aim keeps its y at 0.25 or
    /// more.
    /// </summary>
    public static Vector2 dir;

    /// <summary>
    /// Time scale to restore when a popup closes. Pause and TutorialPopup save it, so a pause
    /// during a sped-up volley resumes at that speed.
    /// </summary>
    private float PrevTimeScale = 1f;

    /// <summary>
    /// Runs on scene load. It syncs sound and the sound button, shows the chosen skin, zeroes the
    /// run counters and static lists, and refreshes the tier display. It then starts play at once
    /// on a retry and sets the promo and notice panels from saved flags.
    /// </summary>
    void Start()
    {
        SFX = GetComponent<AudioSource>();
        shopmgr = GameObject.Find("ShopManager").GetComponent<ShopManager>();

        // Mute 0 means sound on and 1 means off. Every button state gets the same sprite, so the
        // icon does not change on hover or press.
        if (PlayerData.Mute == 0)
        {
            Global.BGM.enabled = true;
            SFX.enabled = true;

            Main_Sound.GetComponent<UISprite>().spriteName = "button_soundon";
            Main_Sound.GetComponent<UIButton>().normalSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().hoverSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().pressedSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().disabledSprite = "button_soundon";
        }
        else if (PlayerData.Mute == 1)
        {
            Global.BGM.enabled = false;
            SFX.enabled = false;

            Main_Sound.GetComponent<UISprite>().spriteName = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().normalSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().hoverSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().pressedSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().disabledSprite = "button_soundoff";
        }

        CoinParticle = Instantiate(Global.CoinParticle);
        CoinParticle.SetActive(false);

        // Hides every skin, then shows only the selected one at the start spot, mirrored on x.
        for (int i = 0; i < Syndra.Length; i++)
        {
            Syndra[i].SetActive(false);
        }
        Syndra[PlayerData.SelectSkin].SetActive(true);
        Syndra[PlayerData.SelectSkin].transform.position = new Vector3(-2, -12, 0);
        Syndra[PlayerData.SelectSkin].transform.localScale = new Vector3(-1, 1, 1);

        Gold = 0;
        Score = 0;
        turn = 0;
        newBalls = 0;
        ballLanding = 0;
        BallStack = 0;
		Current_UltGuage = 0;
        // The ultimate gauge shrinks by 5 per tier: 70 at tier 0 and 35 at tier 7.
        Max_UltGuage = 70 - (PlayerData.Tier * 5);

        firstLanding = false;
        bShoot = false;
		bGameOver = false;
        bGameStart = false;
        // Scene objects are destroyed on reload but static lists keep their references, so these
        // must be emptied before anything uses them.
        loadedObjects.Clear();
        Blocks.Clear();
        CurrentBlocks.Clear();
        Balls.Clear();
        Ball_Item.Clear();
        EffectPool.Clear();
        GetBallLabelPool.Clear();
        BreakEffectPool.Clear();
        UltimateEffectPool.Clear();
        GoldLabelPool.Clear();
        ExplosionPool.Clear();
        GoldParticlePool.Clear();

        CheckTier();

        BestScore.text = PlayerData.BestScore.ToString();

        // bRetry is set by Restart before the reload. The menu is hidden and the run begins
        // without a button press.
        if (bRetry)
        {
            Main_UI.gameObject.SetActive(false);

            GameStart();
        }

        // A promo flag of 1 means its reward was claimed. Both the exit and pause panels then show
        // the claimed variant of that promo button.
        if (PlayerData.bDownPromotion_3 == 1)
        {
            Exit_Promos_1.SetActive(false);
            Exit_Promosed_1.SetActive(true);

            Pause_Promos_1.SetActive(false);
            Pause_Promosed_1.SetActive(true);
        }
        else
        {
            Exit_Promos_1.SetActive(true);
            Exit_Promosed_1.SetActive(false);

            Pause_Promos_1.SetActive(true);
            Pause_Promosed_1.SetActive(false);
        }

        if (PlayerData.bDownPromotion_4 == 1)
        {
            Exit_Promos_2.SetActive(false);
            Exit_Promosed_2.SetActive(true);

            Pause_Promos_2.SetActive(false);
            Pause_Promosed_2.SetActive(true);
        }
        else
        {
            Exit_Promos_2.SetActive(true);
            Exit_Promosed_2.SetActive(false);

            Pause_Promos_2.SetActive(true);
            Pause_Promosed_2.SetActive(false);
        }

        // The notice is pushed onto the panel stack, so the back key closes it, only on the first
        // scene load in which Notification.bShown is false. Later loads, or a claimed second
        // promo, hide it.
        if(PlayerData.bDownPromotion_4 == 0)
        {
            if (!Notification.bShown)
            {
                loadedObjects.Add(NotiPopup);
                Notification.bShown = true;
            }
            else
            {
                NotiPopup.SetActive(false);
            }
        }
        else
        {
            NotiPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Set before CheckTier is called so that the tier-up effects play. CalculateEXP and
    /// PromosReward set it.
    /// </summary>
    public bool bLevelup;

    /// <summary>
    /// Maps PlayerData.Tier to the badge sprite, NextLevelEXP and CurrentEXP, resends that tier's
    /// achievement and refreshes both EXP bars. CurrentEXP is the EXP inside the tier: total EXP
    /// minus the running total needed for the earlier tiers. For example, tier 2 with 350 total and
    /// RequireTotalEXP[1] of 300 shows 50 / RequireTierEXP[2].
    /// </summary>
    public void CheckTier()
    {
        if (bLevelup)
        {
            Main_TierUp_Effect.SetActive(true);
            Result_TierUp_Effect.SetActive(true);

            bLevelup = false;
        }

        // Indexed by tier, so Global.RequireTierEXP needs an entry for every tier value including
        // 7.
        NextLevelEXP = Global.RequireTierEXP[PlayerData.Tier];

        switch (PlayerData.Tier)
        {
            case 0:
                Main_Tier.spriteName = "Mastery_0";
                Result_Tier.spriteName = "Mastery_0";
                CurrentEXP = PlayerData.EXP;
                break;
            case 1:
                Main_Tier.spriteName = "Mastery_1";
                Result_Tier.spriteName = "Mastery_1";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[0];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv1, 100);
                break;
            case 2:
                Main_Tier.spriteName = "Mastery_2";
                Result_Tier.spriteName = "Mastery_2";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[1];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv2, 200);
                break;
            case 3:
                Main_Tier.spriteName = "Mastery_3";
                Result_Tier.spriteName = "Mastery_3";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[2];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv3, 300);
                break;
            case 4:
                Main_Tier.spriteName = "Mastery_4";
                Result_Tier.spriteName = "Mastery_4";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[3];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv4, 400);
                break;
            case 5:
                Main_Tier.spriteName = "Mastery_5";
                Result_Tier.spriteName = "Mastery_5";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[4];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv5, 500);
                break;
            case 6:
                Main_Tier.spriteName = "Mastery_6";
                Result_Tier.spriteName = "Mastery_6";
                CurrentEXP = PlayerData.EXP - Global.RequireTotalEXP[5];

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv6, 600);
                break;
            case 7:
                Main_Tier.spriteName = "Mastery_7";
                Result_Tier.spriteName = "Mastery_7";

                // Reaching tier 7 grants ball 29 once. The unlock is saved to PlayerPrefs and the
                // shop's item lists are rebuilt.
                if (PlayerData.Balls[29] == 0)
                {
                    PlayerData.Balls[29] = 1;

                    PlayerPrefs.SetInt("Balls_29", PlayerData.Balls[29]);

                    shopmgr.ItemInfo();
                    shopmgr.BallCheck();

                    Global.CheckAllBalls();
                }

                Global.google.SendAchievementScore(SyndraGPGS.achievement_mastery_lv7, 700);
                break;
        }

        // Below tier 7 the bars show current / next. At tier 7 the EXP labels are hidden and the
        // bars emptied.
        if (!bLevelup)
        {
            if (PlayerData.Tier < 7)
            {
                Main_EXP.text = CurrentEXP + " / " + NextLevelEXP;
                Main_EXP_Bar.fillAmount = (float)CurrentEXP / NextLevelEXP;

                Result_EXP.text = CurrentEXP + " / " + NextLevelEXP;
                Result_EXP_Bar.fillAmount = (float)CurrentEXP / NextLevelEXP;
            }
            else
            {
                Main_EXP.gameObject.SetActive(false);
                Main_EXP_Bar.fillAmount = 0;

                Result_EXP.gameObject.SetActive(false);
                Result_EXP_Bar.fillAmount = 0;
            }
        }

        // Raises Global's achievement-update flag after every tier check.
        Global.isUpdateAchieve = true;
    }

    /// <summary>
    /// Prepares a new run: six spawn columns, zeroed counters, the first row and first ball, the
    /// ultimate gauge and the score labels.
    /// </summary>
    private void StartSetting()
    {
        // Columns sit 3.75 apart and centred on x 0, from -9.375 to 9.375, all at y 14.0625 and z
        // -1.
        BlockPos[0] = new Vector3(-9.375f, 12.5f + 1.5625f, -1f);
        BlockPos[1] = new Vector3(-5.625f, 12.5f + 1.5625f, -1f);
        BlockPos[2] = new Vector3(-1.875f, 12.5f + 1.5625f, -1f);
        BlockPos[3] = new Vector3(1.875f, 12.5f + 1.5625f, -1f);
        BlockPos[4] = new Vector3(5.625f, 12.5f + 1.5625f, -1f);
        BlockPos[5] = new Vector3(9.375f, 12.5f + 1.5625f, -1f);

        Gold = 0;
        Score = 0;
        turn = 0;
        newBalls = 0;
        ballLanding = 0;
        BallStack = 0;
		Current_UltGuage = 0;
        
		// At turn 0, CreateBlock places one block and one ball pickup, then NextTurn moves every
		// active row down one step.
		ResetCreateBlock();
        CreateBlock();
        CreateBall(0);

        Max_UltGuage = 70 - (PlayerData.Tier * 5);
        UltGuage.value = (float)Current_UltGuage / Max_UltGuage;
        txt_Ultimate.text = Current_UltGuage + " / " + Max_UltGuage;

        firstLanding = false;
		bShoot = false;
		bGameOver = false;
		bGameStart = false;

        // The first ball spawns at x 0. Its position seeds firstLandingPos, so the character and
        // the arrow start there.
        firstLandingPos = Balls[0].transform.position;
        DirectionArrow.transform.position = firstLandingPos;

        Label_BestScore.text = "BEST " + PlayerData.BestScore.ToString();
        Label_Score.text = turn.ToString();

        Label_Gold.text = Gold.ToString();

        Label_BallEA.gameObject.SetActive(true);
        // Scale starts at zero and the restarted TweenScale pops the ball-count label in.
        Label_BallEA.transform.localScale = new Vector3(0, 0, 0);
        Label_BallEA.transform.position = new Vector3(Balls[0].transform.position.x, -13, 0);

        Label_BallEA.GetComponent<TweenScale>().ResetToBeginning();
        Label_BallEA.GetComponent<TweenScale>().enabled = true;

        Label_BallEA.text = "x " + Balls.Count;
    }

    /// <summary>
    /// Character movement runs on the fixed physics step.
    /// </summary>
    void FixedUpdate()
    {
        SyndraMove();
    }

    /// <summary>
    /// Per frame: touch aiming, back key, EXP bar animation and the states of the ad buttons.
    /// </summary>
    void Update()
    {
        Aim();
        BackButton();
        CalculateEXP();
        RewardCooltime();

        CheckRewardAD();
    }

    /// <summary>
    /// CalculateStart turns this on one second after game over.
    /// </summary>
    public bool bCalculate;
    float CalculateTime;
    float gaugeScore;
    /// <summary>
    /// Animates the EXP bar from EXP toward EXPGoal. CalculateTime grows by deltaTime / 1.5 and
    /// Lerp clamps it at 1, so each segment takes 1.5 s of scaled time. If the goal reaches the
    /// tier cap, the bar fills to NextLevelEXP and CheckLevelup carries the rest into the next
    /// tier. Example: cap 100, EXP 80 and goal 130 fill from 80 to 100, then the tier rises, the
    /// goal becomes 30 and the bar fills from 0 to 30.
    /// </summary>
    void CalculateEXP()
    {
        if (bCalculate)
        {
            if (PlayerData.Tier < 7) //만렙이 아닐경우에만 계산
            {
                CalculateTime += Time.deltaTime / 1.5f;

                if (EXPGoal >= NextLevelEXP)
                {
                    gaugeScore = Mathf.Lerp(EXP, NextLevelEXP, CalculateTime);

                    // Exact equality works because Lerp returns its end value once the time
                    // reaches 1.
                    if (gaugeScore == NextLevelEXP)
                    {
                        gaugeScore = 0;
                        // The next tier's segment starts from an empty bar.
                        EXP = 0;

                        bLevelup = true;

                        CheckLevelup();
                    }
                }
                else
                {
                    gaugeScore = Mathf.Lerp(EXP, EXPGoal, CalculateTime);

                    // The animation ends when the bar reaches a goal below the cap.
                    if (gaugeScore == EXPGoal)
                    {
                        bCalculate = false;
                    }
                }

                // The bar shows rounded values while the float in between keeps moving.
                Main_EXP.text = Mathf.Round(gaugeScore) + " / " + NextLevelEXP;
                Main_EXP_Bar.fillAmount = gaugeScore / NextLevelEXP;

                Result_EXP.text = Mathf.Round(gaugeScore) + " / " + NextLevelEXP;
                Result_EXP_Bar.fillAmount = gaugeScore / NextLevelEXP;
            }
            else
            {
                Main_EXP.gameObject.SetActive(false);
                Main_EXP_Bar.fillAmount = 0;

                Result_EXP.gameObject.SetActive(false);
                Result_EXP_Bar.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Subtracts the finished tier's requirement from EXPGoal and raises PlayerData.Tier. CheckTier
    /// then loads the new NextLevelEXP and plays the effects, and CalculateTime is zeroed so the
    /// next segment animates from the start.
    /// </summary>
    private void CheckLevelup()
    {
        if (bLevelup)
        {
            EXPGoal -= Global.RequireTierEXP[PlayerData.Tier];

            PlayerData.Tier++;

            CheckTier();

            CalculateTime = 0;
        }
    }

    /// <summary>
    /// While play runs, moves the character at 30 units/s toward a point 2 units outside the first
    /// landing spot, to the right when that spot has x &gt; 0 and to the left otherwise. It then
    /// faces the character by side. Example: a landing at x -3 gives a target of x -5 at z 1.
    /// </summary>
    private void SyndraMove()
    {
        if (!bGameOver && bGameStart)
        {
            if (firstLandingPos.x > 0)
            {
                Syndra[PlayerData.SelectSkin].transform.position = Vector3.MoveTowards(Syndra[PlayerData.SelectSkin].transform.position, new Vector3(firstLandingPos.x + 2, firstLandingPos.y, 1), 30 * Time.deltaTime);
            }
            else
            {
                Syndra[PlayerData.SelectSkin].transform.position = Vector3.MoveTowards(Syndra[PlayerData.SelectSkin].transform.position, new Vector3(firstLandingPos.x - 2, firstLandingPos.y, 1), 30 * Time.deltaTime);
            }

            if (Syndra[PlayerData.SelectSkin].transform.position.x > 0)
            {
                Syndra[PlayerData.SelectSkin].transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                Syndra[PlayerData.SelectSkin].transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Spawns a ball from the selected prefab at y -12 and the given x, adds it to Balls and counts
    /// it in BallStack. SFX must already be set by Start.
    /// </summary>
    public static void CreateBall(float posX)
    {
        SFX.PlayOneShot(Global.Ball_Start);

        GameObject ballObject = Instantiate(Global.Balls[PlayerData.SelectBall]);
        Ball ball = ballObject.GetComponent<Ball>();

        ballObject.transform.position = new Vector3(posX, -12, 0);

        Balls.Add(ball);
        BallStack++;
    }

    /// <summary>
    /// Frees all six columns for the next row.
    /// </summary>
    void ResetCreateBlock()
    {
        for (int i = 0; i < PosCheck.Length; i++)
        {
            PosCheck[i] = false;
        }
    }

    /// <summary>
    /// Builds the next top row, then moves everything down via NextTurn. Every tenth turn sets a
    /// minimum bonus and a boss count and arms bBonusBomb. Turns 10–30 give bonus 2 and 2 bosses,
    /// turns 40–50 give 2 and 3, turns 60–90 give 3 and 3, and turn 100 and later give 3 and 3.
    /// </summary>
    void CreateBlock()
    {
        if (turn > 0 && turn % 10 == 0)
        {
            if(turn < 40)
            {
                minBlock = 2;
                BossBlock = 2;
            }
            else if(turn >= 40 && turn < 100)
            {
                minBlock = 2;
                BossBlock = 3;

                if(turn >= 60)
                {
                    minBlock = 3;
                }
            }
            else if(turn >= 100)
            {
                minBlock = 3;
                BossBlock = 3;
            }

            bBonusBomb = true;
        }

        // Random.Range with ints excludes the maximum. Turns 1–19 give 1–4 blocks (3–4 on a boss
        // turn). Turns 20–59 give 2–4. Turn 60 and later give 2–5. A row never exceeds 5 blocks,
        // so with the pickup at most six columns are taken.
        if (turn == 0)
        {
            block = 1;
        }
        else if (turn >= 1 && turn < 20)
        {
            block = UnityEngine.Random.Range(1 + minBlock, 5);

            // After a full row, a turn with no pending boss draws fewer blocks: 1–2 early, 1–3 in
            // the middle range and 2–3 late.
            if (bMaxBlock && BossBlock == 0)
            {
                block = UnityEngine.Random.Range(1, 3);
                bMaxBlock = false;
            }

            if (block == 4)
            {
                bMaxBlock = true;
            }
        }
        else if (turn >= 20 && turn < 60)
        {
            block = UnityEngine.Random.Range(2 + minBlock, 5);

            if (bMaxBlock && BossBlock == 0)
            {
                block = UnityEngine.Random.Range(1, 4);
                bMaxBlock = false;
            }

            if (block == 4)
            {
                bMaxBlock = true;
            }
        }
        else if (turn >= 60)
        {
            block = UnityEngine.Random.Range(2 + minBlock, 6);

            if (bMaxBlock && BossBlock == 0)
            {
                block = UnityEngine.Random.Range(2, 4);
                bMaxBlock = false;
            }

            if (block == 5)
            {
                bMaxBlock = true;
            }
        }

        // The bonus applies only to the boss turn that set it.
        minBlock = 0;

        // Each block claims a free column. The first BossBlock blocks placed this row become
        // bosses.
        for (int j = 0; j < block; j++)
        {
            PosChecking();
            PosCheck[pos] = true;

            // Reuses the first pooled block found inactive. A new instance is appended only when
            // the entry being checked is active and the list's last entry is active too.
            if (Blocks.Count > 0)
            {
                for (int i = 0; i < Blocks.Count; i++)
                {
                    if (!Blocks[i].activeInHierarchy)
                    {
                        if (BossBlock > 0)
                        {
                            Blocks[i].GetComponent<BlockInfo>().isBoss = true;
                            BossBlock--;
                        }

                        Blocks[i].SetActive(true);

                        // Restarts the HP label's pop-in tween and shows it.
                        Blocks[i].GetComponent<BlockInfo>().txt_HP.GetComponent<TweenScale>().ResetToBeginning();
                        Blocks[i].GetComponent<BlockInfo>().txt_HP.GetComponent<TweenScale>().enabled = true;

                        Blocks[i].GetComponent<BlockInfo>().txt_HP.transform.position = Blocks[i].transform.position;
                        Blocks[i].GetComponent<BlockInfo>().txt_HP.gameObject.SetActive(true);

                        Blocks[i].transform.position = BlockPos[pos];
                        break;
                    }
                    else
                    {
                        if (Blocks[Blocks.Count - 1].activeInHierarchy)
                        {
                            GameObject block = Instantiate(Global.Block);
                            block.transform.localScale = new Vector3(1, 1, 1);
                            Blocks.Add(block);

                            block.transform.position = BlockPos[pos];
                            if (BossBlock > 0)
                            {
                                block.GetComponent<BlockInfo>().isBoss = true;
                                BossBlock--;
                            }
                            block.SetActive(true);
                            break;
                        }
                    }
                }
            }
            else
            {
                GameObject block = Instantiate(Global.Block);
                block.transform.localScale = new Vector3(1, 1, 1);
                Blocks.Add(block);

                block.transform.position = BlockPos[pos];
                if (BossBlock > 0)
                {
                    block.GetComponent<BlockInfo>().isBoss = true;
                    BossBlock--;
                }
                block.SetActive(true);
            }
        }

        // One more free column gets the ball pickup, pooled the same way as blocks.
        PosChecking();
        PosCheck[pos] = true;

        if (Ball_Item.Count > 0)
        {
            for (int i = 0; i < Ball_Item.Count; i++)
            {
                if (!Ball_Item[i].activeInHierarchy)
                {
                    Ball_Item[i].SetActive(true);
                    Ball_Item[i].transform.position = BlockPos[pos];
                    break;
                }
                else
                {
                    if (Ball_Item[Ball_Item.Count - 1].activeInHierarchy)
                    {
                        GameObject item = Instantiate(Global.Item_Ball);
                        item.transform.position = BlockPos[pos];
                        Ball_Item.Add(item);
                        break;
                    }
                }
            }
        }
        else
        {
            GameObject item = Instantiate(Global.Item_Ball);
            item.transform.position = BlockPos[pos];
            Ball_Item.Add(item);
        }
        // The columns are cleared before NextTurn moves the new row and the existing rows down.
        ResetCreateBlock();

        NextTurn();
    }

    /// <summary>
    /// Draws random columns until it finds a free one, recursing on each taken column. It ends
    /// because a row takes at most six of the six columns. The result is left in pos.
    /// </summary>
    bool PosChecking()
    {
        pos = UnityEngine.Random.Range(0, 6);

        if (PosCheck[pos])
        {
            return PosChecking();
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Adds to the ultimate gauge only while it is below the max, clamps it at the max and shows
    /// the ultimate button when full. Example: with max 70, a gauge at 65 plus 10 becomes 70.
    /// </summary>
    public void GetUltimate(int ult)
    {
        if (Current_UltGuage < Max_UltGuage)
        {
            Current_UltGuage += ult;

            if (Current_UltGuage >= Max_UltGuage)
            {
                Current_UltGuage = Max_UltGuage;

                Ultimate_Button.SetActive(true);
            }

            UltGuage.value = (float)Current_UltGuage / Max_UltGuage;

            txt_Ultimate.text = Current_UltGuage + " / " + Max_UltGuage;
        }
    }

    /// <summary>
    /// Works only between shots. It finds the lowest y among CurrentBlocks, collects every block at
    /// exactly that y and sets bShoot so that aiming is blocked until UltimateBreak finishes.
    /// </summary>
    public void Ultimate()
    {
        if (!bShoot && !bGameOver)
        {
            SFX.PlayOneShot(Global.Ultimate);

            Syndra[PlayerData.SelectSkin].GetComponent<Animator>().SetTrigger("isUltimate");

            Ultimate_Button.SetActive(false);

            for (int i = 0; i < CurrentBlocks.Count; i++)
            {
                // lastLine starts at the spawn row height, so this loop keeps the smallest y
                // found.
                if (lastLine > CurrentBlocks[i].transform.position.y)
                {
                    lastLine = CurrentBlocks[i].transform.position.y;
                }
            }

            for (int i = 0; i < CurrentBlocks.Count; i++)
            {
                if (CurrentBlocks[i].transform.position.y == lastLine)
                {
                    LastLineBlocks.Add(CurrentBlocks[i].GetComponent<BlockInfo>());
                }
            }

            bShoot = true;
            
            StartCoroutine(UltimateBreak());
        }
    }

    /// <summary>
    /// Empties the gauge, spawns an effect on each target, waits 0.5 s and destroys them. If the
    /// board is then empty, it waits again and calls CheckLanding, since no ball is in flight to
    /// end the turn. Otherwise it re-enables aiming.
    /// </summary>
    IEnumerator UltimateBreak()
    {
        Current_UltGuage = 0;

        UltGuage.value = 0;

        txt_Ultimate.text = Current_UltGuage + " / " + Max_UltGuage;

        for (int i = 0; i < LastLineBlocks.Count; i++)
        {
            UltimatePool(LastLineBlocks[i].transform.position);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < LastLineBlocks.Count; i++)
        {
            LastLineBlocks[i].DestroyBlock();
        }
        LastLineBlocks.Clear();

        if (CurrentBlocks.Count == 0)
        {
            yield return new WaitForSeconds(0.5f);

            CheckLanding();
        }
        else
        {
            bShoot = false;
        }

        // Restores the search start for the next ultimate.
        lastLine = 12.5f + 1.5625f;
    }

    /// <summary>
    /// Reuses the first inactive ultimate effect at the given spot. When every pooled effect is
    /// active, it instantiates and appends a new one.
    /// </summary>
    void UltimatePool(Vector3 pos)
    {
        if (UltimateEffectPool.Count > 0)
        {
            for (int i = 0; i < UltimateEffectPool.Count; i++)
            {
                if (!UltimateEffectPool[i].activeInHierarchy)
                {
                    UltimateEffectPool[i].SetActive(true);

                    UltimateEffectPool[i].transform.position = pos;

                    return;
                }
            }

            if (UltimateEffectPool[UltimateEffectPool.Count - 1].activeInHierarchy)
            {
                GameObject EffectObj = Instantiate(Global.Ultimate_Effect);
                UltimateEffectPool.Add(EffectObj);

                EffectObj.transform.position = pos;
                EffectObj.SetActive(true);
            }
        }
        else
        {
            GameObject EffectObj = Instantiate(Global.Ultimate_Effect);
            UltimateEffectPool.Add(EffectObj);

            EffectObj.transform.position = pos;
            EffectObj.SetActive(true);
        }
    }

    /// <summary>
    /// Public entry point: grants the clear bonus only when the board has no blocks left.
    /// </summary>
    public void CheckClearBlocks()
    {
        if (CurrentBlocks.Count == 0)
        {
            ClearBlockBonus();
        }
    }

    /// <summary>
    /// Pays (turn + 1) * 3 gold; turn 9 gives 30. It adds 20% of the gauge max, truncated: 14 at
    /// max 70 and 7 at max 35. The gauge is clamped as in GetUltimate, the bonus panel's tweens
    /// restart and the coin particle plays at the character.
    /// </summary>
    private void ClearBlockBonus()
    {
        SFX.PlayOneShot(Global.GetGold);
        Gold += (turn + 1) * 3;
        Label_Gold.text = Gold.ToString();

        Current_UltGuage += (int)(Max_UltGuage * 0.2f);
        if (Current_UltGuage >= Max_UltGuage)
        {
            Current_UltGuage = Max_UltGuage;

            Ultimate_Button.SetActive(true);
        }

        UltGuage.value = (float)Current_UltGuage / Max_UltGuage;
        txt_Ultimate.text = Current_UltGuage + " / " + Max_UltGuage;

        ClearBonus.GetComponent<TweenScale>().ResetToBeginning();
        ClearBonus.GetComponent<TweenScale>().enabled = true;

        ClearBonus.GetComponent<TweenPosition>().ResetToBeginning();
        ClearBonus.GetComponent<TweenPosition>().enabled = true;

        ClearBonus.SetActive(true);

        txt_ClearBonus.text = "+" + ((turn + 1) * 3) + " Gold" + "\n+20% Ultimate Guage";

        CoinParticle.SetActive(true);
        CoinParticle.transform.position = Syndra[PlayerData.SelectSkin].transform.position;
    }

	/// <summary>
	/// Handles the drag-to-aim gesture. A touch that begins below world y -12.5 skips aiming for
	/// the whole frame. Only a single touch is processed, and not while paused.
	/// </summary>
	private void Aim()
    {
		if(Input.touchCount > 0)
		{
			for(int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);

				if (touch.phase == TouchPhase.Began)
				{
					Vector2 touchLastPos = Input.GetTouch(i).position;
					Vector3 guiPosition = Camera.main.ScreenToWorldPoint(new Vector3(touchLastPos.x, touchLastPos.y, touchLastPos.y));

					if(guiPosition.y < -12.5f)
					{
						return;
					}
				}
			}
		}

        if (Input.touchCount == 1 && !bPause)
        {
            // With exactly one touch, this loop just copies that touch.
            for (int i = 0; i < Input.touchCount; i++)
            {
                currentTouch = Input.GetTouch(i);
            }

            // On touch start, a UI-layer hit is ignored. Otherwise the start point is recorded and
            // the second arrow moves to its x at y -12.
            if (currentTouch.phase == TouchPhase.Began)
            {
                Vector3 ray = Camera.main.ScreenToWorldPoint(new Vector3(currentTouch.position.x, currentTouch.position.y, 0f));

                Vector2 castPos = new Vector2(ray.x, ray.y);
                RaycastHit2D hit = Physics2D.Raycast(castPos, Vector2.zero);

                if (hit.collider != null)
                {
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
                    {
                        return;
                    }
                }

                {
                    if (bGameStart && !bGameOver && !bShoot && !bDrag)
                    {
                        bDrag = true;

                        touchPos = Camera.main.ScreenToWorldPoint(new Vector3(currentTouch.position.x, currentTouch.position.y, 0f));

                        DirectionArrow_2.transform.position = new Vector3(touchPos.x, -12, 0);
                    }
                }
            }
            
            // While the finger is down, a UI-layer hit hides both arrows and cancels the drag.
            if (currentTouch.phase == TouchPhase.Began || currentTouch.phase == TouchPhase.Moved || currentTouch.phase == TouchPhase.Stationary)
            {
                Vector3 guiPosition = Camera.main.ScreenToWorldPoint(new Vector3(currentTouch.position.x, currentTouch.position.y, 0f));

                Vector2 castPos = new Vector2(guiPosition.x, guiPosition.y);
                RaycastHit2D hit = Physics2D.Raycast(castPos, Vector2.zero);

                if (hit.collider != null)
                {
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI"))
                    {
                        DirectionArrow.SetActive(false);
                        DirectionArrow_2.SetActive(false);
                        bDrag = false;
                        return;
                    }
                    else
                    {
                        if (bGameStart && !bGameOver && !bShoot && !bDrag)
                        {
                            bDrag = true;
                        }

                        if (bDrag && !bShoot && !bPause)
                        {
                            // Dragging below y -14 cancels the aim.
                            if (guiPosition.y < -14f)
                            {
                                DirectionArrow.SetActive(false);
                                DirectionArrow_2.SetActive(false);
                                bDrag = false;
                                return;
                            }

                            DirectionArrow.SetActive(true);
                            DirectionArrow_2.SetActive(true);

                            // Direction runs from the start x at the arrow's height to the finger.
                            // Its y is raised to at least 0.25, so shots cannot go flat or
                            // downward. The angle is kept between 12.5 and 167.5 degrees and
                            // rotated by -90, so a straight-up aim (90°) gives zero rotation.
                            // Example: finger directly above the start gives dir (0, 1), angle 90
                            // and rotation 0.
                            dir = ((new Vector3(guiPosition.x, guiPosition.y, 0f) - new Vector3(touchPos.x, DirectionArrow.transform.position.y)).normalized);

                            if (dir.y <= 0.25f)
                            {
                                dir = new Vector2(dir.x, 0.25f);
                            }

                            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                            if (angle > 167.5f || angle < -90)
                            {
                                angle = 167.5f;
                            }
                            else if (angle < 12.5f && angle > -90)
                            {
                                angle = 12.5f;
                            }

                            DirectionArrow.transform.rotation = Quaternion.Euler(0, 0, (angle - 90));
                        }
                        else if(bPause)
                        {
                            bDrag = false;
                            DirectionArrow.SetActive(false);
                            DirectionArrow_2.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Same aiming steps as above, for touches that hit no collider.
                    if (bGameStart && !bGameOver && !bShoot && !bDrag)
                    {
                        bDrag = true;
                    }

                    if (bDrag && !bShoot && !bPause)
                    {
                        if (guiPosition.y < -14f)
                        {
                            DirectionArrow.SetActive(false);
                            DirectionArrow_2.SetActive(false);
                            bDrag = false;
                            return;
                        }

                        DirectionArrow.SetActive(true);
                        DirectionArrow_2.SetActive(true);

                        dir = ((new Vector3(guiPosition.x, guiPosition.y, 0f) - new Vector3(touchPos.x, DirectionArrow.transform.position.y)).normalized);

                        if (dir.y <= 0.25f)
                        {
                            dir = new Vector2(dir.x, 0.25f);
                        }

                        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

                        if (angle > 167.5f || angle < -90)
                        {
                            angle = 167.5f;
                        }
                        else if (angle < 12.5f && angle > -90)
                        {
                            angle = 12.5f;
                        }

                        DirectionArrow.transform.rotation = Quaternion.Euler(0, 0, (angle - 90));
                    }
                    else if (bPause)
                    {
                        bDrag = false;
                        DirectionArrow.SetActive(false);
                        DirectionArrow_2.SetActive(false);
                    }
                }
                
            }

            // Releasing during a drag fires: it plays the attack animation, sets bShoot so aiming
            // stays locked and starts the volley.
            if (currentTouch.phase == TouchPhase.Ended)
            {
                if (bDrag && !bShoot)
                {
                    SFX.PlayOneShot(Global.Shoot, 0.6f);

                    Syndra[PlayerData.SelectSkin].GetComponent<Animator>().SetTrigger("isAttack");

                    bShoot = true;
                    bDrag = false;

                    DirectionArrow.SetActive(false);
                    DirectionArrow_2.SetActive(false);

                    StartCoroutine(ShootBalls());
                }
            }

            // A canceled touch or a pause drops the drag and hides the arrows.
            if (currentTouch.phase == TouchPhase.Canceled || bPause)
            {
                bDrag = false;
                DirectionArrow.SetActive(false);
                DirectionArrow_2.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks every ball queued before any is launched, then launches one every 0.04 s of scaled
    /// time and updates the remaining count. ballCount is read once, so balls added during the
    /// volley wait for the next shot.
    /// </summary>
    IEnumerator ShootBalls()
    {
        firstLanding = false;

        int ballCount = Balls.Count;
        int remainBall = ballCount;

        for (int i = 0; i < ballCount; i++)
        {
            Balls[i].bShootQueue = true;
        }

        for (int i = 0; i < ballCount; i++)
        {
            Balls[i].Shoot();

            remainBall -= 1;
            Label_BallEA.text = "x " + remainBall;

            // After the last launch the count label hides and Ball.bCheckLanding is cleared.
            if (remainBall == 0)
            {
                Label_BallEA.gameObject.SetActive(false);
                Ball.bCheckLanding = false;
            }

            // From the 52nd ball on, each launch adds 0.02 to the time scale, capped at 3.
            // Starting from 1, ball index 51 gives 1.02 and index 150 reaches 3.0.
            if (i > 50)
            {
                Time.timeScale += 0.02f;

                if (Time.timeScale > 3)
                {
                    Time.timeScale = 3;
                }
            }

            yield return new WaitForSeconds(0.04f);
        }
    }

    /// <summary>
    /// Ends a turn. It resets the time scale from any volley speed-up, adds one to turn and Score,
    /// and builds and moves rows through CreateBlock. The arrow and the pop-in ball-count label
    /// then move to the first landing spot.
    /// </summary>
    public void CheckLanding()
    {
        Time.timeScale = 1f;

        turn++;
        Score++;
        CreateBlock();

        DirectionArrow.transform.position = firstLandingPos;

        Label_Score.text = turn.ToString();

        Label_BallEA.gameObject.SetActive(true);
        Label_BallEA.transform.localScale = new Vector3(0, 0, 0);
        Label_BallEA.transform.position = new Vector3(firstLandingPos.x, firstLandingPos.y - 1.2f);

        Label_BallEA.GetComponent<TweenScale>().ResetToBeginning();
        Label_BallEA.GetComponent<TweenScale>().enabled = true;

        Label_BallEA.text = "x " + Balls.Count;
    }

    /// <summary>
    /// Adds run gold and refreshes the label. PlayerData.Gold changes only when the run is banked
    /// in Restart or Home.
    /// </summary>
    public void GetGold(int gold)
    {
        Gold += gold;

        Label_Gold.text = Gold.ToString();
    }

    /// <summary>
    /// Advances the phase of every active block and pickup and starts its TargetPos coroutine. The
    /// coroutine is started on this component, so it stops if this object is disabled.
    /// </summary>
    private void NextTurn()
    {
        for (int i = 0; i < Blocks.Count; i++)
        {
            if (Blocks[i].activeInHierarchy)
            {
                Blocks[i].GetComponent<BlockInfo>().phase++;
                StartCoroutine(Blocks[i].GetComponent<BlockInfo>().TargetPos());
            }
        }

        for (int i = 0; i < Ball_Item.Count; i++)
        {
            if (Ball_Item[i].activeInHierarchy)
            {
                Ball_Item[i].GetComponent<BlockInfo>().phase++;
                StartCoroutine(Ball_Item[i].GetComponent<BlockInfo>().TargetPos());
            }
        }
    }

    /// <summary>
    /// Runs once per death because of the bGameOver guard. It hides the revive button when no
    /// rewarded ad is ready, works out and saves the EXP award, updates the best score, pushes the
    /// result panel and starts the EXP bar animation.
    /// </summary>
    public void GameOver()
    {
        if (!bGameOver)
        {
            bGameOver = true;

            SFX.PlayOneShot(Global.Dead);

            CheckTier();

            //광고여부
            if (!Heyzap.HZIncentivizedAd.IsAvailable())
            {
                Revive_AD.SetActive(false);
            }

            //이곳에 파밍 계산해줌.
            int calculatescore = (int)(Score * Global.BonusEXP);

            // EXP is the position inside the current tier before this run's award is added;
            // EXPGoal is the position after it.
            if (PlayerData.Tier > 0)
                EXP = PlayerData.EXP - Global.RequireTotalEXP[PlayerData.Tier - 1];
            else
                EXP = PlayerData.EXP;

            // The daily bonus is only displayed here. The 500 gold is added in Restart or Home.
            if (PlayerData.DailyGold)
            {
                Result_DailyBonus.SetActive(true);
                Result_Label_DailyBonus.text = "DailyBonus" + "\n" + "+" + 500;

                Result_Gold.text = (Gold + 500).ToString();
            }
            else
            {
                Result_DailyBonus.SetActive(false);

                Result_Gold.text = Gold.ToString();
            }

            EXPGoal = EXP + calculatescore;

            // A tie with the best score still resends it to the leaderboard.
            if (Score >= PlayerData.BestScore)
            {
                PlayerData.BestScore = Score;

                PlayerPrefs.SetInt("BestScore", PlayerData.BestScore);

                Global.google.SendLeaderBoardScore(Score);
            }

            // After a revive, only the gain since the first death is awarded. Example with
            // BonusEXP 1: the first death at Score 20 awards 20 and stores PrevScore 20, and the
            // second death at Score 30 awards 10.
            if (bRevive)
            {
                AdditionalScore = calculatescore - PrevScore;
                EXPGoal = EXP + AdditionalScore;

                txt_EXP.text = "EXP " + "+" + AdditionalScore;

                PlayerData.EXP += AdditionalScore;

                PlayerPrefs.SetInt("EXP", PlayerData.EXP);
            }
            else
            {
                PrevScore = calculatescore;

                txt_EXP.text = "EXP " + "+" + calculatescore;

                PlayerData.EXP += calculatescore;

                PlayerPrefs.SetInt("EXP", PlayerData.EXP);
            }

            InGame_UI.gameObject.SetActive(false);
            Result_UI.gameObject.SetActive(true);
            Result_UI.enabled = true;
            // Pushed onto the panel stack so that the back key on the result screen goes Home.
            loadedObjects.Add(Result_UI.gameObject);

            Result_BestScore.text = PlayerData.BestScore.ToString();
            Result_Score.text = Score.ToString();

            StartCoroutine(CalculateStart());
        }
    }

    /// <summary>
    /// Waits one second of scaled time, then resets and starts the EXP bar animation in
    /// CalculateEXP.
    /// </summary>
    public IEnumerator CalculateStart()
    {
        yield return new WaitForSeconds(1f);

        CalculateTime = 0;
        gaugeScore = 0;
        bCalculate = true;
    }

    /// <summary>
    /// PrevScore keeps the EXP awarded at the first death. EXP and EXPGoal are the start and end of
    /// the bar animation.
    /// </summary>
    private int PrevScore;
    public float EXP, EXPGoal;
    int AdditionalScore;

    /// <summary>
    /// Instance field, so it resets on every scene load. Once true, GameOver awards only the extra
    /// EXP.
    /// </summary>
    private bool bRevive = false;
    /// <summary>
    /// Hides the result panel and pops it from the stack. It then marks every block with y below 2
    /// for removal, shows effects on them and lets ReviveClearBlock resume play.
    /// </summary>
    public void Revive()
    {
        SFX.PlayOneShot(Global.Ultimate);

        Revive_AD.SetActive(false);

        Result_UI.gameObject.SetActive(false);
        Result_UI.ResetToBeginning();
        loadedObjects.Remove(Result_UI.gameObject);

        InGame_UI.gameObject.SetActive(true);

        for (int i = 0; i < CurrentBlocks.Count; i++)
        {
            if (CurrentBlocks[i].transform.position.y < 2)
            {
                LastLineBlocks.Add(CurrentBlocks[i].GetComponent<BlockInfo>());
            }
        }

        for (int i = 0; i < LastLineBlocks.Count; i++)
        {
            UltimatePool(LastLineBlocks[i].transform.position);
        }

        StartCoroutine(ReviveClearBlock());
    }

    /// <summary>
    /// After 0.2 s, destroys the marked blocks and clears the flags so that aiming and movement
    /// resume. It then saves EXP as it stands, since GameOver has already added the first award,
    /// and calls Global.Tier.
    /// </summary>
    IEnumerator ReviveClearBlock()
    {
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < LastLineBlocks.Count; i++)
        {
            LastLineBlocks[i].DestroyBlock();
        }
        LastLineBlocks.Clear();

        CalculateTime = 0;

        bShoot = false;
        bGameOver = false;
        bGameStart = true;

        bRevive = true;

        PlayerPrefs.SetInt("EXP", PlayerData.EXP);

        Global.Tier();
    }

    /// <summary>
    /// Banks the run before reloading into a new game. The daily 500 is added once and its flag is
    /// saved as a string. Run gold is added to the total, and EXP is awarded only when the run did
    /// not end in GameOver, which has already paid it. The best score is saved, then bRetry is set
    /// so the reload starts play at once.
    /// </summary>
    public void Restart()
    {
        Time.timeScale = 1f;

        if(PlayerData.DailyGold)
        {
            Gold += 500;

            PlayerData.DailyGold = false;

            PlayerPrefs.SetString("Daily", PlayerData.DailyGold.ToString());
        }

        PlayerData.Gold += Gold;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

        if (!bGameOver)
        {
            PlayerData.EXP += (int)(Score * Global.BonusEXP);
            PlayerPrefs.SetInt("EXP", PlayerData.EXP);
        }

        if (Score >= PlayerData.BestScore)
        {
            PlayerData.BestScore = Score;
            PlayerPrefs.SetInt("BestScore", PlayerData.BestScore);

            Global.google.SendLeaderBoardScore(Score);
        }

        Global.Tier();

        bRetry = true;

        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Same banking as Restart, but with bRetry false so the reload shows the main menu.
    /// </summary>
    public void Home()
    {
        Time.timeScale = 1f;
        if (PlayerData.DailyGold)
        {
            Gold += 500;

            PlayerData.DailyGold = false;

            PlayerPrefs.SetString("Daily", PlayerData.DailyGold.ToString());
        }

        PlayerData.Gold += Gold;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

        if (!bGameOver)
        {
            PlayerData.EXP += (int)(Score * Global.BonusEXP);
            PlayerPrefs.SetInt("EXP", PlayerData.EXP);
        }

        if (Score >= PlayerData.BestScore)
        {
            PlayerData.BestScore = Score;
            PlayerPrefs.SetInt("BestScore", PlayerData.BestScore);

            Global.google.SendLeaderBoardScore(Score);
        }

        Global.Tier();

        bRetry = false;

        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Fades to black over 0.5 s, shows an interstitial and reloads the game scene. Static fields
    /// keep their values across the reload.
    /// </summary>
    IEnumerator LoadScene()
    {
        TweenAlpha.Begin(fade, 0.5f, 1f);

        yield return new WaitForSeconds(0.5f);

        Global.heyZap.InterstitialShow();

        SceneManager.LoadScene("GameScene_New");
    }

    /// <summary>
    /// Starts a run from the menu. BGM plays unless muted. Aiming and character movement stay idle
    /// until StartGame sets bGameStart 0.5 s later.
    /// </summary>
    public void GameStart()
    {
        if (PlayerData.Mute == 0)
        {
            Global.BGM.clip = Global.BGM_Sound;
            Global.BGM.Play();
        }

        StartCoroutine(StartGame());

        Main_UI.enabled = true;
        MainUI_Title.enabled = true;

        // Menu buttons are disabled while the menu tweens away.
        for (int i = 0; i < Main_Buttons.Length; i++)
        {
            Main_Buttons[i].enabled = false;
        }

        StartSetting();
        InGame_UI.gameObject.SetActive(true);
        InGame_UI.enabled = true;

        loadedObjects.Add(InGame_UI.gameObject);

        // The tutorial goes on top of the in-game UI, so that the back key closes it first.
        if (PlayerData.bViewTuto == 0)
        {
            TutorialPopup();
        }
    }

    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(0.5f);
        bGameStart = true;
    }

    public void UIHide(GameObject ui)
    {
        ui.gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves the current time scale, which can be up to 3 during a volley, pushes the pause panel
    /// and freezes scaled time, which also halts WaitForSeconds coroutines.
    /// </summary>
    public void Pause()
    {
        PrevTimeScale = Time.timeScale;

        Pause_UI.SetActive(true);
        loadedObjects.Add(Pause_UI);
        bPause = true;
        Time.timeScale = 0;
    }
    
    /// <summary>
    /// Escape reads the device back key. GetKey stays true while the key is held, so bBackPressed
    /// allows one action per press and resets on release. With no panel open, the exit panel opens.
    /// Otherwise the top panel's name picks the action: in-game pauses, result goes Home, the shops
    /// close back to the menu, and anything else uses PopupClose.
    /// </summary>
    void BackButton()
    {
        if(Input.GetKey(KeyCode.Escape))
        {
            if(!bBackPressed)
            {
                bBackPressed = true;

                if (loadedObjects.Count == 0)
                {
                    ExitPopup();
                }
                else
                {
                    GameObject popup = loadedObjects[loadedObjects.Count - 1];

                    switch(popup.name)
                    {
                        case "InGame_UI":
                            Pause();
                            break;
                        case "Result_UI":
                            Home();
                            break;
                        case "SkinShop_UI":
                            ShopPopupClose(popup);
                            break;
                        case "BallShop_UI":
                            ShopPopupClose(popup);
                            break;
                        default:
                            PopupClose(popup);
                            break;
                    }
                }
            }
        }
        else
        {
            bBackPressed = false;
        }
    }

    /// <summary>
    /// Unpauses and restores the saved time scale. It removes the last stack entry whatever object
    /// is passed, so it must be called for the topmost panel.
    /// </summary>
    public void PopupClose(GameObject popup)
    {
        bPause = false;
        Time.timeScale = PrevTimeScale;
        popup.SetActive(false);
        loadedObjects.RemoveAt(loadedObjects.Count - 1);
    }

    /// <summary>
    /// Closes a shop panel at normal time scale and shows the main menu again. Like PopupClose, it
    /// pops the last stack entry.
    /// </summary>
    public void ShopPopupClose(GameObject popup)
    {
        bPause = false;
        Time.timeScale = 1;
        
        popup.SetActive(false);
        loadedObjects.RemoveAt(loadedObjects.Count - 1);

        Main_UI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Time scale goes to 1 so the exit panel's tweens run.
    /// </summary>
    void ExitPopup()
    {
        Time.timeScale = 1;
        Exit_UI.SetActive(true);
        loadedObjects.Add(Exit_UI);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Ticks left on the reward cooldown, each 100 ns: the cooldown length minus the time since the
    /// saved reward time. Zero or less means ready.
    /// </summary>
    public static long GetRewardCoolDown()
    {
        return PlayerData.nRewardCooldown - (DateTime.Now.Ticks - PlayerData.rewardTime);
    }
    /// <summary>
    /// Stored as a string because PlayerPrefs has no setter for long values.
    /// </summary>
    public static void UpdateRewardTime()
    {
        PlayerData.rewardTime = DateTime.Now.Ticks;

        PlayerPrefs.SetString("RewardTime", PlayerData.rewardTime.ToString());
    }

    /// <summary>
    /// Updates the gacha ad button only while Global.bAllNoneEventBalls is false and the ball shop
    /// is the top panel. When ready, the button shows. While cooling, a mm:ss timer shows; hours
    /// are dropped, so 1 h 05 min reads 05:00. With no ad loaded, "No ADs" shows. When the flag is
    /// true, both the button and the timer are hidden.
    /// </summary>
    private void RewardCooltime()
    {
        if (!Global.bAllNoneEventBalls)
        {
            if (loadedObjects.Count != 0)
            {
                long coolTime = GetRewardCoolDown();


                if(Heyzap.HZIncentivizedAd.IsAvailable())
                {
                    if (coolTime <= 0)
                    {
                        if (loadedObjects[loadedObjects.Count - 1].name == "BallShop_UI")
                        {
                            BallGachaAD.SetActive(true);
                            BallGachaAD_Cool.SetActive(false);
                        }
                    }
                    else
                    {
                        TimeSpan timeSpan = TimeSpan.FromTicks(coolTime);

                        if (loadedObjects[loadedObjects.Count - 1].name == "BallShop_UI")
                        {
                            BallGachaAD.SetActive(false);
                            BallGachaAD_Cool.SetActive(true);
                            GachaAD_Timer.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
                        }
                    }
                }
                else if(!Heyzap.HZIncentivizedAd.IsAvailable())
                {
                    if (loadedObjects[loadedObjects.Count - 1].name == "BallShop_UI")
                    {
                        BallGachaAD.SetActive(false);
                        BallGachaAD_Cool.SetActive(true);
                        GachaAD_Timer.text = "No ADs";
                    }
                }
            }
        }
        else
        {
            BallGachaAD.SetActive(false);
            BallGachaAD_Cool.SetActive(false);
        }
    }

    /// <summary>
    /// On the menu only, the shop's three ad buttons are visible when RemainAD is above zero and a
    /// rewarded ad is ready.
    /// </summary>
    void CheckRewardAD()
    {
        if (!bGameStart)
        {
            if(PlayerData.RemainAD > 0)
            {
                if (Heyzap.HZIncentivizedAd.IsAvailable())
                {
                    shopmgr.Skin_AD.gameObject.SetActive(true);
                    shopmgr.Ball_AD.gameObject.SetActive(true);
                    shopmgr.Main_AD.gameObject.SetActive(true);
                }
                else if (!Heyzap.HZIncentivizedAd.IsAvailable())
                {
                    shopmgr.Skin_AD.gameObject.SetActive(false);
                    shopmgr.Ball_AD.gameObject.SetActive(false);
                    shopmgr.Main_AD.gameObject.SetActive(false);
                }
            }
            else
            {
                shopmgr.Skin_AD.gameObject.SetActive(false);
                shopmgr.Ball_AD.gameObject.SetActive(false);
                shopmgr.Main_AD.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets Global.ADType to 2, then shows a rewarded ad, only when one is ready.
    /// </summary>
    public void ShowReviveAD()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Global.ADType = 2;
            Global.heyZap.RewardShow();
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, wiping saved gold, EXP, best score and unlocks.
    /// </summary>
    public void TempReset()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Global toggles the mute state; the button then mirrors the new state as Start does.
    /// </summary>
    public void SoundOnOff()
    {
        Global.SoundOnOff();

        if (PlayerData.Mute == 0)
        {
            Main_Sound.GetComponent<UISprite>().spriteName = "button_soundon";
            Main_Sound.GetComponent<UIButton>().normalSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().hoverSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().pressedSprite = "button_soundon";
            Main_Sound.GetComponent<UIButton>().disabledSprite = "button_soundon";
        }
        else if (PlayerData.Mute == 1)
        {
            Main_Sound.GetComponent<UISprite>().spriteName = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().normalSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().hoverSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().pressedSprite = "button_soundoff";
            Main_Sound.GetComponent<UIButton>().disabledSprite = "button_soundoff";
        }
    }

    public void ChangeLanguage(GameObject pressed)
    {
        switch (pressed.gameObject.name)
        {
            case "btn_Korea":
                break;
            case "btn_En":
                break;
            case "btn_Portu":
                break;
            case "btn_Spanish":
                break;
            case "btn_Franch":
                break;
        }
    }

    /// <summary>
    /// Opens the game's store page.
    /// </summary>
    public void Review()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Zalvovex.Syndra");
    }

    /// <summary>
    /// The first press grants the reward once, saves the claimed flag and swaps both promo buttons.
    /// Every press opens the promoted store listing.
    /// </summary>
    public void Promos_1()
    {
        if(PlayerData.bDownPromotion_3 == 0)
        {
            PlayerData.bDownPromotion_3 = 1;
            PlayerPrefs.SetInt("Promotion_3", PlayerData.bDownPromotion_3);

            Exit_Promos_1.SetActive(false);
            Exit_Promosed_1.SetActive(true);

            Pause_Promos_1.SetActive(false);
            Pause_Promosed_1.SetActive(true);

            StartCoroutine(PromosReward(0));
        }

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.BrisavioGames.ColorDash");
    }

    /// <summary>
    /// Same as Promos_1 for the second promo. It also closes the notice popup when that popup is
    /// the top panel.
    /// </summary>
    public void Promos_2()
    {
        if (PlayerData.bDownPromotion_4 == 0)
        {
            PlayerData.bDownPromotion_4 = 1;
            PlayerPrefs.SetInt("Promotion_4", PlayerData.bDownPromotion_4);

            Exit_Promos_2.SetActive(false);
            Exit_Promosed_2.SetActive(true);

            Pause_Promos_2.SetActive(false);
            Pause_Promosed_2.SetActive(true);

            StartCoroutine(PromosReward(1));

            if(loadedObjects[loadedObjects.Count - 1] == NotiPopup)
            {
                PopupClose(loadedObjects[loadedObjects.Count - 1]);
            }
        }

        Application.OpenURL("market://details?id=com.Zalvovex.EzrealMirror");
    }

    /// <summary>
    /// Type 0 or 1 each grants 5000 gold and 250 EXP, saved at once, and unlocks ball 5 or 6 if not
    /// owned. On an unlock, EXP inside the tier above NextLevelEXP triggers the tier-up effects.
    /// The shop lists are then rebuilt, and after 0.5 s the reward popup shows labels that use
    /// inline colour tags.
    /// </summary>
    IEnumerator PromosReward(int type)
    {
        if(type == 0)
        {
            PlayerData.Gold += 5000;
            PlayerPrefs.SetInt("Gold", PlayerData.Gold);

            PlayerData.EXP += 250;
            PlayerPrefs.SetInt("EXP", PlayerData.EXP);

            if (PlayerData.Balls[5] == 0)
            {
                PlayerData.Balls[5] = 1;

                PlayerPrefs.SetInt("Balls_5", PlayerData.Balls[5]);

                if (PlayerData.Tier == 0)
                {
                    if (PlayerData.EXP > NextLevelEXP)
                    {
                        bLevelup = true;

                        CheckTier();
                    }
                }
                else
                {
                    if ((PlayerData.EXP - Global.RequireTotalEXP[PlayerData.Tier - 1]) > NextLevelEXP)
                    {
                        bLevelup = true;

                        CheckTier();
                    }
                }

                Global.Tier();
                CheckTier();
            }
        }
        else if(type == 1)
        {
            PlayerData.Gold += 5000;
            PlayerPrefs.SetInt("Gold", PlayerData.Gold);

            PlayerData.EXP += 250;
            PlayerPrefs.SetInt("EXP", PlayerData.EXP);
            
            if (PlayerData.Balls[6] == 0)
            {
                PlayerData.Balls[6] = 1;

                PlayerPrefs.SetInt("Balls_6", PlayerData.Balls[6]);

                if (PlayerData.Tier == 0)
                {
                    if(PlayerData.EXP > NextLevelEXP)
                    {
                        bLevelup = true;

                        CheckTier();
                    }
                }
                else
                {
                    if((PlayerData.EXP - Global.RequireTotalEXP[PlayerData.Tier - 1]) > NextLevelEXP)
                    {
                        bLevelup = true;

                        CheckTier();
                    }
                }

                Global.Tier();
                CheckTier();
            }
        }

        shopmgr.ItemInfo();
        shopmgr.BallCheck();

        Global.CheckAllBalls();

        yield return new WaitForSeconds(0.5f);

        shopmgr.GetEXPLabel.text = "Get EXP [00FF95FF]+" + 250 + "[-]";
        shopmgr.GetLabel.text = "Get Gold [FFE100FF]+" + 5000 + "[-]";

        shopmgr.GetPopupPanel();
    }

    public void ShowLeaderboard()
    {
        Global.google.ShowLeaderBoard();
    }

    public void SHowAchivement()
    {
        Global.google.ShowAchieveBoard();
    }

    /// <summary>
    /// Marks the tutorial seen and saves it, freezes time after storing the previous scale, and
    /// pushes the tutorial so that the back key closes it.
    /// </summary>
    public void TutorialPopup()
    {
        PlayerData.bViewTuto = 1;
        PlayerPrefs.SetInt("bViewTuto", PlayerData.bViewTuto);

        PrevTimeScale = Time.timeScale;
        Time.timeScale = 0;

        Tutorial.SetActive(true);
        loadedObjects.Add(Tutorial);
    }

    /// <summary>
    /// Opens the page in the installed native app when its package is present, otherwise in the
    /// browser.
    /// </summary>
    public void FacebookLink()
    {
        if(checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/000000000000000");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/Zalvovex/");
        }
    }

    /// <summary>
    /// Works only on Android. It calls PackageManager.getInstalledPackages(0) through JNI and
    /// compares each packageName in turn with the given one.
    /// </summary>
    bool checkPackageAppIsPresent(string package)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int size = appList.Call<int>("size");

        for (int i = 0; i < size; i++)
        {
            AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
            string packageNew = appInfo.Get<string>("packageName");
           
            if (packageNew.CompareTo(package) == 0)
            {
                return true;
            }
        }
    
        return false;
    }
    
    /// <summary>
    /// A Korean system language picks Korean strings, and any other language picks English. It
    /// builds a text/plain ACTION_SEND intent with a subject and text, wraps it in a chooser titled
    /// "Share" and starts it from the current activity.
    /// </summary>
    public void ShareGame()
    {
        string msg = string.Empty;
        string url = string.Empty;

        SystemLanguage language = Application.systemLanguage;

        switch(language)
        {
            case SystemLanguage.Korean:
                msg = "신드라 벽돌깨기";
                url = "구글플레이에서 다운로드 받으세요!\n"
                    + "https://play.google.com/store/apps/details?id=com.Zalvovex.Syndra";
                break;
            default:
                msg = "BlockBreaker Syndra";
                url = "Download the game on play store at\n"
                    + "https://play.google.com/store/apps/details?id=com.Zalvovex.Syndra";
                break;
        }

        AndroidJavaClass intentCls = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent");
        intentObj.Call<AndroidJavaObject>("setAction", intentCls.GetStatic<string>("ACTION_SEND"));

        intentObj.Call<AndroidJavaObject>("setType", "text/plain");
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_SUBJECT"), msg);
        intentObj.Call<AndroidJavaObject>("putExtra", intentCls.GetStatic<string>("EXTRA_TEXT"), url);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentCls.CallStatic<AndroidJavaObject>("createChooser", intentObj, "Share");
        currentActivity.Call("startActivity", chooser);
    }

    /// <summary>
    /// Copies the title and message into a ConfigStruct and hands it to the native
    /// showAlertMessage.
    /// </summary>
    public static void CallSocialShare(string title, string message)
    {
        ConfigStruct conf = new ConfigStruct();
        conf.title = title;
        conf.message = message;
        showAlertMessage (ref conf);
    }

    /// <summary>
    /// Copies text, subject, url and image path into a SocialSharingStruct and hands it to the
    /// native showSocialSharing.
    /// </summary>
    public static void CallSocialShareAdvanced(string defaultTxt, string subject, string url, string img)
    {
        SocialSharingStruct conf = new SocialSharingStruct();
        conf.text = defaultTxt;
        conf.url = url;
        conf.image = img;
        conf.subject = subject;
        showSocialSharing (ref conf);
    }
}
