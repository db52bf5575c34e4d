/*
 * Represents one clickable point on the solo field map. It owns instantiated copies of the point's
 * map part and map object graphics and shows whether the point can be reached. Initialize sets
 * everything up from a SoloBattlePointVO and starts the point as unreachable. The owner then calls
 * UpdateReachable to allow clicks, which raise onClick after a click sound. Arrival and clear
 * animations are delegated to a FieldMapObject added to the map object copy, and the optional
 * callback runs when that animation finishes. Dispose destroys the copies and cancels any pending
 * animation callback.
 */
using System;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;


namespace Scenes.ExpeditionMenu.Solo
{
    [DisallowMultipleComponent]
    public class FieldPoint : MonoBehaviour
        , IDisposable, IPointerClickHandler
    {
        private enum State
        {
            Idle,                 /* 到着していない想定の待機 */
            Arrived,              /* 一回到着した際のアニメーション */
            Clear,                /* クリアした際のアニメーション */
            ClearedIdle,          /* クリア済み待機 */
        }
        
        private SoloBattlePointVO _pointVO;
        private Button _button;
        private RectTransform _rectTransform;
        
        private bool _reachable;
 
        private GameObject _mapPartGO;
        private GameObject _reachableCherryPrefab;

        private GameObject _sePrefab;
        private SEContainer _seContainer;
        
        private GameObject _mapObjectGO;
        private FieldMapObject _fieldMapObject;
        /// <summary>
        /// Subscription for the callback of the latest arrival or clear animation. It is disposed
        /// before a new animation starts, so only the newest callback fires.
        /// </summary>
        private IDisposable _playAnimationDisposable;

        /// <summary>
        /// ポイントがクリックしている時の処理.
        /// </summary>
        public event Action<SoloBattlePointVO> onClick;

        /// <summary>
        /// Clicks on unreachable points are ignored entirely, with no sound and no event.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_reachable)
            {
                if (_seContainer != null)
                {
                    _seContainer.PlaySE();
                }
                
                onClick(_pointVO);
            }
        }

        public SoloBattlePointVO pointVO
        {
            get { return _pointVO; }
        }

        public int[] indexes
        {
            get { return pointVO.indexes; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = transform as RectTransform;
                }
                return _rectTransform;
            }
        }

        public bool reachable
        {
            get { return _reachable; }
        }

        /// <summary>
        /// Destroys any previous copy first, so assigning again replaces the part rather than
        /// stacking parts. Assigning null just removes it.
        /// </summary>
        public GameObject mapPartGO
        {
            set
            {
                if (_mapPartGO)
                {
                    Destroy(_mapPartGO);
                }

                if (value)
                {
                    _mapPartGO = Instantiate(value);
                    _mapPartGO.name = value.name;
                    Image[] images = _mapPartGO.GetComponentsInChildren<Image>(true);
                    foreach (Image image in images)
                    {
                        // Turning off raycastTarget on every Image in the copy, including inactive
                        // ones, stops the part graphics from catching pointer events.
                        image.raycastTarget = false;
                    }
                    _mapPartGO.transform.SetParent(transform, false);
                }
            }
        }

        public FieldMapObject fieldMapObject
        {
            get { return _fieldMapObject; }
        }

        public void Initialize(SoloBattlePointVO pointVO
            , GameObject reachableCherryPrefab
            , GameObject seFieldPointClick)
        {
            _pointVO = pointVO;
            _reachableCherryPrefab = reachableCherryPrefab;
            
            // 移動SE用プレファブの複製を作成して追加
            _sePrefab = seFieldPointClick;
            // Each point gets its own instance of the sound prefab, parented under the point, to
            // play on click.
            GameObject seContainer = Instantiate(_sePrefab) as GameObject;
            seContainer.transform.SetParent(transform, false);
            _seContainer = seContainer.GetComponent<SEContainer>();
            
            mapPartGO = pointVO.mapPartGO;
            
            if (_pointVO.mapObjectGO)
            {
                _mapObjectGO = Instantiate(_pointVO.mapObjectGO);
                _mapObjectGO.name = _pointVO.mapObjectGO.name;
                Image[] images = _mapObjectGO.GetComponentsInChildren<Image>(true);
                foreach (Image image in images)
                {
                    image.raycastTarget = false;
                }
                _mapObjectGO.transform.SetParent(transform, false);
                // FieldMapObject requires an Animator, so Unity adds one to the copy if the prefab
                // has none. Only points with a map object get a FieldMapObject, and the animation
                // methods below rely on it.
                _fieldMapObject = _mapObjectGO.AddComponent<FieldMapObject>();
                UpdateClearedPoint();
            }

            // Every point starts unreachable. Reachability is granted later through
            // UpdateReachable.
            UpdateReachable(false);
        }

        public void UpdateClearedPoint()
        {
            if (_pointVO == null || _fieldMapObject == null)
            {
                return;
            }
            
            if (pointVO.cleared)
            {
                _fieldMapObject.PlayClearedIdle();
            }
            else
            {
                _fieldMapObject.PlayIdle();
            }
        }

        /// <summary>
        /// The flag is stored before the early returns, so clicks follow isReachable even when the
        /// visuals are left as they are.
        /// </summary>
        public void UpdateReachable(bool isReachable)
        {
            _reachable = isReachable;

            if (_mapPartGO)
            {
                // Points with kind 0 or no relations keep their part colours and never get a
                // reachable marker.
                if (pointVO.kind == 0 || pointVO.relations.Count == 0)
                {
                    return;
                }
                // Iterates only the direct children of the part copy. Each child is expected to
                // have an Image, which is tinted white when reachable and gray otherwise.
                foreach (Transform child in _mapPartGO.transform)
                {
                    child.GetComponent<Image>().color = isReachable ? Color.white : Color.gray;
                    if (isReachable && !_pointVO.cleared)
                    {
                        // The lookup by name keeps repeated calls from adding a second marker to
                        // the same child.
                        if (child.FindChild("ReachableCherry") == null)
                        {
                            Transform child_copy = Instantiate(_reachableCherryPrefab).transform;
                            child_copy.name = "ReachableCherry";
                            child_copy.transform.SetParent(child.transform, false);
                        }
                    }
                    else
                    {
                        // Unreachable or already cleared points lose any marker added earlier.
                        Transform cherry = child.FindChild("ReachableCherry");
                        if (cherry != null)
                        {
                            Destroy(cherry.gameObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels any pending animation callback and jumps straight to the cleared idle pose
        /// without playing the clear animation.
        /// </summary>
        public void PlayClearIdleAnimation()
        {
            if (_playAnimationDisposable != null)
            {
                _playAnimationDisposable.Dispose();
            }

            _fieldMapObject.PlayClearedIdle();
        }

        public void PlayClearAnimation(Action<SoloBattlePointVO> callback)
        {
            if (_playAnimationDisposable != null)
            {
                _playAnimationDisposable.Dispose();
            }

            // Subscribing before PlayClear creates the Subject before the animation can finish, so
            // the finish is not lost.
            _playAnimationDisposable = _fieldMapObject.OnClearAnimationFinishAsObservable()
                .First()
                .Subscribe(_ =>
                {
                    if (callback != null)
                    {
                        callback(pointVO);
                    }
                });

            _fieldMapObject.PlayClear();
        }

        public void PlayArrivedAnimation(Action<SoloBattlePointVO> callback)
        {
            if (_playAnimationDisposable != null)
            {
                _playAnimationDisposable.Dispose();
            }

            _playAnimationDisposable = _fieldMapObject.OnArrivedFinishAsObservable()
                .First()
                .Subscribe(_ =>
                {
                    if (callback != null)
                    {
                        callback(pointVO);
                    }
                });

            _fieldMapObject.PlayArrived();
        }

        public void Dispose()
        {
            _pointVO = null;
            _reachableCherryPrefab = null;
            // Replacing onClick with a no-op keeps a later click from invoking handlers of the
            // disposed owner.
            onClick = _ => { };
            if (_mapPartGO)
            {
                Destroy(_mapPartGO);
            }
            if (_mapObjectGO)
            {
                // The subscription and FieldMapObject are disposed before the object is destroyed,
                // so a late animation finish does not reach the callback.
                if (_playAnimationDisposable != null)
                {
                    _playAnimationDisposable.Dispose();
                }
                _fieldMapObject.Dispose();
                Destroy(_mapObjectGO);
            }
        }
    }
}
