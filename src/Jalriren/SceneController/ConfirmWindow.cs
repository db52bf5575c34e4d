/*
 * Builds the window from a Resources prefab, finding the title, message and button texts by child
 * name. The button is wired so that a click while the window is opened starts the close animation
 * and then runs onClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// One-button message window: the button closes it, then runs onClose.
	/// </summary>
	public class ConfirmWindow : WindowBase
	{
		public const string prefabPath = "Prefabs/Window/ConfirmWindow";

		Action _onClose;

		public override WindowType windowType
		{
			get { return WindowType.Confirm; }
		}

		public static ConfirmWindow Build(string title, string message, Action onClose = null, string buttonCaption = "閉じる")
		{
			var window = Instantiate(Resources.Load<GameObject>(prefabPath)).GetComponent<ConfirmWindow>();
			window._onClose = onClose;
			window.gameObject.FindDeep<Text>("TitleText").text = title;
			window.gameObject.FindDeep<Text>("MessageText").text = message;
			var button = window.gameObject.FindDeep<Button>("CloseButton");
			button.gameObject.FindDeep<Text>("Text").text = buttonCaption;
			button.onClick.AddListener(window.OnClickCloseButton);
			return window;
		}

		public void OnClickCloseButton()
		{
			// Clicks in any other mode are ignored, so onClose runs at most once per opening.
			if (mode != Mode.Opened)
			{
				return;
			}
			AnimationClose();
			if (_onClose != null)
			{
				_onClose();
			}
		}

		protected override void Dispose()
		{
			_onClose = null;
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
