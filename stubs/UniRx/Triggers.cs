// Stand-in for UniRx (reactive extensions for Unity): UniRx.Triggers, observables fed by MonoBehaviour and state machine messages.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		/// <summary>
		/// One value per Update of the component's GameObject, through a trigger added to it;
		/// completes when the GameObject is destroyed.
		/// </summary>
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			if (component == null)
			{
				return new AnonymousObservable<Unit>(o =>
				{
					o.OnCompleted();
					return null;
				});
			}
			GameObject owner = component.gameObject;
			ObservableUpdateTrigger trigger = owner.GetComponent<ObservableUpdateTrigger>();
			if (trigger == null)
			{
				trigger = owner.AddComponent<ObservableUpdateTrigger>();
			}
			return trigger.UpdateAsObservable();
		}
	}

	internal sealed class ObservableUpdateTrigger : MonoBehaviour
	{
		private Subject<Unit> _update;

		public IObservable<Unit> UpdateAsObservable()
		{
			return _update ?? (_update = new Subject<Unit>());
		}

		private void Update()
		{
			if (_update != null)
			{
				_update.OnNext(default(Unit));
			}
		}

		private void OnDestroy()
		{
			if (_update != null)
			{
				_update.OnCompleted();
			}
		}
	}

	/// <summary>
	/// Put on an animator controller and fetched with Animator.GetBehaviour. Only state updates
	/// are observed; the stream never completes by itself.
	/// </summary>
	public class ObservableStateMachineTrigger : StateMachineBehaviour
	{
		public class OnStateInfo
		{
			public Animator Animator { get; private set; }
			public AnimatorStateInfo StateInfo { get; private set; }
			public int LayerIndex { get; private set; }

			public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				Animator = animator;
				StateInfo = stateInfo;
				LayerIndex = layerIndex;
			}
		}

		private Subject<OnStateInfo> _onStateUpdate;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (_onStateUpdate != null)
			{
				_onStateUpdate.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public IObservable<OnStateInfo> OnStateUpdateAsObservable()
		{
			return _onStateUpdate ?? (_onStateUpdate = new Subject<OnStateInfo>());
		}
	}

	public class ObservableBeginDragTrigger : MonoBehaviour, IBeginDragHandler
	{
		private Subject<PointerEventData> _onBeginDrag;

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
		{
			if (_onBeginDrag != null)
			{
				_onBeginDrag.OnNext(eventData);
			}
		}

		public IObservable<PointerEventData> OnBeginDragAsObservable()
		{
			return _onBeginDrag ?? (_onBeginDrag = new Subject<PointerEventData>());
		}

		private void OnDestroy()
		{
			if (_onBeginDrag != null)
			{
				_onBeginDrag.OnCompleted();
			}
		}
	}

	/// <summary>
	/// Makes the GameObject a drag target, so that begin-drag reaches ObservableBeginDragTrigger.
	/// </summary>
	public class ObservableDragTrigger : MonoBehaviour, IDragHandler
	{
		void IDragHandler.OnDrag(PointerEventData eventData)
		{
		}
	}
}
