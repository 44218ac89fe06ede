// Stand-in for Unity: Time, PlayerPrefs, Screen, Application, Debug, Input, the on-screen keyboard,
// Resources, LayerMask and the coroutines' yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		/// <summary>
		/// Every frame lasts exactly 1/60 s in this stub. In Unity, deltaTime is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; internal set; }
		public static float time { get; internal set; }
	}

	// kept in a file when the start names one, in memory otherwise
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Open(string path) {
			values.Clear();
			file = path;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] p = line.Split('\t');
				values[p[0]] = p[1] == "i" ? (object)int.Parse(p[2]) : p[2];
			}
		}

		static void Set(string key, object value) {
			values[key] = value;
			// The whole file is rewritten on every Set here. Unity writes PlayerPrefs to disk only
			// on Save or when the application quits.
			if (file != null) File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "i" : "s") + "\t" + v.Value));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Application {
		// at the start of the next frame
		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static bool isLoadingLevel { get { return Host.loading; } }

		public static void Quit() {
			Debug.Log("Application.Quit: the app closes");
			Host.quit = true;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: the phone opens " + url); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKey(KeyCode key) { return Host.heldKey == key; }
	}

	public enum TouchScreenKeyboardType { Default }

	public class TouchScreenKeyboard {
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure) {
			return Host.keyboard = new TouchScreenKeyboard { text = text };
		}
	}

	public static class Resources {
		public static T Load<T>(string path) where T : Object {
			GameObject template;
			return Host.prefabs.TryGetValue(path, out template) ? template as T : null;
		}
	}

	// the project's own layers
	public static class LayerMask {
		public static int NameToLayer(string layerName) { return layerName == "Mech" ? 8 : layerName == "DeadMech" ? 9 : -1; }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame {}
}
