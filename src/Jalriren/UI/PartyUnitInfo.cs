/*
 * Shows a unit in the slot or an empty placeholder, switching each element on whether unitVO is
 * null. The two-argument overload passes no AI textures, so the AI mark stays hidden.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// One party slot: the unit's paper, name, level and AI type; a null unit makes the slot empty.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class PartyUnitInfo : MonoBehaviour
	{
		[SerializeField]
		private RawImage _facePaper;
		[SerializeField]
		private Text _charName;
		[SerializeField]
		private Text _level;
		[SerializeField]
		private RawImage _aiType;
		[SerializeField]
		private GameObject _emptyGO;

		public UnitVO unitVO { get; private set; }

		public void SetData(UnitVO unitVO, Texture2D facePaper)
		{
			SetData(unitVO, facePaper, null);
		}

		public void SetData(UnitVO unitVO, Texture2D facePaper, List<Texture2D> aiTypeTextures)
		{
			this.unitVO = unitVO;
			_emptyGO.SetActive(unitVO == null);
			// For a null unit the texture is dropped even if one was passed.
			_facePaper.texture = unitVO == null ? null : facePaper;
			_facePaper.enabled = unitVO != null;
			_charName.text = unitVO == null ? "" : unitVO.name;
			_level.text = unitVO == null ? "" : "Lv." + unitVO.job_level;
			// ai_type indexes the list directly: with three textures, types 0 to 2 show and 3 or
			// -1 hide the mark.
			bool hasAiType = unitVO != null && aiTypeTextures != null && unitVO.ai_type >= 0 && unitVO.ai_type < aiTypeTextures.Count;
			_aiType.texture = hasAiType ? aiTypeTextures[unitVO.ai_type] : null;
			_aiType.enabled = hasAiType;
		}

		/// <summary>
		/// SetData never resets this tint, so it stays through later SetData calls.
		/// </summary>
		public void SetPaperColor(Color color)
		{
			_facePaper.color = color;
		}
	}
}
