// Stand-in for the Unity engine: renderers, colliders, camera, input, resources, PlayerPrefs,
// Application, Time and Debug, plain and in memory (no rendering, physics or device). Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine's services with fixed or in-memory values: the screen, frame time,
	/// camera ray and box hit test are computed, input and the loaded level are fields the host
	/// sets, and PlayerPrefs lives in a tab-separated text file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>A blank placeholder: art is not shipped.</summary>
	public class Sprite : Object
	{
		public Rect rect { get { return new Rect(0, 0, 100, 100); } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public string playing;

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			// Only the state name is recorded, layer and normalizedTime are ignored, and nothing
			// plays.
			playing = stateName;
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float width;

		public void SetWidth(float start, float end)
		{
			// The end width is ignored.
			width = start;
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The enabled box under the point (only a zero direction is used); lowest z wins.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float bestZ = float.MaxValue;
			foreach (GameObject go in Engine.s_objects)
			{
				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || !go.activeInHierarchy)
					continue;
				Vector3 p = go.transform.position, s = go.transform.lossyScale;
				float hw = Math.Abs(box.size.x * s.x) / 2, hh = Math.Abs(box.size.y * s.y) / 2;
				if (hw == 0 || hh == 0 || Math.Abs(origin.x - p.x) > hw || Math.Abs(origin.y - p.y) > hh)
					continue;
				if (p.z < bestZ)
				{
					bestZ = p.z;
					hit.collider = box;
				}
			}
			return hit;
		}
	}

	public class Camera : Behaviour
	{
		static Camera s_main;

		public static Camera main
		{
			get
			{
				// A camera is made on first use, where Unity returns null when no camera is tagged
				// MainCamera.
				if (s_main == null)
					s_main = new GameObject("Main Camera").AddComponent<Camera>();
				return s_main;
			}
		}

		/// <summary>100 pixels a world unit, the screen centre at the origin.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3((position.x - Screen.width / 2f) / 100f, (position.y - Screen.height / 2f) / 100f, -10f), new Vector3(0, 0, 1));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640, where Unity reports the real screen or window.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] s_touches = new Touch[0];
		internal static string[] s_keys = new string[0];

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static bool GetKeyDown(string name)
		{
			return Array.IndexOf(s_keys, name) >= 0;
		}
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// Always one sixtieth of a second, where Unity measures each frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
			if (Application.s_logCallback != null)
				Application.s_logCallback(Convert.ToString(message), "", LogType.Log);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
			if (Application.s_logCallback != null)
				Application.s_logCallback(Convert.ToString(message), "", LogType.Error);
		}

		/// <summary>
		/// Draws nothing, where Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}
	}

	public enum LogType
	{
		Error,
		Log,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		internal static LogCallback s_logCallback;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>The handler is called for each Debug.Log.</summary>
		public static void RegisterLogCallback(LogCallback handler)
		{
			s_logCallback = handler;
		}

		/// <summary>Applied at the end of the frame: the scene's roots are unloaded.</summary>
		public static void LoadLevel(string name)
		{
			Engine.s_pendingLevel = name;
		}

		/// <summary>Follows CultureInfo.CurrentUICulture; a language outside the list is Unknown.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				string english = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(english, out l) ? l : SystemLanguage.Unknown;
			}
		}
	}

	public static class Resources
	{
		/// <summary>A registered prefab, else a data file (path + ".txt") as a TextAsset, else a blank GameObject.</summary>
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.s_prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(Engine.ResourcesRoot, path + ".txt");
			if (File.Exists(file))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			// A missing resource gives a blank GameObject, where Unity's Resources.Load returns
			// null.
			GameObject blank = new GameObject(Path.GetFileName(path));
			Engine.MakeAsset(blank);
			return blank;
		}

		public static T Load<T>(string path) where T : Object, new()
		{
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(TextAsset))
				return Load(path) as T;
			return new T { name = Path.GetFileName(path) };
		}
	}

	/// <summary>Kept in a file so progress survives a restart; FilePath sets where.</summary>
	public static class PlayerPrefs
	{
		static string s_filePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> s_values;

		public static string FilePath
		{
			get { return s_filePath; }
			set
			{
				s_filePath = value;
				s_values = null;
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, string>();
					if (File.Exists(s_filePath))
					{
						foreach (string line in File.ReadAllLines(s_filePath))
						{
							int tab = line.IndexOf('\t');
							s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return s_values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else
					b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in s_values)
				lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
			// Every Set writes the file at once, where Unity keeps changes in memory until
			// PlayerPrefs.Save or quitting.
			File.WriteAllLines(s_filePath, lines);
		}

		static string Get(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : null;
		}

		public static bool HasKey(string key) { return Get(key) != null; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float v;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key) ?? defaultValue;
		}

		public static void DeleteAll()
		{
			s_values = new Dictionary<string, string>();
			File.Delete(s_filePath);
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Stand-in: lets `using UnityEngine.UI;` compile; the scripts use nothing from it.</summary>
	internal static class UINamespace
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Stand-in: lets `using UnityEngine.SocialPlatforms;` compile; the scripts use nothing from it.</summary>
	internal static class SocialPlatformsNamespace
	{
	}
}
