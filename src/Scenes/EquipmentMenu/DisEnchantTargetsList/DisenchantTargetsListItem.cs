/*
 * One row in a list of enchants that can be removed. It stores an enchant and its index, reports
 * both through onClick when the button is pressed, and tints a star icon to show whether the row
 * is selected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;

namespace Scenes.EquipmentMenu.DisEnchantTargetsList
{
	public class DisenchantTargetsListItem : MonoBehaviour
	{
		public System.Action<EnchantInfoVO, int> onClick;

		private int _indexInList;

		private EnchantInfoVO _enchantInfoVO;

		public void Awake ()
		{
			var button = transform.GetComponent<Button> ();
			button.onClick.RemoveAllListeners ();
			// The listener reads onClick and the stored fields at click time, so onClick may be
			// set after Awake and SetData may be called again later. Removing existing listeners
			// first keeps each press to one call.
			button.onClick.AddListener (() => onClick (_enchantInfoVO, _indexInList));
		}

		public void SetData (EnchantInfoVO enchantInfoVO, int index)
		{
			_enchantInfoVO = enchantInfoVO;
			_indexInList = index;

			transform.FindDeep (
				"DescriptionText"
			).GetComponent<Text> ().text = enchantInfoVO.description;
		}

		/// <summary>
		/// 選択中は星アイコンの色を変えて選択されていることを表示する
		/// </summary>
		/// <param name="selected">If set to <c>true</c> selected.</param>
		public void SetSelectedColor (bool selected)
		{
			// A selected row gets the fixed hex color on its star; an unselected row is reset to
			// white.
			var enchantStar = transform.FindDeep ("EnchantStar").GetComponent<Image> ();

			if (selected) {
				enchantStar.color = Utils.ConvertHexToColor (0x4C4C4CFF);	
			} else {
				enchantStar.color = Color.white;
			}
		}
	}
}
