using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A unit's name, job, level and face; (null, null) shows an empty slot.
	/// </summary>
	public class UnitInfoGameObject : MonoBehaviour
	{
		[SerializeField]
		private Text _charName;
		[SerializeField]
		private Text _jobName;
		[SerializeField]
		private Text _level;
		[SerializeField]
		private RawImage _faceIcon;
		[SerializeField]
		private JobKindIcon _jobKindIcon;

		private bool _vertical;

		public UnitVO unitVO { get; private set; }

		public void SetData(UnitVO unitVO, Texture2D faceIcon = null)
		{
			this.unitVO = unitVO;
			if (unitVO == null)
			{
				_charName.text = "";
				_jobName.text = "";
				_level.text = "";
				_faceIcon.texture = null;
				_faceIcon.enabled = false;
				_jobKindIcon.SetJobKindIconFromJobKind(0);
				return;
			}
			_charName.text = _vertical ? Utils.ConvertVerticalText(unitVO.name) : unitVO.name;
			_jobName.text = unitVO.job_name;
			_level.text = "Lv." + unitVO.job_level;
			_faceIcon.texture = faceIcon;
			_faceIcon.enabled = faceIcon != null;
			_jobKindIcon.SetJobKindIcon(unitVO);
		}

		/// <summary>
		/// Lays the name out vertically, now and on later SetData calls.
		/// </summary>
		public void SetCharNameVertical()
		{
			_vertical = true;
			if (unitVO != null)
			{
				_charName.text = Utils.ConvertVerticalText(unitVO.name);
			}
		}
	}
}
