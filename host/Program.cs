// The start: what the Unity player does for the game (boot object, frame loop, taps), driven by typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Console host for the game: creates the App object, reads commands on a background thread and
	/// steps the engine at a fixed frame pace on the main thread, running at most one queued
	/// command per frame unless a wait is pending.
	/// </summary>
	public static class Program
	{
		private const string Help =
			"show                 print the active scene and open windows\n" +
			"click NAME           press the button NAME (or call the scene's or top window's method NAME)\n" +
			"type NAME TEXT       set the input field NAME's text\n" +
			"open SCENE           load a scene through the game's SceneLoader\n" +
			"wait SECONDS         let the game run before the next command\n" +
			"quit, help";

		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			using (GameServer.Server server = new GameServer.Server())
			{
				// Only the exact pair "--port N" is read; any other arguments give port 0. A
				// non-numeric N makes int.Parse throw before the server starts.
				int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 0;
				server.Start(port);
				// Set before the App object is created below, so the URL is already in the
				// environment during App's setup.
				Environment.SetEnvironmentVariable("JALRIREN_SERVER_URL", server.Url);
				Console.WriteLine("Server stand-in on " + server.Url + ". Type help for the commands.");

				// What the boot scene holds.
				new GameObject("App").AddComponent<App>();

				// Lines cross from the reader thread to the frame loop through this collection;
				// the loop uses only TryTake, so it never blocks waiting for input.
				BlockingCollection<string> input = new BlockingCollection<string>();
				Thread reader = new Thread(() =>
				{
					string line;
					while ((line = Console.ReadLine()) != null)
					{
						input.Add(line);
					}
					// At end of input the collection is completed, which lets the loop end once
					// every queued line has run.
					input.CompleteAdding();
				});
				// A background thread does not keep the process alive after quit while it is still
				// blocked in ReadLine.
				reader.IsBackground = true;
				reader.Start();

				Stopwatch clock = Stopwatch.StartNew();
				long frame = 0;
				long resumeFrame = 0;
				while (true)
				{
					string command;
					// While frame is below resumeFrame, commands stay queued and the engine keeps
					// stepping. Otherwise one command runs per frame, before that frame's step.
					if (frame >= resumeFrame && input.TryTake(out command))
					{
						try
						{
							if (!Run(command.Trim(), frame, ref resumeFrame))
							{
								break;
							}
						}
						catch (Exception e)
						{
							Console.WriteLine("Exception: " + e);
						}
					}
					else if (frame >= resumeFrame && input.IsCompleted)
					{
						break;
					}
					EngineLoop.Step();
					frame++;
					// Due times count from the start of the clock, so a late frame shortens the
					// next sleep instead of adding drift. For example, if FrameSeconds were 0.02,
					// frame 30 would be due at 600 ms. When behind, no sleep happens and frames
					// run back to back.
					long due = (long)(frame * EngineLoop.FrameSeconds * 1000);
					long now = clock.ElapsedMilliseconds;
					if (due > now)
					{
						Thread.Sleep((int)(due - now));
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns false only for quit, which ends the frame loop.
		/// </summary>
		private static bool Run(string command, long frame, ref long resumeFrame)
		{
			if (command.Length == 0)
			{
				return true;
			}
			Console.WriteLine("> " + command);
			// Splits into at most three parts so the text for type keeps its spaces: "type Name
			// hello world" gives "type", "Name" and "hello world".
			string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string verb = parts[0];
			string arg = parts.Length > 1 ? parts[1] : "";
			switch (verb)
			{
			case "quit":
				return false;
			case "help":
				Console.WriteLine(Help);
				break;
			case "show":
				Show();
				break;
			case "click":
				Click(arg);
				break;
			case "type":
				TypeText(arg, parts.Length > 2 ? parts[2] : "");
				break;
			case "open":
				SceneLoader.Instance.LoadSceneAsync(arg);
				break;
			case "wait":
				// Seconds become whole frames by dividing by FrameSeconds and truncating. For
				// example, 1.5 at 0.02 gives 75 frames. Invariant culture makes "1.5" parse the
				// same on every locale. A bad number throws, and Main catches and prints it.
				resumeFrame = frame + (long)(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture) / EngineLoop.FrameSeconds);
				break;
			default:
				Console.WriteLine("Unknown command. " + Help);
				break;
			}
			return true;
		}

		#region show

		/// <summary>The active scene first, then every other active root object (the app's overlay, windows, story).</summary>
		private static void Show()
		{
			GameObject scene = EngineLoop.activeScene;
			Console.WriteLine("Scene: " + (scene == null ? "(none)" : scene.name));
			if (scene != null)
			{
				// The scene's tree starts at depth 1; other roots start at depth 0. The scene
				// itself is skipped in the loop below.
				Console.Write(Describe(scene, 1));
			}
			foreach (GameObject root in EngineLoop.rootObjects)
			{
				if (root != scene && root.activeSelf)
				{
					Console.Write(Describe(root, 0));
				}
			}
		}

		/// <summary>The active objects under go that show something, indented, with what they show.</summary>
		private static string Describe(GameObject go, int depth)
		{
			// Children are described first so that a branch where nothing shows anything collapses
			// to an empty string and is left out.
			StringBuilder children = new StringBuilder();
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf)
				{
					children.Append(Describe(child.gameObject, depth + 1));
				}
			}
			string shows = Shows(go);
			WindowBase window = go.Own<WindowBase>();
			// The window tag appears only if WindowManager lists this WindowBase.
			if (window != null && WindowManager.windows.Contains(window))
			{
				shows = " [window]" + shows;
			}
			if (shows.Length == 0 && children.Length == 0)
			{
				return "";
			}
			return new string(' ', depth * 2) + go.name + shows + "\n" + children;
		}

		private static string Shows(GameObject go)
		{
			StringBuilder shows = new StringBuilder();
			Text text = go.Own<Text>();
			if (text != null && text.text.Length > 0)
			{
				shows.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
			}
			InputField field = go.Own<InputField>();
			if (field != null)
			{
				shows.Append(" [input: " + field.text + "]");
			}
			Button button = go.Own<Button>();
			if (button != null)
			{
				shows.Append(button.interactable ? " <button>" : " <button, disabled>");
			}
			Toggle toggle = go.Own<Toggle>();
			if (toggle != null)
			{
				shows.Append(toggle.isOn ? " [x]" : " [ ]");
			}
			Image image = go.Own<Image>();
			if (image != null && image.sprite != null)
			{
				shows.Append(" (sprite " + image.sprite.name + ")");
			}
			return shows.ToString();
		}

		/// <summary>
		/// Returns the first T that sits on go itself and not on a child. Passing true also finds
		/// it when go is inactive.
		/// </summary>
		private static T Own<T>(this GameObject go) where T : Component
		{
			return go.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.gameObject == go);
		}

		#endregion

		#region click and type

		/// <summary>The windows open through the game's WindowManager, the top one last.</summary>
		private static List<WindowBase> OpenWindows()
		{
			return WindowManager.windows.Where(w => w != null && w.gameObject.activeInHierarchy).ToList();
		}

		/// <summary>Where a tap lands first: the top window, then the scene, then anything on screen.</summary>
		private static List<GameObject> Layers()
		{
			// Reversed so the top window, which is last in the list, is searched first.
			List<GameObject> layers = OpenWindows().Select(w => w.gameObject).Reverse().ToList();
			if (EngineLoop.activeScene != null)
			{
				layers.Add(EngineLoop.activeScene);
			}
			layers.AddRange(EngineLoop.rootObjects.Where(go => go.activeInHierarchy));
			return layers;
		}

		private static T FindOnScreen<T>(string name) where T : Component
		{
			foreach (GameObject layer in Layers())
			{
				// Without the true argument only active components are found. The first name match
				// in layer order wins, even if a later layer holds another object with that name.
				T found = layer.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.name == name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static void Click(string name)
		{
			Button button = FindOnScreen<Button>(name);
			if (button != null)
			{
				// A disabled button stops the search; it does not fall through to the method
				// lookup below.
				if (button.interactable)
				{
					button.onClick.Invoke();
				}
				else
				{
					Console.WriteLine(name + " is disabled.");
				}
				return;
			}
			// Fallback: a public parameterless instance method named NAME on any MonoBehaviour
			// under the top window first, then under the active scene. Other roots are not
			// searched. The first match runs and its return value is dropped.
			List<GameObject> targets = OpenWindows().Select(w => w.gameObject).Reverse().ToList();
			if (EngineLoop.activeScene != null)
			{
				targets.Add(EngineLoop.activeScene);
			}
			foreach (GameObject target in targets)
			{
				foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>())
				{
					MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
					if (method != null)
					{
						method.Invoke(behaviour, null);
						return;
					}
				}
			}
			Console.WriteLine("No button or method named " + name + " on screen.");
		}

		private static void TypeText(string name, string text)
		{
			InputField field = FindOnScreen<InputField>(name);
			if (field == null)
			{
				Console.WriteLine("No input field named " + name + " on screen.");
				return;
			}
			// Sets the text and then fires onEndEdit with it, so end-of-edit listeners run as if
			// the field had been edited.
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		#endregion
	}
}
