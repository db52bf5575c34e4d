using System;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// Receives the animation events of the clip on this object and passes their name to callback.
    /// Clips that carry no event (the engine stand-in's) count their end as the event "end", once a state was played:
    /// the default state is the idle loop that waits (e.g. for the tap that starts a summon effect).
    /// </summary>
    public class EventRegister : MonoBehaviour
    {
        public const string END_EVENT = "end";

        public Action<string> callback;

        private Animator _animator;
        private float _lastTime;
        private bool _eventReceived;
        private bool _endSent;

        /// <summary>
        /// Called by an animation event.
        /// </summary>
        public void OnEvent(string eventName)
        {
            _eventReceived = true;
            if (callback != null)
            {
                callback(eventName);
            }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            if (_animator == null || _eventReceived)
            {
                return;
            }
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsName(string.Empty))
            {
                return;
            }
            float time = info.normalizedTime;
            if (time < _lastTime)
            {
                // 再生し直し
                _endSent = false;
            }
            _lastTime = time;
            if (!_endSent && time >= 1f && callback != null)
            {
                _endSent = true;
                callback(END_EVENT);
            }
        }
    }
}
