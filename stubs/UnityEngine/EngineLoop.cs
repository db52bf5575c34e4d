// Stand-in for the Unity engine's player loop: frames, messages, coroutines, scenes, placeholders, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's and the tests' handle on the stand-in engine. Step() runs one frame of 1/30 s.
	/// </summary>
	public static class EngineLoop
	{
		public const float FrameSeconds = 1f / 30f;
		internal const int FillDepth = 3;
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<Action> _pendingActions = new List<Action>();
		private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();

		private static readonly List<GameObject> _scenes = new List<GameObject>();

		/// <summary>The root object of the scene loaded or shown last that is still active.</summary>
		public static GameObject activeScene
		{
			get { return _scenes.LastOrDefault(scene => !scene._destroyed && scene._activeSelf); }
		}

		public static int frameCount { get; private set; }

		/// <summary>The objects at the top of the hierarchy, in creation order.</summary>
		public static IList<GameObject> rootObjects
		{
			get { return roots.Where(go => !go._destroyed).ToList(); }
		}

		public static void Step()
		{
			frameCount++;
			Time.Advance(FrameSeconds);
			List<Action> actions = new List<Action>(_pendingActions);
			_pendingActions.Clear();
			foreach (Action action in actions)
			{
				Guard(action);
			}
			List<Behaviour> live = CollectLive();
			foreach (Behaviour b in live)
			{
				if (!b._started && IsRunning(b))
				{
					b._started = true;
					object routine = SendMessage(b, "Start");
					if (routine is IEnumerator && b is MonoBehaviour)
					{
						StartCoroutine((MonoBehaviour)b, (IEnumerator)routine);
					}
				}
			}
			foreach (Behaviour b in live)
			{
				if (b._started && IsRunning(b))
				{
					SendMessage(b, "Update");
				}
			}
			StepCoroutines();
			foreach (Behaviour b in live)
			{
				Animator animator = b as Animator;
				if (animator != null && IsRunning(animator))
				{
					Guard(() => animator.Step(Time.deltaTime));
				}
			}
			foreach (Behaviour b in live)
			{
				if (b._started && IsRunning(b))
				{
					SendMessage(b, "LateUpdate");
				}
			}
			ProcessDestroys();
		}

		/// <summary>Sends OnApplicationPause(paused) to every running behaviour, as when the app goes to the background and back.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (Behaviour b in CollectLive())
			{
				if (IsRunning(b))
				{
					SendMessage(b, "OnApplicationPause", paused);
				}
			}
		}

		internal static void Enqueue(Action action)
		{
			_pendingActions.Add(action);
		}

		private static bool IsRunning(Behaviour b)
		{
			return !b._destroyed && b.enabled && b._awoken && b._gameObject.activeInHierarchy;
		}

		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static List<Behaviour> CollectLive()
		{
			List<Behaviour> result = new List<Behaviour>();
			foreach (GameObject root in roots.ToList())
			{
				CollectLive(root, result);
			}
			return result;
		}

		private static void CollectLive(GameObject go, List<Behaviour> result)
		{
			if (go._destroyed || !go._activeSelf)
			{
				return;
			}
			foreach (Component c in go._components)
			{
				if (c is Behaviour)
				{
					result.Add((Behaviour)c);
				}
			}
			foreach (Transform child in go.transform._children.ToList())
			{
				CollectLive(child.gameObject, result);
			}
		}

		#region Messages

		internal static object SendMessage(Component c, string message, params object[] args)
		{
			MethodInfo method = FindMessage(c.GetType(), message, args.Length);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(c, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		private static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			string key = type.FullName + ":" + message;
			MethodInfo method;
			if (_messages.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
			{
				method = t.GetMethods(Declared).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
			}
			_messages[key] = method;
			return method;
		}

		/// <summary>Awake, then OnEnable: a component's first activation.</summary>
		internal static void Awaken(Component c)
		{
			if (c._awoken || c._destroyed)
			{
				return;
			}
			c._awoken = true;
			SendMessage(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !b._destroyed && b._gameObject.activeInHierarchy)
			{
				SendMessage(b, "OnEnable");
			}
			Animator animator = c as Animator;
			if (animator != null)
			{
				animator.Rewind();
			}
		}

		/// <summary>The object has become active in the hierarchy: wake or enable what it holds, children included.</summary>
		internal static void Activate(GameObject go)
		{
			if (_scenes.Remove(go))
			{
				_scenes.Add(go);
			}
			foreach (Component c in go._components.ToList())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (!c._awoken)
				{
					Awaken(c);
				}
				else if (c is Behaviour && ((Behaviour)c).enabled && !c._destroyed)
				{
					SendMessage(c, "OnEnable");
				}
			}
			foreach (Transform child in go.transform._children.ToList())
			{
				if (child.gameObject._activeSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		/// <summary>The object has become inactive: OnDisable, and its coroutines stop (as in Unity).</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToList())
			{
				if (c is Behaviour && c._awoken && ((Behaviour)c).enabled && !c._destroyed)
				{
					SendMessage(c, "OnDisable");
				}
				StopCoroutines(c);
			}
			foreach (Transform child in go.transform._children.ToList())
			{
				if (child.gameObject._activeSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (owner._destroyed || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
		{
			foreach (Coroutine co in _coroutines)
			{
				if (co._owner == owner && (co == routine || (enumerator != null && co._root == enumerator)))
				{
					co._done = true;
				}
			}
		}

		private static void StopCoroutines(Component owner)
		{
			foreach (Coroutine co in _coroutines)
			{
				if (co._owner == owner)
				{
					co._done = true;
				}
			}
		}

		private static void StepCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToList())
			{
				if (co._done || co._lastFrame == frameCount)
				{
					continue;
				}
				if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
				{
					co._done = true;
					continue;
				}
				if (IsReady(co))
				{
					Advance(co);
				}
			}
			_coroutines.RemoveAll(co => co._done);
		}

		private static bool IsReady(Coroutine co)
		{
			object wait = co._waitFor;
			if (wait is WaitForSeconds)
			{
				return Time.time >= co._waitUntil;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait)._done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			// Any other yielded value, null included, resumes on the next frame after Update, so
			// WaitForEndOfFrame and WaitForFixedUpdate are not told apart here, unlike Unity,
			// which resumes them at the end of the same frame or at the next physics step.
			return true;
		}

		private static void Advance(Coroutine co)
		{
			co._lastFrame = frameCount;
			while (!co._done)
			{
				if (co._stack.Count == 0)
				{
					co._done = true;
					return;
				}
				IEnumerator top = co._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co._done = true;
					return;
				}
				if (!moved)
				{
					co._stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co._stack.Push((IEnumerator)current);
					continue;
				}
				co._waitFor = current;
				if (current is WaitForSeconds)
				{
					co._waitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
				}
				return;
			}
		}

		#endregion

		#region Destruction

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null)
			{
				return;
			}
			_pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = _pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			_pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> pair in due)
			{
				Guard(() => DestroyNow(pair.Key));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			// Destroying a Transform takes down its whole GameObject in this stub, whereas Unity
			// refuses to destroy a Transform component and logs an error.
			if (component is Transform)
			{
				go = component.gameObject;
			}
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				Transform parent = go.transform._parent;
				if (parent != null)
				{
					parent._children.Remove(go.transform);
				}
				roots.Remove(go);
				_scenes.Remove(go);
			}
			else if (component != null)
			{
				Behaviour b = component as Behaviour;
				if (b != null && b._awoken && b.enabled && b._gameObject.activeInHierarchy)
				{
					SendMessage(b, "OnDisable");
				}
				StopCoroutines(component);
				if (component._awoken)
				{
					SendMessage(component, "OnDestroy");
				}
				component._destroyed = true;
				component._gameObject._components.Remove(component);
			}
			else
			{
				obj._destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go._components.ToList())
			{
				StopCoroutines(c);
				if (c._awoken)
				{
					SendMessage(c, "OnDestroy");
				}
				c._destroyed = true;
			}
			foreach (Transform child in go.transform._children.ToList())
			{
				DestroyTree(child.gameObject);
			}
			go._destroyed = true;
		}

		#endregion

		#region Scenes

		/// <summary>
		/// Loads scene N: a root object named N holding the behaviour class named N + "SceneController", N + "Scene"
		/// or N; without such a class the scene is empty. A single load first destroys every root object that
		/// is not kept with DontDestroyOnLoad.
		/// </summary>
		internal static GameObject LoadScene(string sceneName, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject root in roots.ToList())
				{
					if (!root._dontDestroyOnLoad)
					{
						// The old roots are destroyed at once, during the call, whereas Unity's
						// SceneManager.LoadScene finishes unloading and loading only in the next
						// frame.
						DestroyNow(root);
					}
				}
			}
			GameObject scene = new GameObject(sceneName);
			scene._placeholder = true;
			_scenes.Add(scene);
			Type type = FindSceneType(sceneName);
			if (type == null)
			{
				Debug.LogWarning("Scene '" + sceneName + "': no behaviour class named " + sceneName + "SceneController, " + sceneName + "Scene or " + sceneName + "; the scene is empty.");
			}
			else
			{
				scene.AddComponent(type);
			}
			return scene;
		}

		private static Type FindSceneType(string sceneName)
		{
			string[] names = { sceneName + "SceneController", sceneName + "Scene", sceneName };
			List<Type> types = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					types.AddRange(assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && names.Contains(t.Name)));
				}
				catch (ReflectionTypeLoadException)
				{
				}
			}
			foreach (string n in names)
			{
				Type type = types.FirstOrDefault(t => t.Name == n);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		#endregion

		#region Placeholders

		internal static GameObject CreatePlaceholder(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go._placeholder = true;
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			return go;
		}

		/// <summary>
		/// Gives each null serialized field (public or [SerializeField]) of a game behaviour the blank placeholder
		/// a scene or prefab file would have filled in; arrays and lists become empty.
		/// </summary>
		internal static void FillFields(Component c, int depth)
		{
			// A null serialized reference gets a placeholder here, unlike Unity, where a field
			// left unassigned in the scene or prefab stays null.
			if (depth <= 0)
			{
				return;
			}
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					if (!IsSerialized(field) || field.GetValue(c) != null)
					{
						continue;
					}
					object value = null;
					try
					{
						value = CreateFieldValue(field, c.transform, depth);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					if (value != null)
					{
						field.SetValue(c, value);
					}
				}
			}
		}

		private static bool IsSerialized(FieldInfo field)
		{
			return !field.IsInitOnly && !field.IsLiteral && !field.IsDefined(typeof(NonSerializedAttribute), false)
				&& (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(field.FieldType);
		}

		private static object CreateFieldValue(FieldInfo field, Transform parent, int depth)
		{
			Type type = field.FieldType;
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(GameObject))
			{
				return CreatePlaceholder(field.Name, parent);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (!GameObject.CanAdd(type))
				{
					return null;
				}
				GameObject go = CreatePlaceholder(field.Name, parent);
				return go.FindComponent(type) ?? go.AddComponent(type, depth - 1);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return type.IsAbstract ? null : CreateBlankAsset(type, field.Name);
			}
			return null;
		}

		/// <summary>A blank asset of the asked type, named after the asked name (prefabs are placeholder objects outside the scenes).</summary>
		public static Object CreateBlankAsset(Type type, string name)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject prefab = new GameObject(name, true);
				prefab._placeholder = true;
				return prefab;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = new GameObject(name, true);
				prefab._placeholder = true;
				return prefab.GetComponent<Component>() is Transform && type == typeof(Transform) ? prefab.transform : prefab.AddComponent(type);
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		#endregion

		#region Cloning

		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (component != null)
			{
				go = component.gameObject;
			}
			if (go == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy._destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CloneTree(go, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			clone.name = go.name + "(Clone)";
			roots.Add(clone);
			if (clone.activeInHierarchy)
			{
				Activate(clone);
			}
			return component != null ? map[component] : clone;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, true);
			clone._activeSelf = source._activeSelf;
			clone._placeholder = source._placeholder;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = clone;
				clone._components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform._children)
			{
				if (child.gameObject._destroyed)
				{
					continue;
				}
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform._parent = clone.transform;
				clone.transform._children.Add(childClone.transform);
			}
			clone._asset = false;
			return clone;
		}

		private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(Declared))
				{
					// UnityEvent fields are skipped, so the clone keeps whatever its constructor
					// put there, without the source's listeners, whereas Unity's Instantiate
					// copies the persistent listeners set in the Inspector.
					if (!IsSerialized(field) || typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			Object obj = value as Object;
			if (obj != null || value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			// Any other reference, such as an instance of a plain [Serializable] class, is shared
			// with the source here, whereas Unity's Instantiate gives the clone its own copy of
			// it.
			return value;
		}

		private class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object x, Object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}

		#endregion
	}
}
