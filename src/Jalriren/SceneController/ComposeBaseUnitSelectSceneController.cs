/*
 * Lists units as candidates for the compose base unit. Tapping an icon asks composeProxy.Info for
 * the secret book count, then loads BeforeCompose. Before the load it queues the tapped unit's
 * face icon, and after it sets secretBookNum before calling Initialize with that unit.
 */
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class ComposeBaseUnitSelectSceneController : UnitListSceneController
	{
		#region implemented abstract members of SceneControllerBase

		public override string sceneName {
			get{ return "ComposeBaseUnitSelect";}
		}

		public override string explainText{ get { return string.Empty; } }

		#endregion

		GameObject _unitListScrollViewGO;
		GameObject _scrollViewContentGO;
		GameObject _unitFaceIconPrefab;

		protected override void Awake()
		{
			base.Awake ();
		}

		protected override void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
		{
			unitFaceIcon.onClick += () => {
				App.proxy.composeProxy.Info((secretBookNum) =>{
					SceneLoader.Instance.LoadSceneAsync("BeforeCompose",
						(SceneControllerBase controller)=>{
							var beforeComposeSceneController = controller as BeforeComposeSceneController;
							// Only the base face icon is queued here, which is all Initialize
							// looks up.
							beforeComposeSceneController.BuildLoadAsseBundleNameList(unitFaceIcon.unitVO);
						},
						(SceneControllerBase controller)=>{
							var beforeComposeSceneController = controller as BeforeComposeSceneController;
							beforeComposeSceneController.secretBookNum = secretBookNum;
							beforeComposeSceneController.Initialize(unitFaceIcon.unitVO); 
						}
					);
				});
			};
		}

		protected override void CheckAndSetIconDisable(UnitFaceIcon unitFaceIcon)
		{
			// The overlay is cleared first, then set for traveling units and player units; when
			// both apply, the player unit text is set last.
			unitFaceIcon.SetOverTextActive (string.Empty, false, true);
			if (unitFaceIcon.unitVO.traveling) {
				unitFaceIcon.SetOverTextActive ("修行中", true);
			}
			if (unitFaceIcon.unitVO.player_unit_flg) {
				unitFaceIcon.SetOverTextActive ("主人公", true);
			}
		}
	}
}
