/*
 * Slides and fades a face image in and out. Two reactive properties hold the horizontal anchored
 * position and the canvas group alpha, and Awake subscribes to them so every change reaches the
 * RectTransform and CanvasGroup. GoKit tweens animate each property's Value. Fade in goes to x 0
 * at alpha 1, fade out goes to x 200 at alpha 0, and the NoTime variants set the end state at
 * once.
 */
using UnityEngine;
using UniRx;

namespace Jalriren.SceneController
{
    public class CutInFaceScene : MonoBehaviour
    {
        private const float FADE_IN_ANCHORED_POSX = 0f;
        private const float FADE_OUT_ANCHORED_POSX = 200f;

        [SerializeField] private CanvasGroup _canvasGroup;

        private ReactiveProperty<float> _anchoredX = new ReactiveProperty<float>();
        private ReactiveProperty<float> _alpha = new ReactiveProperty<float>();

        private RectTransform rectTransform { get { return transform as RectTransform; } }

        void Awake()
        {
            // Only x is replaced; the current y is kept on every update.
            _anchoredX.Subscribe(a => rectTransform.anchoredPosition = new Vector2(a, rectTransform.anchoredPosition.y));
            _alpha.Subscribe(a => _canvasGroup.alpha = a);
        }

        public void StartFadeIn(float duration)
        {
            anchoredXTo(duration, FADE_IN_ANCHORED_POSX).play();
            alphaTo(duration, 1f).play();
        }

        public void FadeInNoTime()
        {
            _anchoredX.Value = FADE_IN_ANCHORED_POSX;
            _alpha.Value = 1f;
        }

        public void StartFadeOut(float duration)
        {
            anchoredXTo(duration, FADE_OUT_ANCHORED_POSX).play();
            alphaTo(duration, 0f).play();
        }

        public void FadeOutNoTime()
        {
            _anchoredX.Value = FADE_OUT_ANCHORED_POSX;
            _alpha.Value = 0f;
        }

        private GoTween anchoredXTo(float duration, float anchoredX)
        {
            GoTweenConfig config = new GoTweenConfig();
            // The tween drives the property's "Value" by name, so each tween step fires the
            // subscription set up in Awake.
            config.floatProp("Value", anchoredX);
            return Go.to(_anchoredX, duration, config);
        }

        private GoTween alphaTo(float duration, float alpha)
        {
            GoTweenConfig config = new GoTweenConfig();
            config.floatProp("Value", alpha);
            return Go.to(_alpha, duration, config);
        }
    }
}
