/*
 * Strategy tooltip that copies an AIType's name, trend and description into three named texts. It
 * has a fixed size and is destroyed when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.UnitMenu.Ability;

namespace Jalriren.UI {
    public class StrategyToolTip : ToolTipBase {
        public static StrategyToolTip Build(AIType aiType) {
            StrategyToolTip ToolTip = Instantiate(ToolTipManager.strategyToolTipPrefab).GetComponent <StrategyToolTip>();
            ToolTip.Initialize(aiType);
            return ToolTip;
        }

        void Initialize(AIType aiType) {
            gameObject.FindDeep<Text>("TitleText").text = aiType.name;
            gameObject.FindDeep<Text>("Trend").text = aiType.trend;
            gameObject.FindDeep<Text>("Desc").text = aiType.description;
        }

        public override void DisposeToolTip() {
            base.DisposeToolTip();
            Destroy (gameObject);
        }
    }
}
