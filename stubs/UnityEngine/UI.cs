// Stand-in for the Unity engine's UI: events, event system handlers and the UI components, holding their state.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> _calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			_calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			_calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			_calls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in _calls.ToArray())
			{
				call();
			}
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			_calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			_calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			_calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Camera pressEventCamera { get; set; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventTrigger : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;
		[SerializeField]
		private Material m_Material;
		[SerializeField]
		private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Texture mainTexture
		{
			// Null here, where Unity's Graphic gives a white texture.
			get { return null; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Max(0f, value > 1f ? 1f : value); }
		}

		public override Texture mainTexture
		{
			get { return m_Sprite == null ? null : m_Sprite.texture; }
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public override Texture mainTexture
		{
			get { return m_Texture; }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = "";
		[SerializeField]
		private Font m_Font;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>The Image on the same object (a button's background).</summary>
		public Image image
		{
			// Unity returns the target graphic as an Image, but this stub returns the Image on the
			// same object.
			get { return GetComponent<Image>(); }
		}

		/// <summary>
		/// Does nothing here, whereas Unity makes this object the event system's selection.
		/// </summary>
		public virtual void Select()
		{
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
		}
	}

	public class Toggle : Selectable
	{
		[SerializeField]
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			// Setting isOn raises no event here, whereas Unity's Toggle invokes its onValueChanged
			// when the value changes.
			set { m_IsOn = value; }
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		private string m_Text = "";
		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		private bool _focused;

		/// <summary>Setting a different text raises onValueChanged, as typing does.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string text = value ?? "";
				if (text == m_Text)
				{
					return;
				}
				m_Text = text;
				m_OnValueChanged.Invoke(text);
			}
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public bool isFocused
		{
			get { return _focused; }
		}

		public void ActivateInputField()
		{
			_focused = true;
		}

		public void DeactivateInputField()
		{
			_focused = false;
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private bool m_Inertia = true;
		[SerializeField]
		private float m_VerticalNormalizedPosition = 1f;

		/// <summary>The scrolled content (a child named "Content" when none is set).</summary>
		public RectTransform content
		{
			get
			{
				if (m_Content == null)
				{
					Transform found = transform.Find("Content");
					if (found == null)
					{
						// When there is no child named Content, one is created under this object
						// and used, whereas Unity leaves content null until it is set.
						GameObject go = new GameObject("Content");
						go.transform.SetParent(transform, false);
						found = go.transform;
					}
					m_Content = (RectTransform)found;
				}
				return m_Content;
			}
			set { m_Content = value; }
		}

		public bool inertia
		{
			get { return m_Inertia; }
			set { m_Inertia = value; }
		}

		public float verticalNormalizedPosition
		{
			// This is a stored number only, whereas Unity reads it from the content's position and
			// moves the content when it is set.
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = value; }
		}
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		private float m_PreferredHeight = -1f;

		public virtual float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}
	}

	public class Outline : Shadow
	{
	}
}
