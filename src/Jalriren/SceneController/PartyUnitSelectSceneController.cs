/*
 * Lets the player choose which unit fills one slot of one party, then saves the edited party list
 * and goes back to the PartyList scene. Initialize records the slot's current unit in _outUnitVO
 * and the ids of every unit in the party. For each icon, the base list's hooks
 * CheckAndSetIconDisable and SetOnClickEvent use that state to label the icon and to write the
 * chosen id into the slot's dictionary. Choosing the slot's current unit or pressing remove clears
 * the slot, unless GetUnitNum() is 2 or less, in which case a modal opens instead.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class PartyUnitSelectSceneController : UnitListSceneController
	{
		private int _partyIndex;
		private int _unitIndex;
		/// <summary>
		/// Filled by Initialize, which only adds, and emptied in Dispose, so Dispose must run
		/// before the controller is initialised again.
		/// </summary>
		private List<int> _inPartyUnitIds = new List<int>();
		private PartyVO _selectPartyVO;
		private UnitVO _outUnitVO;
		private List<PartyVO> _partyVOList = new List<PartyVO>();
		[SerializeField] private GameObject _emptyUnitFaceIconGO;

		public override string sceneName { get { return "PartyUnitSelect"; } }

		public override string explainText { get { return string.Empty; } }

		protected override void Awake()
		{
			base.Awake();
		}

		public void Initialize(List<PartyVO> partyVOList, int partyIndex, int unitIndex)
		{
			_partyIndex = partyIndex;
			_unitIndex = unitIndex;
			_partyVOList = partyVOList;
			_selectPartyVO = _partyVOList[_partyIndex];
			_emptyUnitFaceIconGO.SetActive(false);
			// Each entry holds "unit_index" and, when occupied, "unit_id". Entries without
			// "unit_id" add nothing. The entry whose unit_index equals the chosen slot supplies
			// the unit being replaced and makes the empty-slot icon visible.
			foreach (Dictionary<string, int> hash in _selectPartyVO.unit_info)
			{
				if (hash.ContainsKey("unit_id"))
				{
					if (hash["unit_index"] == unitIndex)
					{
						_outUnitVO = UnitVO.FindBy(hash["unit_id"]);
						_emptyUnitFaceIconGO.SetActive(true);
					}
					_inPartyUnitIds.Add(hash["unit_id"]);
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_inPartyUnitIds.Clear();
			_outUnitVO = null;
		}

		protected override void SetReturnEvent()
		{
			SceneLoader.Instance.LoadSceneAsync("PartyList", (controller) =>
			{
				var partyUnitsListScene = controller as PartyListSceneController;
				partyUnitsListScene.BuildLoadAsseBundleNameList();
			});
		}

		protected override void CheckAndSetIconDisable(UnitFaceIcon unitFaceIcon)
		{
			unitFaceIcon.SetOverTextActive(string.Empty, false, true);
			// The slot's current unit gets its own label and returns here, skipping the party and
			// traveling checks.
			if (_outUnitVO != null && _outUnitVO.id == unitFaceIcon.unitVO.id)
			{
				unitFaceIcon.SetOverTextActive("はずす", true, true);
				return;
			}
			foreach (int id in _inPartyUnitIds)
			{
				if (id == unitFaceIcon.unitVO.id)
				{
					unitFaceIcon.SetOverTextActive("討伐隊", true, false);
					return;
				}

				UnitVO vo = UnitVO.FindBy(id);
				if (vo == null)
					continue;
				// A unit sharing a job_code with a party member is flagged, unless the slot's
				// current unit has that same job_code, since it would be the one replaced.
				if (vo.job_code == unitFaceIcon.unitVO.job_code)
				{
					if ((_outUnitVO != null && _outUnitVO.job_code != unitFaceIcon.unitVO.job_code) || _outUnitVO == null)
					{
						unitFaceIcon.SetOverTextActive("同種族が\n存在", true, false);
					}
				}
			}

			if (unitFaceIcon.unitVO.traveling)
			{
				unitFaceIcon.SetOverTextActive("修行中", true, false);
			}

		}

		protected override void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
		{	
			unitFaceIcon.onClick += () =>
			{
				// Choosing the slot's current unit clears the slot rather than reassigning it.
				if (_outUnitVO != null && _outUnitVO.id == unitFaceIcon.unitVO.id)
				{
					if (_selectPartyVO.unit_info[_unitIndex].ContainsKey("unit_id"))
					{
						// Example: when GetUnitNum() returns 2, clearing is refused, the modal
						// opens, and nothing is saved.
						if (_selectPartyVO.GetUnitNum() <= 2)
						{
							OpenCannotRemoveWindow();
							return;
						}
					
						_selectPartyVO.unit_info[_unitIndex].Remove("unit_id");
					}
				}
				else
				{
					if (_selectPartyVO.unit_info[_unitIndex].ContainsKey("unit_id"))
					{
						_selectPartyVO.unit_info[_unitIndex]["unit_id"] = unitFaceIcon.unitVO.id;
					}
					else
					{
						_selectPartyVO.unit_info[_unitIndex].Add("unit_id", unitFaceIcon.unitVO.id);
					}
				}

				// The whole party list is sent. The list returned by UpdateParty is what the
				// reloaded PartyList scene preloads from and is initialised with, at the same
				// party index.
				_partyVOList[_partyIndex] = _selectPartyVO;
				App.proxy.unitProxy.UpdateParty(_partyVOList, (newPartyVOList) => {
					// The reload of the player's party units starts with an empty callback and is
					// not awaited before the scene change begins.
					App.proxy.unitProxy.LoadSelfPartyUnits(() => {
					});
					SceneLoader.Instance.LoadSceneAsync("PartyList", (controller) =>
					{
						var partyUnitsListScene = controller as PartyListSceneController;
						partyUnitsListScene.BuildLoadAsseBundleNameListFromParty(newPartyVOList);
					},
					(controller) =>
					{
						var partyUnitsListScene = controller as PartyListSceneController;
						partyUnitsListScene.Initialize(newPartyVOList, _partyIndex);
					});
				});
			};
		}

		public void OnClickRemoveButton()
		{
			// A slot index past the end of unit_info does nothing.
			if (_unitIndex >= _selectPartyVO.unit_info.Count)
			{
				return;
			}
			if (_selectPartyVO.unit_info[_unitIndex].ContainsKey("unit_id"))
			{
				if (_selectPartyVO.GetUnitNum() <= 2)
				{
					OpenCannotRemoveWindow();
					return;
				}
				_selectPartyVO.unit_info[_unitIndex].Remove("unit_id");
			}
			_selectPartyVO.unit_info[_unitIndex].Remove("unit_id");
			_partyVOList[_partyIndex] = _selectPartyVO;
			App.proxy.unitProxy.UpdateParty(_partyVOList, (newPartyVOList) => {
				App.proxy.unitProxy.LoadSelfPartyUnits(() => {
				});
				SceneLoader.Instance.LoadSceneAsync("PartyList", (controller) =>
				{
					var partyUnitsListScene = controller as PartyListSceneController;
					partyUnitsListScene.BuildLoadAsseBundleNameListFromParty(newPartyVOList);
				},
				(controller) =>
				{
					var partyUnitsListScene = controller as PartyListSceneController;
					partyUnitsListScene.Initialize(newPartyVOList, _partyIndex);
				});
			});
		}

		private void OpenCannotRemoveWindow()
		{
			WindowManager.OpenWithModal(ConfirmWindow.Build(
				string.Empty,
				"討伐隊には1体以上の式姫が\n編成されている必要があります",
				null,
				"閉じる"
				),
				true
			);
		}
	}
}
