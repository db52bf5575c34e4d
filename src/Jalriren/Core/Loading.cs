using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Core
{
    /// <summary>
    /// 画面を暗くして操作を止める読み込み中の表示。SetAlphaColor で暗さを変える
    /// </summary>
    public class Loading : MonoBehaviour
    {
        Image _image;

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
            color.a = alpha;
            image.color = color;
        }
    }
}
