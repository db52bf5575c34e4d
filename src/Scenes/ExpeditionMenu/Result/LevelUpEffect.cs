using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Result
{
    /// <summary>
    /// Rising, fading effect object that destroys itself one second after it is created.
    /// </summary>
    public class LevelUpEffect : MonoBehaviour
    {
        [SerializeField]
        Image _image;

        float _sec = 0;

        void Awake()
        {
            Destroy(gameObject, 1);

            transform.UpdateAsObservable().Subscribe(_ =>
            {
                // Alpha is 1 minus the elapsed seconds, so the image fades out over the one-second
                // life while moving up 100 units per second.
                _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1f - _sec);

                _sec += Time.deltaTime;
                var rt = transform as RectTransform;
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + (100f * Time.deltaTime));
            });
        }
    }
}
