using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A unit face icon that only shows the unit (no tap, no long tap).
	/// </summary>
	public class UnitFaceIconNonLongTap : MonoBehaviour
	{
		[SerializeField]
		private RawImage _faceImage;
		[SerializeField]
		private Text _levelText;

		public UnitVO unitVO { get; private set; }

		public void Initialize(UnitVO unitVO, Texture2D faceIcon)
		{
			this.unitVO = unitVO;
			_faceImage.texture = faceIcon;
			_levelText.text = unitVO != null ? "Lv." + unitVO.job_level : "";
		}
	}
}
