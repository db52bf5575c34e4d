/*
 * Fills one row of an ability list with a passive or active ability's name, level, equip state and
 * experience gauges, marking abilities that levelled up or were newly added by composition. Both
 * setters set the name and toggle the equipped and unequipped backgrounds. They then show either
 * an upgrade with before and after level labels, or a single level with an optional new marker.
 * Two gauges, one for the previous state and one for the current, show the experience change. The
 * active setter also adds an icon under the row and greys out abilities that cannot be equipped.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.UI.ListItem;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.UnitMenu.EstimateAbilitiesList
{
    public class EstimateAbilitiesListItem : ListItemBase
    {
        [SerializeField]
        private GameObject _abilityNameTextsGO;
        [SerializeField]
        private GameObject _upgradeInfoGO;
        [SerializeField]
        private GameObject _newCherryGO;
        [SerializeField]
        private GameObject _equippingBackGO;
        [SerializeField]
        private GameObject _notEquippingBackGO;
        [SerializeField]
        private GameObject _equippingIconGO;
        [SerializeField]
        private Image _preSkillExpGauge;
        [SerializeField]
        private Image _skillExpGauge;
        [SerializeField]
        private Text _expText;
        /// <summary>
        /// Applied to the skill icon of an unequippable ability; its colour is also reused for that
        /// ability's name text.
        /// </summary>
        [SerializeField]
        private Material _grayScaleMat;
        // 以下から生成するGameObjectはcomponentが不要なのでGameObjectのPrefabを使用する
        [SerializeField]
        private GameObject _iconWrapperPrefab;

        public void SetPassiveData(PassiveAbilityVO passiveAbilityVO, bool isEquipping, PassiveAbilityVO prePassiveAbilityVO = null)
        {
            _abilityNameTextsGO.FindDeep("AbilityNameText", false).GetComponent<Text>().text = passiveAbilityVO.kind_name;

            // Only one of the two backgrounds is shown, plus the equipped icon when equipped.
            _equippingBackGO.SetActive(isEquipping);
            _equippingIconGO.SetActive(isEquipping);
            _notEquippingBackGO.SetActive(!isEquipping);

            // 合成レベルアップ表示
            var isComposeUpgraded = false;
            // A level-up needs a previous ability, a compose upgrade flag and a strictly higher
            // level: previous level 3 and new level 4 shows both labels, while equal levels fall
            // through to the single-level view.
            if (prePassiveAbilityVO != null) {
                // 合成後にレベルが上昇していたらレベルアップ表示
                if (passiveAbilityVO.compose_upgrade || passiveAbilityVO.compose_upgraded) {
                    if (passiveAbilityVO.level > prePassiveAbilityVO.level) {
                        isComposeUpgraded = true;
                    }
                }
            }

            if (isComposeUpgraded) {
                _upgradeInfoGO.SetActive(true);
                _abilityNameTextsGO.FindDeep("BeforeLevelText", false).GetComponent<Text>().text = prePassiveAbilityVO.level_label;
                _upgradeInfoGO.FindDeep("AfterLevelText", false).GetComponent<Text>().text = passiveAbilityVO.level_label;
                // With compose_upgrade the current gauge is filled and 0 remaining exp is shown;
                // otherwise only the current gauge shows the ability's fill and the previous gauge
                // is emptied.
                if (passiveAbilityVO.compose_upgrade) {
                    _expText.text = "0";
                    _preSkillExpGauge.fillAmount = prePassiveAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = 1f;
                }
                else {
                    _expText.text = passiveAbilityVO.rest_exp.ToString();
                    _skillExpGauge.fillAmount = passiveAbilityVO.exp_fill_amount;
                    _preSkillExpGauge.fillAmount = 0f;
                }
            }
            else {
                _abilityNameTextsGO.FindDeep("BeforeLevelText", false).GetComponent<Text>().text = passiveAbilityVO.level_label;
                // Either add flag shows the new marker; without a previous ability, the current
                // fill is drawn on the previous gauge and the current gauge is emptied, so a
                // single bar appears.
                if (passiveAbilityVO.compose_add || passiveAbilityVO.compose_added) {
                    _newCherryGO.SetActive(true);
                }

                if (prePassiveAbilityVO != null) {
                    _preSkillExpGauge.fillAmount = prePassiveAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = passiveAbilityVO.exp_fill_amount;
                }
                else {
                    _preSkillExpGauge.fillAmount = passiveAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = 0f;
                }
                _expText.text = passiveAbilityVO.rest_exp.ToString();
            }
        }

        public void SetActiveData(ActiveAbilityVO activeAbilityVO, Texture2D iconTexture,
            SkillIconAsset skillIconAsset, bool isEquippable, bool isEquipping, ActiveAbilityVO preActiveAbilityVO = null)
        {
            var abilityNameText = _abilityNameTextsGO.FindDeep("AbilityNameText", false).GetComponent<Text>();
            abilityNameText.text = activeAbilityVO.kind_name;

            // A new icon wrapper is instantiated under this row on every call and is not removed
            // here.
            Transform iconWrapperTransform = Instantiate(_iconWrapperPrefab).transform;
            iconWrapperTransform.SetParent(transform, false);

            var skillIcon = iconWrapperTransform.FindDeep("SkillIcon", false).GetComponent<SkillIcon>();
            skillIcon.SetData(activeAbilityVO, iconTexture, skillIconAsset);

            // Equippable abilities get the icon's default material (null) and white text; others
            // get the grayscale material and its colour.
            if (isEquippable)
            {
                skillIcon.SetMaterial(null);
                abilityNameText.color = Color.white;
            }
            else
            {
                skillIcon.SetMaterial(_grayScaleMat);
                abilityNameText.color = _grayScaleMat.color;
            }

            _equippingBackGO.SetActive(isEquipping);
            _equippingIconGO.SetActive(isEquipping);
            _notEquippingBackGO.SetActive(!isEquipping);
            // Moved last among the row's children so the equipped icon draws above the icon
            // wrapper added above.
            _equippingIconGO.transform.SetAsLastSibling();

            // 合成レベルアップ表示
            var isComposeUpgraded = false;
            // Same level-up rule as the passive setter: a previous ability, an upgrade flag and a
            // strictly higher level.
            if (preActiveAbilityVO != null) {
                // 合成後にレベルが上昇していたらレベルアップ表示
                if (activeAbilityVO.compose_upgrade || activeAbilityVO.compose_upgraded) {
                    if (activeAbilityVO.level > preActiveAbilityVO.level) {
                        isComposeUpgraded = true;
                    }
                }
            }

            if (isComposeUpgraded) {
                _upgradeInfoGO.SetActive(true);
                _abilityNameTextsGO.FindDeep("BeforeLevelText", false).GetComponent<Text>().text = preActiveAbilityVO.level_label;
                _upgradeInfoGO.FindDeep("AfterLevelText", false).GetComponent<Text>().text = activeAbilityVO.level_label;
                if (activeAbilityVO.compose_upgrade) {
                    _expText.text = "0";
                    _preSkillExpGauge.fillAmount = preActiveAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = 1f;
                }
                else {
                    _expText.text = activeAbilityVO.rest_exp.ToString();
                    _skillExpGauge.fillAmount = activeAbilityVO.exp_fill_amount;
                    _preSkillExpGauge.fillAmount = 0f;
                }
            }
            else {
                _abilityNameTextsGO.FindDeep("BeforeLevelText", false).GetComponent<Text>().text = activeAbilityVO.level_label;
                if (activeAbilityVO.compose_add || activeAbilityVO.compose_added) {
                    _newCherryGO.SetActive(true);
                }

                if (preActiveAbilityVO != null) {
                    _preSkillExpGauge.fillAmount = preActiveAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = activeAbilityVO.exp_fill_amount;
                }
                else {
                    _preSkillExpGauge.fillAmount = activeAbilityVO.exp_fill_amount;
                    _skillExpGauge.fillAmount = 0f;
                }
                _expText.text = activeAbilityVO.rest_exp.ToString();
            }

            if (activeAbilityVO.kind_name == "戦技・挑発")
            {
                var nextExp = activeAbilityVO.next_exp;
                var nextLevelExp = App.core.activeAbilityExpMasters[(activeAbilityVO.level)];
            }
        }
    }
}
