/*
 * Shows a unit after composition: its base info, paper image, detail statuses and ability lists,
 * comparing upgraded abilities against the unit before composition. A caller first calls
 * BuildLoadAsseBundleNameList so the face paper and active ability icons are loaded, then
 * Initialize with the new and previous unit. The onBeforeEnter handler registered in Awake reads
 * those assets from assetBundleNameToAssetMap and builds the view. Ability rows are cleared and
 * rebuilt into passive, skill and magic containers, and each container's label is turned on once a
 * row lands in it. Quitting disposes the rows and the instantiated skill icon asset.
 */
using Jalriren.Core;
using Jalriren.Scripts.Scenes.ExpeditionMenu.Battle;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using Scenes.UnitMenu.EstimateAbilitiesList;
using System.Linq;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class ComposeResultSceneController : SceneControllerBase
    {
        /// <summary>
        /// The unit after composition; _preUnitVO is the same unit before it and is read only to
        /// find the previous version of upgraded abilities.
        /// </summary>
        private UnitVO _unitVO;
        private UnitVO _preUnitVO;

        [SerializeField]
        private DetailStatuses _detailStatuses;
        [SerializeField]
        private GameObject _baseInfoGO;
        [SerializeField]
        private GameObject _abilitiesListGO;
        [SerializeField]
        private GameObject _passiveAbilitiesListGO;
        [SerializeField]
        private GameObject _skillsListGO;
        [SerializeField]
        private GameObject _magicsListGO;
        [SerializeField]
        private GameObject _abilitiesListItemPrefab;
        [SerializeField]
        private GameObject _skillIconAssetsPrefab;

        /// <summary>
        /// Instantiated from _skillIconAssetsPrefab on each entry and shared by every active
        /// ability row; Dispose destroys it and clears the field.
        /// </summary>
        private SkillIconAsset _skillIconAsset;

        public override SceneControllerBase.DisplayType displayType
        {
            get { return SceneControllerBase.DisplayType.Fullscreen; }
        }

        public override string sceneName {
            get { return "ComposeResult"; }
        }

        public override string bgmName {
            get { return "summon"; }
        }

        protected override void Awake()
        {
            base.Awake();
            
            onBeforeEnter += () => {
                // Runs after Initialize, so _unitVO must already be set, and the texture lookup
                // below needs the face paper path queued by BuildLoadAsseBundleNameList.
                _skillIconAsset = Instantiate(_skillIconAssetsPrefab).GetComponent<SkillIconAsset>();
                _baseInfoGO.GetComponent<UnitInfoGameObject>().SetData(_unitVO, null);
               transform.FindDeep("UnitPaper", false).GetComponent<UnitPaper>().SetData(_unitVO, (Texture2D)assetBundleNameToAssetMap[_unitVO.face_paper_image_path]);
                InstantiateAbilities();
                InitializeDetailStatuses();
            };
        }

        public void Initialize(UnitVO unitVO, UnitVO preUnitVO)
        {
            _unitVO = unitVO;
            _preUnitVO = preUnitVO;
        }

        private void InstantiateAbilities()
        {
            // Clearing first hides all three labels; the two Instantiate methods turn a label back
            // on only when its list receives a row.
            ClearAbilitiesList();
            InstantiatePassiveAbilities();
            InstantiateActiveAbilities();
        }

        private void InstantiatePassiveAbilities()
        {
            // A null passive list leaves the passive label hidden and its container empty.
            if (_unitVO.passive_abilities != null)
            {
                var passiveAbilityLabelGO = _abilitiesListGO.FindDeep("PassiveAbilityLabel", true);

                foreach (var passiveAbilityVO in _unitVO.passive_abilities)
                {
                    var abilityItemGO = Instantiate(_abilitiesListItemPrefab);
                    abilityItemGO.transform.SetParent(_passiveAbilitiesListGO.transform, false);
                    if (!passiveAbilityLabelGO.activeSelf)
                    {
                        passiveAbilityLabelGO.SetActive(true);
                    }

                    PassiveAbilityVO preAbilityVO = null;
                    // Only upgraded abilities look up a previous version, matched by kind; if none
                    // matches, preAbilityVO stays null and the row shows no level-up.
                    if (passiveAbilityVO.compose_upgraded) {
                        preAbilityVO = _preUnitVO.passive_abilities.FirstOrDefault(a => a.kind == passiveAbilityVO.kind);
                    }
                    bool isEquipping = false;
                    if (_unitVO.passive_abilities != null)
                    {
                        // The row counts as equipped when any passive of the same kind on the unit
                        // has is_set.
                        isEquipping = _unitVO.passive_abilities.FirstOrDefault(vo => vo.is_set && vo.kind == passiveAbilityVO.kind) != null;
                    }
                    abilityItemGO.GetComponent<EstimateAbilitiesListItem>()
                        .SetPassiveData(passiveAbilityVO, isEquipping, preAbilityVO);
                }
            }
        }

        private void InstantiateActiveAbilities()
        {
            if (_unitVO.active_abilities != null)
            {
                var skillLabelGO = _abilitiesListGO.FindDeep("SkillLabel", true);
                var magicLabelGO = _abilitiesListGO.FindDeep("MagicLabel", true);

                // Ordering descending by a bool puts abilities that pass
                // AbleToSetActiveAbilityCheck before those that fail; LINQ ordering is stable, so
                // each group keeps its original order.
                _unitVO.active_abilities.OrderByDescending(activeAbilityVO => _unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)).ForEach(
                    activeAbilityVO => {
                        var abilityItemGO = Instantiate(_abilitiesListItemPrefab);
                        // Magic abilities go to the magic list and all others to the skill list,
                        // each turning on its own label the first time it gets a row.
                        if (activeAbilityVO.magic_flg)
                        {
                            abilityItemGO.transform.SetParent(_magicsListGO.transform, false);
                            if (!magicLabelGO.activeSelf)
                            {
                                magicLabelGO.SetActive(true);
                            }
                        }
                        else
                        {
                            abilityItemGO.transform.SetParent(_skillsListGO.transform, false);
                            if (!skillLabelGO.activeSelf)
                            {
                                skillLabelGO.SetActive(true);
                            }
                        }

                        ActiveAbilityVO preAbilityVO = null;
                        if (activeAbilityVO.compose_upgraded) {
                            preAbilityVO = _preUnitVO.active_abilities.FirstOrDefault(a => a.kind == activeAbilityVO.kind);
                        }
                        bool isEquipping = false;
                        if (_unitVO.active_abilities != null)
                        {
                            isEquipping = _unitVO.active_abilities.FirstOrDefault(vo => vo.is_set && vo.kind == activeAbilityVO.kind) != null;
                        }
                        // The icon texture must already be in the asset map;
                        // BuildLoadAsseBundleNameList queues every active ability's icon path for
                        // this.
                        abilityItemGO.GetComponent<EstimateAbilitiesListItem>()
                            .SetActiveData(activeAbilityVO, (Texture2D)assetBundleNameToAssetMap[activeAbilityVO.icon_image_path],
                                _skillIconAsset, _unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO), isEquipping, preAbilityVO);
                    });
            }
        }

        private void InitializeDetailStatuses()
        {
            // Statuses are built from the composed unit alone; the previous unit plays no part
            // here.
            var detailStatusesVO = DetailStatusesVO.BuildDetailStatusesVOFromUnitVO(_unitVO);
            _detailStatuses.Initialize(detailStatusesVO);
        }

        // SU004_強化式姫決定シーン表示中にクローズする
        public void OnClickCloseButton()
        {
            // Goes back to base unit selection, only preparing that scene's asset list; no
            // initialise callback is passed.
            SceneLoader.Instance.LoadSceneAsync("ComposeBaseUnitSelect", controller => {
                var unitSelectController = controller as ComposeBaseUnitSelectSceneController;
                unitSelectController.BuildLoadAsseBundleNameList();
            });
        }

        private void ClearAbilitiesList()
        {
            _abilitiesListGO.FindDeep("PassiveAbilityLabel", true).SetActive(false);
            _abilitiesListGO.FindDeep("SkillLabel", true).SetActive(false);
            _abilitiesListGO.FindDeep("MagicLabel", true).SetActive(false);

            foreach (Transform child in _passiveAbilitiesListGO.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in _skillsListGO.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in _magicsListGO.transform)
            {
                Destroy(child.gameObject);
            }
        }

        protected override void OnQuitCompleteLocal ()
        {
            Dispose();
        }

        /// <summary>
        /// Disposeで解放して良いリソースは最低限のリソースのみに
        /// </summary>
        public void BuildLoadAsseBundleNameList(UnitVO unitVO)
        {
            // Queues the face paper image and, when the list exists, every active ability icon,
            // matching what onBeforeEnter and InstantiateActiveAbilities look up; passive
            // abilities need no assets.
            loadAssetBundleNameList.Add(unitVO.face_paper_image_path);

            if (unitVO.active_abilities != null)
            {
                unitVO.active_abilities.ForEach(activeAbilityVO => {
                    loadAssetBundleNameList.Add(activeAbilityVO.icon_image_path);
                });
            }
        }

        public override void Dispose ()
        {
            // Rows are destroyed and the shared skill icon asset cleared, so the next entry
            // instantiates a fresh one.
            ClearAbilitiesList();

            if (_skillIconAsset != null)
            {
                Destroy(_skillIconAsset.gameObject);
                _skillIconAsset = null;
            }

            base.Dispose ();
        }
    }
}
