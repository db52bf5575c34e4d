using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Raid rooms: the boss lists, the open rooms of a boss, creating and joining a room (both set
	/// App.core.currentMatchingVO), the host's keep-alive poll and leaving. MatchingVOs are built by
	/// hand (reactive status and member lists).
	/// </summary>
	public class MatchingProxy : ProxyBase
	{
		/// <summary>
		/// kind 0: the bosses the player can host; 1: the bosses with rooms open to join.
		/// </summary>
		public void LoadOpenPossibleEnemyList(int kind, Action<List<MatchingVO>> callback, Action<WWW> onError = null)
		{
			Request("matching/open_possible_enemies", Args("kind", kind), body => callback(JsonHelper.ToMatchingVOs(JsonHelper.Get(body, "matchingVOs"))), onError);
		}

		public void LoadEnemyPopList(EnemyPopVO enemyPopVO, Action<List<MatchingVO>> callback)
		{
			Request("matching/rooms", Args("enemy_pop_code", enemyPopVO.code), body => callback(JsonHelper.ToMatchingVOs(JsonHelper.Get(body, "matchingVOs"))));
		}

		/// <summary>
		/// Opens a room for that boss with the given party (the call of the room-creation screen).
		/// </summary>
		public void create(int enemyPopCode, int partyIndex, Action<MatchingVO> callback, Action<WWW> onError)
		{
			Request("matching/create", Args("enemy_pop_code", enemyPopCode, "party_index", PartyIndex(partyIndex)), body =>
			{
				App.core.currentMatchingVO = JsonHelper.ToMatchingVO(JsonHelper.Get(body, "matchingVO"));
				callback(App.core.currentMatchingVO);
			}, onError);
		}

		/// <summary>
		/// Joins the room; refused gets MatchingVO.ErrorReason (1 full, 2 started, 3 dissolved,
		/// 4 owner gone, 5 cannot join) when the server turns the player away.
		/// </summary>
		public void join(MatchingVO matchingVO, Action<MatchingVO> joined, Action<int> refused, Action<WWW> onError)
		{
			Request("matching/join", Args("matching_id", matchingVO.id), body =>
			{
				int reason = JsonHelper.Int(body, "error_reason");
				JsonData room = JsonHelper.Get(body, "matchingVO");
				if (reason != 0 || room == null)
				{
					if (refused != null)
					{
						refused(reason != 0 ? reason : (int)MatchingVO.ErrorReason.no_room);
					}
					return;
				}
				App.core.currentMatchingVO = JsonHelper.ToMatchingVO(room);
				joined(App.core.currentMatchingVO);
			}, onError);
		}

		public void poll(Action callback, Action<WWW> onError)
		{
			Request("matching/poll", null, body => Call(callback), onError);
		}

		public void quit(Action callback, Action<WWW> onError)
		{
			Request("matching/quit", null, body => Call(callback), onError);
		}
	}
}
