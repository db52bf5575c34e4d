/*
 * Drives the animation of a field map object through a fixed set of Animator states and reports
 * when the Arrived or Clear animation ends. Each Play method restarts the Animator on a state
 * named after the State enum. PlayArrived and PlayClear also watch for the first state update that
 * reaches the end of its clip. If that state is the expected one, they push it to a lazily created
 * Subject. Callers must obtain the observable before playing, because a finish that arrives while
 * the Subject is still null is dropped.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;


namespace Scenes.ExpeditionMenu.Solo
{
    [RequireComponent(typeof(Animator))]
    [DisallowMultipleComponent]
    public class FieldMapObject : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Member names are used as Animator state names via ToString, so renaming one breaks the
        /// matching Play call.
        /// </summary>
        public enum State
        {
            Idle,
            Arrived,
            Clear,
            ClearedIdle,
        }

        private Animator _animator;

        private UnityEngine.Animator animator
        {
            get { return _animator; }
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void PlayIdle()
        {
            PlayAnimation(State.Idle);
        }

        public void PlayArrived()
        {
            PlayAnimation(State.Arrived);
            OnAnimationFinishAsObservable()
                .Subscribe(info =>
                {
                    if (info.StateInfo.IsName(State.Arrived.ToString()))
                        if (onArrivedAnimationFinish != null)
                            onArrivedAnimationFinish.OnNext(info);
                });
        }

        public void PlayClear()
        {
            PlayAnimation(State.Clear);
            OnAnimationFinishAsObservable()
                .Subscribe(info =>
                {
                    if (info.StateInfo.IsName(State.Clear.ToString()))
                        if (onClearAnimationFinish != null)
                            onClearAnimationFinish.OnNext(info);
                });
        }

        public void PlayClearedIdle()
        {
            PlayAnimation(State.ClearedIdle);
        }

        private void PlayAnimation(State state)
        {
            // Resetting time first makes each Play call start its state from the beginning.
            animator.SetTime(0);
            animator.Play(state.ToString());
        }

        /// <summary>
        /// Needs an ObservableStateMachineTrigger behaviour on the controller. normalizedTime
        /// reaches 1.0 when one loop of the current state completes. First ends the sequence after
        /// that single update.
        /// </summary>
        private IObservable<ObservableStateMachineTrigger.OnStateInfo> OnAnimationFinishAsObservable()
        {
            return animator.GetBehaviour<ObservableStateMachineTrigger>()
                .OnStateUpdateAsObservable()
                .Where(info => info.StateInfo.normalizedTime >= 1.0f)
                .First();
        }

        private Subject<ObservableStateMachineTrigger.OnStateInfo> onArrivedAnimationFinish;

        public IObservable<ObservableStateMachineTrigger.OnStateInfo> OnArrivedFinishAsObservable()
        {
            return onArrivedAnimationFinish ??
                   (onArrivedAnimationFinish = new Subject<ObservableStateMachineTrigger.OnStateInfo>());
        }

        private Subject<ObservableStateMachineTrigger.OnStateInfo> onClearAnimationFinish;

        public IObservable<ObservableStateMachineTrigger.OnStateInfo> OnClearAnimationFinishAsObservable()
        {
            return onClearAnimationFinish ??
                   (onClearAnimationFinish = new Subject<ObservableStateMachineTrigger.OnStateInfo>());
        }

        /// <summary>
        /// Stops the Animator and disposes and clears both Subjects, so later finishes are not
        /// forwarded. The Animator reference is cleared too, so no Play method may run after this.
        /// </summary>
        public void Dispose()
        {
            _animator.Stop();
            if (onArrivedAnimationFinish != null)
            {
                onArrivedAnimationFinish.Dispose();
                onArrivedAnimationFinish = null;
            }
            if (onClearAnimationFinish != null)
            {
                onClearAnimationFinish.Dispose();
                onClearAnimationFinish = null;
            }
            _animator = null;
        }
    }
}
