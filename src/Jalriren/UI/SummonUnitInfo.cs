using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The summoned unit's name and job, with the "new" mark.
	/// </summary>
	public class SummonUnitInfo : MonoBehaviour
	{
		[SerializeField]
		private Text _charName;
		[SerializeField]
		private Text _jobName;
		[SerializeField]
		private GameObject _newMark;
		[SerializeField]
		private JobKindIcon _jobKindIcon;

		public void SetData(UnitVO unitVO, bool isNew)
		{
			_charName.text = unitVO.name;
			_jobName.text = unitVO.job_name;
			_jobKindIcon.SetJobKindIcon(unitVO);
			_newMark.SetActive(isNew);
		}
	}
}
