/*
 * One row in an active-ability list. SetData fills the name, MP cost and icon, chooses the
 * background material and shows the equipped marker and the dark filter. A click goes to onClick,
 * and a long tap opens a tooltip with the row highlighted. _longTapped makes sure the click that
 * ends a long press is ignored.
 */
using UnityEngine;
using Jalriren.VO;
using UnityEngine.UI;
using System;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.UI;
using Jalriren.SceneController;

namespace Scenes.UnitMenu.ActiveAbilitiesList
{
    public class ActiveAbilitiesListItem : Jalriren.UI.ListItem.ListItemBase
    {
        [SerializeField]
        Material _skillColorMaterial;

        [SerializeField]
        Material _magicColorMaterial;

        [SerializeField]
        Material _grayScaleMateral;

        [SerializeField]
        Image _back;

        [SerializeField]
        GameObject _blackFilterGO;

        [SerializeField]
        Text _skillNameText;
        [SerializeField]
        Text _requireMpValue;

        [SerializeField]
        Button _button;

        [SerializeField]
        LongTap _longTap;

        [SerializeField]
        Image _longTapFrameImage;

        [SerializeField]
        Image _equippingIconImage;

        /// <summary>
        /// Kept so that SetIsSet can leave the filter on for abilities that cannot be equipped.
        /// </summary>
        bool _ableToEquip;

        /// <summary>
        /// Set by a long tap so that the button click which follows is swallowed once.
        /// </summary>
        bool _longTapped;

        public Action onClick;

        public ActiveAbilityVO activeAbilityVO { get { return _activeAbilityVO; } }

        ActiveAbilityVO _activeAbilityVO;

        void Awake()
        {
            _button.onClick.AddListener(OnButtonClick);

            // The frame stays highlighted while the tooltip is open; the tooltip's onBeforeClose
            // hook turns it off.
            _longTap.onLongTap += () => 
            {
                _longTapped = true;
                _longTapFrameImage.enabled = true;
                ActiveAbilityToolTip tips = ActiveAbilityToolTip.Build(_activeAbilityVO, true);
                tips.onBeforeClose = () => 
                {
                    _longTapFrameImage.enabled = false;
                };
                Jalriren.SceneController.ToolTipManager.Open(tips, true);
            };
        }

        /// <summary>
        /// The background material changes only when ableToEquip is true: magic_flg picks the magic
        /// material, otherwise the skill material is used. A null ability shows a placeholder name
        /// and a dash for MP.
        /// </summary>
        public void SetData(ActiveAbilityVO activeAbilityVO, bool ableToEquip, Texture2D skillIconTexture, SkillIconAsset asset)
        {
            _activeAbilityVO = activeAbilityVO;
            _ableToEquip = ableToEquip;
            if (ableToEquip)
            {
                if (_activeAbilityVO.magic_flg)
                {
                    _back.material = _magicColorMaterial;
                }
                else
                {
                    _back.material = _skillColorMaterial;
                }
            }
            SkillIcon skillIcon = transform.FindDeep ("SkillIcon", true).GetComponent<SkillIcon>();
            skillIcon.SetData(activeAbilityVO, skillIconTexture, asset);
            _skillNameText.text = _activeAbilityVO == null ? "装備していません" : _activeAbilityVO.name;
            _requireMpValue.text = _activeAbilityVO == null ? "ー" : "消費MP:" + _activeAbilityVO.mp;


            // Equipped abilities show the marker and the dark filter.
            if (_activeAbilityVO != null && _activeAbilityVO.is_set)
            {
                _equippingIconImage.enabled = true;
                _blackFilterGO.GetComponent<Image>().enabled = true;
            }
            else
            {
                _equippingIconImage.enabled = false;
                _blackFilterGO.GetComponent<Image>().enabled = false;
            }

            // An ability that cannot be equipped turns the icon and marker grey and forces the
            // filter on whatever is_set says.
            if (!ableToEquip)
            {
                skillIcon.SetMaterial(_grayScaleMateral);
                _equippingIconImage.material = _grayScaleMateral;
                _blackFilterGO.GetComponent<Image>().enabled = true;
            }
        }

        public void SetIsSet(bool set)
        {
            _equippingIconImage.enabled = set;
            // With set false and _ableToEquip false the filter stays on; with set true it is
            // always on.
            _blackFilterGO.GetComponent<Image>().enabled = set || !_ableToEquip;
        }

        public void OnButtonClick()
        {
            // A normal click calls onClick if one is assigned; after a long tap the click only
            // clears the flag.
            if (onClick != null && !_longTapped)
            {
                onClick();
            }
            else if(_longTapped)
            {
                _longTapped = false;
                return;
            }
        }

        public void DestroyGameObject()
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
