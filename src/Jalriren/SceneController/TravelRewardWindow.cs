using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The rewards of a finished training trip: the unit, its face scene once loaded, the gained values and
	/// one icon per rewarded item.
	/// </summary>
	public class TravelRewardWindow : WindowBase
	{
		[SerializeField]
		private UnitInfoGameObject _unitInfo;
		[SerializeField]
		private GameObject _unitFaceSceneParentGO;
		[SerializeField]
		private Text _rewardText;
		[SerializeField]
		private GameObject _itemIconPrefab;
		[SerializeField]
		private Transform _itemContent;

		public void Initialize(UnitVO unitVO, TravelRewardVO reward, ItemIconTextures itemIconTextures)
		{
			_unitInfo.SetData(unitVO);
			StringBuilder text = new StringBuilder();
			if (_itemIconPrefab.transform.parent == _itemContent)
			{
				_itemIconPrefab.SetActive(false);
			}
			// The reward's values are listed as sent: numbers as lines, item lists as icons.
			foreach (FieldInfo field in typeof(TravelRewardVO).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = reward == null ? null : field.GetValue(reward);
				if (value is int && (int)value != 0)
				{
					text.AppendLine(field.Name + " +" + value);
				}
				else if (value is IEnumerable && !(value is string))
				{
					foreach (object element in (IEnumerable)value)
					{
						ItemVO itemVO = element as ItemVO;
						if (itemVO == null)
						{
							continue;
						}
						text.AppendLine(itemVO.name + " x" + itemVO.num);
						GameObject icon = Instantiate(_itemIconPrefab);
						icon.name = "Item_" + itemVO.code;
						icon.transform.SetParent(_itemContent, false);
						icon.SetActive(true);
						(icon.GetComponent<ItemIcon>() ?? icon.AddComponent<ItemIcon>()).SetItemIcon(itemVO, itemIconTextures);
					}
				}
			}
			_rewardText.text = text.ToString().TrimEnd();
		}

		/// <summary>
		/// Shows the face scene when its asset arrives.
		/// </summary>
		public void SetUnitFaceScene(GameObject faceScenePrefab)
		{
			Transform faceScene = Instantiate(faceScenePrefab).transform;
			faceScene.SetParent(_unitFaceSceneParentGO.transform, false);
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
