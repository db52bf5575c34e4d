/*
 * Sets up one region button in the solo region list and handles its tap. Init chooses the marks,
 * the background and the end time from the region's new, complete and event state. A tap stores
 * the region as the current one, asks for its areas, then loads the area list scene and fills it.
 */
using UnityEngine;
using Jalriren.VO;

namespace Scenes.ExpeditionMenu.Solo
{
	public class RegionListButton : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.UI.Text regionName;
		[SerializeField]
		private GameObject newMark;
		[SerializeField]
		private GameObject completeMark;
		[SerializeField]
		private Texture2D bg_new;
		[SerializeField]
		private Texture2D bg_complete;
		[SerializeField]
		private Texture2D bg_event;
		[SerializeField]
		private UnityEngine.UI.Text endAt;
		[SerializeField]
		private GameObject endAtGO;

		private bool _is_event = false;


		public void Init(RegionVO vo, bool is_event)
		{
			regionName.text			= vo.name;
			_is_event               = is_event;

			// "New" wins over "complete"; event regions always use the event background, whatever
			// their state.
			if(vo.is_new){
				newMark.SetActive(true);
				completeMark.SetActive(false);
				this.GetComponent<UnityEngine.UI.RawImage>().texture = _is_event ? bg_event : bg_new;
			}else if(vo.is_complete){
				newMark.SetActive(false);
				completeMark.SetActive(true);
				this.GetComponent<UnityEngine.UI.RawImage>().texture = _is_event ? bg_event : bg_complete;
			}else{
				newMark.SetActive(false);
				completeMark.SetActive(false);
				this.GetComponent<UnityEngine.UI.RawImage>().texture = _is_event ? bg_event : bg_new;
			}

			if(_is_event){
				endAtGO.SetActive(true);
				// Only event regions show the time left until end_at.
				endAt.text             = Jalriren.Util.Utils.DiffFutureTime(vo.end_at);
			}else{
				endAtGO.SetActive(false);
			}

			this.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
				() => { this.OnClickButtonCallback(vo); }
			);
		}

		private void OnClickButtonCallback(RegionVO vo)
		{
			var proxy = Jalriren.Core.App.proxy;
			var fieldProxy = proxy.fieldProxy;

			// Stored first, because the area list scene reads the region name from it for its
			// header.
			Jalriren.Core.App.core.currentRegionVO = vo;
			fieldProxy.GetRegions(vo.id, this._is_event, this.GetRegionsCallback);
		}

		private void GetRegionsCallback(System.Collections.Generic.List<AreaVO> areaVOList)
		{
			Jalriren.Core.App.sceneLoader.LoadSceneAsync(
				"SoloBattleAreaList",
				(scene) =>
				{
					var s = scene as Jalriren.SceneController.SoloBattleAreaListScene;
					s.SetHeaderTitle(Jalriren.Core.App.core.currentRegionVO.name);
					s.CreateAreaButtons(areaVOList, this._is_event);
				}
			);
		}
	}
}
