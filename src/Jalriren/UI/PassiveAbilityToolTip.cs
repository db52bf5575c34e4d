/*
 * Passive-ability tooltip. Build fills a fresh prefab instance with the name and description.
 * Update resizes it every frame to the two text areas plus a margin, and closing destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.UI {
    public class PassiveAbilityToolTip : ToolTipBase {
        private const float BUFFER_HEIGHT = 40;

        /// <summary>
        /// Both RectTransforms are wired in the inspector rather than looked up by name.
        /// </summary>
        [SerializeField]
        private RectTransform _passiveAbilityNameRT;

        [SerializeField]
        private RectTransform _descriptionTextRT;

        private PassiveAbilityVO _passiveAbilityVO;

        public static PassiveAbilityToolTip Build(PassiveAbilityVO passiveAbilityVO) {
            PassiveAbilityToolTip passiveAbilityToolTip = Instantiate(ToolTipManager.passiveAbilityToolTipPrefab).GetComponent<PassiveAbilityToolTip>();
            passiveAbilityToolTip.Initialize(passiveAbilityVO);
            return passiveAbilityToolTip;
        }

        void Initialize(PassiveAbilityVO passiveAbilityVO) {
            _passiveAbilityVO = passiveAbilityVO;
            _passiveAbilityNameRT.FindDeep("PassiveAbilityNameText").GetComponent<Text>().text = _passiveAbilityVO.name;
            _descriptionTextRT.GetComponent<Text>().text = _passiveAbilityVO.description;
        }

        /// <summary>
        /// Example: 40 + 80 + 40 gives a height of 160. Only the height changes.
        /// </summary>
        void Update() {
            Vector2 nameVec2 = _passiveAbilityNameRT.sizeDelta;
            float height =
                nameVec2.y +
                _descriptionTextRT.sizeDelta.y;

            RectTransform rt = transform as RectTransform;
            rt.sizeDelta = new Vector2(
                rt.sizeDelta.x,
                height + BUFFER_HEIGHT
            );
        }

        public override void DisposeToolTip() {
            base.DisposeToolTip();
            Destroy (gameObject);
        }
    }
}
