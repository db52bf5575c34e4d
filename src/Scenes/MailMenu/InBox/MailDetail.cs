/*
 * Inbox mail detail panel shown over the list. Init caches the mail, sets the texts and decides
 * which buttons show: receive only for an attachment mail not yet received, reply only for a
 * private mail, and lockButton or unlockButton by the locked flag. Each action calls mailProxy
 * with the cached id and shows a confirmation. That dialog's close callback updates the buttons
 * or, after deletion, hides the panel and reloads the inbox menu. Close only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.MailMenu.InBox
{
	public class MailDetail : MonoBehaviour
	{
		public Text subject;
		public Text from;
		public GameObject important;
		public Text bodyText;
		public Button unlockButton;
		public Button lockButton;
		public Button closeButton;
		public Button receiveButton;
		public Button replyButton;
		public Button deleteButton;
		public Text timestamp;
		private MailVO _mailVO;

		public void Init(MailVO a_mailVO)
		{
			this._mailVO = a_mailVO;
			subject.text = _mailVO.subject;
			bodyText.text = _mailVO.body;
            from.text = _mailVO.sender_name;
			
			if(_mailVO.kind == MailVO.KIND_ATTACHMENT && !_mailVO.attach_recived)
			{
				receiveButton.gameObject.SetActive(true);
			}else{
				receiveButton.gameObject.SetActive(false);
			}
			
			if(_mailVO.kind == MailVO.KIND_PRIVATE)
			{
				replyButton.gameObject.SetActive(true);
			}else{
				replyButton.gameObject.SetActive(false);
			}
			
			if(_mailVO.important)
			{
				important.SetActive(true);
			}else{
				important.SetActive(false);
			}
			
			// Here lockButton is the one visible while the mail is locked, and the lock handler
			// below shows it again after locking.
			if(_mailVO.locked)
			{
				lockButton.gameObject.SetActive(true);
				unlockButton.gameObject.SetActive(false);
			}else{
				lockButton.gameObject.SetActive(false);
				unlockButton.gameObject.SetActive(true);
			}
			
			timestamp.text = _mailVO.send_timestamp;
		}

		public void OnCloseButton()
		{
			this.gameObject.SetActive(false);
		}
        
        /// <summary>
        /// 添付アイテムを受け取る
        /// </summary>
		public void OnClickReceiveButton()
		{
			// The receive button is hidden only when the confirmation is closed.
			App.proxy.mailProxy.ReciveAttachment(_mailVO.id, (mail) =>
			{
				var data = ConfirmWindow.Build("確認", "アイテムを受け取りました", () =>
				{
					receiveButton.gameObject.SetActive(false);
				},"閉じる");
				WindowManager.OpenWithModal(data, isDisplayReturn: true);
			});
		}

		public void OnClickDeletionLockButton()
		{
			App.proxy.mailProxy.DeletionLockInboxMail(_mailVO.id, (mailVO) =>
			{
				var data = ConfirmWindow.Build("確認", "保護しました", () =>
				{
					lockButton.gameObject.SetActive(true);
					unlockButton.gameObject.SetActive(false);
				},"閉じる");
				WindowManager.OpenWithModal(data, isDisplayReturn: true);
			});
		}

		public void OnClickDeletionUnLockButton()
		{
			App.proxy.mailProxy.DeletionUnLockInboxMail(_mailVO.id, (mailVO) =>
			{
				var data = ConfirmWindow.Build("確認", "保護を解除しました", () =>
				{
					lockButton.gameObject.SetActive(false);
					unlockButton.gameObject.SetActive(true);
				},"閉じる");
				WindowManager.OpenWithModal(data, isDisplayReturn: true);
			});
		}

		public void OnClickDeleteButton()
		{
			App.proxy.mailProxy.DeleteInboxMail(_mailVO.id, () =>
			{
                OnDeletedMail();
			});
		}
		
		/// <summary>
		/// Hiding happens only when the dialog is closed, followed by reloading the inbox list.
		/// </summary>
		private void OnDeletedMail()
		{
			var data = ConfirmWindow.Build("確認", "削除しました", () =>
				{
					gameObject.SetActive(false);
					InBoxMailMenuSceneController.Load();
				},"閉じる");
				WindowManager.OpenWithModal(data, isDisplayReturn: true);
		}

		public void OnClickReplyButton()
		{
			App.sceneLoader.LoadSceneAsync ("InBoxMailSend", (controller) => {
				var c = (controller as InBoxMailSendSceneController);
				// Replies to the sender by player id, using the displayed subject so
				// InBoxMailSendSceneController prefixes it with "Re: "; after sending it returns
				// to the inbox menu.
				c.Initialize(_mailVO.sender_name, _mailVO.sender_player_id, InBoxMailMenuSceneController.Load, subject.text);
			});
		}
	}
}
