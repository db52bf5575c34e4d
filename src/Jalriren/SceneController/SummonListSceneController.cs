/*
 * Lists every gold summon candidate in display order and sets up the single summon button based on
 * the player's gold tickets. Awake finds the two alternative buttons and points the default return
 * action at the summon introduction scene. Initialize builds the list and picks which button to
 * show. The gold summon button opens a modal confirmation window that receives the ticket count.
 * Dispose destroys the list rows before the base cleanup.
 */
using UnityEngine;
using Jalriren.SceneController;
using Jalriren.Core;	
using Jalriren.VO;
using UnityEngine.UI;
using System.Linq;
using Jalriren.Utility;
using LitJson;
using System;
using Scenes.SummonMenu.Gold;

namespace Jalriren.SceneController
{
	public class SummonListSceneController : SceneControllerBase
	{
		[SerializeField] private GameObject _summonList;
		[SerializeField] private GameObject _summonListItemPrefab;
		[SerializeField] private GameObject _confirmSummonWindowPrefab;
		[SerializeField] protected GameObject _execButtonGO;
		
		private GameObject _singleSummonButtonGO;
		private GameObject _singleTicketSummonButtonGO;
		
		/// <summary>
		/// The ticket count from Initialize, passed on to the confirmation window when summoning.
		/// </summary>
		private int _goldTicketNum;                      
		
		public override string sceneName { get { return "SummonList"; } }
		
		protected override void Awake()
		{
			base.Awake();

			_singleSummonButtonGO = _execButtonGO.FindDeep("Single");
			_singleTicketSummonButtonGO = _execButtonGO.FindDeep("SingleTicket");

			onReturnButtonClickDefault = () =>
			{
				ReturnSummonIntoroduction();
			};
		}	
		
		public void ReturnSummonIntoroduction()
		{
			SummonIntroductionSceneController.Load();
		}
		
		public void Initialize(int goldTicketNum)
		{
			// Rows are appended to whatever _summonList already holds; Dispose is what empties it
			// between visits.
			SetListItems();			
			
			_goldTicketNum = goldTicketNum;
			
			// With one or more tickets, the ticket button shows the count; with zero, the plain
			// button shows the gold cost taken from game info.
			if(_goldTicketNum > 0)
			{
				_singleTicketSummonButtonGO.FindDeep("Text").GetComponent<Text>().text = _goldTicketNum.ToString() + " / 1 枚";
				_singleTicketSummonButtonGO.SetActive(true);
				_singleSummonButtonGO.SetActive(false);
			}
			else
			{
				_singleSummonButtonGO.FindDeep("Text").GetComponent<Text>().text = App.core.gameInfoVO.require_gold_gacha_charge_point.ToString();
				_singleTicketSummonButtonGO.SetActive(false);
				_singleSummonButtonGO.SetActive(true);
			}			
		}	
		
		public void SetListItems()
		{
			// Order: highest rarity first, then new, special and rate-up entries ahead of the
			// others (true sorts above false when descending), then job kind ascending.
			var sortedGachaVOs = App.core.gachaVOs.OrderByDescending(a => a.unitVO.rarity).ThenByDescending(a => a.is_new).ThenByDescending(a => a.is_special).ThenByDescending(a => a.is_rate_up).ThenBy(a => a.unitVO.job_kind);
			foreach(var gachaVO in sortedGachaVOs)             
			{
				var item = Instantiate(_summonListItemPrefab).transform;
				item.GetComponent<SummonListItem>().SetData(gachaVO);
				item.SetParent(_summonList.transform, false);
			}
		}

		public void OnClickGoldSummonButton()
		{
			var confirmWindow = Instantiate(_confirmSummonWindowPrefab).GetComponent<ConfirmSummonWindow>();
			confirmWindow.Initialize(1, _goldTicketNum);
			WindowManager.OpenWithModal(confirmWindow, true);	
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		
		public override void Dispose()
		{
			foreach(Transform child in _summonList.transform)
			{
				Destroy(child.gameObject);
			}
			base.Dispose();
		}	
	}
}
