/*
 * Turns a full-screen Image on and off to cover the screen, and changes only its alpha to set how
 * dark it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Core
{
    /// <summary>
    /// Loading cover that dims the screen and blocks input; SetAlphaColor sets how dark.
    /// </summary>
    public class Loading : MonoBehaviour
    {
        Image _image;

        /// <summary>
        /// Looked up or added on first use, so no setup step has to run before SetAlphaColor.
        /// </summary>
        Image image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                }
                return _image;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetAlphaColor(float alpha)
        {
            Color color = image.color;
            // Only the alpha changes; the Image's own RGB stays.
            color.a = alpha;
            image.color = color;
        }
    }
}
