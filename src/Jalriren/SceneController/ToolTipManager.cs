/*
 * Shows one tooltip at a time. Open parents it under the persistent manager, starts its 0.15 s
 * open animation and places it at the pointer. Update closes it when the button is pressed again
 * or is not held, and it can follow the pointer while the button stays down. Awake copies the
 * prefabs into statics so the tooltips' static Build methods can reach them, which requires the
 * manager's Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;

namespace Jalriren.SceneController {
    public class ToolTipManager : MonoBehaviour {
        const float DEFAULT_ANIMATION_SEC = 0.15f;

        static ToolTipManager _instance;
        /// <summary>
        /// On first use the manager is found in the scene and kept across scene loads.
        /// </summary>
        public static ToolTipManager instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<ToolTipManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        static GameObject _windowsParentGO;

        [SerializeField] GameObject __passiveAbilityToolTipPrefab;
        static GameObject _passiveAbilityToolTipPrefab;
        public static GameObject passiveAbilityToolTipPrefab {
            get { return _passiveAbilityToolTipPrefab; }
        }

        [SerializeField] GameObject __activeAbilityToolTipPrefab;
        static GameObject _activeAbilityToolTipPrefab;
        public static GameObject activeAbilityToolTipPrefab {
            get { return _activeAbilityToolTipPrefab; }
        }

        [SerializeField] GameObject __strategyToolTipPrefab;
        static GameObject _strategyToolTipPrefab;
        public static GameObject strategyToolTipPrefab {
            get { return _strategyToolTipPrefab; }
        }

        static ToolTipBase _currentToolTip;
        static bool _isChaseFinger = false;

        void Awake() {
            // use __* to Serialize, use * to evaluation
            _passiveAbilityToolTipPrefab = __passiveAbilityToolTipPrefab;
            _activeAbilityToolTipPrefab = __activeAbilityToolTipPrefab;
            _strategyToolTipPrefab = __strategyToolTipPrefab;
        }

        void Update() {
            if(_currentToolTip != null) {
                // AnimationClose ignores the call unless the tooltip is Opened, so repeating it
                // every frame while the tooltip animates has no effect.
                if(Input.GetMouseButtonDown(0) || !Input.GetMouseButton(0))
                    _currentToolTip.AnimationClose();
            }

            if(_currentToolTip != null && Input.GetMouseButton(0) && _isChaseFinger)
                UpdateCurrentPos(Input.mousePosition.x, Input.mousePosition.y);
        }

        /// <summary>
        /// The arguments only choose the pivot, and the position always comes from
        /// Input.mousePosition. The pivot corner makes the tooltip extend toward the screen centre.
        /// On a 1080-wide screen, x 300 is at most 540, so pivot x is 0 and the box grows
        /// rightward. Screen.width / 2 uses integer division.
        /// </summary>
        public static void UpdateCurrentPos(float mousePosX, float mousePosY) {
            RectTransform tooltipRt = _currentToolTip.transform as RectTransform;
            float setPivotX, setPivotY;

            if(mousePosX <= Screen.width / 2) setPivotX = 0;
            else setPivotX = 1;

            if(mousePosY <= Screen.height / 2) setPivotY = 0;
            else setPivotY = 1;

            tooltipRt.pivot = new Vector2(setPivotX, setPivotY);
            tooltipRt.position = Input.mousePosition;
        }

        public static void Open(ToolTipBase tooltip, bool isChaseFinger = true) {
            if(_currentToolTip != null) return;

            // Passing false keeps the prefab's local layout rather than its world position.
            tooltip.transform.SetParent(instance.transform, false);
            tooltip.AnimationOpen (DEFAULT_ANIMATION_SEC);
            _currentToolTip = tooltip;
            _isChaseFinger = isChaseFinger;
            UpdateCurrentPos(Input.mousePosition.x, Input.mousePosition.y);
        }
    }
}
