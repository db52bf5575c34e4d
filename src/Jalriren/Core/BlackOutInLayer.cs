/*
 * Fades a full-screen black Image by tweening a CanvasGroup's alpha in a coroutine; starting a new
 * fade stops the one running, and the callback runs after the last frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Core
{
    /// <summary>
    /// Full-screen black layer: BlackOut fades to black, BlackIn fades back and hides it.
    /// </summary>
    public class BlackOutInLayer : MonoBehaviour
    {
        public const float duration = 0.3f;

        Image _image;
        CanvasGroup _canvasGroup;
        Coroutine _fade;

        void Awake()
        {
            // Reuses components already on the object and adds them only when missing.
            _image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
            _image.color = Color.black;
            _canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
            // Starts transparent, so the layer shows nothing until BlackOut runs.
            _canvasGroup.alpha = 0f;
        }

        public void BlackOut(Action onComplete)
        {
            gameObject.SetActive(true);
            Play(1f, false, onComplete);
        }

        public void BlackIn(Action onComplete = null)
        {
            gameObject.SetActive(true);
            Play(0f, true, onComplete);
        }

        void Play(float to, bool hideAtEnd, Action onComplete)
        {
            if (_fade != null)
            {
                // The stopped fade never reaches its end, so its onComplete is dropped and it does
                // not hide the object.
                StopCoroutine(_fade);
            }
            _fade = StartCoroutine(Fade(to, hideAtEnd, onComplete));
        }

        IEnumerator Fade(float to, bool hideAtEnd, Action onComplete)
        {
            // Starting from the current alpha lets a reversed fade continue smoothly from partway.
            float from = _canvasGroup.alpha;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += Time.deltaTime;
                // Example: from 0 to 1 with elapsed 0.15 gives alpha 0.5; Math.Min caps the last
                // frame's overshoot at 1.
                _canvasGroup.alpha = from + (to - from) * Math.Min(1f, elapsed / duration);
            }
            _canvasGroup.alpha = to;
            _fade = null;
            if (hideAtEnd)
            {
                gameObject.SetActive(false);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
