/*
 * Runs the tutorial version of a solo battle on top of BaseBattle. It loads the TutorialSoloBattle
 * scene, and when the scene controller arrives it loads effect assets, starting BGM and creating
 * units in the load callback, and takes the buff icon asset from the scene. Continuing refills and
 * saves every player unit's HP and MP, then restarts the server tick. Action watches executed
 * actions so isTriggerAttack can be polled.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Battle;
using Jalriren.Battle.Solo;
using Jalriren.Battle.BattleInfo;
using Jalriren.VO;

namespace Jalriren.Battle
{
    public class TutorialSoloBattle : BaseBattle
    {
        private bool _isTriggerAttack = false;
        public int enemy_group_code;

        public TutorialSoloBattle()
        {
            _realtimeBattleProxy = App.proxy.soloRealtimeBattleProxy;
        }

        public bool isTriggerAttack
        {
            get { return _isTriggerAttack; }
        }

        public override void LoadScene()
        {
            // The load is asynchronous and reports back through OnLoadScene; base.LoadScene is
            // called right after the request is issued.
            SceneLoader.Instance.LoadBattleSceneAsync("TutorialSoloBattle", OnLoadScene);
            base.LoadScene();
        }

        protected override void OnLoadScene(SceneControllerBase battleScene)
        {
            base.OnLoadScene(battleScene);
            BattleAssets.Instance.LoadAssetBundle(effects, () =>
                {
                    StartToPlayBGM();
                    CreateUnits();
                });
            // The controller must be a TutorialSoloBattleScene, because the buff icon asset is
            // read from it; any other controller throws after the asset bundle load has already
            // been requested.
            var tutorialRaidScene = battleScene as TutorialSoloBattleScene;
            if (tutorialRaidScene == null)
            {
                throw new System.Exception("[RaidBattle.OnLoadScene] tutorialRaidScene == null");
            }
            _buffIconAsset = tutorialRaidScene.GetBuffIconAsset();
        }

        protected override void StartSyncAll()
        {
            base.StartSyncAll();
            // Action inquiry is turned off before the start and sync-all commands go out through
            // the solo proxy.
            BattlePartyVO.DisableActionInquiry();
            _realtimeBattleProxy.BattleStartCmd();
            _realtimeBattleProxy.BattleSyncAllCmd();
        }

        public void RestartBattleForContinue(System.Action callback = null)
        {
            SoloBattleServer soloBattleServer = App.proxy.soloRealtimeBattleProxy.battleClient.soloBattleServer;
            foreach (PlayerUnit playerUnit in soloBattleServer.player_units)
            {
                // Full heal for the continue: every player unit on the solo server is set to its
                // max HP and MP before the snapshot below is taken.
                playerUnit.real_hp = playerUnit.max_hp;
                playerUnit.real_mp = playerUnit.max_mp;
            }
            // Replaces the stored unit list with the healed values (id, HP, MP and both experience
            // lists) and saves it before the battle tick restarts.
            SavableSingleton<SaveData>.Instance.unitDatas = soloBattleServer.player_units.Select((PlayerUnit pu) => new UnitData(pu.id, pu.real_hp, pu.real_mp, pu.OffenseExps, pu.DefenseExps)).ToList();
            SavableSingleton<SaveData>.Instance.Save();
            soloBattleServer.RestartBattleTickForContinue();
            if (callback != null)
            {
                callback();
            }
            // The mode changes only after the callback has run, so the callback still sees the
            // previous mode.
            _mode = BattleMode.SOLO_CONTINUE_YES;
        }

        public void AbortContinue()
        {
            _mode = BattleMode.SOLO_CONTINUE_NO;
        }

        public bool IsTutorialStart()
        {
            if (_mode == BattleMode.BATTLE_LOOP)
            {
                return true;
            }
            return false;
        }

        public override void Action(ActionInfo a_info, bool a_after_battle_recover)
        {
            base.Action(a_info, a_after_battle_recover);
            // Raised when action code 7001 is performed by an actor at party_index 1; nothing in
            // this class lowers it again.
            if (a_info.action.code == 7001 && a_info.actor.party_index == 1)
            {
                _isTriggerAttack = true;
            }
        }
    }
}
