// Stand-in for the Unity engine: coroutine yields, asynchronous operations, WWW over HttpClient, asset bundles and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _root;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal float _waitUntil;
		internal bool _done;
		internal int _lastFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_root = routine;
			_stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	/// <summary>Yielded by a coroutine, it is waited for until keepWaiting turns false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			// Reports only 0 or 1 from isDone, unlike Unity, which can report values in between
			// while an operation runs.
			get { return isDone ? 1f : 0f; }
		}
	}

	/// <summary>A real HTTP request (GET, or POST with a form), done when the answer is in.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient _client = new HttpClient();
		private static readonly HashSet<string> _cache = new HashSet<string>();

		private readonly string _url;
		private readonly System.Threading.Tasks.Task<HttpResponseMessage> _request;
		private byte[] _bytes;
		private string _error;
		private bool _read;

		public WWW(string url) : this(url, (HttpContent)null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.Content())
		{
		}

		private WWW(string url, HttpContent content)
		{
			_url = url;
			try
			{
				_request = content == null ? _client.GetAsync(url) : _client.PostAsync(url, content);
			}
			catch (Exception e)
			{
				_error = e.Message;
				_read = true;
			}
		}

		/// <summary>Downloads a bundle and keeps (url, version) in the cache that Caching.IsVersionCached reads.</summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			WWW www = new WWW(url);
			www._cacheKey = url + "#" + hash;
			return www;
		}

		private string _cacheKey;

		internal static bool IsCached(string name, Hash128 hash)
		{
			string suffix = "/" + name + "#" + hash;
			return _cache.Any(key => key.EndsWith(suffix) || key == name + "#" + hash);
		}

		public string url
		{
			get { return _url; }
		}

		public bool isDone
		{
			get
			{
				if (!_read && _request.IsCompleted)
				{
					Read();
				}
				return _read;
			}
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		private void Read()
		{
			_read = true;
			try
			{
				HttpResponseMessage response = _request.Result;
				_bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				else if (_cacheKey != null)
				{
					_cache.Add(_cacheKey);
				}
			}
			catch (Exception e)
			{
				_error = (e.InnerException ?? e).Message;
			}
		}

		private void Wait()
		{
			if (!_read && _request != null)
			{
				try
				{
					_request.Wait();
				}
				catch (Exception)
				{
				}
				Read();
			}
		}

		public string error
		{
			get
			{
				Wait();
				return _error;
			}
		}

		public byte[] bytes
		{
			get
			{
				Wait();
				return _bytes ?? new byte[0];
			}
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public AssetBundle assetBundle
		{
			get { return _error == null && isDone ? AssetBundle.LoadFromMemory(bytes) : null; }
		}

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		internal HttpContent Content()
		{
			return new FormUrlEncodedContent(_fields);
		}
	}

	/// <summary>A bundle read from bytes; the assets asked of it are blank placeholders of the asked type, named after the asked name.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			// The bytes are ignored and a bundle is always returned, unlike Unity, which returns
			// null when the data is not a valid bundle.
			return new AssetBundle();
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.asset = EngineLoop.CreateBlankAsset(type, name);
			request.isDone = true;
			return request;
		}

		/// <summary>
		/// Does nothing here; Unity releases the bundle and, when given true, also the objects
		/// loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Caching
	{
		public static bool IsVersionCached(string url, Hash128 hash)
		{
			return WWW.IsCached(url, hash);
		}
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Always gives a blank asset named after the last path segment, unlike Unity, which
			// returns null when nothing is found at the path.
			string name = path.Substring(path.LastIndexOf('/') + 1);
			return (T)EngineLoop.CreateBlankAsset(typeof(T), name);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	/// <summary>Scenes are not written: loading scene N makes a root object named N holding its controller (EngineLoop).</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		/// <summary>The scene is made at the start of the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.Enqueue(() =>
			{
				EngineLoop.LoadScene(sceneName, mode == LoadSceneMode.Additive);
				operation.isDone = true;
			});
			return operation;
		}
	}
}
