/*
 * Result scene for a select summon, loaded by SelectSummonWindow. Its asset bundle list holds the
 * face scene image paths of the received units. Initialize places a summon animation prefab under
 * MainContent and passes it the gacha result along with LoadSelectSummonScene as a callback.
 * LoadSelectSummonScene reloads the select list the same way SelectListSceneController.Load does.
 * Dispose stops the animation's tween chain before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Framework;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.SceneController
{
    public class SelectSummonSceneController : SceneControllerBase
    {
		#region Serialize Fields

		[SerializeField] GameObject _summonAnimationPrefab;

		#endregion Serialize Fields

		private GameObject _summonAnimationGO;
        private UnitVO _unitVO;

        public override string sceneName
        {
            get { return "SelectSummon"; }
        }

		public override string bgmName
		{
			get { return "summon"; }
		}

		public override DisplayType displayType
		{
			get
			{
				return DisplayType.Fullscreen;
			}
		}

        protected override void Awake()
        {
            base.Awake();
        }
		
		public void Initialize(GachaResultVO gachaResultVO)
		{

            //召喚アニメーションプレハブをセット
			_summonAnimationGO = (GameObject)Instantiate(this._summonAnimationPrefab);
			// The animation is parented to the MainContent child, keeping its local layout.
			_summonAnimationGO.transform.SetParent(this.transform.FindDeep("MainContent").transform, false);

            var summonAnimation = _summonAnimationGO.GetComponent<SingleSummonAnimation> ();
            // This class never calls LoadSelectSummonScene itself; the animation receives it as a
            // callback along with this controller.
            summonAnimation.Initialize(gachaResultVO, this, this.LoadSelectSummonScene);
		}
        /// <summary>
        /// Must run before Initialize, through the first callback of LoadSceneAsync, so the
        /// received units' images are in the load list.
        /// </summary>
        public void BuildLoadAsseBundleNameList (List<UnitVO> unitVOs)
		{
            foreach(var unitVO in unitVOs){
                loadAssetBundleNameList.Add (unitVO.face_scene_image_path);
            }
		}
		
		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();

			// Lets Dispose run when Initialize never ran, or run twice, because the field is reset
			// to null after the destroy.
			if (_summonAnimationGO != null)
			{
				// The tween chain is stopped while the component still exists, before the
				// GameObject is destroyed.
				_summonAnimationGO.GetComponent<SingleSummonAnimation>().StopTweenChain();
				Destroy(_summonAnimationGO);
				_summonAnimationGO = null;
			}
		}

		/// <summary>
		/// Same request and callbacks as SelectListSceneController.Load: fetch the summon list,
		/// register icon paths, then build the list.
		/// </summary>
		public void LoadSelectSummonScene()
		{
			App.proxy.summonProxy.SummonList((List<SummonVO> summonVOs) =>
			{
				SceneLoader.Instance.LoadSceneAsync(
					"SelectList",
					(controller) => { 
						var s = controller as SelectListSceneController;
						s.BuildLoadAsseBundleNameList(summonVOs);
					},
					(controller) => {
						var s = controller as SelectListSceneController;
						s.Initialize(summonVOs);
					}
					, true
				);
			});
		}
    }
}
