// Stand-in for the Unity engine: time, logging, application, screen, input, camera and picking.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		private static float _time;
		private static float _deltaTime;

		public static float deltaTime
		{
			get { return _deltaTime; }
		}

		public static float time
		{
			get { return _time; }
		}

		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float seconds)
		{
			_deltaTime = seconds * timeScale;
			_time += _deltaTime;
		}
	}

	public interface ILogger
	{
		void Log(object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
	}

	/// <summary>Writes the log to standard output.</summary>
	public static class Debug
	{
		private class Logger : ILogger
		{
			public void Log(object message)
			{
				Debug.Log(message);
			}

			public void LogWarning(string tag, object message)
			{
				Debug.LogWarning(tag + ": " + message);
			}

			public void LogError(string tag, object message)
			{
				Debug.LogError(tag + ": " + message);
			}
		}

		private static readonly ILogger _logger = new Logger();

		public static ILogger logger
		{
			get { return _logger; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}

	public static class Application
	{
		private static string _persistentDataPath;

		public static int targetFrameRate { get; set; } = 30;

		/// <summary>The folder of saved data: the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_persistentDataPath == null)
				{
					_persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Jalriren");
					Directory.CreateDirectory(_persistentDataPath);
				}
				return _persistentDataPath;
			}
		}

		public static void OpenURL(string url)
		{
			// Only logs the URL, where Unity opens it.
			Debug.Log("Application.OpenURL: " + url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are fixed at 640 by 1136 here, unlike Unity, which reports the current
		/// screen or window size in pixels.
		/// </summary>
		public static int width
		{
			get { return 640; }
		}

		public static int height
		{
			get { return 1136; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	/// <summary>The host has no pointer or keyboard: the mouse stays at the origin, unpressed, and there are no touches.</summary>
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	/// <summary>No 3-D colliders are modelled: a ray hits nothing.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class Camera : Behaviour
	{
		private static Camera _main;

		public static Camera main
		{
			get
			{
				// Unlike Unity, where main gives the first enabled camera tagged MainCamera or
				// null when there is none, the first read here creates a camera object that is
				// kept across scene loads.
				if (_main == null)
				{
					GameObject go = new GameObject("Main Camera");
					Object.DontDestroyOnLoad(go);
					_main = go.AddComponent<Camera>();
				}
				return _main;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			// Unity projects the point through the camera, but this stub starts the ray at the
			// screen point itself and points it along +z.
			Ray ray = new Ray();
			ray.origin = position;
			ray.direction = new Vector3(0, 0, 1);
			return ray;
		}
	}

	/// <summary>The screen and the UI share one plane and one scale: a screen point is a world point.</summary>
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			return true;
		}
	}
}
