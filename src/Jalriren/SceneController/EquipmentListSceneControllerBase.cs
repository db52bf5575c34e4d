/*
 * Before the scene enters, creates the shared equipment icon textures and rebuilds six scroll
 * views, one per equipment type, from App.core.equipmentVOs filtered by GetDefaultFilter. Each row
 * shows the equipment name. A click goes to OnClickListItemCallback, and a long tap, when the row
 * has a LongTap, goes to OnLongTapListItemCallback, each with the row's index within its type.
 * Wearer faces are looked up through FindAsset, so BuildLoadAsseBundleNameList is the step that
 * queues them before entry.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of the equipment list screens: own equipment in one scroll view per type (1..6: weapon, shield, armor, arms, legs, accessory).
	/// GetDefaultFilter picks the equipment; the subclass decides what a tap and a long tap do.
	/// </summary>
	public abstract class EquipmentListSceneControllerBase : SceneControllerBase
	{
		[SerializeField] GameObject _equipmentIconTexturesPrefab;
		[SerializeField] GameObject _equipmentRowPrefab;
		[SerializeField] ScrollRect _weaponsScrollRect;
		[SerializeField] ScrollRect _shieldsScrollRect;
		[SerializeField] ScrollRect _armorsScrollRect;
		[SerializeField] ScrollRect _armsScrollRect;
		[SerializeField] ScrollRect _lowerPartsScrollRect;
		[SerializeField] ScrollRect _accessoriesScrollRect;

		/// <summary>
		/// Shared by every row and handed to each list item; destroyed in Dispose.
		/// </summary>
		protected EquipmentIconTextures _equipmentIconTextures;

		/// <summary>
		/// Each of these lists is replaced wholesale by BuildRows on entry.
		/// </summary>
		protected List<EquipmentsListItemVO> _weaponsListItemVOs = new List<EquipmentsListItemVO>();
		protected List<EquipmentsListItemVO> _shieldsListItemVOs = new List<EquipmentsListItemVO>();
		protected List<EquipmentsListItemVO> _armorsListItemVOs = new List<EquipmentsListItemVO>();
		protected List<EquipmentsListItemVO> _armsListItemVOs = new List<EquipmentsListItemVO>();
		protected List<EquipmentsListItemVO> _lowerPartsListItemVOs = new List<EquipmentsListItemVO>();
		protected List<EquipmentsListItemVO> _accessoriesListItemVOs = new List<EquipmentsListItemVO>();

		protected abstract void OnClickListItemCallback(EquipmentVO equipmentVO, int itemIndex);

		protected abstract void OnLongTapListItemCallback(EquipmentVO equipmentVO, int itemIndex);

		/// <summary>
		/// The equipment listed; all of it by default.
		/// </summary>
		protected virtual IEnumerable<EquipmentVO> GetDefaultFilter(IEnumerable<EquipmentVO> currentFilter)
		{
			return currentFilter;
		}

		protected override void Awake()
		{
			base.Awake();
			// The textures are created before BuildRows runs, because BuildRows hands them to
			// every item it makes.
			onBeforeEnter += () =>
			{
				_equipmentIconTextures = Instantiate(_equipmentIconTexturesPrefab).GetComponent<EquipmentIconTextures>();
				_weaponsListItemVOs = BuildRows(1, _weaponsScrollRect);
				_shieldsListItemVOs = BuildRows(2, _shieldsScrollRect);
				_armorsListItemVOs = BuildRows(3, _armorsScrollRect);
				_armsListItemVOs = BuildRows(4, _armsScrollRect);
				_lowerPartsListItemVOs = BuildRows(5, _lowerPartsScrollRect);
				_accessoriesListItemVOs = BuildRows(6, _accessoriesScrollRect);
			};
		}

		/// <summary>
		/// Queues the face icons of the units wearing the equipment.
		/// </summary>
		public void BuildLoadAsseBundleNameList()
		{
			// A unit id of 0 means unequipped, so only worn equipment contributes, and each face
			// path is queued only once.
			foreach (var equipmentVO in App.core.equipmentVOs.Where(e => e.unit_id != 0))
			{
				var unitVO = UnitVO.FindBy(equipmentVO.unit_id);
				if (unitVO != null && !loadAssetBundleNameList.Contains(unitVO.face_icon_image_path))
				{
					loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
				}
			}
		}

		List<EquipmentsListItemVO> BuildRows(int type, ScrollRect scrollRect)
		{
			// Clears the rows from a previous build before new ones are added to the same content.
			foreach (Transform row in scrollRect.content)
			{
				Destroy(row.gameObject);
			}
			// The type filter runs first and the subclass filter second; ToList fixes the order
			// that the row indexes refer to.
			var equipmentVOs = GetDefaultFilter(App.core.equipmentVOs.Where(e => e.type == type)).ToList();
			var listItemVOs = new List<EquipmentsListItemVO>();
			for (int i = 0; i < equipmentVOs.Count; i++)
			{
				// A per-row copy, so each callback reports its own index; for example, the third
				// weapon reports 2.
				int index = i;
				var listItemVO = new EquipmentsListItemVO();
				listItemVO.equipmentVO = equipmentVOs[i];
				listItemVO.equipmentIconTexture = _equipmentIconTextures;
				var unitVO = equipmentVOs[i].unit_id == 0 ? null : UnitVO.FindBy(equipmentVOs[i].unit_id);
				// Unequipped equipment, or a wearer that cannot be found, leaves the texture null.
				listItemVO.equippingUnitTexture = unitVO == null ? null : FindAsset<Texture2D>(unitVO.face_icon_image_path);
				listItemVO.callback = vo => OnClickListItemCallback(vo, index);
				listItemVO.longTapCallback = vo => OnLongTapListItemCallback(vo, index);
				listItemVOs.Add(listItemVO);

				var rowGO = Instantiate(_equipmentRowPrefab);
				rowGO.transform.SetParent(scrollRect.content, false);
				rowGO.SetActive(true);
				rowGO.FindDeep<Text>("NameText").text = listItemVO.equipmentVO.name;
				// The click goes through listItemVO.callback, so changing an item's callback
				// changes what its row does.
				rowGO.GetComponent<Button>().onClick.AddListener(() => listItemVO.callback(listItemVO.equipmentVO));
				var longTap = rowGO.GetComponent<LongTap>();
				// A row without a LongTap component has no long-tap action.
				if (longTap != null)
				{
					longTap.onLongTap = () => listItemVO.longTapCallback(listItemVO.equipmentVO);
				}
			}
			return listItemVOs;
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			// Base disposal runs first; the textures are then destroyed and the field cleared, so
			// a second Dispose skips them.
			if (_equipmentIconTextures != null)
			{
				Destroy(_equipmentIconTextures.gameObject);
				_equipmentIconTextures = null;
			}
		}
	}
}
