// Stand-in for the Unity engine's Java bridge, answering as a plain Android device: intents, Uri, the
// current activity and its package manager. startActivity prints the intent, as the share sheet would show it.
// The setting GAME_PACKAGES (names split by commas) lists the packages that the device has installed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly string className;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		internal readonly Dictionary<string, object> extras = new Dictionary<string, object>();
		internal readonly List<AndroidJavaObject> items = new List<AndroidJavaObject>();

		/// <summary>
		/// The arguments are dropped, where Unity passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Get<T>(string fieldName) { return (T)fields[fieldName]; }
		public T GetStatic<T>(string fieldName) { return (T)AndroidDevice.Static(className, fieldName); }
		public T Call<T>(string methodName, params object[] args) { return (T)AndroidDevice.Invoke(this, methodName, args); }
		public void Call(string methodName, params object[] args) { AndroidDevice.Invoke(this, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)AndroidDevice.InvokeStatic(className, methodName, args); }

		public override string ToString()
		{
			if (className == "android.net.Uri") return (string)fields["uri"];
			string extra = string.Join(", ", extras.Select(e => e.Key + "=" + e.Value));
			return "Intent { action=" + fields.GetValueOrDefault("action") + " type=" + fields.GetValueOrDefault("type") + " extras={" + extra + "} }";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>The device behind the Java bridge: what is installed, and the activities started.</summary>
	public static class AndroidDevice
	{
		public static readonly List<string> InstalledPackages =
			new List<string>((Environment.GetEnvironmentVariable("GAME_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
		public static readonly List<AndroidJavaObject> StartedActivities = new List<AndroidJavaObject>();

		static readonly Dictionary<string, string> intentConstants = new Dictionary<string, string>
		{
			{ "ACTION_SEND", "android.intent.action.SEND" },
			{ "ACTION_CHOOSER", "android.intent.action.CHOOSER" },
			{ "EXTRA_STREAM", "android.intent.extra.STREAM" },
			{ "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
			{ "EXTRA_TEXT", "android.intent.extra.TEXT" },
			{ "EXTRA_TITLE", "android.intent.extra.TITLE" },
			{ "EXTRA_INTENT", "android.intent.extra.INTENT" },
		};

		internal static object Static(string className, string field)
		{
			if (className == "android.content.Intent") return intentConstants[field];
			if (className == "com.unity3d.player.UnityPlayer" && field == "currentActivity") return new AndroidJavaObject("android.app.Activity");
			throw new MissingFieldException(className, field);
		}

		internal static object InvokeStatic(string className, string method, object[] args)
		{
			if (className == "android.net.Uri" && method == "parse")
			{
				AndroidJavaObject uri = new AndroidJavaObject(className);
				uri.fields["uri"] = args[0];
				return uri;
			}
			if (className == "android.content.Intent" && method == "createChooser")
			{
				AndroidJavaObject chooser = new AndroidJavaObject(className);
				chooser.fields["action"] = intentConstants["ACTION_CHOOSER"];
				chooser.extras[intentConstants["EXTRA_INTENT"]] = args[0];
				chooser.extras[intentConstants["EXTRA_TITLE"]] = args[1];
				return chooser;
			}
			throw new MissingMethodException(className, method);
		}

		internal static object Invoke(AndroidJavaObject o, string method, object[] args)
		{
			// Methods are matched by name alone, whatever the object's class, and an unknown name
			// throws MissingMethodException; Unity would call the Java method and report a Java
			// failure as AndroidJavaException.
			switch (method)
			{
				case "setAction": o.fields["action"] = args[0]; return o;
				case "setType": o.fields["type"] = args[0]; return o;
				case "putExtra": o.extras[(string)args[0]] = args[1]; return o;
				case "startActivity":
					StartedActivities.Add((AndroidJavaObject)args[0]);
					Debug.Log("[device] startActivity " + args[0]);
					return null;
				case "getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
				// The flags argument is ignored.
				case "getInstalledPackages":
					AndroidJavaObject list = new AndroidJavaObject("java.util.List");
					foreach (string name in InstalledPackages)
					{
						AndroidJavaObject info = new AndroidJavaObject("android.content.pm.PackageInfo");
						info.fields["packageName"] = name;
						list.items.Add(info);
					}
					return list;
				case "size": return o.items.Count;
				case "get": return o.items[(int)args[0]];
			}
			throw new MissingMethodException(o.className, method);
		}
	}
}
