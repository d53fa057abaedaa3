// Stand-in for the Unity engine's static services (Time, Input, Random, PlayerPrefs, Resources) and its
// yield and field attributes: only the members the game's scripts use. The real engine can't be had here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Input
	{
		// True in the one frame in which the host taps.
		public static bool anyKeyDown { get; internal set; }
	}

	// Seeded from UNITY_RANDOM_SEED when it is set, so a run can be repeated.
	public static class Random
	{
		private static readonly System.Random generator = new System.Random(Seed());

		private static int Seed()
		{
			string seed = Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED");
			if (!string.IsNullOrEmpty(seed)) return int.Parse(seed);
			return Environment.TickCount ^ (Environment.ProcessId * 7919);
		}

		// The upper bound is excluded.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}
	}

	// Kept across runs as key=value lines in the file PLAYERPREFS_PATH names.
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;

		private static string path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt"; }
		}

		// Read again at the next use, from the file the setting names then.
		internal static void Reload()
		{
			values = null;
		}

		private static Dictionary<string, int> Load()
		{
			if (values == null)
			{
				values = new Dictionary<string, int>();
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						int split = line.IndexOf('=');
						if (split > 0) values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
					}
				}
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Load().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Load()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public static class Resources
	{
		// A blank placeholder texture named by its path.
		public static Object Load(string path)
		{
			Texture texture = new Texture();
			texture.name = path;
			return texture;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
