/*
 * Raid battle that reads its messages from App.proxy.fayeProxy. Loading the "RaidBattle" scene
 * calls OnLoadScene, which loads the battle assets and only then plays the BGM and creates the
 * units. The full sync sends a start command unless the battle is being restarted. When the battle
 * ends, or StartLoadResult is called, the battle proxy's Finish runs once, and its callback stores
 * the end result or, if there is none, a player-lost result. Until that callback runs, no result
 * exists, so OnEnterFrame keeps returning STAY.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Battle
{
    /// <summary>
    /// Faye 越しに戦うレイド戦闘 (App.core.currentRaidBattle)。終了したら battleProxy.Finish で結果と
    /// 遠征結果を受け取ってから FIELD を返す。
    /// </summary>
    public class RaidBattle : BaseBattle
    {
        /// <summary>中断からの再開 (開始コマンドは送らず、全同期だけする)。</summary>
        public bool isBattleRestarted;

        private bool _finishing;

        public RaidBattle()
        {
            _realtimeBattleProxy = App.proxy.fayeProxy;
        }

        public override void LoadScene()
        {
            SceneLoader.Instance.LoadBattleSceneAsync("RaidBattle", OnLoadScene);
            base.LoadScene();
        }

        protected override void OnLoadScene(SceneControllerBase battleScene)
        {
            base.OnLoadScene(battleScene);
            BattleAssets.Instance.LoadAssetBundle(effects, () =>
                {
                    StartToPlayBGM();
                    // Units are created only after the assets load, so the full sync waits for the
                    // assets as well.
                    CreateUnits();
                });
            var raidScene = battleScene as RaidBattleSceneController;
            if (raidScene == null)
            {
                throw new System.Exception("[RaidBattle.OnLoadScene] raidScene == null");
            }
            _buffIconAsset = raidScene.GetBuffIconAsset();
        }

        protected override void StartSyncAll()
        {
            base.StartSyncAll();
            // Pending order marks are cleared before the sync starts.
            BattlePartyVO.DisableActionInquiry();
            if (!isBattleRestarted)
            {
                _realtimeBattleProxy.BattleStartCmd();
            }
            _realtimeBattleProxy.BattleSyncAllCmd();
        }

        /// <summary>再開時にサーバーが終了済み (3/10) と答えたとき: 結果を読み込む。</summary>
        public void StartLoadResult()
        {
            Finish(null);
        }

        protected override void OnBattleEnd(JsonData data)
        {
            Finish(new BattleResultVO(data));
        }

        private void Finish(BattleResultVO endResult)
        {
            // Guards against a second Finish, such as a battle_end arriving after StartLoadResult.
            if (_finishing)
            {
                return;
            }
            _finishing = true;
            App.proxy.battleProxy.Finish(() =>
            {
                var battleVO = App.core.currentBattleVO;
                if (endResult != null)
                {
                    battleVO.battleResultVO = endResult;
                }
                else if (battleVO.battleResultVO == null)
                {
                    // A result already stored is kept; a player-lost result is set only when none
                    // exists.
                    SetResult(BattleResultVO.RESULT_PLAYER_LOST);
                }
            });
        }
    }
}
