/*
 * Shows a face icon for each unit received from a summon and plays a unit's story when its icon is
 * tapped. BuildLoadAsseBundleNameList must queue each unit's face icon path before loading,
 * because SetUnitFaceIcon reads the texture from assetBundleNameToAssetMap by that path.
 * Initialize places the icons under Result/UnitIcon, and Dispose destroys them and clears the load
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.SceneController;
using UnityEngine.UI;
using Jalriren.Window;
using Jalriren.Display;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class SummonResultSceneController : SceneControllerBase
	{
		private List<UnitVO> _unitVOs;
		private Dictionary<int, StoryVO> _storyVOs;
		private GameObject _unitFaceIconPrefab;
		private GameObject _singleResultGO;
		
		public override string sceneName { get { return "SummonResult"; } }
		
		public override SceneControllerBase.DisplayType displayType
		{
			get { return SceneControllerBase.DisplayType.Fullscreen; }
		}
		
		protected override void Awake()
		{
			base.Awake();
			_unitFaceIconPrefab = Resources.Load<GameObject>("Prefabs/UnitFaceIcon");
		}
		
		public void Initialize(GachaResultVO gachaResultVO)
		{
			_unitVOs = gachaResultVO.receiveUnitVOList;
			_storyVOs = gachaResultVO.unitStories;	
					
			foreach(UnitVO unitVO in _unitVOs)
			{
				// Kept in a field because Dispose finds the icons through it.
				_singleResultGO = transform.FindDeep("Result", false);			
				GameObject iconGO = Instantiate(_unitFaceIconPrefab);
				var icon = iconGO.GetComponent<UnitFaceIcon>();
				
				SetUnitFaceIcon(icon, unitVO);
				iconGO.transform.SetParent(_singleResultGO.FindDeep("UnitIcon", false).transform, false);
				SetOnClickUnitEvent(icon);
			}
		}
		
		public void OnClickCloseButton()
		{
			SummonIntroductionSceneController.Load();	
		}

		public void BuildLoadAsseBundleNameList(List<UnitVO> unitVOs)
		{
			foreach(UnitVO unitVO in unitVOs)
			{
				loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
			}
		}
		
		private void SetUnitFaceIcon(UnitFaceIcon unitFaceIcon, UnitVO unitVO)
		{
			// The cast expects the asset stored under this path to be a Texture2D.
			unitFaceIcon.Initialize(unitVO, ((Texture2D)assetBundleNameToAssetMap[unitVO.face_icon_image_path]));
		}

		/// <summary>
		/// A click plays the story of the clicked icon's unit.
		/// </summary>
		virtual protected void SetOnClickUnitEvent(UnitFaceIcon unitFaceIcon)
		{
			// Matches the icon to its unit by reference and attaches a handler for that unit only;
			// the handler looks up the story by unit id when clicked.
			foreach(UnitVO unitVO in _unitVOs)
			{
				if(unitVO != unitFaceIcon.unitVO)
				{
					continue;
				}
				unitFaceIcon.onClick += () =>
				{
					if(_storyVOs[unitVO.id] != null)
					{
						StoryManager.Instance.storyPlay(_storyVOs[unitVO.id]);
					}
				};
			}	
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		
		public override void Dispose()
		{
			base.Dispose();
			// Cleared so the next BuildLoadAsseBundleNameList call starts from an empty list.
			loadAssetBundleNameList.Clear();
			foreach(Transform child in _singleResultGO.FindDeep("UnitIcon", false).transform)
			{
				Destroy(child.gameObject);
			}
			_unitVOs = null;
		}	
	}
}
