/*
 * Destroys every child of this object when given equipment; a null equipment leaves the children
 * as they are.
 */
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.UI
{
	public class EnchantStars : MonoBehaviour 
	{
		public Transform _enchantStarPrefab;

		public void InstantiateEnchantStars(EquipmentVO equipmentVO)
		{
			if(equipmentVO == null) return;

			// 既存のEnchantStar除去
			foreach (Transform tt in transform)
			{
				Destroy(tt.gameObject);
			}
		}
	}
}
