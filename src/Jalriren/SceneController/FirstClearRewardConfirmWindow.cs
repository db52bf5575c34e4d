/*
 * A confirmation window that stores an optional callback from Initialize, runs it when the confirm
 * button is clicked, then closes with its animation and destroys its own GameObject when disposed.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Solo;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class FirstClearRewardConfirmWindow : WindowBase
    {
        [field: SerializeField]
        private Button _confirmButton;

        private Action _callback;

        public void Initialize(Action callback = null)
        {
            _callback = callback;
        }

        public void OnClickConfirmButton()
        {
            // With no callback given, or null passed, clicking only closes the window.
            if (_callback != null)
            {
                _callback();
            }

            AnimationClose();
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Destroying the GameObject means each use needs a fresh instance of the window.
            Destroy(gameObject);
        }
    }
}
