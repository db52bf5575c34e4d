/*
 * Shows the result of using an item that grants or raises an active ability. It displays the
 * unit's portrait, name, level and bonus icon, the ability's icon, level change and experience
 * gauges, and rows for the unit's other active and passive abilities. Init is the single entry
 * point and fills everything in one pass. Every texture comes from the preloaded asset dictionary
 * through Find, keyed by path, so a missing key leaves an empty image. The highlighted ability is
 * drawn by SetSkillInfo, and InstantiateActiveAbilities skips that kind so it is not listed twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Effect;
using Jalriren.Core.AssetBundle;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.SceneController
{
	public class AcquireSuccessWindow : WindowBase
	{ 
		[SerializeField] private Text descriptionText;
		[SerializeField] private Text skillName;
		[SerializeField] private Text skillLevelFrom;
		[SerializeField] private GameObject skillLevelArrow;
		[SerializeField] private Text skillLevelTo;
		[SerializeField] private RawImage skillIcon;
		[SerializeField] private RawImage skillIconFrame;
		[SerializeField] private GameObject newCherry;
		[SerializeField] private UnitPaper unitPaper;
		[SerializeField] private Text unitName;
		[SerializeField] private Text unitLevel;
		[SerializeField] private BonusIcon bonusIcon;
		[SerializeField] private GameObject abilitiesListGO;
		[SerializeField] private GameObject activeListPrefab;
		[SerializeField] private GameObject passiveListPrefab;
		[SerializeField] private Text _restExpText;
		[SerializeField] private Image _preExpGaugeImage;
		[SerializeField] private Image _expGaugeImage;


		/// <summary>
		/// afterExp is the highlighted ability's experience after the item was applied. isNew
		/// forces the new-ability presentation even if the unit already holds that kind. masterVO
		/// describes the ability level that was reached.
		/// </summary>
		public void Init (
			Dictionary<string, UnityEngine.Object> assets, 
			SkillIconAsset skillIconAsset,
			UnitVO unitVO,
			ItemVO itemVO,
			ActiveAbilityMasterVO masterVO,
			int afterExp, bool isNew)
		{
			descriptionText.text = itemVO.name + "を使用しました";

			// Find returns null instead of throwing when the face path is not a key in assets.
			var texture = Find<Texture2D>(assets, unitVO.face_paper_image_path); 
			
			unitPaper.SetData(unitVO, texture);
			unitName.text = unitVO.name;
			unitLevel.text = "Lv." + unitVO.job_level;

			bonusIcon.SetBonusIcon (unitVO);

			SetSkillInfo (unitVO, masterVO, afterExp, assets, skillIconAsset, isNew);
			InstantiateActiveAbilities (abilitiesListGO, unitVO, masterVO, assets, skillIconAsset, afterExp, isNew);
			InstantiatePassiveAbilities (abilitiesListGO, unitVO);
		}

		public void OnClickCloseButton ()
		{
			EffectManager.ClearAllEffects ();
			AnimationClose ();	// SceneLoader.LoadSceneAsyncでのDestroyで消えてしまうため、先にアニメーションを決めておく
			SceneLoader.Instance.LoadSceneAsync ("ItemList");
		}

		public T Find<T>(Dictionary<string, UnityEngine.Object> assets, string a_name) where T : UnityEngine.Object
		{
			// TryGetValue leaves obj null on a missing key, and the `as` cast yields null for an
			// asset of another type, so both cases return null. Keys must match the path string
			// exactly.
			UnityEngine.Object obj;
			assets.TryGetValue(a_name, out obj);
			return (obj != null) ? obj as T : null;
		}
			
		#region スキル関連
		private void SetSkillInfo (UnitVO unitVO,
			ActiveAbilityMasterVO masterVO,
			int afterExp,
			Dictionary<string, UnityEngine.Object> assets, 
			SkillIconAsset skillIconAsset, bool isNew) 
		{
			if (masterVO == null) {
				Debug.logger.LogError ("Error", "[AcquireSuccessWindow.SetSkillInfo] not found ActiveAbilityMasterVO");
				return;		
			}	

			SetSkillIcon (masterVO, assets, skillIconAsset);
			skillName.text = masterVO.kind_name;

			// The unit's existing entry for the same ability kind, or null when the unit does not
			// have it yet. Only the first match is used.
			ActiveAbilityVO activeAbility = unitVO.active_abilities
												  .Where (vo => vo.kind == masterVO.kind )
												  .FirstOrDefault ();
			bool isLevelUp = false;


			skillLevelArrow.SetActive (false);
			// Case choice: a new ability shows only the master level label with the new marker. An
			// existing one shows its current level, plus an arrow and the master level when that
			// level is higher.
			if (isNew || activeAbility == null) {
				skillLevelFrom.text = masterVO.level_label;
				skillLevelTo.gameObject.SetActive (false);
				skillLevelArrow.SetActive (false);
				newCherry.SetActive (true);

			} else {
				skillLevelFrom.text = activeAbility.level_label;
				newCherry.SetActive (false);
				// Example: the unit holds level 2 and masterVO is level 3, so the text shows "2 →
				// 3" with the arrow. isLevelUp becomes true, which empties the pre gauge below.
				if (masterVO.level > activeAbility.level) {
					isLevelUp = true;
					skillLevelFrom.text = activeAbility.level_label;
					skillLevelTo.gameObject.SetActive (true);
					skillLevelTo.text = masterVO.level_label;
					skillLevelArrow.SetActive (true);
	
				} else {
					skillLevelTo.gameObject.SetActive (false);
				}
			}

			// The table is indexed by level and used as the experience threshold where each level
			// begins. A level counts as maximum when level + 1 has no entry.
			var levelMaximumCheck = App.core.activeAbilityExpMasters;
			var fillAmount = 0f;

			// Worked example: table[3]=100, table[4]=250, afterExp=160 gives (160-100)/(250-100) =
			// 0.4. At maximum level the gauge stays at 0.
			if (levelMaximumCheck.Keys.Contains(masterVO.level + 1)) {
				fillAmount = (float)(afterExp - levelMaximumCheck [masterVO.level]) / (float)(levelMaximumCheck [masterVO.level + 1] - levelMaximumCheck [masterVO.level]);
			}

			var preFillAmount = 0f;
			// After a level-up the old experience belongs to the lower level's range, so the pre
			// gauge starts empty. Otherwise it shows the old experience within the same range, and
			// the gap between the two gauges is the amount just gained. A new ability leaves it at
			// 0.
			if (isLevelUp) {
				preFillAmount = 0f;
			} else if (activeAbility != null && levelMaximumCheck.Keys.Contains (activeAbility.level + 1)) {
				preFillAmount = (float)(activeAbility.exp - levelMaximumCheck [activeAbility.level]) / (float)(levelMaximumCheck [activeAbility.level + 1] - levelMaximumCheck [activeAbility.level]);
			}

			_expGaugeImage.fillAmount = fillAmount;
			_preExpGaugeImage.fillAmount = preFillAmount;

			// Remaining experience is the next threshold minus afterExp; with the numbers above,
			// 250-160 = 90. At maximum level it reads "0".
			if (!levelMaximumCheck.Keys.Contains(masterVO.level + 1)) {
				_restExpText.text = "0";

			} else {
				_restExpText.text = (levelMaximumCheck [masterVO.level + 1] - afterExp).ToString();
			}
		}

		private void SetSkillIcon (
			ActiveAbilityMasterVO masterVO,
			Dictionary<string, UnityEngine.Object> assets,
			SkillIconAsset skillIconAsset
		) {
			// The frame is chosen by ability and target kind from SkillIconAsset. The icon itself
			// must already be in assets under skill_icon_path + icon_name.
			skillIconFrame.texture = skillIconAsset.GetFrame (masterVO.ability_kind, masterVO.target_kind);
			skillIcon.texture = Find<Texture2D> (assets, AssetBundlePaths.skill_icon_path + masterVO.icon_name);
		}

		#endregion

		#region 経験値インスタンス生成関連

		private void InstantiatePassiveAbilities (
			GameObject listGO,
			UnitVO unitVO
		) {
			var passiveLabel =  GameObjectExtensions.FindDeep(listGO, "PassiveAbilityLabel", true);
			var passiveAbilitiesListGo = GameObjectExtensions.FindDeep (listGO, "PassiveAbilities", true);

			// A null or empty passive list hides the label and adds no rows.
			if (unitVO.passive_abilities == null) {
				passiveLabel.SetActive (false);
				return;
			}

			if (unitVO.passive_abilities.Count == 0) {
				passiveLabel.SetActive (false);
				return;
			}

			passiveLabel.SetActive (true);

			foreach (PassiveAbilityVO passiveAbilityVO in unitVO.passive_abilities) {
				var passiveAbilityGO = UnityEngine.Object.Instantiate(passiveListPrefab);
				// Passing false keeps the prefab's local layout values relative to the container
				// instead of preserving its world position.
				passiveAbilityGO.transform.SetParent(passiveAbilitiesListGo.transform, false);

				SetPassiveData (passiveAbilityGO, passiveAbilityVO);
			}
		}

		private void SetPassiveData(GameObject listItemGO, PassiveAbilityVO passiveAbilityVO)
		{
			// Passive rows reuse the row layout but have no icon, so the icon and frame children
			// are hidden. The gauge and remaining experience come precomputed from the VO.
			GameObjectExtensions.FindDeep(listItemGO, "SkillIcon", false).SetActive(false);
			GameObjectExtensions.FindDeep(listItemGO, "SkillIconFrame", false).SetActive(false);
			GameObjectExtensions.FindDeep(listItemGO, "SkillName", false).GetComponent<Text>().text = passiveAbilityVO.kind_name;
			GameObjectExtensions.FindDeep(listItemGO, "LevelText", false).GetComponent<Text>().text = passiveAbilityVO.level_label;
			GameObjectExtensions.FindDeep (listItemGO, "ExpImage", false).GetComponent<Image> ().fillAmount = passiveAbilityVO.exp_fill_amount;
			GameObjectExtensions.FindDeep(listItemGO, "RestExpText", false).GetComponent<Text> ().text = passiveAbilityVO.rest_exp.ToString ();
		}

		private void InstantiateActiveAbilities (
			GameObject listGO,
			UnitVO unitVO,
			ActiveAbilityMasterVO masterVO,
			Dictionary<string, UnityEngine.Object> assets,
			SkillIconAsset skillIconAsset,
			int afterExp,
			bool isNew
		) {
			// アクティブアビリティを取得できなかったら中断
			if (unitVO.active_abilities == null) {
				return;
			}
			var skillLabel = GameObjectExtensions.FindDeep(listGO, "SkillLabel", true);
			var magicLabel = GameObjectExtensions.FindDeep(listGO, "MagicLabel", true);
			
			var skillListGO = GameObjectExtensions.FindDeep(listGO, "Skills", true);
			var magicListGO = GameObjectExtensions.FindDeep(listGO, "Magics", true);


			// Each row goes to the Magics or Skills container by magic_flg. A label is switched on
			// only when its container receives a row, so a category with no rows keeps its label
			// as the scene left it.
			foreach (ActiveAbilityVO activeAbilityVO in unitVO.active_abilities) {
				// 選択したスキルの場合は枠に表示しない
				if (activeAbilityVO.kind == masterVO.kind) {
					continue;
				}

				var activeAbilityGO = UnityEngine.Object.Instantiate(activeListPrefab);
				if (activeAbilityVO.magic_flg) {
					activeAbilityGO.transform.SetParent(magicListGO.transform, false);
					if(!magicLabel.activeSelf)
					{
						magicLabel.SetActive(true);
					}
				} else {
					activeAbilityGO.transform.SetParent(skillListGO.transform, false);
					if(!skillLabel.activeSelf)
					{
						skillLabel.SetActive(true);
					}
				}
				SetActiveData(activeAbilityGO, activeAbilityVO, masterVO, assets, skillIconAsset, afterExp, isNew);
			}
		}

		private void SetActiveData(
			GameObject listItemGO,
			ActiveAbilityVO activeAbilityVO,
			ActiveAbilityMasterVO masterVO,
			Dictionary<string, UnityEngine.Object> assets,
			SkillIconAsset skillIconAsset,
			int afterExp,
			bool isNew
		) {
			// Unlike the highlighted ability, these rows show the unit's stored fill amount and
			// rest experience unchanged. Their icon is looked up by icon_image_path.
			var texture = Find<Texture2D> (assets, activeAbilityVO.icon_image_path);
			GameObjectExtensions.FindDeep(listItemGO, "SkillName", false).GetComponent<Text>().text = activeAbilityVO.kind_name;
			GameObjectExtensions.FindDeep(listItemGO, "SkillIcon", false).GetComponent<RawImage>().texture = texture;
			GameObjectExtensions.FindDeep(listItemGO, "SkillIconFrame", false).GetComponent<RawImage>().texture = skillIconAsset.GetFrame (activeAbilityVO.ability_kind, activeAbilityVO.target_kind);
			GameObjectExtensions.FindDeep(listItemGO, "LevelText", false).GetComponent<Text>().text = activeAbilityVO.level_label;
			Image expImage = GameObjectExtensions.FindDeep(listItemGO, "ExpImage", false).GetComponent<Image>();
			Text restExpText = GameObjectExtensions.FindDeep(listItemGO, "RestExpText", false).GetComponent<Text>();
			expImage.fillAmount = activeAbilityVO.exp_fill_amount;
			restExpText.text = activeAbilityVO.rest_exp.ToString ();
		}
		#endregion


		// ウィンドウが破棄される時にオブジェクトを破棄する
		override protected void Dispose() {
			base.Dispose();
			Destroy (gameObject);
		}


	}
}
