using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// はい／いいえのウィンドウ。押したボタンのコールバックを呼んでから閉じる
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
		/// プレハブから作り、文言とコールバックを設定して返す（開くのは呼び出し側の OpenWithModal）。
		/// animation が false なら閉じるときにアニメーションしない（一時停止中の戦闘など）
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
		/// 取り消せない操作の確認用に、警告の枠を表示する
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
