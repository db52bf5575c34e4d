/*
 * Shows the map name, the experience gained (with the bonus only when it is above zero) and one
 * row per level-up result, built from a template and filled by ExpeditionResultUnitsItem with the
 * unit's face paper. BuildLoadAsseBundleNameList queues those papers before entry so that
 * Initialize can fetch them with FindAsset. Next passes the same result and matching id on to
 * ExpeditionResultDrop.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Result;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The first result page of an expedition: the experience gained and each unit's level-ups. Next goes
	/// on to the drops.
	/// </summary>
	public class ExpeditionResultExpSceneController : SceneControllerBase
	{
		[SerializeField]
		private GameObject _unitsItemPrefab;
		[SerializeField]
		private Transform _unitsContent;
		[SerializeField]
		private Text _expText;
		[SerializeField]
		private Text _mapNameText;

		private ExpeditionResultVO _expeditionResultVO;
		/// <summary>
		/// Stays -1 until Initialize sets it.
		/// </summary>
		private int _matchingId = -1;
		private readonly List<GameObject> _unitItems = new List<GameObject>();

		public override string sceneName
		{
			get { return "ExpeditionResultExp"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Fullscreen; }
		}

		/// <summary>
		/// Queues the face papers of the units in the result.
		/// </summary>
		public void BuildLoadAsseBundleNameList(ExpeditionResultVO expeditionResultVO)
		{
			foreach (LevelUpResultUnitVO unit in expeditionResultVO.levelUpResultUnitVOs)
			{
				if (unit.unitVO != null && !loadAssetBundleNameList.Contains(unit.unitVO.face_paper_image_path))
				{
					loadAssetBundleNameList.Add(unit.unitVO.face_paper_image_path);
				}
			}
		}

		/// <summary>
		/// matchingId is passed on to the drop page (-1 for a solo expedition).
		/// </summary>
		public void Initialize(ExpeditionResultVO expeditionResultVO, int matchingId)
		{
			_expeditionResultVO = expeditionResultVO;
			_matchingId = matchingId;
			_mapNameText.text = expeditionResultVO.map_name;
			// For example, exp 120 with bonus 30 reads "経験値 +120 (ボーナス +30)", and with bonus 0 it
			// reads "経験値 +120".
			_expText.text = "経験値 +" + expeditionResultVO.exp + (expeditionResultVO.bonus_exp > 0 ? " (ボーナス +" + expeditionResultVO.bonus_exp + ")" : "");
			// A template placed under the content is hidden so it does not show as an extra row.
			if (_unitsItemPrefab.transform.parent == _unitsContent)
			{
				_unitsItemPrefab.SetActive(false);
			}
			foreach (LevelUpResultUnitVO unit in expeditionResultVO.levelUpResultUnitVOs)
			{
				GameObject go = Instantiate(_unitsItemPrefab);
				// A result with no unit gives a row named Unit_0 with a null paper.
				go.name = "Unit_" + (unit.unitVO == null ? 0 : unit.unitVO.id);
				go.transform.SetParent(_unitsContent, false);
				go.SetActive(true);
				Texture2D paper = unit.unitVO == null ? null : FindAsset<Texture2D>(unit.unitVO.face_paper_image_path);
				go.GetComponent<ExpeditionResultUnitsItem>().Initialize(unit, paper);
				_unitItems.Add(go);
			}
		}

		public void OnClickNextButton()
		{
			// Copied into locals so the load callback uses the values held at the moment of the
			// click.
			ExpeditionResultVO expeditionResultVO = _expeditionResultVO;
			int matchingId = _matchingId;
			SceneLoader.Instance.LoadSceneAsync("ExpeditionResultDrop", scene =>
			{
				(scene as ExpeditionResultDropSceneController).Initialize(expeditionResultVO, matchingId);
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			// Destroys the rows made in Initialize before base disposal.
			foreach (GameObject item in _unitItems)
			{
				Destroy(item);
			}
			_unitItems.Clear();
			base.Dispose();
		}
	}
}
