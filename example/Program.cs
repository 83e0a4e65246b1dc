// The host's part: boots the game at PreLoad and drives it with commands read from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Parses with the invariant culture, so "0.5" reads the same under any locale; text that is
	/// not a number throws FormatException, which is caught below.
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	public static void Main()
	{
		Host.Boot();
		string line;
		// The loop stops when the game asks to quit or when standard input ends.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				// Commands that report no result keep done true, so only touch, drag, release,
				// click and scroll can print a failure.
				bool done = true;
				switch (words[0])
				{
					case "wait": Host.Wait(Number(words[1])); break;
					case "touch": done = Host.Touch(Number(words[1]), Number(words[2])); break;
					case "drag": done = Host.Drag(Number(words[1]), Number(words[2])); break;
					case "release": done = Host.Release(); break;
					case "click": done = Host.Click(words[1]); break;
					case "scroll": done = Host.Scroll(words[1], Number(words[2])); break;
					case "back": Host.Back(); break;
					case "show": Console.Write(Host.Show()); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
				if (!done) Console.WriteLine(words[0] == "click" || words[0] == "scroll" ? "no active object named " + words[1] : "no finger or camera for " + words[0]);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// A missing argument, as in "touch 3", throws IndexOutOfRangeException, and a
				// non-number throws FormatException; either one ends only this command.
				Console.WriteLine("bad command: " + line.Trim());
			}
		}
	}
}
