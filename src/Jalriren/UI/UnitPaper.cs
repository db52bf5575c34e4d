/*
 * Shows a unit's portrait texture and name; a null texture hides the image and a null unit blanks
 * the name, each independently.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The unit's portrait card; (null, null) clears it.
	/// </summary>
	public class UnitPaper : MonoBehaviour
	{
		[SerializeField]
		private RawImage _paper;
		[SerializeField]
		private Text _charName;

		public UnitVO unitVO { get; private set; }

		public void SetData(UnitVO unitVO, Texture2D facePaper)
		{
			this.unitVO = unitVO;
			_paper.texture = facePaper;
			_paper.enabled = facePaper != null;
			_charName.text = unitVO == null ? "" : unitVO.name;
		}

		public void SetColor(Color color)
		{
			// SetData never resets this tint, so it stays on later portraits until set again.
			_paper.color = color;
		}
	}
}
