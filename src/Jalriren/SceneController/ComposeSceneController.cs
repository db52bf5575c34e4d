/*
 * Plays the composition effects and then moves on to the result. Entering the scene starts a
 * coroutine that plays the union effect and then the success effect, each instantiated under
 * _effectParent and destroyed when its animation state finishes, before loading ComposeResult. The
 * skip button stops all sound effects and loads the result at once. Initialize must supply the
 * composed unit and the unit before composition, since both are passed on to the result scene.
 */
using System.Collections;
using Jalriren.Core;
using Jalriren.Scripts.Scenes.ExpeditionMenu.Battle;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class ComposeSceneController : SceneControllerBase
    {
        public GameObject _unionPrefab;
        public GameObject _unionSuccessPrefab;

        private UnitVO _playerUnitVO;
        private UnitVO _unitVO;
        private UnitVO _preUnitVO;

        [SerializeField]
        private Transform _effectParent;

        public override string sceneName {
            get { return "Compose"; }
        }

        public override string bgmName {
            get { return bgmNone; }
        }
        public override SceneControllerBase.DisplayType displayType {
            get { return SceneControllerBase.DisplayType.Fullscreen; }
        }

        protected override void Awake()
        {
            base.Awake();
            onBeforeEnter += () => {
                StartCoroutine(AllEffectAnimationsCoroutine());
            };
        }

        public void Initialize(UnitVO unitVO, UnitVO preUnitVO)
        {
            _unitVO = unitVO;
            _preUnitVO = preUnitVO;
        }

        private IEnumerator AllEffectAnimationsCoroutine()
        {
            // Each nested coroutine is awaited, so the success effect starts only after the union
            // effect has finished and been destroyed.
            yield return EffectAnimationCoroutine(_unionPrefab, _effectParent);
            yield return EffectAnimationCoroutine(_unionSuccessPrefab, _effectParent);
            SequenceComposeResultScene();
        }

        private IEnumerator EffectAnimationCoroutine(GameObject prefab, Transform parent)
        {
            var effect = Instantiate(prefab).transform;
            effect.SetParent(parent, false);

            Animator animation = effect.GetComponent<Animator>();
            // Keeps waiting while normalizedTime is below 1, that is until one pass of the state
            // completes; the prefab's animator must carry an ObservableStateMachineTrigger
            // behaviour.
            yield return  animation.GetBehaviour<ObservableStateMachineTrigger>().OnStateUpdateAsObservable()
                .TakeWhile(info => info.StateInfo.normalizedTime < 1)
                .StartAsCoroutine();

            Destroy(animation.gameObject);
        }

        private void ClearAllEffectAnimations()
        {
            foreach (Transform child in _effectParent.transform)
            {
                Destroy(child.gameObject);
            }
        }
        
        public void OnClickSkipButton()
        {
            SoundManager.Instance.sePlayer.StopAll();
            
            // Requests the result scene directly instead of waiting for the effects to end.
            SequenceComposeResultScene();
        }
        
        private void SequenceComposeResultScene()
        {
            // Queues the result scene's assets in the first callback, then passes both units in
            // the second so its onBeforeEnter finds them set.
            SceneLoader.Instance.LoadSceneAsync("ComposeResult", controller => {
                var composeResultController = controller as ComposeResultSceneController;
                composeResultController.BuildLoadAsseBundleNameList(_unitVO);
            }, controller => {
                var composeResultController = controller as ComposeResultSceneController;
                composeResultController.Initialize(_unitVO, _preUnitVO);
            });
        }

        protected override void OnQuitCompleteLocal ()
        {
            Dispose();
        }

        public override void Dispose ()
        {
            // Destroys any effect still under _effectParent, such as one left mid-animation by a
            // skip.
            ClearAllEffectAnimations();
        }

        public void BuildLoadAsseBundleNameList()
        {
        }
    }
}
