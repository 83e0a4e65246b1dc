/*
 * Drives the skin and ball shop panels. ShopOpen picks Global.ShopType and resets the viewed item.
 * ItemInfo redraws names, prices and buy/select buttons for the static ItemNum. The buy, gacha and
 * select methods change PlayerData, persist it through PlayerPrefs, then call ItemInfo, BallCheck
 * and Global.CheckAllBalls to redraw. A gacha roll picks a random unowned gold-sold ball and shows
 * it after an animated reveal. RewardType applies numbered outcomes: gold and EXP, an engine
 * revive, or a free gacha roll.
 */
using UnityEngine;
using System.Collections;

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Found by name at Start; SelectItem and RewardType call into it.
    /// </summary>
    GameEngine engine;

    public GameObject MainUI;
    public GameObject SkinShop;
    public GameObject BallShop;
    public GameObject Main_AD;
    public GameObject GetPopup;
    public UILabel GetLabel;
    public UILabel GetEXPLabel;

    /// <summary>
    /// Gold cost of one gacha roll; it also decides whether the gacha and one-more buttons are
    /// enabled.
    /// </summary>
    int GachaPrice = 2500;

    public GameObject GachaPanel;
    public GameObject BallImages;
    public GameObject GetBallObj;
    public UISprite GetBall;
    public UILabel GachaBallName;
    public UIButton OneMore;
    public Transform Button_OK;
    public TweenScale White_Shine;

    public GameObject[] Skins;
    public UIButton Skin_Buy;
    public UIButton Skin_Select;
    public GameObject Skin_Selected;
    public UIButton Skin_AD;
    public UILabel Skin_Name;
    public UILabel Skin_Price;
    public UILabel Skin_EXP;
    public UILabel Total_EXP;

    /// <summary>
    /// Shop grid sprites indexed like PlayerData.Balls and Global.BallInfo. Its Length bounds the
    /// gacha roll and the BallCheck and BallSetting loops, so those arrays need at least this many
    /// entries.
    /// </summary>
    public UISprite[] Balls;
    public UIButton Ball_Buy;
    public UIButton Ball_Gacha;
    public UIButton Ball_ADGacha;
    public UIButton Ball_Select;
    public GameObject Ball_Selected;
    public UIButton Ball_AD;

    public UILabel Ball_Name;
    public UILabel Ball_Price;
    public UILabel Ball_Attack;
    public UILabel Ball_Descript;
    /// <summary>
    /// Static index of the item being viewed, also written by ScrollInfo as items scroll into its
    /// trigger; ShopOpen resets it to 0.
    /// </summary>
    public static int ItemNum = 0;

    public UILabel Main_AD_Remain;
    public UILabel Skin_AD_Remain;
    public UILabel Ball_AD_Remain;

    int ownBalls;

    /// <summary>
    /// True while a roll comes from the one-more button; it skips the shine effect and the reveal
    /// delay, and GachaResult clears it.
    /// </summary>
    bool bOneMore = false;
    /// <summary>
    /// Index chosen by CheckBalls, then read by GachaBall and GachaResult.
    /// </summary>
    int gacha = 0;

    float GachaTimer = 0;
    /// <summary>
    /// Percentage of the tier's EXP requirement granted by a gold ad; it is shown in the reward
    /// label.
    /// </summary>
    float getEXP;
    int rewardEXP;
	// Use this for initialization
	void Start () {
        // The engine is looked up before the ball tints and sprites are set, and the three ad
        // counters are filled last.
        engine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
        BallCheck();
        BallSetting();
        Global.CheckAllBalls();

        // The counter shows remaining over capacity, e.g. 3 ads left out of 5 displays as (3/5).
        Main_AD_Remain.text = "("+PlayerData.RemainAD + "/" + Global.AdCapacity + ")";
        Skin_AD_Remain.text = "(" +PlayerData.RemainAD + "/" + Global.AdCapacity + ")";
        Ball_AD_Remain.text = "(" +PlayerData.RemainAD + "/" + Global.AdCapacity + ")";
	}

    void Update()
    {
        CheckAds();
    }

    /// <summary>
    /// The pressed button's name selects the shop: btn_Shop opens skins (type 1) and btn_Ball opens
    /// balls (type 2). Any other name only resets ItemNum and redraws the current ShopType. Each
    /// opened panel is added to GameEngine.loadedObjects.
    /// </summary>
    public void ShopOpen(GameObject pressed)
    {
        ItemNum = 0;

        if(pressed.name == "btn_Shop")
        {
            Global.ShopType = 1;
            SkinShop.SetActive(true);
            MainUI.SetActive(false);

            GameEngine.loadedObjects.Add(SkinShop);
        }
        else if(pressed.name == "btn_Ball")
        {
            Global.ShopType = 2;
			BallShop.SetActive(true);
            MainUI.SetActive(false);

            GameEngine.loadedObjects.Add(BallShop);
        }

        ItemInfo();
    }

    /// <summary>
    /// Redraws the panel for Global.ShopType and ItemNum. An affordable buy button is enabled and
    /// all of its state sprites are set to button_costume_buy. An unaffordable one is disabled and
    /// set to button_costume_selected on every state, so hover and press do not change its look.
    /// </summary>
    public void ItemInfo()
    {
        if (Global.ShopType == 1)
        {
            Skin_Name.text = Global.Skins[ItemNum].Name;
            // BonusEXP is a fraction; 0.15 rounds to +15%.
            Skin_EXP.text = "EXP Bonus +" + Mathf.Round(Global.Skins[ItemNum].BonusEXP * 100) + "%";

            // Global.BonusEXP is a multiplier, so 1.25 shows as 25%.
            Total_EXP.text = "Total EXP Bonus : " + Mathf.Round((Global.BonusEXP - 1) * 100) + "%";

            // An unowned skin shows Buy with its price; an owned skin shows Selected if it is
            // worn, otherwise Select.
            if (PlayerData.Skins[ItemNum] == 0)
            {
                Skin_Buy.gameObject.SetActive(true);
                Skin_Select.gameObject.SetActive(false);
                Skin_Selected.gameObject.SetActive(false);

                Skin_Price.text = Global.Skins[ItemNum].Price.ToString();

                if (PlayerData.Gold >= Global.Skins[ItemNum].Price)
                {
					Skin_Buy.enabled = true;
					Skin_Buy.GetComponent<UISprite>().spriteName = "button_costume_buy";
					Skin_Buy.disabledSprite = "button_costume_buy";
					Skin_Buy.hoverSprite = "button_costume_buy";
					Skin_Buy.normalSprite = "button_costume_buy";
					Skin_Buy.pressedSprite = "button_costume_buy";
                }
                else
                {
					Skin_Buy.enabled = false;
					Skin_Buy.GetComponent<UISprite>().spriteName = "button_costume_selected";
					Skin_Buy.disabledSprite = "button_costume_selected";
					Skin_Buy.hoverSprite = "button_costume_selected";
					Skin_Buy.normalSprite = "button_costume_selected";
					Skin_Buy.pressedSprite = "button_costume_selected";
                }
            }
            else
            {
                if (PlayerData.SelectSkin == ItemNum)
                {
                    Skin_Buy.gameObject.SetActive(false);
                    Skin_Select.gameObject.SetActive(false);
                    Skin_Selected.gameObject.SetActive(true);
                }
                else
                {
                    Skin_Buy.gameObject.SetActive(false);
                    Skin_Select.gameObject.SetActive(true);
                    Skin_Selected.gameObject.SetActive(false);
                }
            }
        }
        else if (Global.ShopType == 2)
        {
            // While Global.bAllNoneEventBalls is set, both gacha buttons are hidden, matching
            // CheckBalls, which then refuses to roll.
            if (Global.bAllNoneEventBalls)
            {
                Ball_Gacha.gameObject.SetActive(false);
                Ball_ADGacha.gameObject.SetActive(false);
            }
            else
            {
                Ball_Gacha.gameObject.SetActive(true);
                Ball_ADGacha.gameObject.SetActive(true);
            }
            // The gacha button state depends only on gold against GachaPrice; the same test is
            // repeated in the unowned-sellable branch.
            if (PlayerData.Gold >= GachaPrice)
            {
				Ball_Gacha.enabled = true;
				Ball_Gacha.GetComponent<UISprite>().spriteName = "button_costume_buy";
				Ball_Gacha.disabledSprite = "button_costume_buy";
				Ball_Gacha.hoverSprite = "button_costume_buy";
				Ball_Gacha.normalSprite = "button_costume_buy";
				Ball_Gacha.pressedSprite = "button_costume_buy";
            }
            else
            {
				Ball_Gacha.enabled = false;
				Ball_Gacha.GetComponent<UISprite>().spriteName = "button_costume_selected";
				Ball_Gacha.disabledSprite = "button_costume_selected";
				Ball_Gacha.hoverSprite = "button_costume_selected";
				Ball_Gacha.normalSprite = "button_costume_selected";
				Ball_Gacha.pressedSprite = "button_costume_selected";
            }

            Ball_Name.text = Global.BallInfo[ItemNum].Name;
            Ball_Attack.text = "Damage : " + Global.BallInfo[ItemNum].Attack;

            // Balls with sellType 1 cannot be bought. An unowned one hides every button and shows
            // its noneSellString, while an owned one can still be selected.
            if (Global.BallInfo[ItemNum].sellType == 1)
            {
                if (PlayerData.Balls[ItemNum] == 0)
                {
                    Ball_Buy.gameObject.SetActive(false);
                    Ball_Select.gameObject.SetActive(false);
                    Ball_Selected.gameObject.SetActive(false);

                    Ball_Descript.gameObject.SetActive(true);
                    Ball_Descript.text = Global.BallInfo[ItemNum].noneSellString;
                }
                else
                {
                    Ball_Buy.gameObject.SetActive(false);
                    Ball_Descript.gameObject.SetActive(false);
                    if (PlayerData.SelectBall == ItemNum)
                    {
                        Ball_Select.gameObject.SetActive(false);
                        Ball_Selected.gameObject.SetActive(true);
                    }
                    else
                    {
                        Ball_Select.gameObject.SetActive(true);
                        Ball_Selected.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Any other sellType is sold for gold, so the description is hidden and Buy uses
                // the ball's own price.
                Ball_Descript.gameObject.SetActive(false);

                if (PlayerData.Balls[ItemNum] == 0)
                {
                    Ball_Buy.gameObject.SetActive(true);
                    Ball_Select.gameObject.SetActive(false);
                    Ball_Selected.gameObject.SetActive(false);

                    Ball_Price.text = Global.BallInfo[ItemNum].Price.ToString();

                    if (PlayerData.Gold >= GachaPrice)
                    {
						Ball_Gacha.enabled = true;
						Ball_Gacha.GetComponent<UISprite>().spriteName = "button_costume_buy";
						Ball_Gacha.disabledSprite = "button_costume_buy";
						Ball_Gacha.hoverSprite = "button_costume_buy";
						Ball_Gacha.normalSprite = "button_costume_buy";
						Ball_Gacha.pressedSprite = "button_costume_buy";
                    }
                    else
                    {
						Ball_Gacha.enabled = false;
						Ball_Gacha.GetComponent<UISprite>().spriteName = "button_costume_selected";
						Ball_Gacha.disabledSprite = "button_costume_selected";
						Ball_Gacha.hoverSprite = "button_costume_selected";
						Ball_Gacha.normalSprite = "button_costume_selected";
						Ball_Gacha.pressedSprite = "button_costume_selected";
                    }

                    if (PlayerData.Gold >= Global.BallInfo[ItemNum].Price)
                    {
						Ball_Buy.enabled = true;
						Ball_Buy.GetComponent<UISprite>().spriteName = "button_costume_buy";
						Ball_Buy.disabledSprite = "button_costume_buy";
						Ball_Buy.hoverSprite = "button_costume_buy";
						Ball_Buy.normalSprite = "button_costume_buy";
						Ball_Buy.pressedSprite = "button_costume_buy";
                    }
                    else
                    {
						Ball_Buy.enabled = false;
						Ball_Buy.GetComponent<UISprite>().spriteName = "button_costume_selected";
						Ball_Buy.disabledSprite = "button_costume_selected";
						Ball_Buy.hoverSprite = "button_costume_selected";
						Ball_Buy.normalSprite = "button_costume_selected";
						Ball_Buy.pressedSprite = "button_costume_selected";
                    }
                }
                else
                {
                    if (PlayerData.SelectBall == ItemNum)
                    {
                        Ball_Buy.gameObject.SetActive(false);
                        Ball_Select.gameObject.SetActive(false);
                        Ball_Selected.gameObject.SetActive(true);
                    }
                    else
                    {
                        Ball_Buy.gameObject.SetActive(false);
                        Ball_Select.gameObject.SetActive(true);
                        Ball_Selected.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grants the skin and the ball with the same index, charges the skin price, recalculates the
    /// EXP bonus and redraws. Gold is not checked here; ItemInfo disables Buy when the player has
    /// too little.
    /// </summary>
    public void BuySkin()
    {
        GameEngine.SFX.PlayOneShot(Global.BuyItem);

        PlayerData.Skins[ItemNum] = 1;
        PlayerPrefs.SetInt("Skins_" + ItemNum, PlayerData.Skins[ItemNum]);

        // Buying skin N also unlocks ball N, stored as Balls_N.
        PlayerData.Balls[ItemNum] = 1;
        PlayerPrefs.SetInt("Balls_" + ItemNum, PlayerData.Balls[ItemNum]);

        // Gold is saved straight after the deduction, so the new balance persists even if later
        // steps fail.
        PlayerData.Gold -= Global.Skins[ItemNum].Price;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

        Global.CalBonusEXP();

        ItemInfo();
        BallCheck();
        Global.CheckAllBalls();
    }

    /// <summary>
    /// Marks ball ItemNum owned, charges its price, saves both values and redraws the panel, the
    /// grid tints and the all-balls check.
    /// </summary>
    public void BuyBall()
    {
        GameEngine.SFX.PlayOneShot(Global.BuyItem);

        PlayerData.Balls[ItemNum] = 1;
        PlayerPrefs.SetInt("Balls_" + ItemNum, PlayerData.Balls[ItemNum]);

        PlayerData.Gold -= Global.BallInfo[ItemNum].Price;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        ItemInfo();
        BallCheck();
        Global.CheckAllBalls();
    }

    /// <summary>
    /// The btn_OneMore name sets bOneMore before rolling. Gold is deducted and saved before
    /// GachaBall runs.
    /// </summary>
    public void BuyGacha(GameObject pressed)
    {
        if(pressed.name == "btn_OneMore")
        {
            bOneMore = true;
        }
        GameEngine.SFX.PlayOneShot(Global.BuyItem);

        PlayerData.Gold -= GachaPrice;
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);

        GachaBall();
    }

    /// <summary>
    /// Rolls via CheckBalls; if a ball is found, it marks it owned, saves it, redraws and starts
    /// the reveal. RewardType 3 also calls this method, and that path charges no gold.
    /// </summary>
    public void GachaBall()
    {
        if (!CheckBalls())
            return;

        PlayerData.Balls[gacha] = 1;
        PlayerPrefs.SetInt("Balls_" + gacha, PlayerData.Balls[gacha]);
        BallCheck();
        ItemInfo();
        Global.CheckAllBalls();
        GachaPopup();
    }

    /// <summary>
    /// Picks a random index from 1 to Balls.Length-1, since the integer Random.Range excludes its
    /// maximum, so index 0 is never rolled. It recurses until it lands on an unowned ball with
    /// sellType 0. E.g. with 21 sprites, rolls fall in 1..20. It returns false at once while
    /// bAllNoneEventBalls is set.
    /// </summary>
    bool CheckBalls()
    {
        if (Global.bAllNoneEventBalls)
        {
            return false;
        }
        gacha = Random.Range(1, Balls.Length);
        if (Global.BallInfo[gacha].sellType == 0)
        {
            if (PlayerData.Balls[gacha] == 1)
            {
                return CheckBalls();
            }
            else
            {
                return true;
            }
        }
        else
        {
            return CheckBalls();
        }
    }


    /// <summary>
    /// Unowned balls are tinted black, which shows them as silhouettes. Owned balls are tinted
    /// white, which leaves the sprite's own colours.
    /// </summary>
    public void BallCheck()
    {
        for (int i = 0; i < Balls.Length; i++)
        {
            if (PlayerData.Balls[i] == 0)
            {
				Balls[i].color = new Color(0, 0, 0);
            }
            else
            {
				Balls[i].color = new Color(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Each sprite becomes UI_ plus the ball's sprite name and is scaled uniformly to twice its
    /// Size; e.g. Size 0.5 gives scale 1.
    /// </summary>
    void BallSetting()
    {
        for (int i = 0; i < Balls.Length; i++)
        {
            Balls[i].spriteName = "UI_" + Global.BallInfo[i].spriteName;
            Balls[i].transform.localScale = new Vector3(Global.BallInfo[i].Size * 2, Global.BallInfo[i].Size * 2, Global.BallInfo[i].Size * 2);
        }
    }

    /// <summary>
    /// For skins, it persists SelectSkin and activates only the matching engine.Syndra object. For
    /// any other shop type, it persists SelectBall. Both paths redraw.
    /// </summary>
    public void SelectItem()
    {
        if (Global.ShopType == 1)
        {
            PlayerData.SelectSkin = ItemNum;
            PlayerPrefs.SetInt("SelectSkin", PlayerData.SelectSkin);
            // Every Syndra object is hidden before the chosen one is activated, so only the
            // selected skin stays visible.
            for (int i = 0; i < engine.Syndra.Length; i++)
            {
                engine.Syndra[i].SetActive(false);
            }
            engine.Syndra[PlayerData.SelectSkin].SetActive(true);
        }
        else
        {
            PlayerData.SelectBall = ItemNum;
            PlayerPrefs.SetInt("SelectBall", PlayerData.SelectBall);
        }
        ItemInfo();
    }

    /// <summary>
    /// Shows the reward popup and restarts its alpha tween from the start each time.
    /// </summary>
    public void GetPopupPanel()
    {
        GetPopup.SetActive(true);
        GetPopup.GetComponent<TweenAlpha>().ResetToBeginning();
        GetPopup.GetComponent<TweenAlpha>().enabled = true;
    }

    /// <summary>
    /// A first roll plays the gacha sound and restarts the White_Shine scale and alpha tweens from
    /// zero. One-more rolls skip that effect and do not add GachaPanel to loadedObjects again.
    /// </summary>
    public void GachaPopup()
    {
        if (!bOneMore)
        {
            GameEngine.SFX.PlayOneShot(Global.Gacha);
            White_Shine.gameObject.SetActive(true);
            White_Shine.transform.localScale = new Vector3(0, 0, 0);
            White_Shine.GetComponent<UISprite>().alpha = 0;
            White_Shine.GetComponent<TweenAlpha>().ResetToBeginning();
            White_Shine.GetComponent<TweenAlpha>().enabled = true;
            White_Shine.ResetToBeginning();
            White_Shine.enabled = true;
        }

        GachaPanel.SetActive(true);
        if (!bOneMore) GameEngine.loadedObjects.Add(GachaPanel);
        BallImages.SetActive(true);
        GetBallObj.SetActive(false);
        // GetBallObj stays hidden while its TweenScale is reset from scale 5 and enabled, so the
        // tween plays once GachaResult activates the object.
        GetBallObj.transform.localScale = new Vector3(5, 5, 5);
        GetBallObj.GetComponent<TweenScale>().ResetToBeginning();
        GetBallObj.GetComponent<TweenScale>().enabled = true;
        StartCoroutine(GachaResult());
    }

    /// <summary>
    /// Waits 4.5 s on a first roll and none on a one-more roll. It then plays the result sound and
    /// swaps the spinning images for the rolled ball, sized like the grid sprite. It also sets the
    /// one-more button from the current gold and redraws.
    /// </summary>
    IEnumerator GachaResult()
    {
        if (bOneMore)
        {
            GachaTimer = 0;
        }
        else
        {
            GachaTimer = 4.5f;
        }
        yield return new WaitForSeconds(GachaTimer);

        GameEngine.SFX.PlayOneShot(Global.GachaResult);

        BallImages.SetActive(false);
        GetBallObj.SetActive(true);

        GetBall.spriteName = "UI_" + Global.BallInfo[gacha].spriteName;
        GetBall.transform.localScale = new Vector3(Global.BallInfo[gacha].Size * 2, Global.BallInfo[gacha].Size * 2, Global.BallInfo[gacha].Size * 2);
        GachaBallName.text = Global.BallInfo[gacha].Name;

        // With bAllNoneEventBalls set, one-more is hidden and OK moves to y -380. Otherwise
        // one-more is enabled only when gold covers another roll.
        if (Global.bAllNoneEventBalls)
        {
            OneMore.gameObject.SetActive(false);
            Button_OK.transform.localPosition = new Vector3(0, -380, 0);
        }
        else if (PlayerData.Gold >= GachaPrice && !Global.bAllNoneEventBalls)
        {
			OneMore.enabled = true;
			OneMore.GetComponent<UISprite>().spriteName = "button_costume_buy";
			OneMore.disabledSprite = "button_costume_buy";
			OneMore.hoverSprite = "button_costume_buy";
			OneMore.normalSprite = "button_costume_buy";
			OneMore.pressedSprite = "button_costume_buy";
        }
        else if (PlayerData.Gold < GachaPrice && !Global.bAllNoneEventBalls)
        {
			OneMore.enabled = false;
			OneMore.GetComponent<UISprite>().spriteName = "button_costume_selected";
			OneMore.disabledSprite = "button_costume_selected";
			OneMore.hoverSprite = "button_costume_selected";
			OneMore.normalSprite = "button_costume_selected";
			OneMore.pressedSprite = "button_costume_selected";
        }
        ItemInfo();
        // Cleared last, so the next roll plays the full intro unless the one-more button sets the
        // flag again.
        bOneMore = false;
    }

    /// <summary>
    /// Shows a rewarded Heyzap ad only when one is available, setting Global.ADType to 1 first.
    /// </summary>
    public void ShowShopGold()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Global.ADType = 1;
            Global.heyZap.RewardShow();
        }
    }

    public void CheckAds()
    {


    }

    /// <summary>
    /// Same as ShowShopGold but sets Global.ADType to 3.
    /// </summary>
    public void ShowGacha()
    {
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            Global.ADType = 3;
            Global.heyZap.RewardShow();
        }
    }

    /// <summary>
    /// Type 1 grants random gold and EXP and uses up one remaining ad. Type 2 calls engine.Revive.
    /// Type 3 updates the reward time and gives a gacha roll without charging gold. Other values do
    /// nothing.
    /// </summary>
    public void RewardType(int type)
    {
        if (type == 1)
        {     
            GameEngine.SFX.PlayOneShot(Global.GetGoldAD);
            // The integer Random.Range excludes its maximum, so gold falls between 500 and 1999.
            int gold = Random.Range(500, 2000);
            // At Tier 7 or above no EXP is granted, and the label reads +0%.
            if(PlayerData.Tier >= 7)
            {
                getEXP = 0;
                rewardEXP = 0;
            }
            else
            {
                // The float Random.Range includes both ends, giving 5 to 10 percent of the tier
                // requirement. E.g. a requirement of 1000 and a roll of 7.3 gives 1000 × 0.073 =
                // 73 EXP, which the int cast truncates.
                getEXP = Random.Range(5, 10);
           
                rewardEXP = (int)(Global.RequireTierEXP[PlayerData.Tier] * (getEXP * 0.01f));
                
            }

            PlayerData.Gold += gold;
            GetPopupPanel();
            GetLabel.text = "Get Gold [FFE100FF]+" + gold + "[-]";
            GetEXPLabel.text = "Get EXP [00FF95FF]+" + getEXP + "%[-]";
            ItemInfo();

            // One ad is used up and all three counters are refreshed; only when the count reaches
            // exactly 0 are the three ad buttons hidden.
            PlayerData.RemainAD--;
            PlayerPrefs.SetInt("RemainAD", PlayerData.RemainAD);

            Main_AD_Remain.text = "(" + PlayerData.RemainAD + "/" + Global.AdCapacity + ")";
            Skin_AD_Remain.text = "(" + PlayerData.RemainAD + "/" + Global.AdCapacity + ")";
            Ball_AD_Remain.text = "(" + PlayerData.RemainAD + "/" + Global.AdCapacity + ")";

            if (PlayerData.RemainAD == 0)
            {
                Skin_AD.gameObject.SetActive(false);
                Ball_AD.gameObject.SetActive(false);
                Main_AD.gameObject.SetActive(false);
            }

            PlayerPrefs.SetInt("Gold", PlayerData.Gold);

            PlayerData.EXP += rewardEXP;
            PlayerPrefs.SetInt("EXP", PlayerData.EXP);

            // Tier 0 compares total EXP with GameEngine.NextLevelEXP. Higher tiers first subtract
            // the previous tier's RequireTotalEXP. E.g. EXP 1500 at tier 2 with RequireTotalEXP[1]
            // = 1200 compares 300.
            if (PlayerData.Tier == 0)
            {
                if (PlayerData.EXP > GameEngine.NextLevelEXP)
                {
                    engine.bLevelup = true;
                    engine.CheckTier();
                }
            }
            else
            {
                if ((PlayerData.EXP - Global.RequireTotalEXP[PlayerData.Tier - 1]) > GameEngine.NextLevelEXP)
                {
                    engine.bLevelup = true;
                    engine.CheckTier();
                }
            }

            // Global.Tier and CheckTier run again whether or not the level-up test above passed.
            Global.Tier();
            engine.CheckTier();
        }
        else if(type == 2)
        {
            engine.Revive();
        }
        else if(type == 3)
        {
            GameEngine.UpdateRewardTime();
            GachaBall();

        }
    }
}
