/*
 * Shows one merit ability as a clickable card. SetData stores the ability and the held merit exp,
 * then fills in the name, level, gauge, cost, color material and icon, and dims the card when the
 * ability cannot be gained. AbleToGain and AbleToLose judge from that stored data, and a click
 * hands the ability and this card's transform to onClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.UI.ListItem;
using Jalriren.UI;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Util;

namespace Scenes.UnitMenu.MeritAbilitiesList {
	public class MeritAbilitiesListItem : ListItemBase, IPointerClickHandler {

		/// <summary>
		/// Assigned by the owning controller and invoked only when set.
		/// </summary>
		public Action<MeritActiveAbilityVO, Transform> onClick;
		public Material _skillColorMaterial;
		public Material _magicColorMaterial;

		/// <summary>
		/// Snapshot of the held exp from the last SetData; AbleToGain reads it, so the card must be
		/// set again after the exp changes.
		/// </summary>
		private int _haveMeritExp;
		private MeritActiveAbilityVO _meritActiveAbilityVO;

		public MeritActiveAbilityVO meritActiveAbilityVO {
			get { 
				return _meritActiveAbilityVO;
			}
		}

		public void SetData(MeritActiveAbilityVO meritActiveAbilityVO, int haveMeritExp, Texture2D skillIcon, SkillIconAsset skillIconAsset) {

			this._meritActiveAbilityVO = meritActiveAbilityVO;
			this._haveMeritExp = haveMeritExp;
			var attackTypeImage = transform.GetComponent<Image>();
			var abilityNameText = transform.FindDeep("AbilityNameText").GetComponent<Text>();
			var requirePointValueText = transform.FindDeep("RequirePointValue").GetComponent<Text>();

			abilityNameText.text = _meritActiveAbilityVO.currentAbility.name;
            // Levels are stored from 0 and shown from 1: merit_level 2 with max_level 4 reads
            // Lv.3/5 and fills the gauge to 2/4 = 0.5.
            transform.FindDeep("MeritLevelValue").GetComponent<Text>().text = "Lv." + (_meritActiveAbilityVO.merit_level + 1) + "/" + (_meritActiveAbilityVO.max_level + 1);
            transform.FindDeep("MeritLevelGauge").FindDeep("Gauge").GetComponent<Image>().fillAmount = (float)_meritActiveAbilityVO.merit_level / (float)_meritActiveAbilityVO.max_level;
			requirePointValueText.text = _meritActiveAbilityVO.cost.ToString();

			if (_meritActiveAbilityVO.currentAbility.magic_flg) {
				attackTypeImage.material = _magicColorMaterial;
			} else {
				attackTypeImage.material = _skillColorMaterial;
			}

			// A card that cannot be gained gets the black filter and a hex-specified color on its
			// cost texts; otherwise both texts are white.
			if (AbleToGain()) {
				transform.FindDeep("BlackFilter", true).GetComponent<Image>().enabled = false;
				transform.FindDeep("RequirePointTitle").GetComponent<Text>().color = requirePointValueText.color = Color.white;
			} else {
				transform.FindDeep("BlackFilter", true).GetComponent<Image>().enabled = true;
				transform.FindDeep("RequirePointTitle").GetComponent<Text>().color = requirePointValueText.color = Utils.ConvertHexToColor(0xFF4E4EFF);
			}

			transform.FindDeep ("SkillIcon").GetComponent<SkillIcon> ().SetData (_meritActiveAbilityVO.currentAbility, skillIcon, skillIconAsset);
		}

		/// <summary>
		/// Cost equal to the held exp is allowed: cost 100 passes with 100 held but fails with 99;
		/// a card already at max_level also fails.
		/// </summary>
		public bool AbleToGain() {

			if (meritActiveAbilityVO.cost > _haveMeritExp) {
				return false;
			}

			if (meritActiveAbilityVO.merit_level >= meritActiveAbilityVO.max_level) {
				return false;
			}

			return true;
		}

		public bool AbleToLose() {

			// Level 0 is the floor, so nothing can be lost there.
			if (meritActiveAbilityVO.merit_level <= 0) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Passes its own transform so the controller can parent the selection cursor under this
		/// card.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {

			if (onClick != null) {
				onClick(_meritActiveAbilityVO ,transform);
			}
		}

		public void DestroyGameObject() {

			Destroy (gameObject);
		}
	}
}
