/*
 * Waiting screen for a player in a raid recruitment room. Initialize makes the room current, opens
 * its channel, shows the boss and subscribes to the room's status, and Update redraws the members
 * whenever the player count changes. An in-battle status sends one join request; if it succeeds,
 * the screen switches to the battle channel and loads the battle scene. Quitting, the room
 * dissolving, a kick or a failed join all go through Leave, which unsubscribes, closes the room
 * channel and returns to raid party selection.
 */
using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A joined raid room, waiting for the host. The room's channel keeps the MatchingVO up to date; when the
	/// room goes into battle the member joins it (battleProxy.MatchJoin) and the battle scene loads. Leaving,
	/// or the room closing, goes back to the party choice.
	/// </summary>
	public class JoinRoomSceneController : SceneControllerBase
	{
		[SerializeField]
		private Text _bossNameText;
		[SerializeField]
		private RawImage _bossIcon;
		[SerializeField]
		private Text _membersText;
		[SerializeField]
		private RequirePlayerLamps _playerLamps;
		[SerializeField]
		private Texture2D[] _lampTextures;

		private MatchingVO _matchingVO;
		private IDisposable _statusSubscription;
		/// <summary>
		/// -1 means nothing has been shown yet, so even an empty room (count 0) differs from it.
		/// </summary>
		private int _shownMembers = -1;
		/// <summary>
		/// Guards EnterBattle so that repeated in-battle status values send only one join request.
		/// </summary>
		private bool _enteringBattle;

		public override string sceneName
		{
			get { return "JoinRoom"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = OnClickQuitButton;
		}

		/// <summary>
		/// Called before the scene enters so that FindAsset in Initialize can find the boss icon.
		/// </summary>
		public void BuildLoadAsseBundleNameList(MatchingVO matchingVO)
		{
			loadAssetBundleNameList.Add(matchingVO.enemyUnitVO.icon_path);
		}

		public void Initialize(MatchingVO matchingVO)
		{
			_matchingVO = matchingVO;
			_enteringBattle = false;
			_shownMembers = -1;
			App.core.currentMatchingVO = matchingVO;
			App.proxy.fayeProxy.OpenMatchingCh(matchingVO.id);
			_bossNameText.text = matchingVO.enemyUnitVO.name;
			_bossIcon.texture = FindAsset<Texture2D>(matchingVO.enemyUnitVO.icon_path);
			Unsubscribe();
			_statusSubscription = matchingVO.status.Subscribe(OnStatusChanged);
			ShowMembers();
		}

		protected override void Update()
		{
			base.Update();
			if (_matchingVO != null && _matchingVO.raidPlayers != null && _matchingVO.raidPlayers.Count() != _shownMembers)
			{
				ShowMembers();
			}
		}

		public void OnClickQuitButton()
		{
			WindowManager.OpenWithModal(YesNoWindow.Build(string.Empty, "募集から退出しますか？", () =>
			{
				// Leave runs whether the quit request succeeds or fails, and both paths pass no
				// message.
				App.proxy.matchingProxy.quit(() => Leave(null), www => Leave(null));
			}), true);
		}

		private void OnStatusChanged(int status)
		{
			if (status == MatchingVO.STATUS_IN_BATTLE)
			{
				EnterBattle();
			}
			else if (status == MatchingVO.STATUS_QUITED)
			{
				Leave("募集が解散されました");
			}
			else if (status == MatchingVO.STATUS_KICKED)
			{
				Leave("募集から外されました");
			}
		}

		private void EnterBattle()
		{
			if (_enteringBattle)
			{
				return;
			}
			_enteringBattle = true;
			App.proxy.battleProxy.MatchJoin(mode =>
			{
				// A join that leaves no current raid battle or battle VO counts as a failure. The
				// guard is reset and the player leaves with a message.
				if (App.core.currentRaidBattle == null || App.core.currentBattleVO == null)
				{
					_enteringBattle = false;
					Leave("戦闘に参加できませんでした");
					return;
				}
				// Unsubscribing before the scene load keeps later status changes from calling
				// Leave or EnterBattle again.
				Unsubscribe();
				App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id);
				App.core.currentRaidBattle.LoadScene();
			});
		}

		private void Leave(string message)
		{
			Unsubscribe();
			if (_matchingVO != null)
			{
				App.proxy.fayeProxy.CloseMatchingCh(_matchingVO.id);
			}
			App.core.currentMatchingVO = null;
			Action back = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("SelectRaidParty", controller =>
				{
					(controller as SelectRaidPartySceneController).BuildLoadAsseBundleNameList();
				});
			};
			// A null message, as on the player's own quit, goes back at once. Otherwise open
			// windows are closed and the message must be acknowledged before going back.
			if (message == null)
			{
				back();
				return;
			}
			WindowManager.CloseAllWindow();
			WindowManager.OpenWithModal(ConfirmWindow.Build("確認", message, back, "閉じる"), true);
		}

		private void ShowMembers()
		{
			int count = _matchingVO.raidPlayers == null ? 0 : _matchingVO.raidPlayers.Count();
			_shownMembers = count;
			_membersText.text = count == 0 ? "" : string.Join("\n", _matchingVO.raidPlayers.Select(p => p.playerVO.name).ToArray());
			_playerLamps.InstantiatePlayerLamps(_matchingVO, count, _lampTextures);
		}

		private void Unsubscribe()
		{
			if (_statusSubscription != null)
			{
				_statusSubscription.Dispose();
				_statusSubscription = null;
			}
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			Unsubscribe();
			base.Dispose();
		}
	}
}
