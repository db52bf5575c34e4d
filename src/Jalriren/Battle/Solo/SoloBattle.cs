using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.Battle.Solo
{
    /// <summary>
    /// 端末内の戦闘サーバーと戦うソロ戦闘 (App.core.currentSoloBattle)。
    /// </summary>
    public class SoloBattle : BaseBattle
    {
        public SoloBattle()
        {
            _realtimeBattleProxy = App.proxy.soloRealtimeBattleProxy;
        }

        public override void LoadScene()
        {
            SceneLoader.Instance.LoadBattleSceneAsync("SoloBattle", OnLoadScene);
            base.LoadScene();
        }

        protected override void OnLoadScene(SceneControllerBase battleScene)
        {
            base.OnLoadScene(battleScene);
            // エフェクトの読み込み後に BGM とユニットを出す
            BattleAssets.Instance.LoadAssetBundle(effects, () =>
                {
                    StartToPlayBGM();
                    CreateUnits();
                });
            var soloBattleScene = battleScene as SoloBattleScene;
            if (soloBattleScene == null)
            {
                throw new System.Exception("[SoloBattle.OnLoadScene] soloBattleScene == null");
            }
            _buffIconAsset = soloBattleScene.GetBuffIconAsset();
        }

        protected override void StartSyncAll()
        {
            base.StartSyncAll();
            BattlePartyVO.DisableActionInquiry();
            _realtimeBattleProxy.BattleStartCmd();
            _realtimeBattleProxy.BattleSyncAllCmd();
        }

        /// <summary>負け・降参の後、続行しない: サーバーの戦闘を止める。</summary>
        public void AbortContinue()
        {
            _mode = BattleMode.SOLO_CONTINUE_NO;
            App.proxy.soloRealtimeBattleProxy.StopServer();
        }

        /// <summary>降参: 負けとして戦闘を終える。次の OnEnterFrame が FIELD を返す。</summary>
        public void Surrender()
        {
            _realtimeBattleProxy.BattleSurrenderCmd();
            SetResult(BattleResultVO.RESULT_PLAYER_LOST);
            SaveData.Instance.loseFlg = true;
            SaveData.Instance.Save();
        }
    }
}
