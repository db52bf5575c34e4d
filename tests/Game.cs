using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalriren.Tests
{
	/// <summary>
	/// Boots the game on the engine stand-in as the host does, against a fresh server stand-in, and drives it.
	/// </summary>
	public sealed class Game : IDisposable
	{
		static Game()
		{
			string saves = Path.Combine(Path.GetTempPath(), "jalriren-tests-" + Environment.ProcessId);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
			Environment.SetEnvironmentVariable("JALRIREN_SERVER_URL", "http://127.0.0.1:1");
		}

		public readonly GameServer.Server server = new GameServer.Server();

		public Game(string uuid = "")
		{
			foreach (GameObject root in EngineLoop.rootObjects)
			{
				UnityEngine.Object.Destroy(root);
			}
			EngineLoop.Step();
			WindowManager.CloseAllWindow();
			int port = server.Start(0);
			ServerConfig.Instance.SetConfigFromDebugInput("127.0.0.1:" + port);
			LoginID.Instance.Reset();
			LoginID.Instance.uuid = uuid;
			LoginID.Instance.Save();
			InputTransferCode.Instance.Reset();
			new GameObject("App").AddComponent<App>();
			RunUntil(() => Scene == "TapStart");
		}

		public string Scene
		{
			get { return EngineLoop.activeScene == null ? null : EngineLoop.activeScene.name; }
		}

		public WindowBase TopWindow
		{
			get { return WindowManager.windows.LastOrDefault(); }
		}

		/// <summary>Runs frames until done, at most the given real seconds (the server answers in real time).</summary>
		public void RunUntil(Func<bool> done, float seconds = 20f)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < seconds)
			{
				EngineLoop.Step();
				System.Threading.Thread.Sleep(2);
			}
			Assert.True(done(), "timed out; scene " + Scene + ", top window " + TopWindow);
		}

		/// <summary>Runs until a window of type T is on top and open (taps are ignored while it opens).</summary>
		public T WaitForWindow<T>() where T : WindowBase
		{
			RunUntil(() => TopWindow is T && TopWindow.mode == WindowBase.Mode.Opened);
			return (T)TopWindow;
		}

		public void Frames(float seconds)
		{
			for (int frame = 0; frame < seconds / EngineLoop.FrameSeconds; frame++)
			{
				EngineLoop.Step();
			}
		}

		/// <summary>Presses the button NAME of the top window or scene, or calls their public method NAME, as a tap would.</summary>
		public void Click(string name)
		{
			foreach (GameObject layer in Layers())
			{
				Button button = layer.GetComponentsInChildren<Button>().FirstOrDefault(b => b.gameObject.name == name);
				if (button != null)
				{
					button.onClick.Invoke();
					return;
				}
				foreach (MonoBehaviour behaviour in layer.GetComponentsInChildren<MonoBehaviour>())
				{
					MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, System.Type.EmptyTypes, null);
					if (method != null)
					{
						method.Invoke(behaviour, null);
						return;
					}
				}
			}
			Assert.Fail("nothing named " + name + " on screen");
		}

		public void Type(string name, string text)
		{
			InputField field = Layers().SelectMany(l => l.GetComponentsInChildren<InputField>()).First(f => f.gameObject.name == name);
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		/// <summary>The text shown by the object at PATH ("MailButton/Badge/Value") in the top window or scene.</summary>
		public string Text(string path)
		{
			string[] names = path.Split('/');
			Transform found = Layers().SelectMany(l => l.GetComponentsInChildren<Transform>()).FirstOrDefault(t => t.name == names[0]);
			for (int i = 1; found != null && i < names.Length; i++)
			{
				found = found.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == names[i]);
			}
			Text text = found == null ? null : found.GetComponent<Text>();
			return text == null ? null : text.text;
		}

		private GameObject[] Layers()
		{
			GameObject[] windows = WindowManager.windows.Where(w => w != null).Select(w => w.gameObject).Reverse().ToArray();
			return EngineLoop.activeScene == null ? windows : windows.Concat(new[] { EngineLoop.activeScene }).ToArray();
		}

		public void Dispose()
		{
			server.Dispose();
		}
	}
}
