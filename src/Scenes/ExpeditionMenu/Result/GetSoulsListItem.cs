using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Scenes.ExpeditionMenu.Result
{
    /// <summary>
    /// Shows a soul reward with a label, an icon and an "x" count that a tween counts up from 0 to
    /// the awarded number. SetData stores the target and resets the shown count, and GetTween
    /// returns the count-up for the caller to play.
    /// </summary>
    public class GetSoulsListItem : MonoBehaviour
    {
        [SerializeField]
        Text _labelText;

        int _soulNum;

        [SerializeField]
        Text _soulNumText;

        [SerializeField]
        RawImage _iconRawImage;

        ReactiveProperty<int> _currentSoulNum = new ReactiveProperty<int>();

        IDisposable _textSubscription;

        void Awake()
        {
            // Every change to the count, including each tween step, is written to the text as "x"
            // plus the value.
            _currentSoulNum.Select(a => "x" + a).SubscribeToText(_soulNumText);
        }

        public void SetData(int soulNum, string labelText, Texture2D iconTexture2D)
        {
            _labelText.text = labelText;
            _iconRawImage.texture = iconTexture2D;

            this._soulNum = soulNum;
            // Resets the shown count to 0 so the tween counts up from zero.
            this._currentSoulNum.Value = 0;
        }

        public GoTween GetTween(float sec)
        {
            var config = new GoTweenConfig();
            config.intProp("Value", _soulNum);

            return Go.to(_currentSoulNum, sec, config);
        }

        public void Dispose()
        {
            if (_textSubscription != null)
            {
                _textSubscription.Dispose();
                _textSubscription = null;
            }
        }
    }
}
