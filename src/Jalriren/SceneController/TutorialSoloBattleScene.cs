/*
 * Runs the tutorial version of the solo battle, with the same load, per-frame polling and
 * suspend/resume logic as the normal battle scene. Awake sets up three one-shot watchers on the
 * Update stream, unless the player's tutorial is complete: they pause the battle at set moments
 * and show tutorial steps 0 to 3. Update also resumes the battle when the target skill panel
 * becomes visible during the first pause. Unlike the normal scene there is no surrender or suspend
 * menu flow, and a loss aborts the battle at once.
 */
using System;
using Jalriren.Battle.Unit;
using Jalriren.Battle.UI;
using Jalriren.Core;
using Scenes.ExpeditionMenu.Battle;
using Scenes.ExpeditionMenu.Solo;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

namespace Jalriren.SceneController
{
    public class TutorialSoloBattleScene : SceneControllerBase
    {
        #region Inspector

        [field: SerializeField]
        private BattleUIManager uiManager;

        [field: SerializeField]
        private BattleUnitManager unitManager;

        [field: SerializeField]
        private BuffIconAsset iconAsset;

        [field: SerializeField]
        private Button suspendButton;

        [field: SerializeField]
        private GameObject suspendMenu;

        [field: SerializeField]
        private PopupRewardTextures rewardTextures;

        [field: SerializeField]
        private Loading loading;

        [field: SerializeField]
        private TutorialManager tutorialManager;

        [field: SerializeField]
        private GameObject targetSkillPanel;

        [field: SerializeField]
        private GameObject targetActiveFrame;

        [field: SerializeField]
        private GameObject yesNoUsePointWindowPrefab;

        #endregion Inspector

        bool inSoloBattle;
        /// <summary>
        /// Set when the first tutorial pause starts and cleared when the skill panel appears; gates
        /// the step 2 watcher and the resume check in Update.
        /// </summary>
        bool isSuspend;

        public override string sceneName
        {
            get { return "TutorialSoloBattle"; }
        }

        public override string bgmName
        {
            get { return bgmNone; }
        }

        public override DisplayType displayType
        {
            get { return DisplayType.Battle; }
        }

        public BuffIconAsset GetBuffIconAsset()
        {
            return iconAsset;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            inSoloBattle = true;
        }

        public static void Load(int pointCode, int enemyGroupCode)
        {
            App.proxy.soloBattleProxy.TutorialSoloBattleStart(pointCode, enemyGroupCode, soloBattle =>
            {
                App.proxy.soloRealtimeBattleProxy.CreateClient(App.Instance.soloBattleServer);
                soloBattle.LoadScene();
            });
        }
        
        protected override void Awake()
        {
            // base.Awake is not called, so only the tutorial setup runs on wake.
            Tutorial();
        }
        
        void Tutorial()
        {
            // A player who finished the tutorial gets no watchers and plays a plain battle.
            if (App.core.playerVO.soloBattleTutorialComplete) return;

            // First makes this fire once, after the tutorial battle starts, with a 1000 ms delay.
            this.UpdateAsObservable()
                .Where(_ => App.core.currentTutorialSoloBattle.IsTutorialStart())
                .First()
                .Delay(TimeSpan.FromMilliseconds(1000))
                .Subscribe(_ =>
                {
                    SceneLoader.Instance.blackOutInLayer.gameObject.SetActive(false);
                    // Step 1 is shown as the completion callback of step 0.
                    tutorialManager.execStepSoloBattle(0, () => tutorialManager.execStepSoloBattle(1));
                    // The battle is frozen while steps 0 and 1 are shown.
                    Suspend();
                    isSuspend = true;
                });
            
            // Once the battle is paused for the tutorial and the target frame shows, the current
            // tutorial display is disposed and step 2 is shown; the battle stays suspended.
            this.UpdateAsObservable()
                .Where(_ => isSuspend && targetActiveFrame.activeSelf)
                .First()
                .Subscribe(_ =>
                {
                    tutorialManager.Dispose();
                    tutorialManager.execStepSoloBattle(2);
                });
            
            // Fires once, 130 ms after the tutorial battle reports an attack trigger.
            this.UpdateAsObservable()
                .Where(_ => App.core.currentTutorialSoloBattle.isTriggerAttack)
                .First()
                .Delay(TimeSpan.FromMilliseconds(130))
                .Subscribe(_ =>
                {
                    SceneLoader.Instance.blackOutInLayer.gameObject.SetActive(false);
                    // Step 3's completion ends the tutorial steps and is the only thing that
                    // resumes the battle after this pause.
                    tutorialManager.execStepSoloBattle(3, () =>
                    {
                        tutorialManager.endStepSoloBattle();
                        Resume();
                    });
                    Suspend();
                });
        }

        protected override void Update()
        {
            // Unlike the normal battle scene, base.Update runs here.
            base.Update();
            
            if (App.core.currentTutorialSoloBattle != null)
            {
                if (inSoloBattle)
                {
                    var status = App.core.currentTutorialSoloBattle.OnEnterFrame();
                    switch (status)
                    {
                        case Battle.BaseBattle.ReturnStatus.FIELD:
                            ModeField();
                            break;
                        case Battle.BaseBattle.ReturnStatus.HOME:
                            inSoloBattle = false;
                            break;
                        case Battle.BaseBattle.ReturnStatus.STAY:
                            break;
                    }
                }
            }

            // When the skill panel shows during the first pause, the tutorial display is disposed
            // and the battle resumes; clearing isSuspend makes this run once.
            if (targetSkillPanel != null && isSuspend && targetSkillPanel.activeSelf)
            {
                tutorialManager.Dispose();
                isSuspend = false;
                Resume();
            }
        }

        private void ModeField()
        {
            // As in the normal battle, only a battle_result of 1 is a win.
            var isWon = App.core.currentBattleVO.battleResultVO.battle_result == 1;

            if (isWon)
            {
                SoloBattleFieldScene.LoadAfterWonBattle();
            }
            else
            {
                // A loss aborts straight away, with no hint dialog.
                App.core.currentTutorialSoloBattle.AbortContinue();
                SoloBattleFieldScene.Abort();
            }

            // Cleared on both branches so polling stops.
            inSoloBattle = false;
        }


        public override void Enter()
        {
            CallOnBeforeEnter();
            // Same order as the normal battle: local completion between the two enter callbacks.
            OnEnterCompleteLocal();
            CallOnEnterComplete();
        }

        public override void Quit()
        {
            CallOnBeforeQuit();
            // Both quit callbacks fire before the local quit handling.
            CallOnQuitComplete();
            OnQuitCompleteLocal();
        }

        public void Suspend()
        {
            // A time scale of 0 freezes the battle while tutorial steps are shown.
            Time.timeScale = 0;
            SceneLoader.Instance.DisableTapEffect();
            uiManager.targetManager.Suspend();
            SoundManager.Instance.sePlayer.PauseAll();
            SoundManager.Instance.bgmPlayer.Pause(App.core.currentBattleVO.bgm_path);
        }

        public void Resume()
        {
            Time.timeScale = 1;
            SceneLoader.Instance.EnableTapEffect();
            uiManager.targetManager.Resume();
            suspendMenu.SetActive(false);
            SoundManager.Instance.sePlayer.UnPauseAll();
            SoundManager.Instance.bgmPlayer.UnPause(App.core.currentBattleVO.bgm_path);
            // Removes the loading overlay; the line below resets its alpha.
            loading.Hide();
            loading.SetAlphaColor(1); // 降伏確認の際に自動で暗くさせているのでリセットさせる
        }
    }
}
