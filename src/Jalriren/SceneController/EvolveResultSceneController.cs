/*
 * Shows the outcome of an evolution: the unit's base info, its face-paper image, its active and
 * passive abilities and a detailed status panel. A caller must list asset names with
 * BuildLoadAsseBundleNameList and pass data with Initialize before the scene enters, because the
 * enter handler looks up textures in assetBundleNameToAssetMap by the paths that list added. On
 * enter the handler builds each section in turn. The close button reloads the player's units,
 * plays a story if one was given, then returns to the evolution unit list. Dispose destroys the
 * generated list items and the skill icon asset.
 */
using UniRx;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class EvolveResultSceneController : SceneControllerBase
	{
		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }
		public override string sceneName { get { return "EvolveResult"; } }
		public override string bgmName { get { return "summon"; } }
		public GameObject _abilitiesListItemPrefab;
		private UnitVO                   _unitVO;
		private StoryVO					 _storyVO;
		[SerializeField]
		private DetailStatuses           _detailStatuses;
		[SerializeField]
		private GameObject               _abilitiesListGO;
		[SerializeField]
		private GameObject               _passiveAbilitiesListGO;
		[SerializeField]
		private GameObject               _skillsListGO;
		[SerializeField]
		private GameObject               _magicsListGO;
		[SerializeField]
		private GameObject               _skillIconAssetPrefab;
		/// <summary>
		/// Created from _skillIconAssetPrefab on enter, handed to every active ability item, and
		/// destroyed in Dispose.
		/// </summary>
		private Scenes.ExpeditionMenu.Battle.SkillIconAsset  _skillIconAsset;

		protected override void Awake()
		{
			base.Awake();

			// bindings
			this.onBeforeEnter += () =>
			{
				// Must exist before InstantiateAbilities runs, since each active item receives
				// this instance.
				this._skillIconAsset = GameObject.Instantiate(this._skillIconAssetPrefab).GetComponent<Scenes.ExpeditionMenu.Battle.SkillIconAsset>();

				this.InitializeBaseInfo();
				// The texture key is face_paper_image_path, which BuildLoadAsseBundleNameList
				// adds; without that entry the map has nothing to return.
				this.transform.FindDeep ("UnitPaper").GetComponent<Jalriren.UI.UnitPaper>().SetData(
					this._unitVO, 
					this.assetBundleNameToAssetMap [this._unitVO.face_paper_image_path] as Texture2D
				);
				this.InstantiateAbilities();
				this.InitializeDetailStatuses();
			};
			this.onBeforeQuit += () =>
			{
				Dispose();
			};
		}

		/// <summary>
		/// EvolveSceneController calls this from the loader's second callback, after the asset list
		/// was built for the same unit and before the scene enters.
		/// </summary>
		public void Initialize(UnitVO unitVO, StoryVO storyVO)
		{
			this._unitVO = unitVO;
			this._storyVO = storyVO;
		}

		private	void InitializeBaseInfo()
		{
			// 基本情報
			var baseInfoGO = this.transform.FindDeep("BaseInfo", false);
			// A scene without a BaseInfo node skips this section instead of failing.
			if (baseInfoGO == null) {
				return;
			}
			baseInfoGO.GetComponent<Jalriren.UI.UnitInfoGameObject>().SetData(this._unitVO);
		}

		private void InstantiateAbilities()
		{
			this.InstantiateActiveAbilities();
			this.InstantiatePassiveAbilities();
		}

		private void InstantiateActiveAbilities()
		{
			if (this._unitVO.active_abilities != null) {
				var skillLabelGO = _abilitiesListGO.FindDeep("SkillLabel", true);
				var magicLabelGO = _abilitiesListGO.FindDeep("MagicLabel", true);
				// OrderByDescending on the bool check puts abilities the unit can set ahead of
				// those it cannot, because true sorts above false; e.g. [A(false), B(true)]
				// renders B then A.
				this._unitVO.active_abilities.OrderByDescending(activeAbilityVO => 
					this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)
				).ForEach(activeAbilityVO => {
					var abilitiesListItemGO = GameObject.Instantiate(this._abilitiesListItemPrefab);

					// Magic abilities go under the magic list and the rest under the skill list.
					// Each group's label is turned on only when that group gets an item, because
					// ClearAbilitiesList leaves the labels hidden.
					if (activeAbilityVO.magic_flg == true) {
						abilitiesListItemGO.transform.SetParent(this._magicsListGO.transform, false);

						if(magicLabelGO.activeSelf == false)
						{
							magicLabelGO.SetActive (true);
						}

					} else {
						abilitiesListItemGO.transform.SetParent(this._skillsListGO.transform, false);

						if(skillLabelGO.activeSelf == false)
						{
							skillLabelGO.SetActive (true);
						}
					}
					// True when any active ability of the same kind is marked is_set, which
					// includes this ability if it is set itself.
					var isExist = false;
					if (this._unitVO.active_abilities != null) {
						isExist = (this._unitVO.active_abilities.FirstOrDefault (vo => 
							vo.is_set == true && vo.kind == activeAbilityVO.kind
						) != null);
					}
					abilitiesListItemGO.GetComponent< Scenes.UnitMenu.EstimateAbilitiesList.EstimateAbilitiesListItem >().SetActiveData(
                        activeAbilityVO,
						this.assetBundleNameToAssetMap [activeAbilityVO.icon_image_path] as Texture2D,
						this._skillIconAsset,
                        this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO),
						isExist
					);
				});
			}
		}

		private void InstantiatePassiveAbilities()
		{
			if (this._unitVO.passive_abilities != null) {
				var magicLabelGO = _abilitiesListGO.FindDeep("PassiveAbilityLabel", true);

				foreach (var passiveAbilityVO in this._unitVO.passive_abilities) {
					var abilitiesListItemGO = GameObject.Instantiate(this._abilitiesListItemPrefab);

					if(magicLabelGO.activeSelf == false)
					{
						magicLabelGO.SetActive (true);
					}

					// Passive items are matched by kind against the set active abilities, not
					// against other passives.
					var isExist = false;
					if (this._unitVO.active_abilities != null) {
						isExist = (this._unitVO.active_abilities.FirstOrDefault (vo => 
							vo.is_set == true && vo.kind == passiveAbilityVO.kind
						) != null);
					}

					abilitiesListItemGO.transform.SetParent(this._passiveAbilitiesListGO.transform, false);

					// Passive items take no texture, so passive icon paths never need to be in the
					// asset list.
					abilitiesListItemGO.GetComponent< Scenes.UnitMenu.EstimateAbilitiesList.EstimateAbilitiesListItem >().SetPassiveData(
						passiveAbilityVO,
						isExist
					);
				}
			}
		}

		private void InitializeDetailStatuses()
		{
			this._detailStatuses.Initialize(DetailStatusesVO.BuildDetailStatusesVOFromUnitVO(this._unitVO), null, 0);
		}
			
		public void OnClickCloseButton()
		{
			// The unit list reached next is only loaded after this unit data reload has completed.
			App.proxy.unitProxy.LoadSelfUnitsDetail(()=>{
				// When a story was supplied, the list scene loads only after the story's finish
				// callback; otherwise it loads at once.
				if (this._storyVO != null) {
					StoryManager.Instance.storyPlay(this._storyVO, () => {
						EvolveUnitSelectSceneController.Load();
					});

				} else {
					EvolveUnitSelectSceneController.Load();
				}

			});
		}

		private void ClearAbilitiesList()
		{
			// Labels are hidden so that on the next build they reappear only for groups that
			// receive items.
			this._abilitiesListGO.FindDeep("PassiveAbilityLabel", true).SetActive(false);
			this._abilitiesListGO.FindDeep("SkillLabel", true).SetActive(false);
			this._abilitiesListGO.FindDeep("MagicLabel", true).SetActive(false);

			foreach (Transform childTransform in this._passiveAbilitiesListGO.transform)
			{
				Destroy(childTransform.gameObject);
			}
			foreach (Transform childTransform in this._skillsListGO.transform)
			{
				Destroy(childTransform.gameObject);
			}
			foreach (Transform childTransform in this._magicsListGO.transform)
			{
				Destroy(childTransform.gameObject);
			}
		}

		public void BuildLoadAsseBundleNameList(UnitVO unitVO)
		{
			this.loadAssetBundleNameList.Add(unitVO.face_paper_image_path);

			if (unitVO.active_abilities != null) {
				unitVO.active_abilities.ForEach (activeAbilityVO => {
					this.loadAssetBundleNameList.Add (activeAbilityVO.icon_image_path);
				});
			}
		}

        protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			this.ClearAbilitiesList();
			// Null-checked because Dispose can run before the enter handler created the asset;
			// clearing the field makes a later Dispose skip it.
			if (this._skillIconAsset != null) {
				Destroy(this._skillIconAsset.gameObject);
				this._skillIconAsset = null;
			}
			base.Dispose();
		}
	}
}
