/*
 * Slides the footer between two vertical positions when its arrow button is pressed. A
 * ReactiveProperty holds the target anchored Y and writes every new value into the RectTransform,
 * so tweening the property's Value moves the footer. In Awake the property sends its initial value
 * at once, which places the footer at NOT_RECEIPT_ANCHORED_Y.
 */
using System;
using Jalriren.SceneController;
using UnityEngine;
using UniRx;

namespace Scenes.ExpeditionMenu.Solo
{
    public class Footer : MonoBehaviour
    {
        private const float RECEIPT_ANCHORED_Y = -1230.0f;
        private const float NOT_RECEIPT_ANCHORED_Y = -1065.0f;

        [SerializeField] private ExplainText _explainText;
        [SerializeField] private RectTransform _arrowButtonRT;
        private bool _receipted;
        private ReactiveProperty<float> _anchoredY = new ReactiveProperty<float>(NOT_RECEIPT_ANCHORED_Y);

        private void Awake()
        {
            _anchoredY.Subscribe(a =>
            {
                // Only the y of anchoredPosition changes; x keeps its current value.
                RectTransform rt = (RectTransform)transform;

                Vector2 v2 = rt.anchoredPosition;
                v2.y = a;

                rt.anchoredPosition = v2;
            });

            _explainText.Ticker(" ");
        }

        public void OnClickArrowButton()
        {
            // Each press toggles the state. The arrow is flipped vertically while the footer sits
            // at the lower position.
            _receipted = !_receipted;

            if (_receipted)
            {
                _arrowButtonRT.localScale = new Vector2(1, -1);
                GetGoTween(RECEIPT_ANCHORED_Y).play();
            }
            else
            {
                _arrowButtonRT.localScale = new Vector2(1, 1);
                GetGoTween(NOT_RECEIPT_ANCHORED_Y).play();
            }
        }

        private GoTween GetGoTween(float goalAnchoredY)
        {
            GoTweenConfig tweenConfig = new GoTweenConfig();
            // Tweens the property named Value on the ReactiveProperty to an absolute goal over 0.1
            // seconds; false means the goal is not an offset.
            tweenConfig.floatProp("Value", goalAnchoredY, false);

            return Go.to(_anchoredY, 0.1f, tweenConfig);
        }

        public void Dispose()
        {
            _anchoredY = null;
            _explainText.StopTicker();
        }
    }
}
