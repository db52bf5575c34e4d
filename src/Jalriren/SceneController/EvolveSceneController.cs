/*
 * Plays the evolution effect and then the success effect, each until its animator state has
 * finished, then loads the evolution result scene with the unit and story given to Initialize. A
 * skip button stops sound effects and jumps straight to the result scene. Dispose removes any
 * effect objects still left under the effect parent.
 */
using UniRx;
using UniRx.Triggers;
using System.Collections;
using UnityEngine;
using Jalriren.VO;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class EvolveSceneController : SceneControllerBase
	{
		public override string sceneName { get { return "Evolve"; } }
		public override string bgmName { get { return bgmNone; } }
		public override DisplayType displayType { get { return DisplayType.Fullscreen; } }
		private UnitVO _unitVO;
		private StoryVO _storyVO;
        public GameObject _evolvePrefab;
        public GameObject _evolveSuccessPrefab;
		[SerializeField]
		private Transform _effectParent;

		protected override void Awake()
		{
			base.Awake();

			// bindings
			this.onBeforeEnter += () =>
			{
				// Started on enter so the effects play only once the scene is shown.
				this.StartCoroutine(this.AllEffectAnimationsCoroutine());
			};
		}

		public void Initialize(UnitVO unitVO, StoryVO storyVO)
		{
			this._unitVO = unitVO;
			this._storyVO = storyVO;
		}

		private IEnumerator AllEffectAnimationsCoroutine()
		{
			yield return this.EffectAnimationCoroutine(this._evolvePrefab, this._effectParent);
            yield return this.EffectAnimationCoroutine(this._evolveSuccessPrefab, this._effectParent);

            // Reached only after both effects have played through and been destroyed.
            this.SequenceEvolveResultScene();
		}

		private IEnumerator EffectAnimationCoroutine(GameObject prefab, Transform parent)
		{
			var effect = GameObject.Instantiate(prefab).transform;
			effect.SetParent(parent, false);
			Animator animation = effect.GetComponent<Animator>();
			// The stream ends on the first state update whose normalizedTime reaches 1.0, which is
			// one full pass of the state; StartAsCoroutine makes this coroutine wait for that end.
			// The animator needs an ObservableStateMachineTrigger behaviour.
			yield return animation.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable()
			                      .TakeWhile(info => info.StateInfo.normalizedTime < 1.0f)
			                      .StartAsCoroutine();
			Destroy(animation.gameObject);
		}

		private void ClearAllEffectAnimations()
		{
			// Removes effects that are still playing when the scene quits early, such as after a
			// skip.
			foreach (Transform childTransform in this._effectParent.transform)
			{
				Destroy(childTransform.gameObject);
			}
		}

		public void OnClickSkipButton()
		{
			//サウンドを停止する。
			SoundManager.Instance.sePlayer.StopAll();

			//アニメーションを終了する。
			this.SequenceEvolveResultScene();
		}

		public void SequenceEvolveResultScene()
		{
            // The first callback lists the result scene's asset names before loading, and the
            // second hands over the unit and story; the result scene reads both when it enters.
            SceneLoader.Instance.LoadSceneAsync("EvolveResult", (controller) => {
                var evolveResultSceneController = controller as EvolveResultSceneController;
                evolveResultSceneController.BuildLoadAsseBundleNameList (this._unitVO);
            }, controller => {
				var evolveResultSceneController = controller as EvolveResultSceneController;
				evolveResultSceneController.Initialize(this._unitVO, this._storyVO);
			}, true
				);
		}

        protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			this.ClearAllEffectAnimations();
		}

		public void BuildLoadAsseBundleNameList()
		{
		}
	}
}
