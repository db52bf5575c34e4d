/*
 * Drives a raid battle one frame at a time from Update while inRaidBattle is set and
 * App.core.currentRaidBattle exists. When OnEnterFrame reports HOME or FIELD, ModeFieldOrHome ends
 * the battle. A win loads the drop-result scene and any other result loads RaidMenu. Both the flag
 * and the current battle are then cleared so the frame loop stops. On application resume the code
 * reconnects the channels, resyncs, and asks the server for the battle mode to decide whether to
 * keep running or move to results.
 */
using UnityEngine;

using Jalriren.Battle;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.SceneController
{
    /// <summary>戦闘シーン</summary>
    public class RaidBattleSceneController : SceneControllerBase
    {
		/// <summary>
		/// Exposed to other code through GetBuffIconAsset.
		/// </summary>
		[SerializeField]
		private BuffIconAsset iconAsset;

		/// <summary>
		/// Gates Update; OnEnable sets it and ModeFieldOrHome clears it.
		/// </summary>
		private bool inRaidBattle = false;

        public override string sceneName
        {
            get
            {
                return "RaidBattle";
            }
        }

        public override DisplayType displayType
        {
            get
            {
                return DisplayType.Battle;
            }
        }

		public BuffIconAsset GetBuffIconAsset() {
			return iconAsset;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			inRaidBattle = true;
		}

		/// <summary>戦闘開始</summary>
		protected override void Start()
		{
		}

		/// <summary>戦闘中</summary>
		protected override void Update()
		{
            if (App.core.currentRaidBattle != null && inRaidBattle)
            {
                // OnEnterFrame advances the battle one frame and returns where to go next.
                BaseBattle.ReturnStatus status = App.core.currentRaidBattle.OnEnterFrame();
                switch (status)
                {
                    case BaseBattle.ReturnStatus.HOME:
                    case BaseBattle.ReturnStatus.FIELD:
						ModeFieldOrHome();
                        break;

                    // STAY keeps the battle running; a status with no case here does nothing.
                    case BaseBattle.ReturnStatus.STAY:
                        break;
                }
            }
		}

		private void ModeFieldOrHome() {
			// Only a battle_result of 1 counts as a win; every other value takes the RaidMenu
			// path.
			bool win = App.core.currentBattleVO.battleResultVO.battle_result == 1;

			if (win) {
				// These values are read now and captured for the load callback, which runs after
				// the scene finishes loading.
				ExpeditionResultVO vo = App.core.currentBattleVO.expeditionResultVO;
				int matchingId = App.core.currentBattleVO.matching_id;
				// isJoin is true when the local player is not the battle's owner.
				bool isJoin = App.core.currentBattleVO.owner_id == App.core.playerVO.id ? false : true;
				SceneLoader.Instance.LoadSceneAsync("ExpeditionResultDrop", (SceneControllerBase scene) => {
					SceneLoader.Instance.EnterOverlay();
					ExpeditionResultDropSceneController expeditionResultDropSceneController = scene as ExpeditionResultDropSceneController;
					expeditionResultDropSceneController.Initialize(vo, matchingId, isJoin);
				});
			}
			else {
				SceneLoader.Instance.LoadSceneAsync("RaidMenu", (SceneControllerBase c) => {
					SceneLoader.Instance.blackOutInLayer.BlackIn();
					SceneLoader.Instance.EnterOverlay();
				});
			}

			// Clearing both keeps Update from calling ModeFieldOrHome again on later frames while
			// the async scene load is still running.
			App.core.currentRaidBattle = null;
			inRaidBattle = false;
		}


		protected override void OnApplicationPause(bool pauseStatus)
		{
			// With no battle VO the callback returns to the main menu. Otherwise it opens the
			// private channel, then the battle channel once that resolves, and only then sends the
			// full sync.
			base.OnApplicationPause(pauseStatus, () => {

                if (App.core.currentBattleVO == null)
                {
                    MainMenuSceneController.Load();
                    return;
                }

				//レイド戦の場合は、接続しているchatCh
                App.proxy.fayeProxy.OpenPrivateCh().Done((i) => {
                    App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id, () => {
						App.proxy.fayeProxy.BattleSyncAllCmd();
					});
                });
			});

			if (pauseStatus)
			{
			}
			else
			{
				// Runs only on resume. Modes 3 and 10 go to the main menu if no raid battle is
				// held, and otherwise start loading the result.
				App.proxy.battleProxy.BattleMode((int mode_num) => {
					switch (mode_num) {
						case 0: //IN_RUN
						case 1: //IN_JOIN
							Utils.Log("ResumeRaidBattle: Started");
							break;
						case 2: //IN_LOT
							Utils.LogWarning("ResumeRaidBattle: LOT");
							break;
						case 3: //BATTLE_FINISH
						case 10: //NOT_EXIST
							Utils.Log("ResumeRaidBattle: Finish");
                            if (App.core.currentRaidBattle == null)
                            {
                                MainMenuSceneController.Load();
                            }
                            else
                            {
                                App.core.currentRaidBattle.StartLoadResult();
                            }
							break;
					}
				});
			}
		}
		public override void Enter()
		{
			// The before-enter callbacks, local enter handling and enter-complete callbacks run in
			// this order, all within this call.
			CallOnBeforeEnter();
			OnEnterCompleteLocal();
			CallOnEnterComplete();
		}

        /// <summary>
        /// シーン終了処理
        /// </summary>
        public override void Quit()
        {
            // The quit callbacks run before the local quit handling.
            CallOnBeforeQuit();
            CallOnQuitComplete();
            OnQuitCompleteLocal();
        }
    }
}
