/*
 * Manages the eight-slot grid of equipped active abilities for one unit. Draggable icons come from
 * the unit's saved equipment or from a source list. On release, an icon's local position is turned
 * into a slot, checked against the skill/magic split and the unit's per-kind limits, and then
 * snapped in, replaced or destroyed. The dictionary keyed by client slot index (0–7) is the shared
 * state: every placement and removal edits it, and the slot highlight frames and lock icons are
 * derived from it. The owner is notified through the callback whenever the dictionary changes.
 * Initialize must run before any icon is created or released, because those paths read the unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Util;
using Jalriren.Sound;

namespace Jalriren.SceneController
{
	public class EquipActiveAbilitiesList : MonoBehaviour
	{
		/// <summary>
		/// SLOTS_U serves as the number of slots per kind: client slots 0–3 hold non-magic
		/// abilities and 4–7 magic ones. Eight slots over SLOTS_V rows gives four columns.
		/// </summary>
		private const int SLOTS_U = 4;
		private const int SLOTS_V = 2;

		/// <summary>
		/// The slot pitch is 112 horizontally and 105 vertically. The release bounds 448 and -205
		/// in ReleaseDragIconCallBack equal four horizontal pitches and two vertical pitches less
		/// the last gap.
		/// </summary>
		private const float SLOT_WIDTH = 100;
		private const float SPACE_X = 12;
		private const float SLOT_HEIGHT = 100;
		private const float SPACE_Y = 5;


		[SerializeField]
		private GameObject _activeDragIconPrefab;
		[SerializeField]
		private GameObject _lockSkilIconPrefab;
		[SerializeField]
		private SEContainer skillSelectSE;
		[SerializeField]
		private SEContainer cancelSE;

		/// <summary>
		/// Keys are client slot indices and values are the icons placed there. An icon dragged from
		/// the source list enters the dictionary only once it is released on a valid slot, and lock
		/// icons are never stored here. The public getter returns the live dictionary, so callers
		/// share this same instance.
		/// </summary>
		private Dictionary<int,ActiveAbilityDragIcon>				_equipActiveAbilityIconDictionary = new Dictionary<int, ActiveAbilityDragIcon>();
		public Dictionary<int,ActiveAbilityDragIcon> equipActiveAbilityIconDictionary {
			get{
				return _equipActiveAbilityIconDictionary;
			}
		}

		/// <summary>
		/// Frames are looked up lazily by the names SignalFrame0 to SignalFrame7 under this
		/// transform, and each access of the property retries any entry still null.
		/// </summary>
		private UnityEngine.GameObject[] _signalFrameGOs = new UnityEngine.GameObject[8];
		private UnityEngine.GameObject[] signalFrameGOs{
			get{
				for(int i = 0; i < 8; i++){
					if(_signalFrameGOs[i] == null){
						_signalFrameGOs[i] = transform.FindDeep("SignalFrame" + i);
					}
				}
				return _signalFrameGOs;
			}
		}
		/// <summary>
		/// Every icon and lock icon is parented to this "List" object, so all localPosition values
		/// in this class are in its space.
		/// </summary>
		private GameObject _equipsListGO;
		private GameObject equipsListGO{
			get{
				if(_equipsListGO == null){
					_equipsListGO = transform.FindDeep("List");
				}
				return _equipsListGO;
			}
		}

		private UnitVO _unitVO;
		/// <summary>
		/// Invoked only after a release that changed the dictionary, not when an icon merely snaps
		/// back to its own slot.
		/// </summary>
		private Action _onSkillIconSetCallBack;

		/// <summary>
		/// Must run before any other public method, since icon creation and release read _unitVO
		/// and may invoke the callback.
		/// </summary>
		public void Initialize(UnitVO unitVO, Action onSkillIconSetCallBack){
			_unitVO = unitVO;
			_onSkillIconSetCallBack = onSkillIconSetCallBack;
		}

		/// <summary>
		/// Restores an already-equipped ability. The VO's own index is a server slot, converted to
		/// a client slot; the icon is centered there and registered in the dictionary at once,
		/// overwriting any entry for that slot.
		/// </summary>
		public void InstantiateIconInEquipListFirst(ActiveAbilityVO activeAbilityVO,Texture2D iconTexture, SkillIconAsset skillIconAsset){
			Transform dragIcon = Instantiate(_activeDragIconPrefab).transform;
			int slotIndex = ConvertServerSlotIndexToClientSlotIndex(activeAbilityVO.index);
			dragIcon.SetParent(equipsListGO.transform,false);
			dragIcon.localPosition = new UnityEngine.Vector3(ConvertSlotIdToLocalPosX(slotIndex), ConvertSlotIdToLocalPosY(slotIndex),0);
			ActiveAbilityDragIcon dragIconScript = dragIcon.GetComponent<ActiveAbilityDragIcon>();

			_equipActiveAbilityIconDictionary[slotIndex] = dragIconScript;

			dragIconScript.SetData(activeAbilityVO,iconTexture, skillIconAsset,_unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO),slotIndex);
			dragIconScript.SetDragIcon(
				onClick : () => { SetVibrationFrameActive(dragIconScript);},
				onRelease : () => { ReleaseDragIconCallBack(dragIcon); },
				release_Immediately : false
			);
		}

		/// <summary>
		/// Works like InstantiateIconInEquipListFirst, except the caller supplies a client slot
		/// index (0–7) directly, such as one returned by GetEmptySlotIndex.
		/// </summary>
		public void InstantiateIconInEquipList(ActiveAbilityVO activeAbilityVO, int slotIndex, UnityEngine.Texture2D iconTexture, SkillIconAsset skillIconAsset){
			Transform dragIcon = Instantiate(_activeDragIconPrefab).transform;
			dragIcon.SetParent(equipsListGO.transform,false);
			dragIcon.localPosition = new UnityEngine.Vector3(ConvertSlotIdToLocalPosX(slotIndex), ConvertSlotIdToLocalPosY(slotIndex),0);
			ActiveAbilityDragIcon dragIconScript = dragIcon.GetComponent<ActiveAbilityDragIcon>();

			_equipActiveAbilityIconDictionary[slotIndex] = dragIconScript;

			dragIconScript.SetData(activeAbilityVO,iconTexture, skillIconAsset,_unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO),slotIndex);
			dragIconScript.SetDragIcon(
				onClick : () => { SetVibrationFrameActive(dragIconScript); },
				onRelease : () => { ReleaseDragIconCallBack(dragIcon); },
				release_Immediately : false
			);
		}

		/// <summary>
		/// Skills sources list からアクティブアビリティアイコンを生成し、装着一覧から枠外し用のドラッグ状態としてインスタンス化します
		/// </summary>
		/// <param name="screenPosX">Screen position x.</param>
		/// <param name="screenPosY">Screen position y.</param>
		/// <param name="activeAbilityVO">Active ability vo.</param>
		/// <param name="iconTexture">Icon texture.</param>
		/// <param name="skillIconAsset">Skill icon asset.</param>
		/// <param name="scrollRects">Scroll rects.</param>
		public void InstantiateIconFromActivesList(float screenPosX,float screenPosY,ActiveAbilityVO activeAbilityVO,UnityEngine.Texture2D iconTexture, SkillIconAsset skillIconAsset, List<ScrollRect> scrollRects){
			// Unlike the other two creators, this one does not place the icon in a slot or add it
			// to the dictionary. It is given slot -1, and ReleaseDragIconCallBack decides whether
			// it gets a slot.
			Transform dragIcon = Instantiate(_activeDragIconPrefab).transform;
			dragIcon.SetParent(equipsListGO.transform,false);
			ActiveAbilityDragIcon dragIconScript = dragIcon.GetComponent<ActiveAbilityDragIcon>();
			dragIconScript.SetData(activeAbilityVO,iconTexture, skillIconAsset,_unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO),inEquipSlot: -1);
			dragIconScript.SetDragIcon (
				onClick: () => { 
					SetVibrationFrameActive(dragIconScript);
					foreach(var scrollRect in scrollRects){
						scrollRect.enabled = false;
					}
				},
				onRelease: () => { 
					ReleaseDragIconCallBack(dragIcon);
					foreach(var scrollRect in scrollRects){
						scrollRect.enabled = true;
					}
				},
				release_Immediately: true
			);
			// The new icon has no slot position yet, so it starts under the given screen point.
			dragIconScript.SetUIPosFromScreenPos(new UnityEngine.Vector2(screenPosX,screenPosY));
		}

		/// <summary>
		/// For each kind, 4 minus the unit's limit lock icons go onto the highest-numbered empty
		/// slots. Example: skill_limit_count 2 with slot 3 equipped gives loopCount 2, so slots 2
		/// and 1 get locks and slot 0 stays open.
		/// </summary>
		public void InstantiateSkillLockIcons(){
			// Old locks are removed first so that the rebuild after each release does not stack
			// markers. Unity defers Destroy, so the old locks vanish at the end of the frame.
			DestroySkillLockIcon();

			int loopCount;
			int createdCount; 
			loopCount = SLOTS_U - _unitVO.skill_limit_count;
			createdCount = 0;
			for(int clientSlotIndex = SLOTS_U - 1;clientSlotIndex >= 0; clientSlotIndex--){
				// With a limit of 4, loopCount is 0 and no lock is made. Occupied slots are
				// skipped and do not count toward loopCount.
				if(loopCount == createdCount){
					break;
				}
				if(!_equipActiveAbilityIconDictionary.Keys.Contains(clientSlotIndex)){
					var lockIcon = Instantiate(_lockSkilIconPrefab).transform;
					// DestroySkillLockIcon finds these objects by this exact name, so the two
					// strings must match.
					lockIcon.name = "SkillLockIcon";
					lockIcon.SetParent(equipsListGO.transform,false);
					lockIcon.localPosition = new UnityEngine.Vector2(ConvertSlotIdToLocalPosX(clientSlotIndex), ConvertSlotIdToLocalPosY(clientSlotIndex));
					createdCount ++;
				}
			}

			loopCount = SLOTS_U - _unitVO.magic_limit_count;
			createdCount = 0;
			// Applies the same scheme to the magic half, walking slots 7 down to 4 against
			// magic_limit_count.
			for(int clientSlotIndex = SLOTS_U * SLOTS_V - 1; clientSlotIndex >= SLOTS_U; clientSlotIndex--){
				if(loopCount == createdCount){
					break;
				}
				if(!_equipActiveAbilityIconDictionary.Keys.Contains(clientSlotIndex)){
					var lockIcon = Instantiate(_lockSkilIconPrefab).transform;
					lockIcon.name = "SkillLockIcon";
					lockIcon.SetParent(equipsListGO.transform,false);
					lockIcon.localPosition = new UnityEngine.Vector2(ConvertSlotIdToLocalPosX(clientSlotIndex), ConvertSlotIdToLocalPosY(clientSlotIndex));
					createdCount ++;
				}
			}
		}

		/// <summary>
		/// The ReleaseDragIconCallBack
		/// ドラッグアイコン状態から手を止めた(リリースした)時のコールバック関数
		/// </summary>
		/// <param name="dragIcon">Drag icon.</param>
		public void ReleaseDragIconCallBack(UnityEngine.Transform dragIcon){
			// Decides the released icon's fate purely from its local position inside the List
			// object, then rebuilds the lock icons.
			var activeIconScript = dragIcon.GetComponent<ActiveAbilityDragIcon>();

			SetVibrationFrameNonActive();

			//スロットの外側の座標であるとき
			float posX = dragIcon.transform.localPosition.x;
			float posY = dragIcon.transform.localPosition.y;
			bool outOfTheSlots = false;
			// The grid area is x in (0, 448) and y in (-205, 0); a position on or beyond either
			// edge counts as outside.
			if(posX <= 0 || 448 <= posX){
				outOfTheSlots = true;
			}
			if(posY >= 0 || -205 >= posY){
				outOfTheSlots = true;
			}
			// This inverts the ConvertSlotIdTo* mapping: floor(x/112) gives the column, times 2,
			// plus floor(-y/105) for the row. Example: (170, -120) gives column 1 and row 1, so
			// slot 3, whose center is (162, -155). A drop in a gap between slots falls into the
			// slot to its left or above.
			int slotIndex = (int)(UnityEngine.Mathf.Floor(posX / (SLOT_WIDTH + SPACE_X))) * SLOTS_V + (int)UnityEngine.Mathf.Floor(-posY / (SLOT_HEIGHT + SPACE_Y)); 

			float slotCenterPosX = ConvertSlotIdToLocalPosX(slotIndex);
			float slotCenterPosY = ConvertSlotIdToLocalPosY(slotIndex);
			bool arrangeChanged = false;
			// Outside the grid, an equipped icon is unequipped with the cancel sound, while a
			// fresh icon from the list is discarded without a sound.
			if(outOfTheSlots){
				//スロットから外れた位置でドラッグを止めたら、削除する
				if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
					_equipActiveAbilityIconDictionary.Remove(_equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript).Key);
					this.cancelSE.PlaySE();
					arrangeChanged = true;
				}
				activeIconScript.ShrinkAndDestroy();
			}else{//スロット枠内でリリースした場合
				//装着条件と格納条件を満たすスロットだったとき
				if(AbleToSetIconToSlot(activeIconScript,slotIndex)){

					if(!_unitVO.AbleToSetActiveAbilityCheck(activeIconScript.activeAbilityVO)){
						if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
							_equipActiveAbilityIconDictionary.Remove(_equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript).Key);
							arrangeChanged = true;
						}
						activeIconScript.ShrinkAndDestroy();
						WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "「" + _unitVO.job_name + "」はこの技・術を使用することができません",null,"閉じる"));
					}else{
						this.skillSelectSE.PlaySE();

						//移動するのに置換先のアイコンと自身のソースアイコンが同じであれば無視する(もとにあった場所に戻す)
						var prevActiveIconSet = false;
						// For an equipped icon dropped on its own slot, the dictionary is
						// unchanged and the icon just snaps back. Otherwise its old slot is freed,
						// and any icon on the target is destroyed rather than swapped.
						if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
							var prevActiveIconInfo = _equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript);
							if(prevActiveIconInfo.Key != slotIndex){
								if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
									_equipActiveAbilityIconDictionary.Remove(_equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript).Key);
								}
								if(_equipActiveAbilityIconDictionary.Keys.Contains(slotIndex) &&
									_equipActiveAbilityIconDictionary[slotIndex] != activeIconScript){//置換先に別のアイコンが存在するとき
										_equipActiveAbilityIconDictionary[slotIndex].ShrinkAndDestroy();
								}
								_equipActiveAbilityIconDictionary[slotIndex] = activeIconScript;
								prevActiveIconSet = true;
							}
						}else{
							// For a new icon from the list, any icon occupying the target slot is
							// destroyed and replaced.
							if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
								_equipActiveAbilityIconDictionary.Remove(_equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript).Key);
							}
							if(_equipActiveAbilityIconDictionary.Keys.Contains(slotIndex) &&
								_equipActiveAbilityIconDictionary[slotIndex] != activeIconScript){//置換先に別のアイコンが存在するとき
									_equipActiveAbilityIconDictionary[slotIndex].ShrinkAndDestroy();
							}

							_equipActiveAbilityIconDictionary[slotIndex] = activeIconScript;
							prevActiveIconSet = true;
						}

						if(prevActiveIconSet){
							arrangeChanged = true;
						}
						// Snaps the icon to the target slot's center; for a drop on its own slot
						// this returns it to its original place.
						dragIcon.localPosition = new UnityEngine.Vector3(slotCenterPosX,slotCenterPosY,0);
					}
				}else{
					//差し込めなかった位置でドラッグを止めたら、削除する
					if(_equipActiveAbilityIconDictionary.Values.Contains(activeIconScript)){
						_equipActiveAbilityIconDictionary.Remove(_equipActiveAbilityIconDictionary.First(dic => dic.Value == activeIconScript).Key);
						arrangeChanged = true;
					}
					this.cancelSE.PlaySE();
					activeIconScript.ShrinkAndDestroy();
				}
			}
			if(arrangeChanged){
				_onSkillIconSetCallBack();
			}
			//装着一覧にガードする項目を生成
			InstantiateSkillLockIcons();
		}

		//enumのserverIndexからリスト用のclientSlotIndex(0~7)に変更
		private int ConvertServerSlotIndexToClientSlotIndex(int ServerSlotIndex){
			// Server slots 1–4 map to client 0–3 and server 11–14 to client 4–7; for example,
			// server 12 becomes 12 - 7 = 5.
			if(ServerSlotIndex <= 10){
				return ServerSlotIndex - 1;
			}else{
				return ServerSlotIndex - 1 - 6;
			}
		}
		//リストのslotIndex(0~7)からenumのserverIndexに変更
		public int ConvertClientSlotIndexToServerSlotIndex(int ClientSlotIndex){
			// The inverse mapping sends client 0–3 to server 1–4 and client 4–7 to server 11–14;
			// for example, client 6 becomes 13.
			if(ClientSlotIndex <= SLOTS_U - 1){
				return ClientSlotIndex + 1;
			}else{
				return ClientSlotIndex + 1 + 6;
			}
		}

		/// <summary>
		/// Ableset the property of icon to slot.
		/// アイコンを指定したスロットに装着できるかを返します
		/// </summary>
		/// <returns><c>true</c>, if to set icon to slot was ableed, <c>false</c> otherwise.</returns>
		/// <param name="dragIcon">Drag icon.</param>
		/// <param name="slotIndex">Slot index.</param>
		private bool AbleToSetIconToSlot(ActiveAbilityDragIcon dragIcon, int slotIndex){
			// 技・術条件の照合
			if((dragIcon.activeAbilityVO.magic_flg && 4 <= slotIndex && slotIndex <= 7)
				|| (!dragIcon.activeAbilityVO.magic_flg && 0 <= slotIndex && slotIndex <= 3)
			){
				//すでに装着済みの技・術を調整した設定であるとき
				if(_equipActiveAbilityIconDictionary.ContainsValue(dragIcon)){
					// An icon already in the dictionary may move to any slot of its own kind,
					// because moving it does not raise that kind's count.
					return true;
				}

				//技か術 かそれぞれの格納数を超えているとき
				if(dragIcon.activeAbilityVO.magic_flg ){
					// At the limit, a new icon is accepted only onto a slot that already holds the
					// same kind, which it then replaces. Example: with magic_limit_count 2 and
					// magic at slots 4 and 5, a drop on 5 is allowed but a drop on 6 is not.
					if(_equipActiveAbilityIconDictionary.Where(dic => dic.Value.activeAbilityVO.magic_flg).Count() >= _unitVO.magic_limit_count){
						if(_equipActiveAbilityIconDictionary.Keys.Contains(slotIndex) && _equipActiveAbilityIconDictionary[slotIndex].activeAbilityVO.magic_flg){
							return true;
						}else{
							return false;
						}
					}
					return true;
				}else{
					// Applies the same rule to non-magic abilities against skill_limit_count.
					if(_equipActiveAbilityIconDictionary.Where(dic => !dic.Value.activeAbilityVO.magic_flg).Count() >= _unitVO.skill_limit_count){
						if(_equipActiveAbilityIconDictionary.Keys.Contains(slotIndex) && !_equipActiveAbilityIconDictionary[slotIndex].activeAbilityVO.magic_flg){
							return true;
						}else{
							return false;
						}
					}
					return true;
				}
			}else{
				// Rejects the wrong half of the grid for this kind, and likewise any index outside
				// 0–7.
				return false;
			}
		}

		/// <summary>
		/// Sets the vibration frame active.
		/// 装着条件を満たしたスロットに枠の表示
		/// </summary>
		/// <param name="dragIcon">Drag icon.</param>
		private void SetVibrationFrameActive(ActiveAbilityDragIcon dragIcon){
			// Frame i is lit when the dragged icon could be dropped on client slot i, using the
			// same rule that the release applies.
			for (int i = 0; i < signalFrameGOs.Length; i++) {
				signalFrameGOs[i].GetComponent<UnityEngine.UI.Image>().enabled = AbleToSetIconToSlot(dragIcon,i);
			}
		}
		/// <summary>
		/// Sets the vibration frame non active.
		/// 装着条件を満たしたスロットに枠の表示を消去
		/// </summary>
		private void SetVibrationFrameNonActive(){
			// Hides all eight frames; this runs at the start of every release.
			for (int i = 0; i < signalFrameGOs.Length; i++) {
				signalFrameGOs[i].GetComponent<UnityEngine.UI.Image>().enabled = false;
			}
		}

		public int GetEmptySlotIndex(bool magicFlg){
			// Returns the first client slot of the given kind that is absent from the dictionary,
			// or -1 if all four are taken. Lock icons are not in the dictionary, so a locked slot
			// counts as empty here.
			int slotIndex = -1;
			int clientSlotIndexBegining = !magicFlg ? 0 : SLOTS_U;
			for(int i = clientSlotIndexBegining; i <= clientSlotIndexBegining + SLOTS_U - 1; i++){
				if(!_equipActiveAbilityIconDictionary.Keys.Contains(i)){
					slotIndex = i;
					break;
				}
			}
			return slotIndex;
		}

		/// <summary>
		/// スロットIDから、[装着済みアイコン一覧]オブジェクトのローカルポジションに変換
		/// </summary>
		/// <returns>The slot identifier to local position x.</returns>
		/// <param name="slotIndex">Slot index.</param>
		private float ConvertSlotIdToLocalPosX(int slotIndex){
			// The column is slotIndex / 2 by integer division, so slots 0 and 1 share x = 50,
			// slots 2 and 3 share x = 162, and so on up to 386 for slots 6 and 7.
			return (slotIndex / SLOTS_V) * (SLOT_WIDTH + SPACE_X) + SLOT_WIDTH / 2;
		}
		/// <summary>
		/// スロットIDから、[装着済みアイコン一覧]オブジェクトのローカルポジションに変換
		/// </summary>
		/// <returns>The slot identifier to local position y.</returns>
		/// <param name="slotIndex">Slot index.</param>
		private float ConvertSlotIdToLocalPosY(int slotIndex){
			// Even slots sit on the top row at y = -50 and odd slots on the bottom row at y =
			// -155.
			return - (slotIndex % SLOTS_V) * (SLOT_HEIGHT + SPACE_Y) - SLOT_HEIGHT / 2;
		}

		/// <summary>
		/// Destroys the skill lock icon.
		/// </summary>
		private void DestroySkillLockIcon(){
			// Only children named SkillLockIcon are removed; equipped and dragged icons under the
			// same parent stay.
			foreach (Transform child in equipsListGO.transform) {
				if(child.name == "SkillLockIcon"){
					Destroy(child.gameObject);
				}
			}
		}
		/// <summary>
		/// Destroys all equip icon and skill lock icon.
		/// </summary>
		public void DestroyAllEquipIcon(){
			// Destroys every child, including lock icons and any icon in mid-drag, but leaves the
			// dictionary untouched; Dispose clears the dictionary as well.
			foreach (Transform child in equipsListGO.transform) {
				Destroy(child.gameObject);
			}
		}

		public void Dispose(){
			// Clearing the dictionary first means no entry still points to an icon that is pending
			// destruction.
			_equipActiveAbilityIconDictionary.Clear();
			DestroyAllEquipIcon();
		}
	}
}
