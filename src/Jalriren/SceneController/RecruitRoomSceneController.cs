/*
 * Runs the raid recruitment room, where the host waits for other players before starting a battle.
 * Initialize must be called with the matching data before the scene's enter hook runs, because
 * that hook reads it to draw the boss, the host's party, the member list and the countdown. Server
 * polling, a status subscription and a member-count subscription keep the room current. An abort
 * status, a timeout, an app pause, a connection error or a failed battle start each lead out
 * through QuitRoom or ReturnToRaidMenu. The three subscriptions are released together by
 * DisposeSubscriptions.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using System.Collections;
using System.Collections.Generic;
using System;
using UniRx;
using System.Linq;
using Scenes.School.Raidmatching;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.Sound;
using Jalriren.Util;

namespace Jalriren.SceneController {
	public class RecruitRoomSceneController : SceneControllerBase {
		public override string sceneName { get { return "RecruitRoom"; } }
		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }

		/// <summary>
		/// Paths currently being loaded by LoadAssetBundleAsyncDynamic; being static, it is shared
		/// by every coroutine and instance, so the same bundle is not loaded twice at once.
		/// </summary>
		private static List<string> isLoadingAssetBundle = new List<string>();

		private MatchingVO _matchingVO;
		private List<UnitVO> _myUnitVOs;
		private IDisposable _pollSubscription;

		[SerializeField] private GameObject _raidBossDetailWindow = null;
		[SerializeField] private GameObject _callFriendWindowPrefab = null;
		[SerializeField] private GameObject _kickWindowPrefab = null;
		[SerializeField] private Texture2D[] _LampTextures = null;
		[SerializeField] private RequirePlayerLamps _playerLamps = null;
		[SerializeField] private RawImage _bossImage = null;
		[SerializeField] private Text _bossNameText = null;
		[SerializeField] private Text _restTimeText = null;
		[SerializeField] private RaidPlayerInfo _myPlayerInfo = null;
		[SerializeField] private RoomMembersScrollView _scrollView = null;
		[SerializeField] private ColorOutlinedTextButton _leaveButton = null;
		[SerializeField] private GameObject _recruitingGO = null;
		[SerializeField] private GameObject _readyGO = null;

		private SEContainer _seContainer;
		/// <summary>
		/// Seconds left as given by the server on entry; Update does not decrement it but subtracts
		/// the wall-clock time elapsed since fStartTime, and sets it to 0 once time runs out.
		/// </summary>
		private ReactiveProperty<float> _restTime = new ReactiveProperty<float>(0);
		private IDisposable _stateSubscription;
		private IDisposable _joinSubscription;
		private State _state = State.NORMAL;
		/// <summary>
		/// Only the position within the current hour, 0 to 3,599,999 ms, so Update must handle the
		/// hour rolling over.
		/// </summary>
		float fStartTime = 0.0f; //シーン読み込みが完了した時の、現在時刻(ミリ秒)

		/// <summary>
		/// While true, an ABORTED status from the server sends the player out through the status
		/// subscription; QuitRoom sets it to false so a quit this client started is not reported as
		/// an abort.
		/// </summary>
		private bool _forceQuited = true;

		/// <summary>
		/// Only NORMAL lets Update, connection errors and pauses act; UNCONNECTED and SLEEP mark
		/// that the room is already being left.
		/// </summary>
		enum State {
			NORMAL	 = 1,	// 通常
			UNCONNECTED  = 2,	// フェイ切断
			SLEEP	 = 3,	// スリープ中
		};
		
		protected override void Awake() {
			base.Awake();
			_seContainer = GetComponent<SEContainer>();

			// Resets the state and rebuilds every display on each entry; the start timestamp is
			// taken last, so the countdown begins after setup.
			onBeforeEnter += delegate { 
				_state = State.NORMAL;
				App.proxy.fayeProxy.SetConnectionErrorCallback(OnConnectionErrorCallback);
				SetBossInfo();
				SetMyPlayerInfo();
				SetPollTimer();
				OnOtherPlayerJoin();
				_restTime.Value = _matchingVO.left_sec;
				fStartTime = (float)DateTime.Now.Minute * 60 * 1000 + (float)DateTime.Now.Second * 1000 + (float)DateTime.Now.Millisecond;
			};
			onQuitComplete += delegate {
				App.proxy.fayeProxy.SetConnectionErrorCallback(null);
			};
			onReturnButtonClickDefault = delegate {
				WindowManager.OpenWithModal(
					YesNoWindow.Build(
						"確認",
						"募集を中断して解散します。よろしいですか？",
						() => QuitRoom("パーティを解散しました。", "確認"),
						null,
						"はい",
						"いいえ"),
					true);
			};
		}

		protected override void Update() {

			base.Update();

			if (_state == State.SLEEP || _state == State.UNCONNECTED) { return; }
			if (_restTime.Value <= 0) { return; }

			float msSinceEpoch, leftSec;
			msSinceEpoch = (float)DateTime.Now.Minute * 60 * 1000 + (float)DateTime.Now.Second * 1000 + (float)DateTime.Now.Millisecond;
			// If the hour rolled over, move the start back one hour. Example: a start at 59:50.000
			// is 3,590,000; at 00:05.000 the value is 5,000, so the start becomes -10,000 and 15 s
			// have passed.
			if (msSinceEpoch < fStartTime)
			{
				fStartTime -= 60.0f * 60 * 1000;
			}
			// Example: 120 s left at entry and 30,000 ms elapsed give 90 s.
			leftSec = _restTime.Value - (msSinceEpoch - fStartTime) / 1000;
			if (leftSec < 0) { leftSec = 0; }
			
			// Zeroing the rest time before quitting makes the check above return on later frames,
			// so QuitRoom runs once.
			if (_restTime.Value > 0 &&	leftSec == 0 )
			{
				_restTime.Value = 0;
				QuitRoom("時間切れのため、パーティを解散しました。", "確認");
			}
			
			_restTimeText.text = Utils.ConvertSecToTimeString(leftSec, false);
		}

		/// <summary>
		/// Registered with the Faye proxy on enter; the state check means only the first error
		/// while NORMAL leaves the room.
		/// </summary>
		private void OnConnectionErrorCallback() {
			if (_state == State.SLEEP || _state == State.UNCONNECTED) { return; }
			_state = State.UNCONNECTED;
			ReturnToRaidMenu();
		}
		/// <summary>
		/// Earlier subscriptions are disposed first, so calling this again leaves no duplicate
		/// handlers, and _forceQuited is reset so a server abort is handled again.
		/// </summary>
		public void Initialize(MatchingVO matchingVO, List<UnitVO> myUnitVOs) {
			_matchingVO = matchingVO;
			_myUnitVOs = myUnitVOs;
			_forceQuited = true;

			if (_stateSubscription != null) {
				_stateSubscription.Dispose();
				_stateSubscription = null;
			}
			// An abort not started by this client closes all windows, goes to raid party
			// selection, closes the matching channel and clears the current matching before
			// showing the notice.
			_stateSubscription = _matchingVO.status.Subscribe (a => {
				if (a == (int)MatchingVO.Status.ABORTED && _forceQuited) {
					WindowManager.CloseAllWindow();
					SceneLoader.Instance.LoadSceneAsync("SelectRaidParty", (controller) => {
						var selectRaidPartySceneController = controller as SelectRaidPartySceneController;
						selectRaidPartySceneController.BuildLoadAsseBundleNameList();
					}, (controller) => {
						if (App.core.currentMatchingVO != null) {
							App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
							App.core.currentMatchingVO = null;
						}
						WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "募集が中断されました", null, "閉じる"), true);
					}, true
					);
				}
			});

			if (_joinSubscription != null) {
				_joinSubscription.Dispose ();
				_joinSubscription = null;
			}
			// Each change in member count redraws the lamps, the list and the ready state.
			_joinSubscription = _matchingVO.raidPlayers.ObserveCountChanged().Subscribe(_ => OnOtherPlayerJoin());
		}

		/// <summary>
		/// Backgrounding the app closes the matching channel and disbands the room; a room that is
		/// already disconnected is left to the error path.
		/// </summary>
		protected override void OnApplicationPause(bool pauseStatus) {
			base.OnApplicationPause(pauseStatus);

			if (_state == State.UNCONNECTED) { return; }

			if (pauseStatus) {
				_state = State.SLEEP;
				App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
				QuitRoom("パーティが解散されました。", "確認");
			}
		}

		private void SetBossInfo() {
			// The boss icon is read straight from the asset map; BuildLoadAsseBundleNameList
			// queues its name.
			_bossImage.texture = assetBundleNameToAssetMap [_matchingVO.enemyUnitVO.icon_path] as Texture2D;
			_bossNameText.text = _matchingVO.enemyUnitVO.name;
		}

		private void SetMyPlayerInfo(){
			// One texture per distinct face icon path, so party members sharing an icon share one
			// entry.
			var textureDic = new Dictionary<string, Texture2D>();
			_myUnitVOs.ForEach (unitVO => {
				if (!textureDic.Keys.Contains (unitVO.face_icon_image_path)) {
					textureDic [unitVO.face_icon_image_path] = assetBundleNameToAssetMap [unitVO.face_icon_image_path] as Texture2D;
				}
			});
			_myPlayerInfo.SetData(_myUnitVOs, textureDic, App.core.playerVO.name, App.core.playerVO.rank);
		}

		/// <summary>
		/// Polls the matching server at the interval from game info and ignores the result here;
		/// AddTo also ties the timer to this component's lifetime.
		/// </summary>
		private void SetPollTimer() {
			_pollSubscription = 
				Observable
				.Interval(TimeSpan.FromSeconds(App.core.gameInfoVO.matching_poll_interval))
				.Subscribe(
				_ => App.proxy.matchingProxy.poll(null, www => {})
			).AddTo(this);
		}

		/// <summary>
		/// Also called once on enter to set the first display. Example: with a minimum of 2 and 2
		/// players present, the leave button is enabled, the ready banner shows and the sound
		/// plays; with 1 player, the recruiting banner shows and the button is disabled.
		/// </summary>
		private void OnOtherPlayerJoin() {
			_playerLamps.InstantiatePlayerLamps(_matchingVO, _matchingVO.raidPlayers.Count(), _LampTextures);
			StartCoroutine(UpdateScrollView());

			if (_matchingVO.raidPlayers.Count() >= _matchingVO.matching_player_min) {
				_leaveButton.interactable = true;
				_readyGO.SetActive(true);
				_recruitingGO.SetActive(false);
				_seContainer.PlaySE();
			} else {
				_leaveButton.interactable = false;
				_readyGO.SetActive(false);
				_recruitingGO.SetActive(true);
			}
		}

		/// <summary>
		/// Missing face icons load one at a time before the list is built, because
		/// BuildRoomMembersListItemVOs reads them with the map's indexer.
		/// </summary>
		private IEnumerator UpdateScrollView() {
			foreach (RaidPlayerVO raidPlayerVO in _matchingVO.raidPlayers) {
				foreach (UnitVO unitVO in raidPlayerVO.partyUnitVOs) {
					if (!assetBundleNameToAssetMap.Keys.Contains (unitVO.face_icon_image_path)) {
						yield return LoadAssetBundleAsyncDynamic (unitVO.face_icon_image_path, assetBundleNameToAssetMap);
					}
				}
			}
			
			_scrollView.Init(BuildRoomMembersListItemVOs(_matchingVO.raidPlayers));
		}

		/// <summary>
		/// Queues the boss icon and the host's face icons so they can be looked up directly on
		/// entry.
		/// </summary>
		public void BuildLoadAsseBundleNameList(MatchingVO matchingVO, List<UnitVO> myUnitVOs){
			loadAssetBundleNameList.Add (matchingVO.enemyUnitVO.icon_path);
			myUnitVOs.ForEach (vo => {
				loadAssetBundleNameList.Add (vo.face_icon_image_path);
			});
		}

		/// <summary>
		/// Loads one asset into assetMap under its path. If another coroutine is loading the same
		/// path, it waits; once that load ends, the path is found in the map and this call returns.
		/// An unknown path is logged and nothing is added.
		/// </summary>
		public static IEnumerator LoadAssetBundleAsyncDynamic (string path, Dictionary<string, UnityEngine.Object> assetMap){
			Debug.logger.LogWarning ("LoadAssetBundleAsyncDynamic", "path:" + path);

			AssetBundleLoadAssetOperation op = null;

			while (isLoadingAssetBundle.Contains(path)) { 
				yield return null;
			}

			if (assetMap.ContainsKey (path)) { 
				yield break;
			}

			AssetBundleVO assetBundleVO = null;
			if (AssetBundleManager.FindVO(path, out assetBundleVO)) {
				isLoadingAssetBundle.Add(path);
				op = AssetBundleManager.LoadAssetAsync(assetBundleVO);
				yield return op;

			} else {
				Debug.logger.LogError("LoadAssetBundleAsyncDynamic", "loadAssetBundleVO == null, path:" + path);
				yield break;
			}

			var asset = op.GetAsset();
			// Checked again because the map may have gained the path while the load was pending.
			if (!assetMap.ContainsKey (path)) {
				assetMap.Add (path, asset);
			}
			AssetBundleManager.UnloadAssetBundle (path); //ダウンロード済みのAssetBundleを解放

			// Removing the path releases any coroutine waiting in the loop above.
			isLoadingAssetBundle.Remove(path);
		}

		/// <summary>
		/// One item per member except the owner, numbered from 1 in collection order; for example,
		/// owner, A and B give A order 1 and B order 2. isJoin false makes each row show its kick
		/// button.
		/// </summary>
		private List<RoomMembersListItemVO> BuildRoomMembersListItemVOs(ReactiveCollection<RaidPlayerVO> raidPlayerVOs){
			var listItemVOs = new List<RoomMembersListItemVO> ();
			var order = 1;
			foreach (RaidPlayerVO raidPlayerVO in raidPlayerVOs) {

				if (raidPlayerVO.playerVO.id == _matchingVO.owner_id) { continue; } //主催者なら追加しない

				var listItemVO = new RoomMembersListItemVO ();
				listItemVO.raidPlayerVO = raidPlayerVO;

				var textureDic = new Dictionary<string, Texture2D> ();
				raidPlayerVO.partyUnitVOs.ForEach (unitVO => {
					if (!textureDic.Keys.Contains (unitVO.face_icon_image_path)) { //URLが重複するものは追加しない
						textureDic [unitVO.face_icon_image_path] = assetBundleNameToAssetMap [unitVO.face_icon_image_path] as Texture2D;
					}
				});
				listItemVO.unitIconTextureDic = textureDic;

				listItemVO.order = order;
				listItemVO.isJoin = false;
				listItemVO.onClickKickButton = OnClickKickButtonCallBack;
				listItemVOs.Add (listItemVO);

				order++;
			}
			return listItemVOs;
		}

		/// <summary>
		/// Gets the member and display order from RoomMembersListItem.OnClickKickButton and opens a
		/// kick window with that member's party icons.
		/// </summary>
		private void OnClickKickButtonCallBack(RaidPlayerVO vo, int order){
			var textureDic = new Dictionary<string, Texture2D> ();
			vo.partyUnitVOs.ForEach (unitVO => {
				if (!textureDic.Keys.Contains (unitVO.face_icon_image_path)) { //URLが重複するものは追加しない
					textureDic [unitVO.face_icon_image_path] = assetBundleNameToAssetMap [unitVO.face_icon_image_path] as Texture2D;
				}
			});
			var window = GameObject.Instantiate(_kickWindowPrefab).GetComponent<KickWindow>();
			window.Initialize (vo, textureDic, order);
			WindowManager.OpenWithModal (window, true);
		}

		public void OnClickCallFriendButton() {
			
			App.proxy.friendProxy.FriendList(friendVOs => {
				StartCoroutine(LoadTextureAndOpenCallFriendWindow(friendVOs));
			});
		}

		/// <summary>
		/// Each friend's icon is loaded if missing and set on friend_face_icon before the window
		/// opens.
		/// </summary>
		private IEnumerator LoadTextureAndOpenCallFriendWindow(List<FriendVO> friendVOs) {
			foreach (FriendVO friendVO in friendVOs) {
				if (!assetBundleNameToAssetMap.Keys.Contains (friendVO.friend_unit_vo.face_icon_image_path)) {
					yield return LoadAssetBundleAsyncDynamic (friendVO.friend_unit_vo.face_icon_image_path, assetBundleNameToAssetMap);
				}
				friendVO.friend_face_icon = assetBundleNameToAssetMap [friendVO.friend_unit_vo.face_icon_image_path] as Texture2D;
			}
			var window = GameObject.Instantiate(_callFriendWindowPrefab).GetComponent<CallFriendWindow>();
			window.Initialize (friendVOs);
			WindowManager.OpenWithModal (window, true);
		}

		public void OnClickRaidBossDetailWindow() {
			var window = GameObject.Instantiate(_raidBossDetailWindow).GetComponent<RaidBossDetailWindow>();
			window.Initialize(
				_matchingVO, 
				assetBundleNameToAssetMap [_matchingVO.enemyUnitVO.icon_path] as Texture2D, 
				_LampTextures, 
				false);
			WindowManager.OpenWithModal(window, true);
		}

		/// <summary>
		/// Asks the server to spawn the enemy for the current member count. If a raid battle is
		/// then ready, polling stops before the battle channel opens and the battle scene loads;
		/// any other outcome disbands the room with an error.
		/// </summary>
		public void OnClickBattleStartButton() {
			App.proxy.battleProxy.EnemyPop(
				_matchingVO.enemyPopVO.code,
				_matchingVO.raidPlayers.Count, 
				mode_num => {
					if(App.core.currentRaidBattle != null) {
						if (_pollSubscription != null) {
							_pollSubscription.Dispose();
							_pollSubscription = null;
						}
						App.proxy.fayeProxy.OpenBattleCh(App.core.currentBattleVO.id);
						App.core.currentRaidBattle.LoadScene();
					} else {
						QuitRoom("戦闘開始に失敗しました。", "エラー");
					}
				},
				www => {
					QuitRoom("戦闘開始に失敗しました。", "エラー");
				});
		}

		protected override void OnQuitCompleteLocal() {
			Dispose();
		}

		/// <summary>
		/// Subscriptions are disposed first, so a status or member change during the quit triggers
		/// nothing. A successful quit goes to raid party selection with the message; a failed
		/// request falls back to the raid menu.
		/// </summary>
		private void QuitRoom(string mes, string titleMes = "確認") {
			DisposeSubscriptions();
			_forceQuited = false;
			WindowManager.CloseAllWindow();
			App.proxy.matchingProxy.quit(() => {
				SceneLoader.Instance.LoadSceneAsync ("SelectRaidParty", controller => {
					var selectRaidPartySceneController = controller as SelectRaidPartySceneController;
					selectRaidPartySceneController.BuildLoadAsseBundleNameList ();
				}, controller => { 
					WindowManager.OpenWithModal (ConfirmWindow.Build (titleMes, mes, null, "閉じる"), true);
				}, true);
			}, www => {
				ReturnToRaidMenu();
			});
		}

		/// <summary>
		/// Exit for connection errors and failed quits: closes both matching channels, clears the
		/// current matching and shows an error in the raid menu.
		/// </summary>
		private void ReturnToRaidMenu() {
			App.proxy.fayeProxy.CloseMatchingListCh();
			App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
			App.core.currentMatchingVO  =null;
			SceneLoader.Instance.LoadSceneAsync("RaidMenu", controller => {
				WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", "通信エラーが発生しました。", null, "閉じる"), true);
			});
		}

		public override void Dispose() {
			DisposeSubscriptions ();
			WindowManager.CloseAllWindow();
			base.Dispose();
		}

		/// <summary>
		/// Each field is nulled after disposal, so QuitRoom and a later Dispose can both call this
		/// without disposing twice.
		/// </summary>
		private void DisposeSubscriptions() {
			if (_stateSubscription != null) {
				_stateSubscription.Dispose();
				_stateSubscription = null;
			}
			if (_joinSubscription != null) {
				_joinSubscription.Dispose();
				_joinSubscription = null;
			}
			if (_pollSubscription != null) {
				_pollSubscription.Dispose ();
				_pollSubscription = null;
			}
		}
	}
}
