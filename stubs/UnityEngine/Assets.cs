// Stand-in for the Unity engine: assets (blank), renderers, canvas group and the Animator with its state machine behaviours.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		private static Texture2D _black;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		private Texture2D() : this(4, 4)
		{
		}

		public static Texture2D blackTexture
		{
			get
			{
				if (_black == null)
				{
					_black = new Texture2D(4, 4);
					_black.name = "blackTexture";
				}
				return _black;
			}
		}
	}

	public sealed class Sprite : Object
	{
		private Texture2D _texture;
		private Rect _rect;
		private float _pixelsPerUnit = 100f;

		private Sprite()
		{
		}

		public Texture2D texture
		{
			get
			{
				if ((object)_texture == null)
				{
					_texture = new Texture2D(4, 4);
					_texture.name = name;
				}
				return _texture;
			}
		}

		public Rect textureRect
		{
			get { return _rect; }
		}

		public float pixelsPerUnit
		{
			get { return _pixelsPerUnit; }
		}

		/// <summary>
		/// The pivot argument is ignored in this stub, while Unity stores it as the sprite's pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite._texture = texture;
			sprite._rect = rect;
			sprite.name = texture == null ? "" : texture.name;
			return sprite;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, whose Shader.Find returns null when no
		/// shader of that name is available.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		private Material()
		{
		}

		public Shader shader { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
	}

	public class Renderer : Component
	{
		public Material material { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class CanvasRenderer : Component
	{
	}

	public class CanvasGroup : Component
	{
		[SerializeField]
		private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string _name;
		internal float _normalizedTime;

		public float normalizedTime
		{
			get { return _normalizedTime; }
		}

		public bool IsName(string name)
		{
			return _name == name;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// One layer: the state playing (the default state, named "", from the start) and its normalized time, which
	/// grows one unit a second of scaled time; the state machine behaviours hear each state's enter, update and exit.
	/// </summary>
	public class Animator : Behaviour
	{
		private readonly List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();
		private AnimatorStateInfo _state;
		private bool _playing;
		private bool _entering;

		public void Play(string stateName)
		{
			Play(stateName, 0, 0f);
		}

		/// <summary>
		/// The layer argument is ignored and every behaviour callback gets layer 0, whereas Unity
		/// plays the state on the layer given.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (_playing && !_entering)
			{
				foreach (StateMachineBehaviour b in _behaviours.ToArray())
				{
					b.OnStateExit(this, _state, 0);
				}
			}
			_state._name = stateName;
			_state._normalizedTime = normalizedTime;
			_playing = true;
			_entering = true;
		}

		public void SetTime(double time)
		{
			_state._normalizedTime = (float)time;
		}

		public void Stop()
		{
			_playing = false;
		}

		/// <summary>
		/// Parameters are only stored in this stub; nothing reads them, so unlike Unity they never
		/// cause a state transition.
		/// </summary>
		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			_integers[name] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return _state;
		}

		/// <summary>The behaviour of that type placed on the controller (one is placed on first request).</summary>
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (StateMachineBehaviour b in _behaviours)
			{
				if (b is T)
				{
					return (T)b;
				}
			}
			T behaviour = (T)System.Activator.CreateInstance(typeof(T), true);
			_behaviours.Add(behaviour);
			return behaviour;
		}

		internal void Rewind()
		{
			Play(_state._name ?? "", 0, 0f);
		}

		internal void Step(float deltaTime)
		{
			if (!_playing)
			{
				return;
			}
			if (_entering)
			{
				_entering = false;
				foreach (StateMachineBehaviour b in _behaviours.ToArray())
				{
					b.OnStateEnter(this, _state, 0);
				}
			}
			else
			{
				_state._normalizedTime += deltaTime;
			}
			foreach (StateMachineBehaviour b in _behaviours.ToArray())
			{
				b.OnStateUpdate(this, _state, 0);
			}
		}
	}
}
