/*
 * Displays one merit status row and decides whether it can be raised. SetData stores the level,
 * cap and cost along with the unit, then fills the title, type mark, level text, gauge and cost.
 * It also picks the background material by type and sets the cost color and dark filter from
 * AbleToGain. The controller calls AbleToGain again on tap to enable its gain button, and a click
 * is forwarded to onClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Jalriren.UI.ListItem;
using Jalriren.Util;
using Jalriren.VO;

namespace Scenes.UnitMenu.MeritStatusesList
{
	public class MeritStatusesListItem : ListItemBase, IPointerClickHandler
	{
		/// <summary>
		/// Assigned by the controller; a click does nothing while it is null.
		/// </summary>
		public System.Action onClick;
		
		private int _merit;
		private int _meritCap;
		private int _requirePoint;
		private UnitVO _unitVO;
		
		/// <summary>
		/// Backgrounds chosen by statusTypeTitle 0, 1 or 2; any other value leaves the image's
		/// material and type text unchanged.
		/// </summary>
		public Material _baseStatusColorMaterial;
		public Material _offenseStatusColorMaterial;
		public Material _defenseStatusColorMaterial;
		
		public int merit {
			get {
				return this._merit;
			}
		}
		
		public int meritCap {
			get {
				return this._meritCap;
			}
		}
		
		public int requirePoint {
			get {
				return this._requirePoint;
			}
		}
		
		/// <summary>
		/// 項目にデータを埋める
		/// </summary>
		public void SetData(string title, int statusTypeTitle, int merit, int meritCap, int requirePoint, UnitVO unitVO)
		{
			this._merit = merit;
			this._meritCap = meritCap;
			this._requirePoint = requirePoint;
			
			// The unit is kept so AbleToGain reads its merit_exp at call time.
			this._unitVO = unitVO;
			
			var titleTextComponent = this.transform.FindDeep("Title", true).GetComponent<UnityEngine.UI.Text>();
			titleTextComponent.text = title;
			var statusTypeTitleTextComponent = this.transform.FindDeep("StatusTypeTitle", true).GetComponent<UnityEngine.UI.Text>();
			if (statusTypeTitle == 0) {
				statusTypeTitleTextComponent.text = "基";
				
				var image = this.transform.GetComponent<UnityEngine.UI.Image>();
				image.material = this._baseStatusColorMaterial;
			} else if (statusTypeTitle == 1) {
				statusTypeTitleTextComponent.text = "攻";
				
				var image = this.transform.GetComponent<UnityEngine.UI.Image>();
				image.material = this._offenseStatusColorMaterial;
			} else if (statusTypeTitle == 2) {
				statusTypeTitleTextComponent.text = "防";
				
				var image = this.transform.GetComponent<UnityEngine.UI.Image>();
				image.material = this._defenseStatusColorMaterial;
			}
			var levelTextComponent = this.transform.FindDeep("LevelValue", true).GetComponent<UnityEngine.UI.Text>();
			levelTextComponent.text = merit.ToString() + "/" + meritCap.ToString();
			
			var gaugeImageComponent = this.transform.FindDeep("Gauge", true).GetComponent<UnityEngine.UI.Image>();
			// Fill is level over cap; for example, level 3 with cap 10 gives 0.3.
			gaugeImageComponent.fillAmount = (float)merit / (float)meritCap;
			
			var requirePointTextComponent = this.transform.FindDeep("RequirePointValue", true).GetComponent<UnityEngine.UI.Text>();
			var requirePointTitleTextComponent = this.transform.FindDeep("RequirePointTitle", true).GetComponent<UnityEngine.UI.Text>();
			
			requirePointTextComponent.text = requirePoint.ToString();
			
			if (this.AbleToGain()) {
				// 獲得条件を満たしている場合は白で表示
				requirePointTitleTextComponent.color = requirePointTextComponent.color = Color.white;
				
				// 獲得条件が満たされている場合は黒フィルタのオブジェクトを非表示にする
				this.transform.FindDeep("BlackFilter", true).GetComponent<UnityEngine.UI.Image>().enabled = false;
			} else {
				// 獲得条件が満たされていない場合は赤で表示
				requirePointTitleTextComponent.color = requirePointTextComponent.color = Utils.ConvertHexToColor(0xFF4E4EFFu);
				
				// 獲得条件が満たされていない場合は黒フィルタのオブジェクトを表示する
				this.transform.FindDeep("BlackFilter", true).GetComponent<UnityEngine.UI.Image>().enabled = true;
			}
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (this.onClick != null) {
				this.onClick.Invoke();
			}
		}
		
		/// <summary>
		/// True only when the cost does not exceed the unit's merit_exp and the level is below the
		/// cap. For example, cost 500 with 400 experience gives false. SetData must have run first
		/// because this method reads _unitVO.
		/// </summary>
		public bool AbleToGain()
		{
			// 心の方が小さいと獲得できない
			if (this._requirePoint > this._unitVO.merit_exp) {
				return false;
			}
			
			// すでに現在のレベルがレベル上限なら獲得できない
			if (this._merit >= this._meritCap) {
				return false;
			}
			
			return true;
		}
	}
}
