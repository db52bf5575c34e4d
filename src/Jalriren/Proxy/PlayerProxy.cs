using System;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The player: loads it into App.core.playerVO (merged in place), the new-arrival badges, the
	/// friend summon points, the restart check, AP polling and the emotion comment.
	/// </summary>
	public class PlayerProxy : ProxyBase
	{
		public void LoadSelf(Action callback)
		{
			ReloadPlayer(callback);
		}

		public void NewArrival(Action<NewArrivalVO> callback)
		{
			Request("player/new_arrival", null, body => callback(JsonHelper.Read<NewArrivalVO>(body, "newArrivalVO") ?? new NewArrivalVO()));
		}

		public void RceivedFriendGachaPoint(Action<RceivedFriendGachaPointVO> callback)
		{
			Request("player/received_friend_gacha_point", null, body =>
			{
				RceivedFriendGachaPointVO vo = JsonHelper.Read<RceivedFriendGachaPointVO>(body, "rceivedFriendGachaPointVO") ?? new RceivedFriendGachaPointVO();
				if (vo.is_receive && App.core.playerVO != null)
				{
					App.core.playerVO.friend_gacha_point += vo.point;
				}
				callback(vo);
			});
		}

		/// <summary>
		/// The callback gets whether a solo field run and a raid battle can be resumed.
		/// </summary>
		public void CanRestart(Action<bool, bool> callback)
		{
			Request("player/can_restart", null, body => callback(JsonHelper.Bool(body, "solo_flg"), JsonHelper.Bool(body, "raid_flg")));
		}

		public void Polling(Action callback, bool flag)
		{
			Request("player/polling", Args("flag", flag), body =>
			{
				MergePlayer(JsonHelper.Get(body, "playerVO"));
				Call(callback);
			});
		}

		public void UpdateEmotion(int kind, string comment, Action callback)
		{
			Request("player/update_emotion", Args("kind", kind, "comment", comment), body =>
			{
				if (App.core.playerVO != null)
				{
					if (App.core.playerVO.emotionVO == null)
					{
						App.core.playerVO.emotionVO = new EmotionVO();
					}
					App.core.playerVO.emotionVO.emotion_comment = comment;
				}
				Call(callback);
			});
		}
	}
}
