/*
 * Runs the single summon animation and returns to the summon introduction scene when the animation
 * calls back. Initialize instantiates the animation prefab under MainContent and passes it the
 * gacha result, this controller and LoadSummonIntroductionScene as its finish callback.
 * BuildLoadAsseBundleNameList queues each unit's face scene image path for loading. Dispose stops
 * the animation's tween chain before destroying it.
 */
using UnityEngine;
using Jalriren.Display;
using Jalriren.Window;
using Jalriren.Utility;
using Jalriren.VO;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneAnimation.Summon;

namespace Jalriren.SceneController
{
	public class SummonSceneController : SceneControllerBase
	{
		[SerializeField] private GameObject _summonAnimationPrefab;
		private GameObject _summonAnimationGO;

		public override string sceneName { get { return "Summon"; } }
		public override string bgmName { get { return "summon"; } }

		public override SceneControllerBase.DisplayType displayType
		{
			get { return SceneControllerBase.DisplayType.Fullscreen; }
		}
		
		protected override void Awake()
		{
			base.Awake();
		}	
		
		public void Initialize(GachaResultVO gachaResultVO)
		{
			// Dispose relies on this field to stop and remove the animation.
			_summonAnimationGO = Instantiate(_summonAnimationPrefab);
			_summonAnimationGO.transform.SetParent(transform.FindDeep("MainContent", true).transform, false);
			_summonAnimationGO.GetComponent<SingleSummonAnimation>().Initialize(gachaResultVO, this, LoadSummonIntroductionScene);
		}
		
		public void BuildLoadAsseBundleNameList(List<UnitVO> unitVOs)
		{
			foreach(UnitVO unitVO in unitVOs)
			{
				loadAssetBundleNameList.Add(unitVO.face_scene_image_path);
			}
		}
		
		public void LoadSummonIntroductionScene()
		{
			SummonIntroductionSceneController.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		
		public override void Dispose()
		{
			base.Dispose();
			if(_summonAnimationGO != null)
			{
				_summonAnimationGO.GetComponent<SingleSummonAnimation>().StopTweenChain();
				Destroy(_summonAnimationGO);
			}
		}
	}
}
