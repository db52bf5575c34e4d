/*
 * Shows a unit's info, face icon and six slot names, with "なし" for an empty slot, and steps with
 * wrap-around through the list passed to Initialize. Show reads face icons through FindAsset, so
 * BuildLoadAsseBundleNameList is the step that queues them before entry.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A unit's equipment, slot by slot, with switching between the units of the current party.
	/// </summary>
	public class EquipChangeSceneController : SceneControllerBase
	{
		[SerializeField]
		private UnitInfoGameObject _unitInfo;
		[SerializeField]
		private Text _weaponText;
		[SerializeField]
		private Text _shieldText;
		[SerializeField]
		private Text _armorText;
		[SerializeField]
		private Text _armText;
		[SerializeField]
		private Text _lowerPartText;
		[SerializeField]
		private Text _accessoryText;

		private UnitVO _unitVO;
		private List<UnitVO> _switchableUnitVOs = new List<UnitVO>();

		public override string sceneName
		{
			get { return "EquipChange"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// Queues the face icons of the party's units, the ones this screen can switch between.
		/// </summary>
		public void BuildLoadAsseBundleNameList()
		{
			foreach (UnitVO unitVO in App.core.unitVOs)
			{
				// Only current-party units are queued, and each path only once.
				if (unitVO.in_current_party && !loadAssetBundleNameList.Contains(unitVO.face_icon_image_path))
				{
					loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
				}
			}
		}

		public void Initialize(UnitVO unitVO, List<UnitVO> switchableUnitVOs)
		{
			// A null list becomes empty, which makes Step do nothing.
			_switchableUnitVOs = switchableUnitVOs ?? new List<UnitVO>();
			Show(unitVO);
		}

		public void OnClickNextUnitButton()
		{
			Step(1);
		}

		public void OnClickPrevUnitButton()
		{
			Step(-1);
		}

		private void Step(int step)
		{
			if (_switchableUnitVOs.Count == 0)
			{
				return;
			}
			int index = _switchableUnitVOs.IndexOf(_unitVO);
			// A unit that is not in the list (IndexOf gives -1) jumps to the first entry.
			// Otherwise the index wraps both ways: with 3 units, index 0 and step -1 give ((-1 %
			// 3) + 3) % 3 = 2, and index 2 with step 1 gives 0.
			index = ((index < 0 ? 0 : index + step) % _switchableUnitVOs.Count + _switchableUnitVOs.Count) % _switchableUnitVOs.Count;
			Show(_switchableUnitVOs[index]);
		}

		private void Show(UnitVO unitVO)
		{
			_unitVO = unitVO;
			// A null unit is shown with no face and "なし" in every slot.
			_unitInfo.SetData(unitVO, unitVO == null ? null : FindAsset<Texture2D>(unitVO.face_icon_image_path));
			_weaponText.text = NameOf(unitVO == null ? null : unitVO.weapon);
			_shieldText.text = NameOf(unitVO == null ? null : unitVO.shield);
			_armorText.text = NameOf(unitVO == null ? null : unitVO.armor);
			_armText.text = NameOf(unitVO == null ? null : unitVO.arm);
			_lowerPartText.text = NameOf(unitVO == null ? null : unitVO.lower_part);
			_accessoryText.text = NameOf(unitVO == null ? null : unitVO.accessory);
		}

		private static string NameOf(EquipmentVO equipmentVO)
		{
			return equipmentVO == null ? "なし" : equipmentVO.name;
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
