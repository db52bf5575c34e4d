/*
 * Lists the player's received mail in a scroll view. Load fetches the inbox through the mail
 * proxy, then loads the scene with two callbacks: one builds the face icon asset bundle list from
 * the mails, the other stores the mails through Initialize. scrollView creates one button per
 * stored mail using the loaded assets, and a click opens that mail's detail scene. Other buttons
 * reload the inbox, delete all received mail, or switch to the outbox and send screens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.SceneController;

namespace Jalriren.SceneController
{
	public class InBoxMailMenuSceneController : SimpleScrollViewSceneController
	{
		public override string sceneName { get { return "InBoxMailMenu"; } }
		public override string explainText { get { return string.Empty; } }

		private List<MailVO> _mailVOList;

		#region Unity
		protected override void Awake()
		{
			base.Awake();
			this.onReturnButtonClickDefault = () => {
				MainMenuSceneController.Load();
			};
		}
		#endregion

		#region Load
		/// <summary>
		/// 受信メール情報を取得し、シーンへ遷移
		/// </summary>
		public static void Load()
		{
			App.proxy.mailProxy.Inbox((List<MailVO> mailVOList) => {
				App.sceneLoader.LoadSceneAsync("InBoxMailMenu", (SceneControllerBase c) => {
					(c as InBoxMailMenuSceneController).CreateAssetBundleList(mailVOList);
				}, (SceneControllerBase c) => {
					(c as InBoxMailMenuSceneController).Initialize(mailVOList);
				}, true);
			});
		}
		#endregion

		#region CreateAssetBundleList
		/// <summary>
		/// 受信メール情報からAssetBundle読み込み用リストを生成する
		/// </summary>
		public void CreateAssetBundleList(List<MailVO> mailVOList)
		{
			loadAssetBundleNameList.Clear();
			HashSet<string> loadAssetBundleNameSet = new HashSet<string>();	// 顔アイコンの画像は重複して取ることがあるのでSetでキープ

			foreach (MailVO mailVO in mailVOList) {
				// A sender_player_id of -1 gets no face icon. Any other sender adds face_icon_path
				// + "c_" + sender_face_name + "_0001"; for example, face name "abc" yields
				// "…c_abc_0001".
				if(mailVO.sender_player_id == -1)
				{
					// なし
				} else {
					string faceName = "c_" + mailVO.sender_face_name + "_0001";
					loadAssetBundleNameSet.Add(Core.AssetBundle.AssetBundlePaths.face_icon_path + faceName);
				}
			}
			// The list the base class reads is rebuilt from the set, so each face bundle appears
			// once.
			loadAssetBundleNameList = loadAssetBundleNameSet.ToList();
		}
		#endregion

		#region Initialize
		public void Initialize(List<MailVO> mailVOList)
		{
			_mailVOList = mailVOList;
			// An empty inbox opens a locked modal confirmation whose only action loads the main
			// menu.
			if (_mailVOList.Any () == false) {
				_mailVOList = mailVOList;
				WindowManager.OpenWithModal (ConfirmWindow.Build ("確認", "書簡は届いていません。", () => {
					MainMenuSceneController.Load ();
				}), isLock: true);
			}
		}
		#endregion

		#region show
		public override void scrollView()
		{
			// 初期化前に呼ばれた場合は何もしない
			if (_mailVOList == null) {
				return;
			}
			foreach (var mailVO in _mailVOList) {
				GameObject mailItem = this.addScrollItem ();
				Scenes.MailMenu.InBox.MailButton mailButton = mailItem.GetComponent<Scenes.MailMenu.InBox.MailButton>();
				mailButton.Init(mailVO, this.assetBundleNameToAssetMap);	// Imageのセットは読み込みにコストが掛かる為、初期化時に1度だけ行う
				Button button = mailItem.GetComponent<Button>();
				// Each button gets its own closure over its mail, so a click opens the mail it was
				// built for.
				button.onClick.AddListener(OnClickMailButton(mailVO));
			}
		}
		#endregion

		protected override void OnQuitCompleteLocal() {
			this.Dispose();
		}

		private UnityEngine.Events.UnityAction OnClickMailButton(MailVO mailVO) {
			return () => {
				// メール本文の取得が行われるので、proxyも取得も行う
				InBoxMailDetailSceneController.Load(mailVO);
			};
		}
		#region ボタンイベント

		public void OnClickOutBoxButton()
		{
			OutBoxMailMenuSceneController.Load ();
		}

		public void OnClickInboxButton()
		{
			ReloadInbox ();
		}

		/// <summary>
		/// Refreshes in place without reloading the scene. It replaces the stored list through
		/// Initialize, which again shows the empty-inbox dialog if nothing remains, then calls the
		/// base class's CallOnBeforeEnter.
		/// </summary>
		private void ReloadInbox() {
			App.proxy.mailProxy.Inbox((List<MailVO> mailVOList) => {
				Initialize(mailVOList);
				CallOnBeforeEnter();
			});
		}

		/// <summary>
		/// 「受け取った手紙を削除」ボタンイベント
		/// </summary>
		public void OnClickDeleteAllInboxButton()
		{
			// 全て削除ボタンです
			YesNoWindow yesNoWindow = YesNoWindow.Build ("確認",
				"受け取った書簡を全て削除します\nよろしいですか？",
				() => {
					// Deletion runs only on "yes". ReloadInbox is the completion callback, so the
					// list refreshes after the server deletes the mail.
					App.proxy.mailProxy.DeleteAllInboxMail(this.ReloadInbox);
				},
				null,
				"はい",
				"いいえ"
			);
			WindowManager.OpenWithModal(yesNoWindow);
		}

		public void OnClickSendButton()
		{
			InBoxMailSendSceneController.Load ();
		}

		#endregion
	}
}
