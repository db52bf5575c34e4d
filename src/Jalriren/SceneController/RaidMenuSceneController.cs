/*
 * Hub screen for raid battles. It shows the balloon text, keeps the balloon hidden before entering
 * and animates it afterwards, and returns to the school screen. On enable it suppresses connection
 * error dialogs and opens the private channel, then the matching-list channel. Its two buttons
 * load the recruit and join boss lists.
 */
using UnityEngine;
using UnityEngine.UI;

using RSG;

using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class RaidMenuSceneController : SceneControllerBase
	{
		[SerializeField]
		private BalloonMove _balloonMove;
		[SerializeField]
		private Text _balloonSerif;

		public override string sceneName {
			get {
				return "RaidMenu";
			}
		}

		public override DisplayType displayType {
			get {
				return DisplayType.Main;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			_balloonSerif.text = "他プレイヤーと協力して強力なトバリと戦えます。自ら募集しますか？それとも参加しますか？";
			onBeforeEnter += () => {
				_balloonMove.SetLocalScaleZero();
			};
			onEnterComplete += _balloonMove.StartAnimation;
			onReturnButtonClickDefault = SchoolSceneController.Load;
		}

		protected override void OnEnable()
		{
            // エラーダイアログ表示を抑制
            App.proxy.fayeProxy.SetConnectionErrorCallback(null);
            // The matching-list channel is opened only after the private-channel promise resolves.
            App.proxy.fayeProxy.OpenPrivateCh().Then((i) =>
            {
                return App.proxy.fayeProxy.OpenMatchingListCh();
            });
		}

        /// <summary>魔物募集画面へ</summary>
        public void OnClickRecruitButton()
        {
            RecruitBossListSceneController.Load();
        }

		/// <summary>魔物参加画面へ</summary>
		public void OnClickJoinButton()
		{
            JoinBossListSceneController.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

        public override void Dispose()
        {
            base.Dispose();
        }
	}
}
