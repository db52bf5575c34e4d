/*
 * Reuses the unit list for choosing a unit to evolve. Tapping a unit fetches its evolution data
 * and opens the pre-evolution scene. Each icon shows an over-text label when its unit cannot be
 * chosen. Load lists every unit's face icon asset before the scene loads, which the base list's
 * icon setup needs.
 */
using UniRx;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;


namespace Jalriren.SceneController
{
	public class EvolveUnitSelectSceneController : UnitListSceneController
	{
		public override string sceneName { get { return "EvolveUnitSelect"; } }
		public override string explainText { get{ return string.Empty; } }
		protected override void Awake()
		{
			base.Awake();
		}

		public static void Load()
		{
			// Only the asset list is built here; the null second callback means no data is handed
			// over.
			SceneLoader.Instance.LoadSceneAsync ("EvolveUnitSelect", editController => {
				var unitListSceneController = (editController as EvolveUnitSelectSceneController);
				unitListSceneController.BuildLoadAsseBundleNameList();
			}, null, true);
		}

		protected override void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
		{
			unitFaceIcon.onClick += () =>
			{
				//進化情報を取得する。
				App.proxy.evolveProxy.Show(unitFaceIcon.unitVO, (evolveVO) => {

					//仮でのロード時に進化画面を表示するためのユニットイメージを作成する。（進化成功）
					var successUnitVO = new UnitVO();
					successUnitVO.face_name = evolveVO.success_job_face_name;

					//仮でのロード時に進化画面を表示するためのユニットイメージを作成する。（進化失敗）
					var accidentUnitVO = new UnitVO();
					accidentUnitVO.face_name = evolveVO.accident_job_face_name;

					//進化詳細画面
					SceneLoader.Instance.LoadSceneAsync("BeforeEvolve", (controller) => {
						var beforeEvolveSceneController = controller as BeforeEvolveSceneController;

						//バッドステータスが存在する場合。
						if(evolveVO.accident_job_star_num > 0)
						{
							// The accident image path is passed only when accident_job_star_num is
							// above zero; otherwise it is an empty string.
							beforeEvolveSceneController.BuildLoadAsseBundleNameList (unitFaceIcon.unitVO, successUnitVO.face_icon_image_path, accidentUnitVO.face_icon_image_path);
						}else{
							beforeEvolveSceneController.BuildLoadAsseBundleNameList (unitFaceIcon.unitVO, successUnitVO.face_icon_image_path, string.Empty);
						}
					}, controller => {
						var beforeEvolveSceneController = controller as BeforeEvolveSceneController;

						//バッドステータスが存在する場合。
						if(evolveVO.accident_job_star_num > 0)
						{
							// Uses the same test as the asset callback, so Initialize receives
							// exactly the paths that were listed for loading.
							beforeEvolveSceneController.Initialize(unitFaceIcon.unitVO, evolveVO, successUnitVO.face_icon_image_path, accidentUnitVO.face_icon_image_path);
						}else{
							beforeEvolveSceneController.Initialize(unitFaceIcon.unitVO, evolveVO, successUnitVO.face_icon_image_path, string.Empty);
						}
					}, true);

				});
			};
		}

		protected override void CheckAndSetIconDisable(UnitFaceIcon unitFaceIcon)
		{
			// Clears any earlier label first, because icons are set up again each time the sort
			// order changes.
			unitFaceIcon.SetOverTextActive (string.Empty, false, true);

			// The checks run in priority order and only the first match is shown; e.g. a unit that
			// is both traveling and locked shows only the traveling label.
			if (!App.core.ableToEvoloveJobCode.Contains(unitFaceIcon.unitVO.job_code)) {
				unitFaceIcon.SetOverTextActive("進化\nできません", true, false);
			}else if (unitFaceIcon.unitVO.traveling)
			{
				unitFaceIcon.SetOverTextActive("修行中", true, false);
			}else if(unitFaceIcon.unitVO.player_unit_flg)
			{
				unitFaceIcon.SetOverTextActive("主人公", true, false);
			}else if(unitFaceIcon.unitVO.deletion_lock)
			{
				unitFaceIcon.SetOverTextActive("ロック中", true, false);
			}
		}
	}
}
