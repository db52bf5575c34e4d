using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Battle.UI
{
    /// <summary>
    /// 行動パネルの置き場: ボタンのプレハブ、対象選択、スキル説明の表示。
    /// </summary>
    public class PanelManager : MonoBehaviour
    {
        public GameObject prefabActionButton;
        public TargetSelector targetSelector;

        /// <summary>BattleUIManager が設定する。</summary>
        internal BattleUIManager uiManager;

        private void Awake()
        {
            if (targetSelector != null)
            {
                targetSelector.panelManager = this;
            }
        }

        public void ShowSKillInfo(UnitVO unitVO, ActiveAbilityVO activeAbilityVO, Texture2D icon)
        {
            if (uiManager != null && uiManager.skillInfo != null)
            {
                uiManager.skillInfo.Show(unitVO, activeAbilityVO, icon);
            }
        }
    }
}
