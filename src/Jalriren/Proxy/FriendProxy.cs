using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Friends: the friend and offer lists, answering and sending offers, and the raid members who
	/// can be asked after a raid.
	/// </summary>
	public class FriendProxy : ProxyBase
	{
		public void FriendList(Action<List<FriendVO>> callback)
		{
			Request("friend/list", null, body => callback(JsonHelper.ToList<FriendVO>(body, "friendVOs")));
		}

		public void OfferdList(Action<List<FriendOfferdVO>> callback)
		{
			Request("friend/offerd_list", null, body => callback(JsonHelper.ToList<FriendOfferdVO>(body, "friendOfferdVOs")));
		}

		/// <summary>
		/// answer: 0 accepts, 1 rejects.
		/// </summary>
		public void AnswerOffer(int offerId, int answer, Action callback)
		{
			Request("friend/answer_offer", Args("offer_id", offerId, "answer", answer), body => Call(callback));
		}

		public void SendOffer(int playerId, Action callback, Action<WWW> onError = null)
		{
			Request("friend/send_offer", Args("player_id", playerId), body => Call(callback), onError);
		}

		/// <summary>
		/// The callback gets the candidates, the friend count and the friend limit.
		/// </summary>
		public void RaidFriendList(int matchingId, Action<List<FriendCandidateVO>, int, int> callback, Action<WWW> onError)
		{
			Request("friend/raid_candidates", Args("matching_id", matchingId), body =>
			{
				callback(JsonHelper.ToList<FriendCandidateVO>(body, "friendCandidateVOs"), JsonHelper.Int(body, "friend_count"), JsonHelper.Int(body, "friend_max_count"));
			}, onError);
		}
	}
}
