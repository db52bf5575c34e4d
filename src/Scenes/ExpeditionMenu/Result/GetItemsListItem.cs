/*
 * Shows one item obtained on an expedition: an envelope icon that gives way to the item icon, plus
 * a name label revealed by a widening mask. SetData fills the texts and icons and caches the sound
 * component. GetTween then returns the reveal animation for the caller to play. The mask width is
 * a reactive property that Awake ties to the mask's RectTransform, so tweening the property
 * resizes the mask.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Result
{
    public class GetItemsListItem : MonoBehaviour
    {
        /// <summary>
        /// Final mask width that exposes the item name.
        /// </summary>
        const float TO_MASK_WIDTH = 210;

        [SerializeField]
        Text _itemNameText;

        [SerializeField]
        Text _itemNumText;

        [SerializeField]
        GameObject _upIconGO;

        [SerializeField]
        RectTransform _itemNameMaskRT;

        [SerializeField]
        ItemIcon _itemIcon;

        [SerializeField]
        RectTransform _envelopeItemIconRT;

        [SerializeField]
        RectTransform _itemIconRT;

        ItemVO _itemVO;
        bool _isBonus;

        public bool isBonus { get { return _isBonus; } }

        Jalriren.Sound.SEContainer _seContainer;

        ReactiveProperty<float> _itemNameMaskWidth = new ReactiveProperty<float>();

        void Awake()
        {
            _itemNameMaskWidth.Subscribe(a =>
            {
                // Only the width changes; the mask's height keeps its current value.
                _itemNameMaskRT.sizeDelta = new Vector2(a, _itemNameMaskRT.sizeDelta.y);
            });
        }

        public void SetData(ItemVO itemVO, bool isBonus, ItemIconTextures itemIconTextures, Scenes.ExpeditionMenu.Solo.PopupRewardTextures popupRewardTextures)
        {
            _itemVO = itemVO;

            _itemIcon.SetItemIcon(itemVO, itemIconTextures);

            // The envelope image depends on the item's rarity.
            _envelopeItemIconRT.GetComponent<Image>().sprite = popupRewardTextures.GetEnvelopeIconTexture(_itemVO.rarity);
            _itemNameText.text = _itemVO.name;
            _itemNumText.text = "x" + _itemVO.num;

            this._isBonus = isBonus;

            _upIconGO.SetActive(isBonus);

            // Cached here because GetTween's sound callback uses it; SetData must run before the
            // tween plays.
            _seContainer = GetComponent<Jalriren.Sound.SEContainer>();
        }

        /// <summary>
        /// Runs two tracks together from time 0. One track shrinks the envelope to 0 in 0.1s, grows
        /// the item icon to 1.5 in 0.25s with a sound, and then settles it to 1 in 0.1s, for 0.45s
        /// in all. The other widens the name mask over 0.3s.
        /// </summary>
        public GoTweenFlow GetTween()
        {
            var chain = new GoTweenChain();
            chain.append(_envelopeItemIconRT.scaleTo(0.1f, 0f));

            var itemIconTween = _itemIconRT.scaleTo(0.25f, 1.5f);
            itemIconTween.setOnCompleteHandler(tween => _seContainer.PlaySE());
            chain.append(itemIconTween);

            chain.append(_itemIconRT.scaleTo(0.1f, 1f));

            var flow = new GoTweenFlow();
            flow.insert(0f, chain);
            flow.insert(0f, GetTextMaskTween(0.3f));

            return flow;
        }

        GoTween GetTextMaskTween(float sec)
        {
            var config = new GoTweenConfig();
            config.floatProp("Value", TO_MASK_WIDTH);

            return Go.to(_itemNameMaskWidth, sec, config);
        }
    }
}
