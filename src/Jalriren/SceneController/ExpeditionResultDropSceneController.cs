/*
 * Shows the results screen after an expedition and then routes the player to the next scene.
 * Initialize stores the result data; on each entry, Awake's handlers reset a GoKit tween chain and
 * fill the money counter, the soul rows and the item rows, each adding tweens to that chain. The
 * chain plays once entry completes. The first tap on OnClickNextPage jumps the animation to its
 * end; a later tap chooses the next scene by whether a matching id was given. Dispose destroys the
 * rows and the texture holders created per entry, and resets the counter.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Sound;
using Scenes.ExpeditionMenu.Result;
using Scenes.ExpeditionMenu.Solo;

namespace Jalriren.SceneController
{
	public class ExpeditionResultDropSceneController : SceneControllerBase
	{
		ExpeditionResultVO _expeditionResultVO;
		/// <summary>
		/// Negative means a solo battle; Initialize defaults it to -1, and OnClickNextPage branches
		/// on its sign.
		/// </summary>
		int _matchingId;
		bool _isJoin;

		/// <summary>
		/// The value the money tween animates; Awake binds it to the money text, so each tween step
		/// updates the label.
		/// </summary>
		ReactiveProperty<int> _money = new ReactiveProperty<int>(0);

		[SerializeField]
		Button _fullScreenButton = null;

		[SerializeField]
		GameObject _rankUpWindowPrefab = null; 

		[SerializeField]
		Text _regionNameText = null;
		[SerializeField]
		Text _mapNameText = null;

		[SerializeField]
		Texture2D _swordSoulIcon = null;
		[SerializeField]
		Texture2D _spearSoulIcon = null;
		[SerializeField]
		Texture2D _axeSoulIcon = null;
		[SerializeField]
		Texture2D _bowSoulIcon = null;
		[SerializeField]
		Texture2D _magicSoulIcon = null;
		[SerializeField]
		Texture2D _healSoulIcon = null;
		[SerializeField]
		Texture2D _almightySoulIcon = null;

		[SerializeField]
		GameObject _getSoulsListItemPrefab = null;
		[SerializeField]
		GameObject _getSoulsListGO = null;
		[SerializeField]
		GameObject _NonGetSoulTextGO = null;

		ItemIconTextures _itemIconTextures;
		[SerializeField]
		GameObject _itemIconTexturesPrefab = null;

		PopupRewardTextures _popupRewardTextures;
		[SerializeField]
		GameObject _popupRewardTexturesPrefab = null;

		[SerializeField]
		GameObject _getItemsListItemPrefab = null;
		[SerializeField]
		GameObject _getItemsListGO = null;
		[SerializeField]
		GameObject _notGetItemTextGO = null;

		[SerializeField]
		GameObject _rankDiffGO = null;

		[SerializeField]
		Text _moneyText = null;

		[SerializeField]
		GameObject _openAreaPrefab = null;

		SEContainer _seContainer;

		GoTweenChain _tweenChain;
		/// <summary>
		/// Counts every tween added during entry, so OnClickNextPage can tell whether anything was
		/// animated.
		/// </summary>
		int _tweenNum;

		public override string sceneName { get { return "ExpeditionResultDrop"; } }
		public override string bgmName { get { return bgmContinued; } }
		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }

		protected override void Awake ()
		{
			base.Awake ();

			_seContainer = GetComponent<SEContainer> ();

			_money.SubscribeToText (_moneyText);

			// Runs on each entry, so the chain, the counter and the texture holders are rebuilt
			// each time. Dispose releases them on quit. Call order sets play order: money, then
			// the soul group, then the item rows one by one.
			onBeforeEnter += () => {
				_tweenChain = new GoTweenChain ();
				_tweenNum = 0;

				_itemIconTextures = Instantiate (_itemIconTexturesPrefab).GetComponent<ItemIconTextures> ();
				_popupRewardTextures = Instantiate (_popupRewardTexturesPrefab).GetComponent<PopupRewardTextures> ();

				_regionNameText.text = _expeditionResultVO.region_name;
				_mapNameText.text = _expeditionResultVO.map_name;

				// All three methods below append to _tweenChain, so it must exist before they run.
				SetMoneyNum ();
				InstantiateSoulsListItems ();
				InstantiateItemsListItems ();
				_rankDiffGO.SetActive (_isJoin);
			};

			onEnterComplete += () => {
				// Playing waits until entry completes, so the animation is not hidden by the
				// transition.
				if(_tweenChain != null)
					_tweenChain.play ();
			};
		}

		/// <summary>
		/// Must be called before the scene enters, because onBeforeEnter reads _expeditionResultVO
		/// without a null check.
		/// </summary>
		public void Initialize(ExpeditionResultVO expeditionResultVO, int matchingId = -1, bool isJoin = false)
		{
			_expeditionResultVO = expeditionResultVO;
			_matchingId = matchingId;
			_isJoin = isJoin;
		}

		/// <summary>
		/// Tweens _money.Value up to the result's money over one second and plays a sound effect
		/// when the tween starts. For example, 500 money counts the label from 0 to 500. With zero
		/// money, no tween is added and the label stays at 0.
		/// </summary>
		void SetMoneyNum()
		{
			if(_expeditionResultVO.money == 0)
				return;

			var tweenConfig = new GoTweenConfig ();
			tweenConfig.intProp ("Value", _expeditionResultVO.money);
			tweenConfig.onInit (tween => {
				_seContainer.PlaySE();
			});

			_tweenChain.append (Go.to (_money, 1f, tweenConfig));
			_tweenNum++;
		}

		void InstantiateItemsListItems()
		{
			var itemNum = 0;

			var rect = _getItemsListGO.transform as RectTransform;
			// Resets the list's vertical scroll to the top before the new rows are added.
			rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, 0f);

			// Soul items are left out here because InstantiateSoulsListItems shows them. Each
			// other item gets its own row, and its tween is appended, so the rows animate one
			// after another.
			_expeditionResultVO.itemVOs.Where (itemVO => !IsSoulItem (itemVO.code)).ForEach (itemVO => {
				var itemsListItem = Instantiate (_getItemsListItemPrefab).transform;
				var getItemsListItem = itemsListItem.GetComponent<GetItemsListItem>();

				// An item counts as a bonus when any bonus entry has the same item_index.
				var isBonus = _expeditionResultVO.bonusItemVOs.FirstOrDefault (a => a.item_index == itemVO.item_index) != null;

				getItemsListItem.SetData(itemVO, isBonus, _itemIconTextures, _popupRewardTextures);
				itemsListItem.transform.SetParent (_getItemsListGO.transform, false);

				_tweenChain.append (getItemsListItem.GetTween ());
				_tweenNum++;

				itemNum++;
			});

			// The "no items" text shows only when no non-soul item produced a row.
			_notGetItemTextGO.SetActive (itemNum == 0);
		}

		/// <summary>
		/// Builds one row for each of the seven soul kinds that was earned. All rows go into a
		/// single flow, which is appended to the chain as one step.
		/// </summary>
		void InstantiateSoulsListItems()
		{
			var soulsTweenFlow = new GoTweenFlow ();

			var soulCount = _expeditionResultVO.itemVOs.Count (itemVO => IsSoulItem (itemVO.code));

			if(soulCount > 0)
			{
				_NonGetSoulTextGO.SetActive (false);

				InstantiateSoulsListItem (Core.App.core.gameInfoVO.sword_soul_item_code, "刀", _swordSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.axe_soul_item_code, "斧", _axeSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.spear_soul_item_code, "槍", _spearSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.bow_soul_item_code, "弓", _bowSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.magic_soul_item_code, "術", _magicSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.heal_soul_item_code, "癒", _healSoulIcon, soulsTweenFlow);
				InstantiateSoulsListItem (Core.App.core.gameInfoVO.almighty_soul_item_code, "万能", _almightySoulIcon, soulsTweenFlow);

				_tweenChain.append (soulsTweenFlow);
			}
			else
			{
				_NonGetSoulTextGO.SetActive (true);
			}
		}

		/// <summary>
		/// Adds up num over all result entries with this code. For example, two entries of 3 and 2
		/// give one row showing 5. A kind with a zero total gets no row. Inserting at time 0 makes
		/// every soul row animate together.
		/// </summary>
		void InstantiateSoulsListItem(int itemCode, string label, Texture2D iconTexture, GoTweenFlow tweenFlow)
		{
			var soulNum = _expeditionResultVO.itemVOs.Where (itemVO => itemVO.code == itemCode).Select (itemVO => itemVO.num).Sum();
			if(soulNum != 0)
			{
				var go = Instantiate (_getSoulsListItemPrefab).transform;
				go.SetParent (_getSoulsListGO.transform, false);

				var soulsListItem = go.GetComponent<GetSoulsListItem> ();
				soulsListItem.SetData(soulNum, label, iconTexture);
				tweenFlow.insert (0f, soulsListItem.GetTween (0.5f));

				_tweenNum++;
			}
		}

		bool IsSoulItem(int itemCode)
		{
			return itemCode == Core.App.core.gameInfoVO.sword_soul_item_code ||
				itemCode == Core.App.core.gameInfoVO.spear_soul_item_code ||
					itemCode == Core.App.core.gameInfoVO.axe_soul_item_code ||
					itemCode == Core.App.core.gameInfoVO.bow_soul_item_code ||
					itemCode == Core.App.core.gameInfoVO.magic_soul_item_code ||
					itemCode == Core.App.core.gameInfoVO.heal_soul_item_code ||
					itemCode == Core.App.core.gameInfoVO.almighty_soul_item_code;
		}

		public void OnClickNextPage()
		{
			// A tap while the animation runs only completes it. The player must tap again to
			// leave.
			if(_tweenNum > 0 && _tweenChain.state != GoTweenState.Complete)
			{
				_tweenChain.complete ();
				return;
			}

			if(_matchingId < 0) //ソロバトル終了時
			{
				// Solo battle. When the rental unit's owner is already a friend, the area list
				// loads first. The rank-up window shows only if ranks were gained, and the
				// new-area dialog comes last.
				if(_expeditionResultVO.rental_owner_is_friend)
				{
					if(_expeditionResultVO.up_rank_num == 0)
					{
						LoadAreaListScene(()=>{
							SceneLoader.Instance.EnterOverlay();
							OpenNewAreaDialogWindow();
						});
					}
					else
					{
						LoadAreaListScene(()=>{
							SceneLoader.Instance.EnterOverlay();
							OpenRankUpWindow(()=>{
								OpenNewAreaDialogWindow();
							});
						});
					}
				}
				else
				{
					// The rental unit is taken as the first party unit the player does not own,
					// and it is passed to the friend application scene.
					var rentalUnitVO = App.core.fieldPartyUnitVOs.FirstOrDefault(unitVO=> !unitVO.isOwn);

					App.sceneLoader.LoadSceneAsync("FriendApplication", (controller) => {
						var friendApplicationSceneController = controller as FriendApplicationSceneController;

						friendApplicationSceneController.BuildLoadAsseBundleNameList(rentalUnitVO);
					}, (controller) => {
						var friendApplicationSceneController = controller as FriendApplicationSceneController;

						// Two follow-ups are handed to the friend application controller: one
						// shows the rank-up window and then the new-area dialog, the other shows
						// only the dialog. That controller decides which one runs.
						friendApplicationSceneController.Initialize(rentalUnitVO, _expeditionResultVO, ()=>{
							OpenRankUpWindow(()=>{
								OpenNewAreaDialogWindow();
							});
						}, ()=>{
							OpenNewAreaDialogWindow();
						});
					}, true);
				}
			}
			else //降臨者バトル終了時
			{
				// After a raid battle, the candidate list and the friend-cap shop item are fetched
				// in turn before the raid friend application scene loads.
				App.proxy.friendProxy.RaidFriendList(_matchingId, (friendCandidateVOs, friendCount, friendMaxCount) => {
					App.proxy.paymentShopProxy.Item(App.core.gameInfoVO.increase_friend_max_num_item_code, (paymentShopVO) => {
						App.sceneLoader.LoadSceneAsync("RaidFriendsApplication", (scene) => {
							var raidControoler = scene as RaidFriendsApplicationSceneController;
							raidControoler.BuildLoadAsseBundleNameList(friendCandidateVOs);
						}, (scene) => {
							var raidControoler = scene as RaidFriendsApplicationSceneController;
							raidControoler.Initialize(friendCandidateVOs, paymentShopVO, friendCount, friendMaxCount);
						}, true);
					});
				}, (www) => {
					// On failure, the server message is read from response.head.message in the
					// JSON body. It is shown in a modal whose confirm action returns to the raid
					// menu.
					var obj = LitJson.JsonMapper.ToObject(www.text);
					var error_response = obj["response"];
					var error_head = error_response["head"];
					string error_message = (string)error_head["message"];

					var confirmWindow = ConfirmWindow.Build("確認", error_message, ()=>{
						SceneLoader.Instance.LoadSceneAsync("RaidMenu");
					}, "閉じる");

					WindowManager.OpenWithModal(confirmWindow, true);
				});
			}
		}

		/// <summary>
		/// Asks for the areas of the result's region. If there are any, it opens the area list for
		/// that region; if the list is empty, it loads the world and opens the region list. The
		/// callback runs after the chosen scene has been filled in either way.
		/// </summary>
		void LoadAreaListScene(Action onLoadSceneCallback)
		{
			App.proxy.fieldProxy.GetRegions (_expeditionResultVO.region_id, _expeditionResultVO.is_event, (areaVOList)=>{
				if(areaVOList.Count > 0)
				{
					App.sceneLoader.LoadSceneAsync ("SoloBattleAreaList", (scene) => {
						var areaListScene = scene as SoloBattleAreaListScene;
						areaListScene.SetHeaderTitle(_expeditionResultVO.region_name);
						areaListScene.CreateAreaButtons (areaVOList, _expeditionResultVO.is_event);

						onLoadSceneCallback();
					});
				}
				else
				{
					App.proxy.fieldProxy.LoadWorld (_expeditionResultVO.is_event, (regionVOList)=>{
						App.sceneLoader.LoadSceneAsync ("SoloBattleRegionList", (scene) => {
							var regionListScene = scene as SoloBattleRegionListScene;
							regionListScene.CreateRegionButtons (regionVOList, _expeditionResultVO.is_event);

							onLoadSceneCallback();
						});
					});
				}
			});
		}

		void OpenRankUpWindow(Action onCloseAction)
		{
			var rankUpWindow = Instantiate (_rankUpWindowPrefab).GetComponent<RankUpWindow> ();
			// onCloseAction is passed to the window, so the next step in the chain of dialogs runs
			// after the player closes it.
			rankUpWindow.Initialize (_expeditionResultVO.up_rank_num, _expeditionResultVO.up_max_ap, onCloseAction);
			WindowManager.OpenWithModal(rankUpWindow, true);
		}

		public void OpenNewAreaDialogWindow()
		{
			List<Dictionary<string, string>> areaList = _expeditionResultVO.open_areas;
			GameObject areaPrefab = this._openAreaPrefab;
			OpenAreaDialog.Show(areaPrefab, areaList);
		}

		protected override void OnQuitCompleteLocal()
		{
			// Sets Core.App.refreshGoKit once cleanup is done, after the scene has quit.
			Dispose ();
			Core.App.refreshGoKit = true;
		}

		public override void Dispose()
		{
			// Completing the chain first moves every tween to its end before the objects they
			// drive are destroyed.
			if(_tweenChain != null && _tweenChain.state != GoTweenState.Complete)
			{
				_tweenChain.complete ();
				_tweenChain = null;
			}

			foreach(Transform tr in _getItemsListGO.transform)
			{
				Destroy(tr.gameObject);
			}
			foreach(Transform tr in _getSoulsListGO.transform)
			{
				// Soul rows are disposed before they are destroyed, while item rows are only
				// destroyed.
				tr.GetComponent<GetSoulsListItem> ().Dispose ();
				Destroy(tr.gameObject);
			}

			_money.Value = 0;

			// The texture holders are instantiated on each entry, so they are destroyed here to
			// avoid keeping one copy per visit.
			if(_itemIconTextures != null)
			{
				Destroy (_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
			if(_popupRewardTextures != null)
			{
				Destroy (_popupRewardTextures.gameObject);
				_popupRewardTextures = null;
			}

			base.Dispose ();
		}
	}
}
