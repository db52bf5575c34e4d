/*
 * Runs a solo battle scene: static Load starts the battle on the server proxy, creates the
 * realtime client and loads the scene. While inSoloBattle is set, Update polls the current battle
 * once a frame; FIELD leads to ModeField, which leaves by surrender, by win or through a loss hint
 * dialog, and HOME just stops polling. Suspend and Resume freeze and restore time scale, tap
 * effects, targeting and sound. When the app is paused the battle is suspended, and on return the
 * suspend menu opens with the rewards from SaveData, wired so give-up calls Surrender and close
 * calls Resume. Surrender sets isSurrender, which ModeField checks once the battle reports FIELD.
 */
using System.Collections.Generic;
using Jalriren.Battle.Unit;
using Jalriren.Battle.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using static Jalriren.VO.SoloBattleRewardVO;
using Scenes.ExpeditionMenu.Battle;
using Scenes.ExpeditionMenu.Solo;
using UnityEngine;
using UnityEngine.UI;
using SaveData = Jalriren.Battle.Solo.SaveData;

namespace Jalriren.SceneController
{
    public class SoloBattleScene : SceneControllerBase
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
        private GameObject yesNoUsePointWindowPrefab;

        #endregion Inspector

        /// <summary>
        /// Set in OnEnable and cleared when the battle reports FIELD or HOME, so ModeField runs at
        /// most once.
        /// </summary>
        bool inSoloBattle;
        /// <summary>
        /// Set by Surrender; makes ModeField abort the battle instead of judging it as won or lost.
        /// </summary>
        bool isSurrender;

        public override string sceneName
        {
            get { return "SoloBattle"; }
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
            App.proxy.soloBattleProxy.SoloBattleStart(pointCode, enemyGroupCode, soloBattle =>
            {
                App.proxy.soloRealtimeBattleProxy.CreateClient(App.Instance.soloBattleServer);
                soloBattle.LoadScene();
            });
        }
        
        /// <summary>
        /// Overriding with an empty body means the base class's Start logic is not run for this
        /// scene.
        /// </summary>
        protected override void Start()
        {
        }

        protected override void Update()
        {
            // Nothing is polled until App.core holds a battle.
            if (App.core.currentSoloBattle != null)
            {
                if (inSoloBattle)
                {
                    // OnEnterFrame advances the battle once per frame; STAY keeps polling on the
                    // next frame.
                    var status = App.core.currentSoloBattle.OnEnterFrame();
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
        }

        private void ModeField()
        {
            // Only a battle_result of 1 counts as a win; any other value takes the loss branch.
            var isWon = App.core.currentBattleVO.battleResultVO.battle_result == 1;

            // Surrender is checked first, so a surrendered battle is aborted whatever its result.
            if (isSurrender)
            {
                App.core.currentSoloBattle.AbortContinue();
                SoloBattleFieldScene.Abort();
            }
            else if (isWon)
            {
                SoloBattleFieldScene.LoadAfterWonBattle();
            }
            else
            {
                // On a loss, a hint dialog is shown and the battle is only aborted when its close
                // button is pressed.
                WindowManager.OpenWithModal(
                    ConfirmWindow.Build("式姫を強化しよう", "トバリに勝てないときは、「まち」の「案内処」で式姫強化のヒントを聞いてみよう！", () =>
                        {
                            App.core.currentSoloBattle.AbortContinue();
                            SoloBattleFieldScene.Abort();
                        },
                        "閉じる")
                );
            }

            // Cleared on every branch so Update stops calling OnEnterFrame and ModeField.
            inSoloBattle = false;
        }


        public override void Enter()
        {
            CallOnBeforeEnter();
            // Local enter completion runs between the before-enter and enter-complete callbacks.
            OnEnterCompleteLocal();
            CallOnEnterComplete();
        }

        public override void Quit()
        {
            CallOnBeforeQuit();
            // Unlike Enter, both quit callbacks fire before the local quit handling.
            CallOnQuitComplete();
            OnQuitCompleteLocal();
        }

        protected override void OnApplicationPause(bool pauseStatus)
        {
            // Going to background only suspends; coming back opens the menu, and the battle stays
            // frozen until the player picks Resume there.
            if (pauseStatus)
            {
                Suspend();
                return;
            }
            OpenSuspendMenu();
        }

        public void SuspendAndOpenMenu()
        {
            Suspend();
            OpenSuspendMenu();
        }

        public void Suspend()
        {
            // A time scale of 0 stops all scaled-time updates of the battle.
            Time.timeScale = 0;
            SceneLoader.Instance.DisableTapEffect();
            uiManager.targetManager.Suspend();
            SoundManager.Instance.sePlayer.PauseAll();
            // The BGM is paused by the current battle's bgm path, and Resume unpauses that same
            // path.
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
            // Removes the backdrop that OpenSuspendMenu shows.
            loading.Hide();
            loading.SetAlphaColor(1); // 降伏確認の際に自動で暗くさせているのでリセットさせる
        }

        public void Surrender()
        {
            // The battle is told to surrender; the scene leaves through ModeField once the battle
            // reports FIELD.
            App.core.currentSoloBattle.Surrender();
            isSurrender = true;
        }

        public void OpenSuspendMenu()
        {
            var window = suspendMenu.GetComponent<SoloBattleFieldMenuWindow>();
            // Without a SoloBattleFieldMenuWindow on suspendMenu the method returns without
            // opening anything.
            if (window == null)
            {
                return;
            }

            var saveData = SavableSingleton<SaveData>.Instance;
            
            var exp = saveData.rewardExp;
            var mon = saveData.rewardMon;
            List<Reward> treasures = new List<Reward>();
            // Each saved item becomes an item-kind Reward; experience and money are passed as
            // separate values.
            saveData.rewardItems.ForEach(item =>
            {
                Reward reward = new Reward(Kind.item, item.num, item.code, item.rarity);
                treasures.Add(reward);
            });
            
            // Surrender is the give-up action and Resume the close action, so closing the menu
            // resumes the battle; animation is off.
            window.Initialize(exp,mon,treasures,rewardTextures, Surrender, Resume, false);
            window.SetTitle(GetMapName(App.core.currentRegionVO, App.core.currentSoloBattleFieldVO));
            window.gameObject.SetActive(true);
            loading.Show();
            // The overlay is shown at half alpha as a dim backdrop behind the menu.
            loading.SetAlphaColor(0.5f);
        }

        static string GetMapName(RegionVO regionVO, SoloBattleFieldVO fieldVO)
        {
            // Region "A" and map "B" give the title "A B".
            return regionVO.name + " " + fieldVO.map_name;
        }
    }
}
