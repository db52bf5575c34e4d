/*
 * Shows the pre-compose screen: a base unit, a material unit and a passed-in estimate of the
 * merged result, with the estimate's stats and ability rows. Before each scene load,
 * BuildLoadAsseBundleNameList queues the image bundles that the later assetBundleNameToAssetMap
 * lookups need. Initialize then shows the base unit with an empty material slot, and
 * AfterSelectMaterialUnitVO fills the material and estimate panels and enables composing.
 * Rebuilding the active ability rows records, in _cannnotUseNewSkillNames, added abilities the
 * base unit cannot set. OnClickComposeButton uses that list to pick the confirmation window, and
 * Compose snapshots the base unit's abilities before calling the compose proxy and opening the
 * Compose scene.
 */
using System.Collections.Generic;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.Util;
using Scenes.UnitMenu.EstimateAbilitiesList;

namespace Jalriren.SceneController
{
	public class BeforeComposeSceneController : SceneControllerBase
	{
		/// <summary>
		/// Write-only; the stored count drives SetSecretBookNum on entry and the secret book line
		/// in the compose confirmation.
		/// </summary>
		public int secretBookNum{ set { _secretBookNum = value; } }

		UnitVO _baseUnitVO;
		UnitVO _materialUnitVO;
		UnitVO _estimateUnitVO;
		int _secretBookNum;
		[SerializeField] DetailStatuses _detailStatuses;
		[SerializeField] GameObject _baseUnitGO;
		[SerializeField] GameObject _materialUnitGO;
		[SerializeField] GameObject _estimateUnitGO;
		[SerializeField] GameObject _estimateUnitPaperGO;
		[SerializeField] GameObject _estimateAbilitiesListGO;
		[SerializeField] GameObject _estimatePassiveAbilitiesGO;
		[SerializeField] GameObject _estimateSkillsGO;
		[SerializeField] GameObject _estimateMagicsGO;
		[SerializeField] GameObject _secretBookNumGO;
		[SerializeField] CherryButton _composeButton;
		[SerializeField] Toggle _useSecretBookToggle;
		[SerializeField] GameObject _composeConfirmWindowPrefab;
		[SerializeField] GameObject _abilitiesListItemPrefab;
		[SerializeField] GameObject _skillIconAssetsPrefab;
		/// <summary>
		/// Names of abilities the estimate adds (compose_add) that fail the base unit's
		/// AbleToSetActiveAbilityCheck; a non-empty list switches OnClickComposeButton to
		/// ComposeConfirmWindow, and ClearEstimateUnitInfo empties it.
		/// </summary>
		List<string> _cannnotUseNewSkillNames = new List<string>();

		/// <summary>
		/// Created from _skillIconAssetsPrefab and handed to every active ability row; Dispose
		/// destroys its GameObject.
		/// </summary>
		SkillIconAsset _skillIconAsset;

		#region implemented abstract members of SceneControllerBase

		public override string sceneName {
			get{ return "BeforeCompose";}
		}

		public override string explainText{ get { return string.Empty; } }

		#endregion

		protected override void Awake()
		{
			base.Awake ();
			// Index 0 means the base unit and 1 the material unit, matching the selection in
			// OnLongTapUnitIcon.
			_baseUnitGO.FindDeep("UnitFaceIconSimple", true).GetComponent<LongTap>().onLongTap += () => OnLongTapUnitIcon (0);
			_materialUnitGO.FindDeep("UnitFaceIconSimple", true).GetComponent<LongTap>().onLongTap += () => OnLongTapUnitIcon (1);
			this.onBeforeEnter    += SetSecretBookNum;
			// Returning goes back to base selection, queuing the face icon of every unit in
			// App.core.unitVOs before that scene loads.
			this.onReturnButtonClickDefault  = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("ComposeBaseUnitSelect",
					(SceneControllerBase controller) =>{
					for (int i = 0; i < App.core.unitVOs.Count; i++) {
						controller.loadAssetBundleNameList.Add (App.core.unitVOs [i].face_icon_image_path);
					}
				});
			};
		}

		/// <summary>
		/// The base face icon must already sit in assetBundleNameToAssetMap, since the map is
		/// indexed directly; BuildLoadAsseBundleNameList(base) in the pre-load callback queues it.
		/// </summary>
		public void Initialize(UnitVO baseUnitVO)
		{
			_skillIconAsset = GameObject.Instantiate(_skillIconAssetsPrefab).GetComponent<SkillIconAsset>();
			ClearEstimateUnitInfo();

			_baseUnitVO = baseUnitVO;
			_materialUnitVO = null;

			_materialUnitGO.GetComponent<UnitInfoGameObject> ().SetData (null, null);
			_baseUnitGO.GetComponent<UnitInfoGameObject> ().SetData (_baseUnitVO,(Texture2D)assetBundleNameToAssetMap [_baseUnitVO.face_icon_image_path]);

			// Composing stays disabled until a material is chosen, and the estimate panels stay
			// hidden.
			_composeButton.SetInterActive (false);
			_materialUnitGO.FindDeep ("UnitInfo", true).SetActive (false);
			_materialUnitGO.FindDeep ("SelectButton", true).SetActive (true);
			_estimateUnitGO.FindDeep ("AbilitiesList", true).SetActive (false);
			_estimateUnitGO.FindDeep ("DetailStatusesBoard", true).SetActive (false);
		}

		/// <summary>
		/// Needs the material face icon, the estimate paper image and every active ability icon
		/// loaded, which is what BuildLoadAsseBundleNameList queues when given all three units;
		/// clearing first keeps old rows and names from carrying over.
		/// </summary>
		public void AfterSelectMaterialUnitVO(UnitVO materialUnitVO, UnitVO estimateUnitVO)
		{
			_skillIconAsset = GameObject.Instantiate(_skillIconAssetsPrefab).GetComponent<SkillIconAsset>();
			ClearEstimateUnitInfo();

			_materialUnitVO = materialUnitVO;
			_estimateUnitVO = estimateUnitVO;

			SetMaterialUnitInfo();
			SetEstimateUnitInfo ();

			_composeButton.SetInterActive (true);
			_materialUnitGO.FindDeep ("UnitInfo", true).SetActive (true);
			_materialUnitGO.FindDeep ("SelectButton", true).SetActive (false);
			_estimateUnitGO.FindDeep ("AbilitiesList", true).SetActive (true);
			_estimateUnitGO.FindDeep ("DetailStatusesBoard", true).SetActive (true);
		}

		void SetMaterialUnitInfo()
		{
			// Re-resolves the MaterialUnit object under this transform before filling it.
			_materialUnitGO = transform.FindDeep("MaterialUnit");
			_materialUnitGO.GetComponent<UnitInfoGameObject> ().SetData (_materialUnitVO, (Texture2D)assetBundleNameToAssetMap [_materialUnitVO.face_icon_image_path]);
		}

		void SetEstimateUnitInfo()
		{
			_estimateUnitPaperGO.GetComponent<UnitPaper> ().SetData (_estimateUnitVO, (Texture2D)assetBundleNameToAssetMap [_estimateUnitVO.face_paper_image_path]);
			var abilities = _estimateUnitGO.FindDeep ("Abilities");
			abilities.FindDeep ("MeritExpValue").GetComponent <Text>().text = Utils.ConvertIntegerToCommaString (_estimateUnitVO.merit_exp);
			// Before shows the base unit's level and After the estimate's, so the player sees the
			// level change.
			abilities.FindDeep ("BeforeLevelValue").GetComponent <Text>().text = "Lv." + _baseUnitVO.job_level;
			abilities.FindDeep ("AfterLevelValue").GetComponent <Text>().text = "Lv." + _estimateUnitVO.job_level;
			// Both operands are cast to float so the ratio is not truncated by integer division,
			// e.g. exp 30 and next_exp 120 give a fill of 0.25.
			abilities.FindDeep ("Exp").FindDeep ("ExpGauge").GetComponent<Image> ().fillAmount = (float)_estimateUnitVO.exp/(float)_estimateUnitVO.next_exp;
			abilities.FindDeep ("BeforeBonusIcon").GetComponent<BonusIcon> ().SetBonusIcon (_baseUnitVO);
			abilities.FindDeep ("AfterBonusIcon").GetComponent<BonusIcon> ().SetBonusIcon (_estimateUnitVO);
			SetEstimateStatuses ();
			InstantiateEstimateSkills ();
		}

		/// <summary>
		/// Returns without change while no estimate is set; otherwise the estimate's statuses go
		/// first and the base unit's second, for comparison.
		/// </summary>
		void SetEstimateStatuses()
		{
			if (_estimateUnitVO == null) {
				return;
			}
			_detailStatuses.Initialize (DetailStatusesVO.BuildDetailStatusesVOFromUnitVO (_estimateUnitVO), DetailStatusesVO.BuildDetailStatusesVOFromUnitVO (_baseUnitVO), 0);
		}

		void InstantiateEstimateSkills()
		{
			// Old rows are destroyed before new ones are made, so repeated calls do not stack
			// rows.
			ClearEstimateStatuses (); 
			InstantiateActiveAbilitiySkills ();
			InstantiatePassiveAbilitiySkills ();
		}

		/// <summary>
		/// Each passive row gets the base unit's current ability of the same kind when the estimate
		/// marks it compose_upgrade, and a flag that is true when the base has a set ability of
		/// that kind.
		/// </summary>
		void InstantiatePassiveAbilitiySkills()
		{
			if (_estimateUnitVO.passive_ability_compose_estimate != null) {
				var passiveAbilityLabel = _estimateAbilitiesListGO.FindDeep("PassiveAbilityLabel", true);
				foreach(var passiveAbilityVO in _estimateUnitVO.passive_ability_compose_estimate){
					// The label appears only once at least one row exists; ClearEstimateStatuses
					// hides it again.
					if (!passiveAbilityLabel.activeSelf) {
						passiveAbilityLabel.SetActive (true);
					}
					var go = GameObject.Instantiate (_abilitiesListItemPrefab);
					go.transform.SetParent (_estimatePassiveAbilitiesGO.transform, false);

					PassiveAbilityVO newVo = null;
					if (passiveAbilityVO.compose_upgrade) {
						newVo = _baseUnitVO.passive_abilities.FirstOrDefault (a => a.kind == passiveAbilityVO.kind);
					}

					bool flag = (_baseUnitVO.passive_abilities != null && _baseUnitVO.passive_abilities.FirstOrDefault (vo => vo.is_set && vo.kind == passiveAbilityVO.kind) != null);

					go.GetComponent<EstimateAbilitiesListItem> ().SetPassiveData (passiveAbilityVO, flag, newVo);
				}
			}
		}

		void InstantiateActiveAbilitiySkills()
		{
			if (_estimateUnitVO.active_ability_compose_estimate != null) {
				var skillLabelGO = _estimateAbilitiesListGO.FindDeep ("SkillLabel", true);
				var magicLabelGO = _estimateAbilitiesListGO.FindDeep ("MagicLabel", true);

				// Sorting descending on the bool puts abilities the base unit can set (true) ahead
				// of those it cannot (false).
				_estimateUnitVO.active_ability_compose_estimate.OrderByDescending (activeAbilityVO=>_baseUnitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)).ForEach(
					activeAbilityVO => {
						var go = GameObject.Instantiate (_abilitiesListItemPrefab);
						// Magic goes into the magics container and everything else into skills,
						// each turning on its label with its first row.
						if (activeAbilityVO.magic_flg) {
							go.transform.SetParent (_estimateMagicsGO.transform, false);
							if (!magicLabelGO.activeSelf) {
								magicLabelGO.SetActive (true);
							}
						} else {
							go.transform.SetParent (_estimateSkillsGO.transform, false);
							if (!skillLabelGO.activeSelf) {
								skillLabelGO.SetActive (true);
							}
						}
						ActiveAbilityVO newVo = null;
						if (activeAbilityVO.compose_upgrade) {
							newVo = _baseUnitVO.active_abilities.FirstOrDefault (a => a.kind == activeAbilityVO.kind);
						}
						// Only added abilities that the base unit cannot set are recorded for the
						// warning window.
						if(!_baseUnitVO.AbleToSetActiveAbilityCheck (activeAbilityVO) && activeAbilityVO.compose_add){
							_cannnotUseNewSkillNames.Add (activeAbilityVO.name);
						}

						bool flag = (_baseUnitVO.active_abilities != null && _baseUnitVO.active_abilities.FirstOrDefault (vo => vo.is_set && vo.kind == activeAbilityVO.kind) != null);

						// The icon lookup relies on the estimate branch of
						// BuildLoadAsseBundleNameList having queued every active ability icon.
						go.GetComponent<EstimateAbilitiesListItem> ().SetActiveData (activeAbilityVO, (Texture2D)assetBundleNameToAssetMap [activeAbilityVO.icon_image_path], _skillIconAsset, _baseUnitVO.AbleToSetActiveAbilityCheck (activeAbilityVO), flag, newVo);
					}
				);
			}
		}

		/// <summary>
		/// The pre-load callback lets the material selection scene queue its own bundles, and the
		/// after-load callback hands it the base unit.
		/// </summary>
		public void SelectMaterialUnit()
		{
			SceneLoader.Instance.LoadSceneAsync("ComposeMaterialUnitSelect",
				(SceneControllerBase controller) => {
					var composeMaterialUnitSelectSceneController = controller as ComposeMaterialUnitSelectSceneController;
					composeMaterialUnitSelectSceneController.BuildLoadAsseBundleNameList ();
				},
				(SceneControllerBase controller) => {
					var composeMaterialUnitSelectSceneController = controller as ComposeMaterialUnitSelectSceneController;
					composeMaterialUnitSelectSceneController.baseUnitVO = _baseUnitVO;
				}
			);
		}

		/// <summary>
		/// With a count of 0 or less the toggle is re-enabled just long enough to be turned off and
		/// is then disabled, so it cannot stay on; a positive count restores white colours and
		/// enables it.
		/// </summary>
		void SetSecretBookNum()
		{
			var backGroundImage = _useSecretBookToggle.transform.FindDeep ("Background").GetComponent<Image>();
			var labelText = _useSecretBookToggle.transform.FindDeep ("Label").GetComponent<Text> ();
			var numText = _secretBookNumGO.GetComponent<Text> ();
			numText.text = _secretBookNum.ToString ();
			if (_secretBookNum <= 0) {
				labelText.color = backGroundImage.color = Color.gray;
				numText.color = Color.red;

				_useSecretBookToggle.enabled = true;
				_useSecretBookToggle.isOn = false;
				_useSecretBookToggle.enabled = false;
			} else {
				labelText.color = backGroundImage.color = Color.white;
				numText.color = Color.white;
				_useSecretBookToggle.enabled = true;
			}
		}

		/// <summary>
		/// Nulling the estimate makes SetEstimateStatuses a no-op until a new estimate is set, and
		/// resets every text, gauge and bonus icon to blank.
		/// </summary>
		void ClearEstimateUnitInfo()
		{
			_estimateUnitVO = null;
			_cannnotUseNewSkillNames.Clear ();

			_estimateUnitPaperGO.GetComponent<UnitPaper> ().SetData (null, null);
			_detailStatuses.ClearAllInfo ();

			var abilities = _estimateUnitGO.FindDeep ("Abilities");

			abilities.FindDeep ("MeritExpValue").GetComponent <Text>().text = string.Empty;
			abilities.FindDeep ("BeforeLevelValue").GetComponent <Text>().text = string.Empty;
			abilities.FindDeep ("AfterLevelValue").GetComponent <Text>().text = string.Empty;
			abilities.FindDeep ("Exp").FindDeep ("ExpGauge").GetComponent<Image> ().fillAmount = 0;
			abilities.FindDeep ("BeforeBonusIcon").GetComponent<BonusIcon> ().SetBonusIcon (null);
			abilities.FindDeep ("AfterBonusIcon").GetComponent<BonusIcon> ().SetBonusIcon (null);

			ClearEstimateStatuses ();
		}

		/// <summary>
		/// Hides all three labels and destroys every row in the passive, skill and magic
		/// containers; the Instantiate methods turn labels back on as rows are added.
		/// </summary>
		void ClearEstimateStatuses()
		{
			_estimateAbilitiesListGO.FindDeep ("PassiveAbilityLabel", true).SetActive (false);
			_estimateAbilitiesListGO.FindDeep ("SkillLabel", true).SetActive (false);
			_estimateAbilitiesListGO.FindDeep ("MagicLabel", true).SetActive (false);

			foreach (Transform item in _estimatePassiveAbilitiesGO.transform) {
				GameObject.Destroy (item.gameObject);
			}
			foreach (Transform item in _estimateSkillsGO.transform) {
				GameObject.Destroy (item.gameObject);
			}
			foreach (Transform item in _estimateMagicsGO.transform) {
				GameObject.Destroy (item.gameObject);
			}
		}

		public void OnLongTapUnitIcon(int unitType)
		{
			// 0 selects the base unit and any other value the material; a null unit, such as a
			// material not yet chosen, ignores the tap.
			var unitVO = (unitType == 0) ? _baseUnitVO : _materialUnitVO;
			if (unitVO == null) {
				return;
			}

			// The detail view's return callback reloads this scene, queuing the base and material
			// face icons, and then calls SetEstimateStatuses.
			UnitDetailSceneController.Load (unitVO, App.core.unitVOs, ()=>{
				SceneLoader.Instance.LoadSceneAsync(sceneName,
					(SceneControllerBase controller)=>{
						var beforeComposeSceneController = controller as BeforeComposeSceneController;
						beforeComposeSceneController.BuildLoadAsseBundleNameList(_baseUnitVO);
						beforeComposeSceneController.BuildLoadAsseBundleNameList(_materialUnitVO);
					},
					(SceneControllerBase composeBaseUnitSelectSceneController)=>{
						SetEstimateStatuses ();
					}
				);
			});
		}

		public void OnClickComposeButton()
		{
			// Does nothing unless both units are chosen.
			if (_baseUnitVO == null || _materialUnitVO == null) {
				return;
			}
			var message = "選択した式姫を合体しますか？";
			// With no unsettable new abilities a plain yes/no window is used, adding the secret
			// book line only when the toggle is on; otherwise ComposeConfirmWindow lists the
			// names. Both run Compose on yes.
			if (_cannnotUseNewSkillNames.Count == 0) {
				if (_useSecretBookToggle.isOn) {
					message += "\n\n※式姫合体の秘伝書を1個使用します\n\n所持数: " + _secretBookNum;
				}
				WindowManager.OpenWithModal (YesNoWindow.Build ("確認", message, Compose, null), true);
			}else{
				var composeConfirmWindow = GameObject.Instantiate (_composeConfirmWindowPrefab).GetComponent<ComposeConfirmWindow>();
				composeConfirmWindow.Initialize (_cannnotUseNewSkillNames, _useSecretBookToggle.isOn, _secretBookNum, Compose);
				WindowManager.OpenWithModal (composeConfirmWindow, true);
			}
		}

		void Compose()
		{
			// The snapshot is taken before the proxy call so the Compose scene receives the base
			// unit's abilities as they were, alongside the composed unit returned in the callback.
			var preAbilitiesUnitVO = BuildPreAbilitiesUnitVO (_baseUnitVO);
			App.proxy.composeProxy.Compose (_baseUnitVO, _materialUnitVO, _useSecretBookToggle.isOn, (unitVO)=>{
				SceneLoader.Instance.LoadSceneAsync("Compose",
					(SceneControllerBase controller)=>{
						var composeSceneController = controller as ComposeSceneController;
						composeSceneController.BuildLoadAsseBundleNameList ();
					},
					(SceneControllerBase controller)=>{
						var composeSceneController = controller as ComposeSceneController;
						composeSceneController.Initialize(unitVO, preAbilitiesUnitVO);
					}
				);
			});
		}

		/// <summary>
		/// Copies only kind, level and exp of each ability into fresh lists on a new UnitVO; other
		/// fields are not assigned. A null ability list leaves the matching list unassigned, e.g.
		/// two passives and null actives give a two-entry passive list only.
		/// </summary>
		public UnitVO BuildPreAbilitiesUnitVO(UnitVO vo)
		{
			var preVO = new UnitVO ();
			if (vo.passive_abilities != null) {
				var preVOPassiveAbilities = new List<PassiveAbilityVO> ();
				foreach (var passiveAbilityVO in vo.passive_abilities) {
					var preVOPassiveAbility = new PassiveAbilityVO ();
					preVOPassiveAbility.kind = passiveAbilityVO.kind;
					preVOPassiveAbility.level = passiveAbilityVO.level;
					preVOPassiveAbility.exp = passiveAbilityVO.exp;
					preVOPassiveAbilities.Add (preVOPassiveAbility);
				}
				preVO.passive_abilities = preVOPassiveAbilities;
			}
			if (vo.active_abilities != null) {
				var preVOActiveAbilities = new List<ActiveAbilityVO> ();
				foreach (var activeAbilityVO in vo.active_abilities) {
					var preVOActiveAbility = new ActiveAbilityVO ();
					preVOActiveAbility.kind = activeAbilityVO.kind;
					preVOActiveAbility.level = activeAbilityVO.level;
					preVOActiveAbility.exp = activeAbilityVO.exp;
					preVOActiveAbilities.Add (preVOActiveAbility);
				}
				preVO.active_abilities = preVOActiveAbilities;
			}
			return preVO;
		}

		/// <summary>
		/// Queues exactly the keys this controller later reads from assetBundleNameToAssetMap: face
		/// icons for base and material, and the paper image plus every active ability icon for the
		/// estimate. Null units are skipped, and duplicates are not filtered.
		/// </summary>
		public void BuildLoadAsseBundleNameList(UnitVO baseUnitVO, UnitVO materialUnitVO = null, UnitVO estimateUnitVO = null)
		{
			if (baseUnitVO != null) {
				loadAssetBundleNameList.Add (baseUnitVO.face_icon_image_path);
			}
			if (materialUnitVO != null) {
				loadAssetBundleNameList.Add (materialUnitVO.face_icon_image_path);
			}
			if (estimateUnitVO != null) {
				loadAssetBundleNameList.Add (estimateUnitVO.face_paper_image_path);
				if (estimateUnitVO.active_ability_compose_estimate != null) {
					estimateUnitVO.active_ability_compose_estimate.ForEach (
						avtiveAbilityVO => loadAssetBundleNameList.Add(avtiveAbilityVO.icon_image_path)
					);
				}
			}
		}

		public override void Dispose()
		{
			// Destroys the skill icon instance before the base class cleanup, and nulls the field
			// so a second call skips it.
			if (_skillIconAsset != null) {
				Destroy (_skillIconAsset.gameObject);
				_skillIconAsset = null;
			}

			base.Dispose ();
		}

		protected override void OnQuitCompleteLocal ()
		{
			Dispose ();
		}
	}
}
