/*
 * Runs solo battles against a SoloBattleServer inside the same process. SoloBattleClient loads the
 * setup JSON into the server and forwards command strings to it. The proxy passes the base class's
 * Receive as the server's message callback, so the server's replies land in the shared queue.
 * CreateClient must run before any command method, because those methods use battleClient without
 * a null check. Update and StopServer do nothing while no client exists. The server's time moves
 * forward only when Update calls Tick.
 */
using Jalriren.Battle.Solo;
using Jalriren.Core;

namespace Jalriren.Proxy
{
    /// <summary>
    /// ソロ戦闘のクライアント: 端末内の SoloBattleServer に現在の BattleVO を読み込ませ、コマンドを渡し、
    /// 返ってきたメッセージを受け取る。ネットワークは使わない。
    /// </summary>
    public class SoloBattleClient
    {
        public SoloBattleServer soloBattleServer { get; private set; }

        public SoloBattleClient(SoloBattleServer server, string setupJson, System.Action<string> onMessage)
        {
            soloBattleServer = server;
            // The server is given onMessage and delivers its outgoing messages through it.
            soloBattleServer.Load(setupJson, onMessage);
        }

        public void Send(string json)
        {
            soloBattleServer.Command(json);
        }
    }

    /// <summary>
    /// ソロ戦闘の通信路 (App.proxy.soloRealtimeBattleProxy)。
    /// </summary>
    public class SoloRealtimeBattleProxy : RealtimeBattleProxy
    {
        public SoloBattleClient battleClient { get; private set; }

        /// <summary>
        /// 戦闘オブジェクトができた直後、シーンを読む前に呼ぶ。サーバーに App.core.currentBattleVO を読み込ませる。
        /// </summary>
        public void CreateClient(SoloBattleServer server)
        {
            ClearMessages();
            // The setup is built from App.core.currentBattleVO, with the tutorial flag taken from
            // the player. Both must be set before this call.
            battleClient = new SoloBattleClient(server, BuildSetup(App.core.currentBattleVO, App.core.playerVO.is_tutorial), Receive);
        }

        public override void BattleStartCmd()
        {
            battleClient.Send(Command("start"));
        }

        public override void BattleSyncAllCmd()
        {
            battleClient.Send(Command("sync_all"));
        }

        public override void BattleActionCmd(int actorBattleIndex, int abilityCode, int targetBattleIndex)
        {
            battleClient.Send(ActionCommand(actorBattleIndex, abilityCode, targetBattleIndex));
        }

        public override void BattleSurrenderCmd()
        {
            battleClient.Send(Command("surrender"));
        }

        /// <summary>サーバーをスケール時間で進める (Time.timeScale = 0 なら止まる)。</summary>
        public override void Update(float deltaSeconds)
        {
            // Until CreateClient has run, Update is a no-op, so calling it every frame before the
            // battle exists is harmless.
            if (battleClient != null)
            {
                battleClient.soloBattleServer.Tick(deltaSeconds);
            }
        }

        /// <summary>続行しないとき、サーバーの戦闘を止める。</summary>
        public void StopServer()
        {
            if (battleClient != null)
            {
                battleClient.soloBattleServer.Stop();
            }
        }
    }
}
