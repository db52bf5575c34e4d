using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Yes/no window: a press runs that button's callback, then closes the window.
	/// </summary>
	public class YesNoWindow : WindowBase
	{
		public const string prefabPath = "Prefabs/Window/YesNoWindow";

		Action _onYes;
		Action _onNo;
		bool _animation = true;

		public override WindowType windowType
		{
			get { return WindowType.YesNo; }
		}

		/// <summary>
		/// Builds the window from its prefab with the texts and callbacks, unopened (the caller opens it with OpenWithModal).
		/// With animation false it closes without animating (a battle paused at timeScale 0).
		/// </summary>
		public static YesNoWindow Build(string title, string message, Action Yes = null, Action No = null, string YesCaption = "はい", string NoCaption = "いいえ", bool animation = true)
		{
			var window = Instantiate(Resources.Load<GameObject>(prefabPath)).GetComponent<YesNoWindow>();
			window._onYes = Yes;
			window._onNo = No;
			window._animation = animation;
			window.gameObject.FindDeep<Text>("TitleText").text = title;
			window.gameObject.FindDeep<Text>("MessageText").text = message;
			var yesButton = window.gameObject.FindDeep<Button>("YesButton");
			var noButton = window.gameObject.FindDeep<Button>("NoButton");
			yesButton.gameObject.FindDeep<Text>("Text").text = YesCaption;
			noButton.gameObject.FindDeep<Text>("Text").text = NoCaption;
			yesButton.onClick.AddListener(window.OnClickYesButton);
			noButton.onClick.AddListener(window.OnClickNoButton);
			return window;
		}

		/// <summary>
		/// Shows the warning frame, for a question about something that can't be undone.
		/// </summary>
		public void EnableWarningFrame()
		{
			gameObject.FindDeep("WarningFrame", true).SetActive(true);
		}

		public void OnClickYesButton()
		{
			Press(_onYes);
		}

		public void OnClickNoButton()
		{
			Press(_onNo);
		}

		void Press(Action callback)
		{
			if (mode != Mode.Opened)
			{
				return;
			}
			if (callback != null)
			{
				callback();
			}
			if (_animation)
			{
				AnimationClose();
			}
			else
			{
				Close();
			}
		}

		protected override void Dispose()
		{
			_onYes = null;
			_onNo = null;
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
