// Stand-ins for the editor-made scenes PreLoad and GameScene_New: they build, in code, the objects that the
// game's scripts look up or bind, named as the scripts expect, with blank art, and wire each button's
// On Click as the editor would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Scenes
{
	public static class SceneBuilder
	{
		/// <summary>How far apart the items of a shop's scroll list stand.</summary>
		public const float ItemSpacing = 4f;

		static readonly Dictionary<string, GameObject> byName = new Dictionary<string, GameObject>();

		/// <summary>
		/// Only these two names build anything, where Unity would load any scene listed in the
		/// build settings; any other name logs an error like Unity's and builds nothing.
		/// </summary>
		internal static void Build(string scene)
		{
			byName.Clear();
			if (scene == "PreLoad") PreLoad();
			else if (scene == "GameScene_New") GameScene();
			else Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
		}

		internal static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent.transform);
			go.transform.localPosition = new Vector3(x, y, 0);
			go.SetActive(active);
			if (!byName.ContainsKey(name)) byName[name] = go;
			return go;
		}

		internal static UILabel Label(string name, GameObject parent, string text = "")
		{
			UILabel label = Obj(name, parent).AddComponent<UILabel>();
			label.text = text;
			return label;
		}

		internal static UISprite Sprite(string name, GameObject parent, string sprite = "", bool active = true)
		{
			UISprite s = Obj(name, parent, active: active).AddComponent<UISprite>();
			s.spriteName = sprite;
			return s;
		}

		static UIButton Button(string name, GameObject parent, Action onClick, bool active = true)
		{
			GameObject go = Sprite(name, parent, active: active).gameObject;
			go.AddComponent<ButtonSound>().sound = Resources.Load<AudioClip>("Audio/BaseButton");
			UIButton button = go.AddComponent<UIButton>();
			button.onClick.Add(onClick);
			return button;
		}

		static GameObject Panel(string name, GameObject parent, bool active, float from = 0f, float to = 1f)
		{
			GameObject go = Obj(name, parent, active: active);
			go.AddComponent<UIWidget>();
			Tween<TweenAlpha>(go, 0.5f).from = from;
			go.GetComponent<TweenAlpha>().to = to;
			return go;
		}

		internal static T Tween<T>(GameObject go, float duration) where T : UITweener, new()
		{
			T tween = go.AddComponent<T>();
			tween.duration = duration;
			tween.enabled = false;
			return tween;
		}

		static void PreLoad()
		{
			GameObject global = Obj("Global");
			global.AddComponent<Global>();
			global.AddComponent<AudioSource>();
			global.AddComponent<HeyZapInit>();
			global.AddComponent<GPGS>();

			GameObject root = Obj("PreLoad");
			PreLoad preload = root.AddComponent<PreLoad>();
			preload.Korea = Sprite("Korea", root, "logo_korea").gameObject;
			preload.English = Sprite("English", root, "logo_english").gameObject;
			preload.fade = Sprite("fade", root, "black").gameObject;
			preload.fade.GetComponent<UISprite>().alpha = 0f;
		}

		/// <summary>Binds each public field of a script to the scene object of the same name.</summary>
		static void Bind(object script)
		{
			// In Unity the editor saves each reference in the scene; here only a public instance
			// field that is still null gets filled. It takes the first object made under the
			// field's name, since Obj keeps the first one. A Component field takes that object's
			// GetComponent of the field type, which stays null when the object lacks one. Private
			// fields marked SerializeField are never filled.
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.GetValue(script) != null || !byName.TryGetValue(f.Name, out GameObject go)) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(script, go);
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, go.GetComponent(f.FieldType));
			}
		}

		static void GameScene()
		{
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().orthographicSize = 20f;
			cam.AddComponent<Animator>();
			Obj("UI_Camera").AddComponent<Animator>();
			Obj("BlockSound").AddComponent<AudioSource>();
			GameObject engineObj = Obj("GameEngine");
			GameEngine ge = engineObj.AddComponent<GameEngine>();
			engineObj.AddComponent<AudioSource>();
			ShopManager sm = Obj("ShopManager").AddComponent<ShopManager>();

			Wall("Wall_Left", -13.25f, 0f, 4f, 60f);
			Wall("Wall_Right", 13.25f, 0f, 4f, 60f);
			Wall("Wall_Top", 0f, 17.625f, 30.5f, 4f);
			Obj("DirectionArrow").AddComponent<SpriteRenderer>();
			Obj("DirectionArrow_2").AddComponent<SpriteRenderer>();
			ge.Syndra = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				ge.Syndra[i] = Obj("Character_" + i, null, -2f, -12f);
				ge.Syndra[i].AddComponent<SpriteRenderer>();
				ge.Syndra[i].AddComponent<Animator>();
			}
			ge.Camera_Anim = cam.GetComponent<Animator>();
			ge.UI_Camera_Anim = byName["UI_Camera"].GetComponent<Animator>();

			MainMenu(ge, sm);
			InGame(ge);
			Result(ge);
			Popups(ge);
			SkinShop(ge, sm);
			BallShop(ge, sm);
			Gacha(ge, sm);
			Bind(ge);
			Bind(sm);
		}

		static void Wall(string name, float x, float y, float width, float height)
		{
			GameObject wall = Obj(name, null, x, y);
			wall.layer = 9;
			wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		}

		static void MainMenu(GameEngine ge, ShopManager sm)
		{
			GameObject main = Panel("Main_UI", null, true, 1f, 0f);
			ge.Main_UI = main.GetComponent<TweenAlpha>();
			sm.MainUI = main;
			GameObject title = Sprite("Title", main, "title").gameObject;
			ge.MainUI_Title = Tween<TweenPosition>(title, 0.5f);
			ge.MainUI_Title.to = new Vector3(0, 10, 0);
			Label("BestScore", main);
			Label("Main_EXP", main);
			Sprite("Main_EXP_Bar", main, "exp_bar");
			Sprite("Main_Tier", main);
			Effect("Main_TierUp_Effect", main);
			Label("Gold", main).gameObject.AddComponent<ShopGold>();

			List<UIButton> buttons = new List<UIButton>
			{
				Button("btn_Start", main, ge.GameStart),
				Button("btn_Shop", main, () => sm.ShopOpen(byName["btn_Shop"])),
				Button("btn_Ball", main, () => sm.ShopOpen(byName["btn_Ball"])),
				Button("Main_Sound", main, ge.SoundOnOff),
				Button("Main_AD", main, sm.ShowShopGold),
				Button("btn_Leaderboard", main, ge.ShowLeaderboard),
				Button("btn_Achievement", main, ge.SHowAchivement),
			};
			Label("Main_AD_Remain", byName["Main_AD"]).gameObject.AddComponent<RemainAD>();
			UIButton share = Button("btn_Share", main, () => byName["btn_Share"].GetComponent<ScreenshotShare>().ButtonShare());
			share.gameObject.AddComponent<ScreenshotShare>();
			buttons.Add(share);
			buttons.Add(Button("btn_ShareGame", main, ge.ShareGame));
			buttons.Add(Button("btn_Facebook", main, ge.FacebookLink));
			buttons.Add(Button("btn_Review", main, ge.Review));
			buttons.Add(Button("btn_Tutorial", main, ge.TutorialPopup));
			buttons.Add(Button("btn_Reset", main, ge.TempReset));
			List<UIButton> languages = new List<UIButton>();
			foreach (string name in new[] { "btn_Korea", "btn_En", "btn_Portu", "btn_Spanish", "btn_Franch" })
				languages.Add(Button(name, main, () => ge.ChangeLanguage(byName[name])));
			ge.Language = languages.ToArray();
			buttons.AddRange(languages);
			ge.Main_Buttons = buttons.ToArray();
		}

		static void Effect(string name, GameObject parent)
		{
			GameObject effect = Obj(name, parent, active: false);
			effect.AddComponent<ParticleUnscaled>().particle = effect.AddComponent<ParticleSystem>();
		}

		static void InGame(GameEngine ge)
		{
			GameObject ui = Panel("InGame_UI", null, false);
			Label("Label_BestScore", ui);
			Label("Label_Score", ui);
			Label("Label_Gold", ui);
			Tween<TweenScale>(Label("Label_BallEA", ui).gameObject, 0.2f).from = Vector3.zero;
			Label("txt_Ultimate", ui);
			Obj("UltGuage", ui).AddComponent<UIProgressBar>();
			Button("Ultimate_Button", ui, ge.Ultimate, false);
			Button("btn_Pause", ui, ge.Pause);
			GameObject bonus = Button("ClearBonus", ui, () => ge.UIHide(byName["ClearBonus"]), false).gameObject;
			Tween<TweenScale>(bonus, 0.3f).from = Vector3.zero;
			Tween<TweenPosition>(bonus, 0.3f).to = new Vector3(0, 2, 0);
			Label("txt_ClearBonus", bonus);
			Prefabs.BallCountLabel("Label_GetBall", ui);
		}

		static void Result(GameEngine ge)
		{
			GameObject ui = Panel("Result_UI", null, false);
			foreach (string name in new[] { "Result_EXP", "Result_BestScore", "Result_Score", "Result_Gold", "txt_EXP" }) Label(name, ui);
			Sprite("Result_EXP_Bar", ui, "exp_bar");
			Sprite("Result_Tier", ui);
			Label("Result_Label_DailyBonus", Obj("Result_DailyBonus", ui));
			Effect("Result_TierUp_Effect", ui);
			Button("Revive_AD", ui, ge.ShowReviveAD);
			Button("btn_Retry", ui, ge.Restart);
			Button("btn_Home", ui, ge.Home);
		}

		static void Popups(GameEngine ge)
		{
			foreach (string where in new[] { "Pause", "Exit" })
			{
				GameObject popup = Panel(where + "_UI", null, false);
				if (where == "Pause")
				{
					Button("btn_Resume", popup, () => ge.PopupClose(popup));
					Button("btn_PauseRetry", popup, ge.Restart);
					Button("btn_PauseHome", popup, ge.Home);
				}
				else
				{
					Button("btn_ExitYes", popup, ge.ExitGame);
					Button("btn_ExitNo", popup, () => ge.PopupClose(popup));
				}
				Button(where + "_Promos_1", popup, ge.Promos_1);
				Sprite(where + "_Promosed_1", popup, "promotion_done");
				Button(where + "_Promos_2", popup, ge.Promos_2);
				Sprite(where + "_Promosed_2", popup, "promotion_done");
			}
			GameObject tutorial = Panel("Tutorial", null, false);
			Button("btn_TutorialClose", tutorial, () => ge.PopupClose(tutorial));
			GameObject noti = Panel("NotiPopup", null, true);
			noti.AddComponent<Notification>().text = Label("NotiText", noti, "A new game from us is out: try it for a reward!");
			Button("btn_NotiGo", noti, ge.Promos_2);
			Button("btn_NotiClose", noti, () => ge.PopupClose(noti));
			Sprite("fade", null, "black").alpha = 0f;
		}

		/// <summary>A scroll list of items with a ScrollInfo trigger over the first.</summary>
		static T[] Scroll<T>(string name, GameObject shop, string itemName, int count) where T : Component, new()
		{
			GameObject list = Obj(name, shop);
			T[] items = new T[count];
			for (int i = 0; i < count; i++)
			{
				GameObject item = Obj(itemName + i, list, i * ItemSpacing, 0);
				item.AddComponent<ItemInfo>().Num = i;
				item.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
				items[i] = item.GetComponent<T>() ?? item.AddComponent<T>();
			}
			GameObject trigger = Obj(name + "_Info", shop);
			trigger.AddComponent<BoxCollider2D>().isTrigger = true;
			trigger.AddComponent<Rigidbody2D>().isKinematic = true;
			trigger.AddComponent<ScrollInfo>();
			return items;
		}

		static void ShopCommon(GameObject shop, string prefix)
		{
			Label(prefix + "_AD_Remain", shop);
			Label("Gold", shop).gameObject.AddComponent<ShopGold>();
			Sprite(prefix + "_Selected", shop, "button_selected");
		}

		static void SkinShop(GameEngine ge, ShopManager sm)
		{
			GameObject shop = Obj("SkinShop_UI", null, 0, 0, false);
			sm.SkinShop = shop;
			sm.Skins = Array.ConvertAll(Scroll<ItemInfo>("SkinScroll", shop, "Skin_", 5), i => i.gameObject);
			foreach (string name in new[] { "Skin_Name", "Skin_Price", "Skin_EXP", "Total_EXP" }) Label(name, shop);
			ShopCommon(shop, "Skin");
			Button("Skin_Buy", shop, sm.BuySkin);
			Button("Skin_Select", shop, sm.SelectItem);
			Button("Skin_AD", shop, sm.ShowShopGold);
			Button("btn_SkinClose", shop, () => ge.ShopPopupClose(shop));
			GameObject preview = Obj("SkinPreview_Camera");
			preview.AddComponent<Camera>().enabled = false;
			UIViewport viewport = preview.AddComponent<UIViewport>();
			viewport.topLeft = Obj("Preview_TopLeft", shop, -5, 5).transform;
			viewport.bottomRight = Obj("Preview_BottomRight", shop, 5, -5).transform;
		}

		static void BallShop(GameEngine ge, ShopManager sm)
		{
			GameObject shop = Obj("BallShop_UI", null, 0, 100, false);
			sm.BallShop = shop;
			sm.Balls = Scroll<UISprite>("BallScroll", shop, "BallItem_", 30);
			foreach (string name in new[] { "Ball_Name", "Ball_Price", "Ball_Attack", "Ball_Descript" }) Label(name, shop);
			ShopCommon(shop, "Ball");
			Button("Ball_Buy", shop, sm.BuyBall);
			Button("Ball_Select", shop, sm.SelectItem);
			Button("Ball_Gacha", shop, () => sm.BuyGacha(byName["Ball_Gacha"]));
			ge.BallGachaAD = Button("Ball_ADGacha", shop, sm.ShowGacha).gameObject;
			Label("GachaAD_Timer", Obj("BallGachaAD_Cool", shop, active: false));
			Button("Ball_AD", shop, sm.ShowShopGold);
			Button("btn_BallClose", shop, () => ge.ShopPopupClose(shop));
		}

		static void Gacha(GameEngine ge, ShopManager sm)
		{
			GameObject panel = Obj("GachaPanel", null, active: false);
			Sprite("BallImages", panel, "gacha_balls");
			GameObject got = Obj("GetBallObj", panel);
			Tween<TweenScale>(got, 0.3f).from = new Vector3(5, 5, 5);
			Sprite("GetBall", got);
			Label("GachaBallName", got);
			sm.OneMore = Button("btn_OneMore", got, () => sm.BuyGacha(byName["btn_OneMore"]));
			Button("Button_OK", got, () => ge.PopupClose(panel));
			GameObject shine = Sprite("White_Shine", panel, "white").gameObject;
			Tween<TweenScale>(shine, 0.5f).from = Vector3.zero;
			Tween<TweenAlpha>(shine, 0.5f).to = 0f;
			GameObject popup = Panel("GetPopup", null, false);
			Label("GetLabel", popup);
			Label("GetEXPLabel", popup);
			Button("btn_GetOK", popup, () => ge.UIHide(popup));
		}
	}
}
