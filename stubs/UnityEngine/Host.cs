// The host's side of the engine stand-in: boots the first scene, runs frames, and feeds the finger, the keys and
// NGUI clicks as a phone would. The example and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Errors the game logged (exceptions included) since the boot.</summary>
		public static int Errors { get { return Runtime.errors; } }
		public static bool QuitRequested { get { return Runtime.QuitRequested; } }

		/// <summary>Starts the game at its first scene, as the phone launches it.</summary>
		public static void Boot(string scene = "PreLoad")
		{
			Runtime.Reset();
			Runtime.pendingScene = scene;
			Runtime.LoadSceneNow();
		}

		public static void Frame() { Runtime.Frame(FrameTime); }

		/// <summary>Runs this many seconds of frames.</summary>
		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Frame();
		}

		static bool Finger(float x, float y, TouchPhase phase)
		{
			Camera cam = Camera.main;
			if (cam == null) return false;
			Input.SetTouch(cam.WorldToScreenPoint(new Vector3(x, y, 0)), phase);
			Frame();
			return true;
		}

		/// <summary>A finger down at a world point of the main camera, for one frame.</summary>
		public static bool Touch(float x, float y) { return Finger(x, y, TouchPhase.Began); }
		public static bool Drag(float x, float y) { return Finger(x, y, TouchPhase.Moved); }

		public static bool Release()
		{
			if (Input.touchCount == 0) return false;
			Input.SetTouch(Input.GetTouch(0).position, TouchPhase.Ended);
			Frame();
			return true;
		}

		/// <summary>The Escape key held for one frame.</summary>
		public static void Back()
		{
			Input.keys.Add(KeyCode.Escape);
			Frame();
			Input.keys.Remove(KeyCode.Escape);
			Frame();
		}

		/// <summary>An NGUI click: OnClick to the scripts of the active object of that name.</summary>
		public static bool Click(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) return false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Runtime.Send(mb, "OnClick");
			Frame();
			return true;
		}

		/// <summary>Drags the scroll list sideways, then lets physics see what now lies under its trigger.</summary>
		public static bool Scroll(string name, float dx)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) return false;
			go.transform.localPosition += new Vector3(dx, 0, 0);
			Wait(0.05f);
			return true;
		}

		static string Number(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		/// <summary>The block's kind as its shown child tells it; a plain block has none.</summary>
		static string Kind(BlockInfo b) { return b.Siege.activeSelf ? " boss" : b.Gold.activeSelf ? " gold" : b.Bomb.activeSelf ? " bomb" : ""; }

		/// <summary>The screen as text: visible widgets in scene order, then blocks, items and balls, then the game's audio sources.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			List<GameObject> live = Runtime.objects.Where(go => go.activeInHierarchy).ToList();
			foreach (GameObject go in live)
			{
				UIWidget widget = go.GetComponent<UIWidget>();
				if (widget == null || widget.finalAlpha < 0.01f || go.name == "Label_HP(Clone)") continue;
				UIButton button = go.GetComponent<UIButton>();
				if (button != null)
					sb.AppendLine("button " + go.name + (widget is UISprite face && face.spriteName != "" ? ": " + face.spriteName : "") + (button.enabled ? "" : " (disabled)"));
				else if (widget is UILabel label) sb.AppendLine("label " + go.name + ": " + label.text.Replace("\n", " | "));
				else if (widget is UISprite sprite)
					sb.AppendLine("sprite " + go.name + ": " + sprite.spriteName + (sprite.fillAmount < 1f ? " (fill " + Number(sprite.fillAmount) + ")" : ""));
			}
			foreach (GameObject go in live)
			{
				Vector3 p = go.transform.position;
				string at = Number(p.x) + "," + Number(p.y);
				if (go.GetComponent<BlockInfo>() is BlockInfo info)
					sb.AppendLine(info.Type == 0 ? "block " + at + " " + info.HP + Kind(info) : "item " + at);
				else if (go.GetComponent<Ball>() != null) sb.AppendLine("ball " + at);
			}
			GameObject blockSound = GameObject.Find("BlockSound");
			foreach (AudioSource source in new[] { Global.BGM, GameEngine.SFX, blockSound != null ? blockSound.GetComponent<AudioSource>() : null })
				if (source != null && live.Contains(source.gameObject))
					sb.AppendLine("audio " + source.gameObject.name + ": " + (!source.enabled ? "off"
						: (source.clip != null ? source.clip.name : "no clip") + (source.isPlaying ? ", playing" : ", stopped")));
			return sb.ToString();
		}
	}
}
