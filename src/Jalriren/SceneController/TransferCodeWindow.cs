/*
 * Modal window that takes a transfer code and password. Yes sends both to the transfer-code proxy
 * and closes the window at once, without waiting for the result. The proxy's status decides which
 * message opens. On an ok status, closing that message saves the code and password to the
 * InputTransferCode store and then calls onComplete, which TapStartSceneController sets to
 * PlayerCreateOrLogin.
 */
using System;
using Jalriren.Core;
using Jalriren.Proxy;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class TransferCodeWindow : WindowBase
	{
		Button _yesButton;
		Button _noButton;

		InputField codeInputField;
		InputField passInputField;

		public Action onComplete;

		/// <summary>
		/// Nothing in this class changes it, so both buttons close with an animation.
		/// </summary>
		bool _animation = true;

		Button yesButton { get { if (_yesButton == null) { _yesButton = this.FindDeep("YesButton", true).GetComponent<Button>(); } return _yesButton; } }
		Button noButton { get { if (_noButton == null) { _noButton = this.FindDeep("NoButton", true).GetComponent<Button>(); } return _noButton; } }

		public override WindowType windowType { get { return WindowType.YesNo; } }

		#region YES/NO default handler

		/// <summary>
		/// A field initializer cannot refer to the instance, so onComplete is passed in as a
		/// parameter instead of being read from the field.
		/// </summary>
		Action<string, string, Action> onYesClick = (string code, string pass, Action onComplete) =>
		{
			App.proxy.transferCodeProxy.Check(code, pass, (TransferCodeProxy.Status status) =>
			{
				switch (status)
				{
					case TransferCodeProxy.Status.already_used:
					{
						WindowManager.OpenWithModal(ConfirmWindow.Build("情報", "この引き継ぎコードは既に使用されています。", null, "閉じる"), true);
						break;
					}
					case TransferCodeProxy.Status.not_found:
					{
						WindowManager.OpenWithModal(ConfirmWindow.Build("情報", "引き継ぎコード、もしくは引き継ぎパスワードが違います。", null, "閉じる"), true);
						break;
					}
					case TransferCodeProxy.Status.error:
					{
						WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", "運営にお問い合わせください。", null, "閉じる"), true);
						break;
					}
					case TransferCodeProxy.Status.ok:
					{
						// The saving and onComplete wait until the player closes this message.
						WindowManager.OpenWithModal(ConfirmWindow.Build("情報", "引き継ぎコードを受け付けました\nプレイヤー作成画面へ移動します。",
							delegate
								{
									// The code and password are saved to the singleton before
									// onComplete runs, so the next step can read them.
									var code_model = SavableSingleton<InputTransferCode>.Instance;
									code_model.code = code;
									code_model.password = pass;

									code_model.Save();

									if (onComplete != null)
									{
										onComplete();
									}
								}
							, "閉じる"), true);
						break;
					}
				}
			});
		};

		#endregion

		#region MonoBehaviour implements

		protected override void Awake()
		{
			base.Awake();

			codeInputField = this.FindDeep("TransferCodeInputField", true).GetComponent<InputField>();
			passInputField = this.FindDeep("TransferPasswordInputField", true).GetComponent<InputField>();

			yesButton.onClick.AddListener(() =>
			{
				// Clicks are ignored unless the window is fully open, for example while it is
				// still animating.
				if (mode != Mode.Opened)
				{
					return;
				}

				// The current field texts are read at click time.
				onYesClick(codeInputField.text, passInputField.text, onComplete);

				if (_animation == true)
				{
					AnimationClose();
				}
				else
				{
					Close();
				}
			});

			noButton.onClick.AddListener(() =>
			{
				if (mode != Mode.Opened)
				{
					return;
				}

				if (_animation == true)
				{
					AnimationClose();
				}
				else
				{
					Close();
				}
			});
		}

		protected override void Dispose()
		{
			// Listeners are removed before the window object is destroyed.
			yesButton.onClick.RemoveAllListeners();
			noButton.onClick.RemoveAllListeners();

			base.Dispose();
			Destroy(gameObject);
		}

		#endregion
	}
}
