/*
 * Fills one gold summon list row from a gacha entry: the unit info, the new, special and rate-up
 * badges, and the probability text.
 */
using UnityEngine;
using Jalriren.VO;
using UnityEngine.UI;
using Jalriren.UI;

namespace Scenes.SummonMenu
{
	namespace Gold
	{
		public class SummonListItem : MonoBehaviour
		{
			[SerializeField] private UnitInfoGameObject _unitInfo;
			[SerializeField] private GameObject _newCherryGO;
			[SerializeField] private GameObject _specialGO;
			[SerializeField] private GameObject _rateUpGO;
			[SerializeField] private Text _rateValue;
			
			public void SetData(GachaVO gachaVO)
			{
				_unitInfo.SetData(gachaVO.unitVO);
				_newCherryGO.SetActive(gachaVO.is_new);
				_specialGO.SetActive(gachaVO.is_special);
				_rateUpGO.SetActive(gachaVO.is_rate_up);
				// Three decimal places plus a percent sign, so a probability of 1.5 shows as
				// 1.500%.
				_rateValue.text = gachaVO.probability.ToString("0.000") + "%";
			}

			public void Dispose()
			{
				Destroy(gameObject);
			}
		}
	}
}
