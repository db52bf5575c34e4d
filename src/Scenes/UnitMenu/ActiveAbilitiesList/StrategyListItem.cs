/*
 * A list row for one strategy. SetAIType shows the strategy's name image and trend text and binds
 * the long tap to that strategy. A long tap shows the selection frame and opens a tooltip for the
 * strategy. _longTapped makes the button click that arrives after a long tap get swallowed instead
 * of calling onClick.
 */
using System.Collections.Generic;
using Jalriren.UI.ListItem;
using Jalriren.SceneController;
using Jalriren.UI;
using Scenes.UnitMenu;
using UnityEngine;
using UnityEngine.UI;
using Scenes.UnitMenu.Ability;

namespace Scenes.UnitMenu.ActiveAbilitiesList
{
    public class StrategyListItem : ListItemBase
    {
        [SerializeField]
        private RawImage _name;
        [SerializeField]
        private Text _trend;

        [SerializeField]
        private Image _selectFrame;

        [SerializeField]
        private Button _button;
        [SerializeField]
        private LongTap _longTap;

        private bool _longTapped;

        public System.Action onClick;

        private void Awake()
        {
            this._button.onClick.AddListener(OnButtonClick);
        }

        #region Set Data
        public void SetAIType(AIType aiType, List<Texture2D> textures)
        {

            _longTap.onLongTap = () => { OnLongTap(aiType); };

            // aiType.id indexes textures directly, so textures needs an entry for every id in use,
            // for example at least six for ids 0 to 5.
            this._name.texture = textures[aiType.id];
            this._trend.text = aiType.trend;
        }
        #endregion

        public void OnButtonClick()
        {
            // The flag is cleared as the click is swallowed, so one click after each long tap is
            // ignored.
            if (_longTapped)
            {
                _longTapped = false;
            }
            else if (this.onClick != null)
            {
                this.onClick();
            }
        }

        /// <summary>
        /// 長押し
        /// </summary>
        private void OnLongTap(AIType aiType)
        {
            _longTapped = true;
            this._selectFrame.gameObject.SetActive(true);

            var tooltip = StrategyToolTip.Build(aiType);
            // The frame is hidden again when the tooltip closes.
            tooltip.onBeforeClose = () =>
            {
                this._selectFrame.gameObject.SetActive(false);
            };
            ToolTipManager.Open(tooltip, true);
        }
    }
}
