/*
 * Shows a unit's maximum HP and MP, or hides itself when no unit is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
	public class UnitParam : MonoBehaviour
	{
		[SerializeField]
		private Text hp;
		[SerializeField]
		private Text mp;

		public void Init(Jalriren.VO.UnitVO unitVO) {
			if (unitVO == null) {
				this.gameObject.SetActive(false);
				return;
			} else {
				this.gameObject.SetActive(true);
			}
			hp.text = unitVO.max_hp.ToString();
			mp.text = unitVO.max_mp.ToString();
		}
	}
}
