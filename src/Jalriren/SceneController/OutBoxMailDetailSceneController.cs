/*
 * Detail screen for one sent mail. Initialize caches the mail, writes subject, body and recipient
 * into Text components found under named children, and shows only the lock or the unlock button to
 * match deletion_lock. The lock, unlock and delete handlers call mailProxy with the cached id and
 * open a confirmation. The button swap, or the return to the outbox list, happens only in that
 * dialog's close callback. Initialize must run before any handler, since they read _mailVO.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class OutBoxMailDetailSceneController : SceneControllerBase
	{
		public override string sceneName { get { return "OutBoxMailDetail"; } }
		// 説明文
		public override string explainText { get { return string.Empty; } }

		private MailVO _mailVO;

		public void Initialize(MailVO mailVO)
		{
			this._mailVO = mailVO;
			GameObject body = this.gameObject;
			var subject = body.FindDeep("Subject").FindDeep("Text").GetComponent<Text>();
			subject.text = mailVO.subject;
			var bodyText = body.FindDeep("Body").FindDeep("Text").GetComponent<Text>();
			bodyText.text =  mailVO.body;
			var to = body.FindDeep("To").FindDeep("Text").GetComponent<Text>();
			to.text = mailVO.reciever_name;
			
			// A locked mail offers unlocking, and an unlocked one offers locking.
			if(mailVO.deletion_lock)
			{
				this.gameObject.FindDeep("DeletionLockButton").SetActive(false);
				this.gameObject.FindDeep("DeletionUnLockButton").SetActive(true);
			}else{
				this.gameObject.FindDeep("DeletionLockButton").SetActive(true);
				this.gameObject.FindDeep("DeletionUnLockButton").SetActive(false);
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
			// Back fetches the outbox again before loading the list scene, so the list is built
			// from fresh data.
			onReturnButtonClickDefault = (() =>
	        {
	            App.proxy.mailProxy.Outbox((mailVOList) =>
				{
					SceneLoader.Instance.LoadSceneAsync ("OutBoxMailMenu", (controller) => {
						var c = (controller as OutBoxMailMenuSceneController);
						c.Initialize(mailVOList);
					});
				});
	        });
		}
		protected override void OnQuitCompleteLocal()
		{
			this.Dispose();
		}
		
		public void OnClickDeletionLockButton()
		{
			// The list passed to the callback is not used; only the buttons change.
			App.proxy.mailProxy.DeletionLockOutboxMail(_mailVO.id, (mailVOList) =>
				{
					var data = ConfirmWindow.Build("確認", "保護しました", () =>
					{
						this.gameObject.FindDeep("DeletionLockButton").SetActive(false);
						this.gameObject.FindDeep("DeletionUnLockButton").SetActive(true);
					},"閉じる");
					WindowManager.OpenWithModal(data, isDisplayReturn: true);
				});
		}
		
		public void OnClickDeletionUnLockButton()
		{
			App.proxy.mailProxy.DeletionUnLockOutboxMail(_mailVO.id, (mailVOList) =>
				{
					var data = ConfirmWindow.Build("確認", "保護を解除しました", () =>
					{
						this.gameObject.FindDeep("DeletionLockButton").SetActive(true);
						this.gameObject.FindDeep("DeletionUnLockButton").SetActive(false);
					},"閉じる");
					WindowManager.OpenWithModal(data, isDisplayReturn: true);
				});
		}

		public void OnClickDeleteButton()
		{
			App.proxy.mailProxy.DeleteOutboxMail(_mailVO.id, () =>
				{
					var data = ConfirmWindow.Build("確認", "削除しました", () =>
					{
						// After deletion the outbox is fetched anew so the list is rebuilt from
						// fresh data.
						App.proxy.mailProxy.Outbox((mailVOList) =>
							{
								SceneLoader.Instance.LoadSceneAsync ("OutBoxMailMenu", (controller) => {
									var c = (controller as OutBoxMailMenuSceneController);
									c.Initialize(mailVOList);
								});
							});
					},"閉じる");
					WindowManager.OpenWithModal(data, isDisplayReturn: true);
				});
		}
		
	}
}
