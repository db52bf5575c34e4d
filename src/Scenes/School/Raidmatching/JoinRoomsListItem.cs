/*
 * A table cell for one open room. It shows the owner's party, name and rank, the member lamps, a
 * rank-bonus marker and a countdown. _restTime is reactive: Awake binds its formatted value to
 * _restTimeText, UpdateContent sets the starting value, and Update subtracts frame time while the
 * value is positive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;

namespace Scenes.School.Raidmatching
{
	public class JoinRoomsListItem : TableViewCell<JoinRoomsListItemVO>
	{
		[SerializeField]
		RequirePlayerLamps _playerLamp;

		[SerializeField]
		RaidPlayerInfo _raidPlayerInfo;

		ReactiveProperty<float> _restTime = new ReactiveProperty<float>(0);

		IDisposable _timeSubscription;

		[SerializeField]
		Text _restTimeText;

		[SerializeField]
		GameObject _rankDiffGO;

		JoinRoomsListItemVO _joinRoomsListItemVO;

		public JoinRoomsListItemVO joinRoomsListItemVO
		{
			get
			{
				return _joinRoomsListItemVO;
			}
		}

		public MatchingVO matchingVO
		{
			get
			{
				return _joinRoomsListItemVO.matchingVO;
			}
		}

		void Awake()
		{
			_restTime.Select(a => a.ConvertSecToTimeString(false, true)).SubscribeToText(_restTimeText);
		}

		public override void UpdateContent(JoinRoomsListItemVO joinRoomsListItemVO)
		{
			_joinRoomsListItemVO = joinRoomsListItemVO;

			_raidPlayerInfo.SetData(matchingVO.ownerUnitLists, _joinRoomsListItemVO.unitIconTextureDic, matchingVO.owner_name, matchingVO.owner_rank);
			if (_timeSubscription != null)
			{
				_timeSubscription.Dispose();
				_timeSubscription = null;
			}

			// For example, with left_sec 300 and the list built 12 s after the fetch, the
			// countdown starts at 288.
			_restTime.Value = joinRoomsListItemVO.matchingVO.left_sec -  joinRoomsListItemVO.leftSecFromAPICalled;
			_playerLamp.InstantiatePlayerLamps(matchingVO, matchingVO.member_count, joinRoomsListItemVO.lampTextures);

			_rankDiffGO.SetActive (_joinRoomsListItemVO.matchingVO.is_rank_bonus);
		}

		void Update()
		{
			// Counting stops once the value is no longer positive. The final frame can leave it
			// slightly below zero.
			if (_restTime.Value > 0)
			{
				_restTime.Value -= Time.deltaTime;
			}
		}

		public void OnClickButton()
		{
			_joinRoomsListItemVO.onClick(_joinRoomsListItemVO.matchingVO);
		}
	}
}
