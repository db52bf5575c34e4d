using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The unit's bonus mark, graded by its rarity; no unit hides it.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class BonusIcon : MonoBehaviour
	{
		/// <summary>
		/// One mark per rarity, index 0 for rarity 1.
		/// </summary>
		[SerializeField]
		private Sprite[] _raritySprites;

		public void SetBonusIcon(UnitVO unitVO)
		{
			Image image = GetComponent<Image>();
			if (unitVO == null)
			{
				image.enabled = false;
				return;
			}
			image.enabled = true;
			if (_raritySprites != null && unitVO.rarity >= 1 && unitVO.rarity <= _raritySprites.Length)
			{
				image.sprite = _raritySprites[unitVO.rarity - 1];
			}
		}
	}
}
