// Stand-in for Unity's PlayerPrefs (UnityEngine): a JSON file in StandIn.PlayerPrefsFolder, written on every change.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static JObject data;
		static string File { get { return Path.Combine(StandIn.PlayerPrefsFolder, "PlayerPrefs.json"); } }
		static JObject Data
		{
			get
			{
				if (data == null) data = System.IO.File.Exists(File) ? JObject.Parse(System.IO.File.ReadAllText(File)) : new JObject();
				return data;
			}
		}
		internal static void Forget() { data = null; }

		/// <summary>
		/// Each set rewrites the file at once; Unity holds changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, JToken value) { Data[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue, JTokenType type)
		{
			var v = Data[key];
			return v != null && v.Type == type ? v.ToObject<T>() : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue, JTokenType.Integer); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue, JTokenType.Float); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue, JTokenType.String); }
		public static bool HasKey(string key) { return Data[key] != null; }
		public static void Save()
		{
			Directory.CreateDirectory(StandIn.PlayerPrefsFolder);
			System.IO.File.WriteAllText(File, Data.ToString(Formatting.Indented));
		}
	}
}
