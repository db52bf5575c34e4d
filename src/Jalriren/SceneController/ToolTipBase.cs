/*
 * Base for pop-up tooltips that grow and fade in, then shrink and fade out, using GoKit tweens and
 * tracking progress in mode. Awake builds two reusable tween configs. AnimationOpen plays them
 * with Go.from and AnimationClose plays them with Go.to. Only the scale tween's handlers change
 * mode, so the cycle runs Closed, Opening, Opened, Closing and back to Closed.
 */
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.SceneController {
    public abstract class ToolTipBase : MonoBehaviour {
        /// <summary>
        /// The scale the tooltip opens from and closes to. z stays 1 so depth is not tweened.
        /// </summary>
        readonly Vector3 initVec3 = new Vector3 (0.8f, 0.8f, 1.0f);

        /// <summary>
        /// These start as empty delegates so they can be invoked with no listener, and
        /// DisposeToolTip restores them to that.
        /// </summary>
        public System.Action onBeforeOpen = () => { };
        public System.Action onBeforeClose = () => { };

        public Mode mode { get; protected set; }

        public enum Mode {
            None,
            Closed,
            Opening,
            Opened,
            Closing
        }

        /// <summary>
        /// AnimationOpen stores this so that AnimationClose runs for the same duration.
        /// </summary>
        protected float animationSec;
        protected GoTweenConfig _scaleConfig;
        protected GoTweenConfig _alphaConfig;
        protected CanvasGroup _canvasGroup;

        protected CanvasGroup canvasGroup {
            get {
                if (_canvasGroup == null)
                    _canvasGroup = GetComponent<CanvasGroup> ();
                return _canvasGroup;
            }
        }
            
        protected virtual void Awake() {
            _scaleConfig = new GoTweenConfig();
            _scaleConfig.setEaseType(GoEaseType.Linear);
            _scaleConfig.addTweenProperty(new Vector3TweenProperty("localScale", initVec3));

            _alphaConfig = new GoTweenConfig();
            _alphaConfig.setEaseType(GoEaseType.QuintIn);
            _alphaConfig.addTweenProperty(new FloatTweenProperty("alpha", 0.0f));

            mode = Mode.Closed;
        }

        /// <summary>
        /// The object is activated before the mode check, so a call while not Closed still shows it
        /// but starts no animation. Local scale is reset to 1 first because Go.from tweens from the
        /// config values to the current ones: scale goes from 0.8 to 1 and alpha from 0 to 1.
        /// </summary>
        public virtual void AnimationOpen(float animationSec) {
            gameObject.SetActive (true);
            if (mode != Mode.Closed)
                return;
            if (onBeforeOpen != null)
                onBeforeOpen ();
            RectTransform rt = transform as RectTransform;
            rt.localScale = new Vector3 (1, 1, 1);

            this.animationSec = animationSec;
            GoTween tween = Go.from (rt, this.animationSec, _scaleConfig);
            canvasGroup.alpha = 1.0f;
            Go.from (canvasGroup, this.animationSec, _alphaConfig);

            // Mode follows the scale tween only. The alpha tween runs beside it for the same
            // duration.
            tween.setOnUpdateHandler ((AbstractGoTween obj) => {
                mode = Mode.Opening;
            });
            tween.setOnCompleteHandler ((AbstractGoTween obj) => {
                mode = Mode.Opened;
            });
        }

        public virtual void AnimationClose() {
            // This returns unless the tooltip is fully Opened, so calls made while opening or
            // closing are ignored.
            if (mode != Mode.Opened)
                return;
            if (onBeforeClose != null)
                onBeforeClose ();
            RectTransform rt = transform as RectTransform;
            GoTween tween = Go.to (rt, animationSec, _scaleConfig);
            Go.to (canvasGroup, animationSec, _alphaConfig);

            tween.setOnUpdateHandler ((AbstractGoTween obj) => {
                mode = Mode.Closing;
            });
            tween.setOnCompleteHandler ((AbstractGoTween obj) => {
                // The subclasses destroy the object here. Unity defers Destroy to the end of the
                // frame, so the deactivation and mode reset below still run.
                DisposeToolTip ();
                gameObject.SetActive(false);
                mode = Mode.Closed;
            });
        }

        public virtual void DisposeToolTip() {
            onBeforeOpen = () => { };
            onBeforeClose = () => { };
        }
    }
}
