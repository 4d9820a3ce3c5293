// Stand-in for the Unity engine's value types and static services: Vector3, Color, Random, Time, Debug, PlayerPrefs, Application, Handheld.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black => new Color(0, 0, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	/// <summary>
	/// Keeps values only in memory until UnityHost.Reset clears them, unlike Unity, which saves
	/// them to disk.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

		public static string GetString(string key) => strings.TryGetValue(key, out var value) ? value : "";

		public static void SetString(string key, string value)
		{
			strings[key] = value;
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A new random value on each run, unlike Unity, which returns the same identifier on a
		/// device across runs.
		/// </summary>
		public static readonly string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			UnityHost.levelToLoad = true;
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		public static string playedMovie;

		/// <summary>
		/// Only records the path and mode and plays nothing, unlike Unity, which shows the movie.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			playedMovie = path + " (" + controlMode + ")";
			return true;
		}
	}
}
