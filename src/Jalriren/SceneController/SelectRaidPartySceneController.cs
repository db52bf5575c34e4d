/*
 * Lets the player page through their parties and confirm one. Confirming first saves it as the
 * current party on the server. Then it either hosts a room, lists the boss's rooms, or tries
 * candidate rooms one by one for a random match. Show runs from Initialize and, through
 * onBeforeEnter, on every Enter. The decide button stays disabled while a request runs and comes
 * back on the failures that return control here.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Chooses the party for a raid. Hosting opens a room (matchingProxy.create) and goes to RecruitRoom;
	/// joining lists the boss's rooms (JoinRoomList); a random match joins the first open candidate room.
	/// The last request is kept, so screens that come back here with BuildLoadAsseBundleNameList alone show
	/// it again.
	/// </summary>
	public class SelectRaidPartySceneController : SceneControllerBase
	{
		[SerializeField]
		private Text _bossNameText;
		[SerializeField]
		private Text _partyNameText;
		[SerializeField]
		private Text _partyUnitsText;
		[SerializeField]
		private Button _decideButton;

		private static MatchingVO _matchingVO;
		private static List<PartyVO> _partyVOs = new List<PartyVO>();
		private static bool _isJoin;
		private static bool _isRandomMatch;
		private static List<MatchingVO> _randomCandidates;
		private static int _partyIndex;

		public override string sceneName
		{
			get { return "SelectRaidParty"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			// Redraws the kept request on every Enter, so a cached instance is up to date before
			// it fades in.
			onBeforeEnter += Show;
			onReturnButtonClickDefault = () =>
			{
				// Return goes back to whichever boss list the request came from, the join list or
				// the recruit list.
				if (_isJoin)
				{
					JoinBossListSceneController.Load();
				}
				else
				{
					RecruitBossListSceneController.Load();
				}
			};
		}

		/// <summary>
		/// Queues the faces of the units in the parties already known.
		/// </summary>
		public void BuildLoadAsseBundleNameList()
		{
			foreach (UnitVO unitVO in _partyVOs.SelectMany(PartyUnits))
			{
				// Skips paths already queued, so a unit that appears in several parties is queued
				// once.
				if (!loadAssetBundleNameList.Contains(unitVO.face_icon_image_path))
				{
					loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
				}
			}
		}

		/// <summary>
		/// matching is the boss to host or join (null for a random match, which picks from randomCandidates).
		/// </summary>
		public void Initialize(MatchingVO matching, List<PartyVO> parties, bool isJoin, bool isRandomMatch, List<MatchingVO> randomCandidates = null)
		{
			_matchingVO = matching;
			_partyVOs = parties ?? new List<PartyVO>();
			_isJoin = isJoin;
			_isRandomMatch = isRandomMatch;
			_randomCandidates = randomCandidates ?? new List<MatchingVO>();
			// The party flagged current starts selected; if none is flagged, the first one is.
			// Example: if the third party is current, _partyIndex is 2.
			PartyVO current = _partyVOs.FirstOrDefault(p => p.current);
			_partyIndex = current == null ? 0 : _partyVOs.IndexOf(current);
			Show();
		}

		public void OnClickNextPartyButton()
		{
			StepParty(1);
		}

		public void OnClickPrevPartyButton()
		{
			StepParty(-1);
		}

		public void OnClickDecideButton()
		{
			if (_partyVOs.Count == 0)
			{
				return;
			}
			// Disabled so further taps cannot start a second request while this one runs.
			_decideButton.interactable = false;
			int partyIndex = _partyIndex;
			App.proxy.unitProxy.UpdateCurrentParty(partyIndex, parties =>
			{
				// Hosting, random joining and plain joining are told apart here; _isRandomMatch
				// only matters when joining.
				if (!_isJoin)
				{
					Recruit(partyIndex);
				}
				else if (_isRandomMatch)
				{
					JoinRandom();
				}
				else
				{
					ListRooms();
				}
			});
		}

		private void Recruit(int partyIndex)
		{
			// Only the first MAX_RAID_PARTY_MEMBER units that resolve are handed to the room
			// screen.
			List<UnitVO> myUnitVOs = PartyUnits(_partyVOs[_partyIndex]).Take(PartyVO.MAX_RAID_PARTY_MEMBER).ToList();
			App.proxy.matchingProxy.create(_matchingVO.enemyPopVO.code, partyIndex, matchingVO =>
			{
				// After the server returns the new room, its channel is opened by id and
				// RecruitRoom loads. The first callback queues the room's assets and the second
				// initializes it.
				App.proxy.fayeProxy.OpenMatchingCh(matchingVO.id);
				SceneLoader.Instance.LoadSceneAsync("RecruitRoom", controller =>
				{
					(controller as RecruitRoomSceneController).BuildLoadAsseBundleNameList(matchingVO, myUnitVOs);
				}, controller =>
				{
					(controller as RecruitRoomSceneController).Initialize(matchingVO, myUnitVOs);
				});
			}, www =>
			{
				// After a failed create, the button is enabled again so the player can retry once
				// the error window is closed.
				_decideButton.interactable = true;
				WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", "募集を開始できませんでした", null, "閉じる"), true);
			});
		}

		private void ListRooms()
		{
			MatchingVO boss = _matchingVO;
			App.proxy.matchingProxy.LoadEnemyPopList(boss.enemyPopVO, matchingVOs =>
			{
				SceneLoader.Instance.LoadSceneAsync("JoinRoomList", controller =>
				{
					(controller as JoinRoomListSceneController).BuildLoadAsseBundleNameList(matchingVOs, boss.enemyUnitVO.icon_path);
				}, controller =>
				{
					(controller as JoinRoomListSceneController).Initialize(matchingVOs, boss.enemyPopVO, boss.enemyUnitVO.name, boss.enemyUnitVO.icon_path);
				});
			});
		}

		/// <summary>
		/// Joins the first candidate room that still has a free slot.
		/// </summary>
		private void JoinRandom()
		{
			// A room counts as open when its player limit is not positive or it has fewer members
			// than the limit. Example: limit 4 with 3 members qualifies; 4 of 4 does not.
			MatchingVO room = _randomCandidates.FirstOrDefault(m => m.matching_player_max <= 0 || m.member_count < m.matching_player_max);
			if (room == null)
			{
				_decideButton.interactable = true;
				WindowManager.OpenWithModal(ConfirmWindow.Build(string.Empty, "参加可能な募集が見つかりません", null, "閉じる"), true);
				return;
			}
			App.proxy.matchingProxy.join(room, joined =>
			{
				SceneLoader.Instance.LoadSceneAsync("JoinRoom", controller =>
				{
					(controller as JoinRoomSceneController).BuildLoadAsseBundleNameList(joined);
				}, controller =>
				{
					(controller as JoinRoomSceneController).Initialize(joined);
				});
			}, reason =>
			{
				// When the server refuses this room, it is dropped and the next candidate is
				// tried. This repeats until a join succeeds or the list runs out and the error
				// window shows.
				_randomCandidates.Remove(room);
				JoinRandom();
			}, www =>
			{
				// A failed request stops the search and only re-enables the button.
				_decideButton.interactable = true;
			});
		}

		private void StepParty(int step)
		{
			if (_partyVOs.Count == 0)
			{
				return;
			}
			// Wraps in both directions; the extra + Count covers C#'s negative remainder. Example
			// with 3 parties: -1 from 0 gives ((-1 % 3) + 3) % 3 = 2.
			_partyIndex = ((_partyIndex + step) % _partyVOs.Count + _partyVOs.Count) % _partyVOs.Count;
			Show();
		}

		private void Show()
		{
			_bossNameText.text = _matchingVO != null && _matchingVO.enemyUnitVO != null ? _matchingVO.enemyUnitVO.name : (_isRandomMatch ? "ランダムマッチ" : "");
			_decideButton.interactable = _partyVOs.Count > 0;
			if (_partyVOs.Count == 0)
			{
				_partyNameText.text = "";
				_partyUnitsText.text = "";
				return;
			}
			// Clamps an index kept from an earlier request, which may be past the end of a shorter
			// party list.
			_partyIndex = System.Math.Max(0, System.Math.Min(_partyIndex, _partyVOs.Count - 1));
			PartyVO partyVO = _partyVOs[_partyIndex];
			_partyNameText.text = "パーティー" + (_partyIndex + 1);
			_partyUnitsText.text = string.Join("\n", PartyUnits(partyVO).Take(PartyVO.MAX_RAID_PARTY_MEMBER).Select(u => u.name + " Lv." + u.job_level).ToArray());
		}

		private static IEnumerable<UnitVO> PartyUnits(PartyVO partyVO)
		{
			// Entries with no unit_id key, or whose id finds no UnitVO, are skipped, so a party
			// can list fewer lines than it has slots.
			return partyVO.unit_info
				.Where(info => info.ContainsKey("unit_id"))
				.Select(info => UnitVO.FindBy(info["unit_id"]))
				.Where(unitVO => unitVO != null);
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
