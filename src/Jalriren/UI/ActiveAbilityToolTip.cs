/*
 * Tooltip that shows an active ability's name, attribute icons, stats and description. Build
 * instantiates the manager's prefab and fills it from the ability data once. After that, Update
 * stretches the tooltip's height every frame to fit its four child sections plus a margin. Closing
 * destroys the instance, so each tooltip is built for a single use.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.UI {
    public class ActiveAbilityToolTip : ToolTipBase {

        /// <summary>
        /// Extra height added on top of the summed child heights.
        /// </summary>
        private const float BUFFER_HEIGHT = 50;

        private GameObject _activeAbilityName;
        private AttributeIconsComplex _attributeIconsComplex;
        private GameObject _statuses;
        private GameObject _descriptionText;

        private ActiveAbilityVO _activeAbilityVO;

        public static ActiveAbilityToolTip Build(ActiveAbilityVO activeAbilityVO, bool shikihime_flg = true) {
            ActiveAbilityToolTip activeAbilityToolTip = Instantiate(ToolTipManager.activeAbilityToolTipPrefab).GetComponent <ActiveAbilityToolTip>();
            activeAbilityToolTip.Initialize(activeAbilityVO, shikihime_flg);
            return activeAbilityToolTip;
        }

        /// <summary>
        /// Children are fetched with FindDeep under these names, so renaming them in the prefab
        /// breaks this lookup.
        /// </summary>
        void Initialize(ActiveAbilityVO activeAbilityVO, bool shikihime_flg) {
            _activeAbilityVO = activeAbilityVO;
            _activeAbilityName = transform.FindDeep("ActiveAbilityName");
            _attributeIconsComplex = transform.FindDeep("AttributeIconsComplex").GetComponent <AttributeIconsComplex>();
            _statuses = transform.FindDeep("Statuses");
            _descriptionText = transform.FindDeep("DescriptionText");
        		_attributeIconsComplex.SetAttr (_activeAbilityVO.bonus1_attrs, _activeAbilityVO.bonus2_attrs);
            // A custom name is shown as it is. Otherwise the kind name gets the level label, so
            // kind "Fire" with label "Lv2" shows "Fire Lv2".
            if (_activeAbilityVO.name != _activeAbilityVO.kind_name) {
                _activeAbilityName.FindDeep("ActiveAbilityNameText").GetComponent <Text> ().text = _activeAbilityVO.name;
            } else {
                _activeAbilityName.FindDeep("ActiveAbilityNameText").GetComponent <Text> ().text = _activeAbilityVO.kind_name + " " + _activeAbilityVO.level_label;
            }
            _statuses.FindDeep ("Effect").FindDeep ("Text").GetComponent <Text>().text = _activeAbilityVO.ability_kind_label();
            _statuses.FindDeep ("Target").FindDeep ("Text").GetComponent <Text>().text = _activeAbilityVO.ability_target_label();
            _statuses.FindDeep ("RequireMp").FindDeep ("Value").GetComponent <Text>().text = _activeAbilityVO.mp.ToString();
            // A seconds suffix is appended, so a recast_sec of 12 shows as "12秒".
            _statuses.FindDeep ("Recast").FindDeep ("Value").GetComponent <Text>().text = _activeAbilityVO.recast_sec + "秒";
            var condition = _statuses.FindDeep ("Condition").FindDeep ("Text").GetComponent <Text>();
            condition.text = ActiveAbilityDef.GetEquipmentType(_activeAbilityVO.equipment_type);
            _descriptionText.GetComponent <Text>().text = _activeAbilityVO.description;
        }

        /// <summary>
        /// The height is recomputed every frame so it follows text that wraps after layout. With
        /// heights of 40, 30, 120 and 60, the height becomes 250 + 50 = 300. The width is left
        /// unchanged.
        /// </summary>
        void Update() {
            Vector2 nameVec2 = (_activeAbilityName.transform as RectTransform).sizeDelta;
            float height =
                nameVec2.y +
                (_attributeIconsComplex.transform as RectTransform).sizeDelta.y +
                (_statuses.transform as RectTransform).sizeDelta.y +
                (_descriptionText.transform as RectTransform).sizeDelta.y;

            RectTransform rt = transform as RectTransform;
            rt.sizeDelta = new Vector2(
                rt.sizeDelta.x,
                height + BUFFER_HEIGHT
            );
        }

        /// <summary>
        /// Destroy comes after the callbacks are reset, so the tooltip cannot be opened again.
        /// </summary>
        public override void DisposeToolTip() {
            base.DisposeToolTip();
            Destroy (gameObject);
        }
    }
}
