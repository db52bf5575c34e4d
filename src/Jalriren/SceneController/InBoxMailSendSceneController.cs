/*
 * Compose screen for a private mail. A loader or another caller, such as the inbox reply, runs
 * Initialize, which fills the read-only recipient field, optionally prefixes a reply subject,
 * clears body and importance, and stores the target player id and the action to run after sending.
 * OnClickSendButton checks the id and body, then sends by id through mailProxy. Success shows a
 * confirmation whose close runs the stored action; failure shows an error dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class InBoxMailSendSceneController : SceneControllerBase
	{
        public override string sceneName { get { return "InBoxMailSend"; } }
		// 説明文
		public override string explainText{get{return string.Empty;}}
        public InputField inputToField;
        public InputField inputSubjectField;
        public InputField inputBodyField;
        public Toggle importantToggle;
        private int _player_id;
        private Action AfterSentMail;

        public static void Load()
        {
            App.sceneLoader.LoadSceneAsync ("InBoxMailSend", (controller) => {
                var c = (controller as InBoxMailSendSceneController);
                // Opens with no recipient and id 0, which OnClickSendButton refuses, so from here
                // a send only logs a message.
                c.Initialize(string.Empty, 0, InBoxMailMenuSceneController.Load);
            });
        }

        public static void LoadFromFriendList(FriendVO friendVO)
        {
            App.sceneLoader.LoadSceneAsync ("InBoxMailSend", (controller) => {
                var c = (controller as InBoxMailSendSceneController);
                c.Initialize(friendVO.friend_player_vo.name, friendVO.friend_player_id, FriendListSceneController.Load);
                // Overrides the return target set in Awake so Back goes to the friend list.
                c.onReturnButtonClick = FriendListSceneController.Load;
            });
        }

        public void Initialize(string userName, int player_id, Action afterSentMail, string replySubject = null)
        {
            inputToField.text = userName;
            inputToField.interactable = false;
            
            // Only null means a new mail; any other subject, even an empty one, becomes a reply:
            // "Hello" turns into "Re: Hello".
            if(replySubject == null)
            {
                inputSubjectField.text = string.Empty;
            }
            else
            {
                inputSubjectField.text = "Re: " + replySubject;
            }
                
            inputBodyField.text = string.Empty;
            importantToggle.isOn = false;
            this._player_id = player_id;
            this.AfterSentMail = afterSentMail;
        }

        protected override void Awake ()
        {
            base.Awake ();
            onReturnButtonClickDefault = InBoxMailMenuSceneController.Load;
        }

        protected override void OnQuitCompleteLocal ()
        {
            Dispose ();
            this.AfterSentMail = null;
        }

        public void OnClickSendButton()
        {
            if (_player_id == 0)
            {
                Debug.logger.Log("not support to send a new mail by player name");
                return;
            }

            // A body of only whitespace counts as empty; the subject may be empty.
            if(String.IsNullOrEmpty(inputBodyField.text) || inputBodyField.text.Trim().Length == 0)
            {
                ConfirmWindow confirmWindow = ConfirmWindow.Build("確認", "内容を入力してください", null, "閉じる");
                WindowManager.OpenWithModal(confirmWindow, isDisplayReturn: true);
                return;
            }

            App.proxy.mailProxy.SendPrivateMailById(this._player_id,inputSubjectField.text,inputBodyField.text, importantToggle.isOn,
                OnSentMail
                ,OnSentMailError
                );
        }

        private void OnSentMail()
        {
            // AfterSentMail is the close callback, so navigation waits until the user closes the
            // dialog.
            ConfirmWindow confirmWindow = ConfirmWindow.Build("確認", "送信しました", AfterSentMail, "閉じる");
            WindowManager.OpenWithModal(confirmWindow, isDisplayReturn: true);
        }

        private void OnSentMailError(UnityEngine.WWW www)
        {
            // No close action here, so the screen and its input stay in place for another try.
            ConfirmWindow confirmWindow = ConfirmWindow.Build("error", "error of sending mail ", null, "閉じる");
            WindowManager.OpenWithModal(confirmWindow, isDisplayReturn: true);
        }
	}
}
