// Stand-in for the Unity engine: cameras, and plain rendering, audio and animation parts that hold what is
// set on them; a screen capture reads a blank screen and encodes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>The viewport, in parts of the screen.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.objects.ToArray())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float vx = (p.x / Screen.width - rect.x) / rect.width, vy = (p.y / Screen.height - rect.y) / rect.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (vx * 2 - 1) * HalfWidth, c.y + (vy * 2 - 1) * orthographicSize, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float vx = ((p.x - c.x) / HalfWidth + 1) / 2, vy = ((p.y - c.y) / orthographicSize + 1) / 2;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, p.z - c.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>The names of the clips this source played, in order.</summary>
		public List<string> played = new List<string>();

		bool Audible { get { return enabled && gameObject.activeInHierarchy; } }
		public void Play() { if (Audible && clip != null) { isPlaying = true; played.Add(clip.name); } }
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { if (Audible && oneShot != null) played.Add(oneShot.name); }
		internal override void OnCloned() { played = new List<string>(); }
	}

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip;
	}

	public class Animator : Behaviour
	{
		/// <summary>The triggers set on this animator, in order.</summary>
		public List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
		/// <summary>The clip that plays on the layer, if the animator has one.</summary>
		internal AnimationClip clip;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
		}
		internal override void OnCloned() { triggers = new List<string>(); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public struct MinMaxCurve { public float constant; }
		public struct MainModule { public MinMaxCurve startLifetime; }

		public MainModule main;
		public Color startColor = Color.white;
		/// <summary>How far the particles have been simulated.</summary>
		public float simulatedTime;

		public void Simulate(float t, bool withChildren, bool restart) { simulatedTime = restart ? t : simulatedTime + t; }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Object
	{
		public int width, height;
		byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		/// <summary>Reads the screen, which the plain renderer leaves black.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { Array.Clear(pixels, 0, pixels.Length); }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}
	}
}
