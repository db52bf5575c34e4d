/*
 * Keeps the push subscriptions made through FayeBus: the player's private channel, the room list,
 * any number of room channels and one battle channel, each held as the IDisposable that
 * FayeBus.Subscribe returns and disposed when closed or replaced. Room and private messages pass
 * through Parse into OnMatchingMessage, which copies their fields onto App.core.currentMatchingVO;
 * room-list messages replace matchingList and raise onMatchingListChanged. Battle commands are
 * JSON stamped with _battleId and published to that battle's command channel, while the info
 * channel feeds the inherited Receive. OpenBattleCh must come before any command, because
 * SendBattle addresses whatever _battleId holds (0 until a battle is opened).
 */
using System;
using System.Collections.Generic;
using Faye;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using RSG.Utils;
using UnityEngine;

namespace Jalriren.Proxy
{
    /// <summary>
    /// Faye (プッシュ) の通信路 (App.proxy.fayeProxy)。チャンネル:
    /// /private/{player_id}、/matching_list、/matching/{matching_id} (status、member_count、raid_player、player、chat_message)、
    /// /battle/{battle_id}/command (クライアント→サーバー) と /battle/{battle_id}/info (サーバー→クライアント)。
    /// </summary>
    public class FayeProxy : RealtimeBattleProxy
    {
        private IDisposable _privateCh;
        private IDisposable _matchingListCh;
        private IDisposable _battleCh;
        /// <summary>
        /// Room subscriptions keyed by matching id, so several rooms can be open at once and
        /// opening the same id twice subscribes only once.
        /// </summary>
        private readonly Dictionary<int, IDisposable> _matchingChs = new Dictionary<int, IDisposable>();
        /// <summary>
        /// Set by OpenBattleCh; SendBattle builds the channel name and the battle_id field from it,
        /// and a change of id triggers ClearMessages.
        /// </summary>
        private int _battleId;
        private Action _onConnectionError;

        /// <summary>募集一覧チャンネルに届いた最新の内容。</summary>
        public JsonData matchingList { get; private set; }

        public event Action<JsonData> onMatchingListChanged;

        /// <summary>自分宛てのチャンネルを開く。プレイヤー ID で解決する。</summary>
        public IPromise<int> OpenPrivateCh()
        {
            var playerId = App.core.playerVO.id;
            if (_privateCh != null)
            {
                _privateCh.Dispose();
            }
            // Private messages share the room handler, so they only affect the current room and
            // are dropped when they carry a different matching_id.
            _privateCh = FayeBus.Subscribe("/private/" + playerId, OnMatchingMessage);
            // Resolved at once with the player id; it does not wait for the subscription to be
            // confirmed.
            var promise = new Promise<int>();
            promise.Resolve(playerId);
            return promise;
        }

        public IPromise<bool> OpenMatchingListCh()
        {
            // A second call keeps the existing subscription and still resolves true.
            if (_matchingListCh == null)
            {
                _matchingListCh = FayeBus.Subscribe("/matching_list", json =>
                {
                    // An unparsable message sets matchingList to null and raises no event.
                    matchingList = Parse(json);
                    if (matchingList != null && onMatchingListChanged != null)
                    {
                        onMatchingListChanged(matchingList);
                    }
                });
            }
            var promise = new Promise<bool>();
            promise.Resolve(true);
            return promise;
        }

        public void CloseMatchingListCh()
        {
            if (_matchingListCh != null)
            {
                _matchingListCh.Dispose();
                _matchingListCh = null;
            }
        }

        /// <summary>募集部屋のチャンネルを開く (届いた内容は App.core.currentMatchingVO に反映)。</summary>
        public void OpenMatchingCh(int matchingId)
        {
            if (!_matchingChs.ContainsKey(matchingId))
            {
                _matchingChs[matchingId] = FayeBus.Subscribe("/matching/" + matchingId, OnMatchingMessage);
            }
        }

        public void CloseMatchingCh(int matchingId)
        {
            IDisposable ch;
            // An id that was never opened is ignored.
            if (_matchingChs.TryGetValue(matchingId, out ch))
            {
                ch.Dispose();
                _matchingChs.Remove(matchingId);
            }
        }

        /// <summary>戦闘チャンネルを開き、開いたら onOpened を呼ぶ。</summary>
        public void OpenBattleCh(int battleId, Action onOpened = null)
        {
            if (_battleCh != null)
            {
                _battleCh.Dispose();
            }
            // ClearMessages runs only when switching to another battle; reopening the same id
            // keeps what it holds.
            if (_battleId != battleId)
            {
                ClearMessages();
            }
            _battleId = battleId;
            _battleCh = FayeBus.Subscribe("/battle/" + battleId + "/info", Receive);
            if (onOpened != null)
            {
                // Runs right after Subscribe returns, not on any acknowledgement from the server.
                onOpened();
            }
        }

        public void CloseBattleCh()
        {
            if (_battleCh != null)
            {
                _battleCh.Dispose();
                _battleCh = null;
            }
        }

        /// <summary>戦闘サーバーに現在の BattleVO を渡し (最初の1回だけ使われる)、戦闘を始めさせる。</summary>
        public override void BattleStartCmd()
        {
            var setup = new JsonData();
            setup["cmd"] = "setup";
            // BuildSetup returns a JSON string; parsing it back nests the setup as an object
            // instead of a quoted string.
            setup["setup"] = JsonMapper.ToObject(BuildSetup(App.core.currentBattleVO, false));
            SendBattle(setup.ToJson());
            // Setup is published before start, in that order, on the same command channel.
            SendBattle(Command("start"));
        }

        public override void BattleSyncAllCmd()
        {
            SendBattle(Command("sync_all"));
        }

        public override void BattleActionCmd(int actorBattleIndex, int abilityCode, int targetBattleIndex)
        {
            SendBattle(ActionCommand(actorBattleIndex, abilityCode, targetBattleIndex));
        }

        public override void BattleSurrenderCmd()
        {
            SendBattle(Command("surrender"));
        }

        /// <summary>募集部屋のチャット。部屋の全員 (自分も) に chat_message として届く。</summary>
        public void BattleEntryChatCmd(string message)
        {
            var matchingVO = App.core.currentMatchingVO;
            if (matchingVO == null)
            {
                // Without a current room the chat message is dropped.
                return;
            }
            var json = new JsonData();
            json["matching_id"] = matchingVO.id;
            // The text is sent prefixed with the sender's name, e.g. "name: hi".
            json["chat_message"] = App.core.playerVO.name + ": " + message;
            FayeBus.Publish("/matching/" + matchingVO.id, json.ToJson());
        }

        /// <summary>接続エラー時に呼ぶ処理。null なら何もしない。</summary>
        public void SetConnectionErrorCallback(Action onError)
        {
            _onConnectionError = onError;
        }

        private void SendBattle(string json)
        {
            // Each command is parsed again so battle_id can be added, e.g. _battleId 12 gives
            // channel "/battle/12/command" with "battle_id": 12.
            var data = JsonMapper.ToObject(json);
            data["battle_id"] = _battleId;
            FayeBus.Publish("/battle/" + _battleId + "/command", data.ToJson());
        }

        private JsonData Parse(string json)
        {
            try
            {
                return JsonMapper.ToObject(json);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[FayeProxy] bad message: " + json + " " + e.Message);
                if (_onConnectionError != null)
                {
                    _onConnectionError();
                }
                // Callers get null for a bad message and must check for it.
                return null;
            }
        }

        /// <summary>募集の変化を App.core.currentMatchingVO に反映する。</summary>
        private void OnMatchingMessage(string json)
        {
            var data = Parse(json);
            var matchingVO = App.core.currentMatchingVO;
            if (data == null || !data.IsObject || matchingVO == null)
            {
                return;
            }
            // Messages without matching_id are taken as meant for the current room.
            if (data.Keys.Contains("matching_id") && (int)data["matching_id"] != matchingVO.id)
            {
                return;
            }
            if (data.Keys.Contains("member_count"))
            {
                matchingVO.member_count = (int)data["member_count"];
            }
            if (data.Keys.Contains("raid_player"))
            {
                // Players are appended with no check for an entry already in the list.
                matchingVO.raidPlayers.Add(JsonMapper.ToObject<RaidPlayerVO>(data["raid_player"].ToJson()));
            }
            if (data.Keys.Contains("player"))
            {
                matchingVO.players.Add(JsonMapper.ToObject<PlayerVO>(data["player"].ToJson()));
            }
            if (data.Keys.Contains("chat_message"))
            {
                matchingVO.chat_messages.Add((string)data["chat_message"]);
            }
            if (data.Keys.Contains("status"))
            {
                // Status is applied last, so whatever reacts to its Value change sees the count,
                // players and chat from the same message already set.
                matchingVO.status.Value = (int)data["status"];
            }
        }
    }
}
