/*
 * Shows one field unit as an animated chip under a CanvasGroup. Init creates a child object
 * holding a heroine clip for player units or a shikihime clip otherwise, stopped and placed at a
 * fixed offset. It then compares the RectTransform's anchored position every frame to pick a walk
 * direction. It also fades the unit to half alpha while its IsDead value is true. Play does
 * nothing until Init has run.
 */
using System.Linq;
using Jalriren.SwfMovieClip;
using Jalriren.VO;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
  [RequireComponent(typeof(CanvasGroup)), DisallowMultipleComponent]
  public class UnitActor : MonoBehaviour
  {
    RectTransform _rectTransform;
    CanvasGroup _canvasGroup;
    CanvasSwfMovieClip _cmc;

    /// <summary>
    /// Passed to the clip as its starting position.
    /// </summary>
    readonly Vector2 _offset = new Vector2(-32, 80);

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

    CanvasGroup canvasGroup
    {
      get
      {
        if (_canvasGroup == null)
        {
          _canvasGroup = GetComponent<CanvasGroup>();
        }

        return _canvasGroup;
      }
    }

    public void Init(FieldMapUnitVO fieldMapUnitVO)
    {
      var go = new GameObject(fieldMapUnitVO.name);
      go.transform.SetParent(transform, false);

      if (fieldMapUnitVO.isPlayerUnit)
      {
        var heroine = go.AddComponent<HeroineMovieClip>();
        heroine.Initialize(fieldMapUnitVO.chipAsset);
        heroine.Stop();
      }
      else
      {
        var shikihime = go.AddComponent<ShikihimeMovieClip>();
        shikihime.Initialize(fieldMapUnitVO.chipAsset);
        shikihime.Stop();
      }

      // The clip added above is fetched again through its CanvasSwfMovieClip type.
      _cmc = go.GetComponent<CanvasSwfMovieClip>();

      _cmc.SetInitPos(_offset);

      SubscribeOnMove();
      SubscribeDead(fieldMapUnitVO);
    }

    public void Play(string motion, bool loop = true)
    {
      if (_cmc == null)
      {
        return;
      }

      _cmc.GotoAndPlay(motion, loop, null);
    }

    void OnMove(Vector2 delta)
    {
      var unit = GetComponentInChildren<UnitMovieClip>();

      UnitMovieClip.WalkDirection direction = UnitMovieClip.WalkDirection.None;
      // A positive y means back and a negative y means front, and the sign of x gives left or
      // right. For example, a delta of (-3, 5) gives BackLeft.
      if (delta.x >= 0f && delta.y >= 0f)
      {
        direction = UnitMovieClip.WalkDirection.BackRight;
      }
      else if (delta.x < 0f && delta.y >= 0f)
      {
        direction = UnitMovieClip.WalkDirection.BackLeft;
      }
      else if (delta.x >= 0f && delta.y < 0f)
      {
        direction = UnitMovieClip.WalkDirection.FrontRight;
      }
      else if (delta.x < 0f && delta.y < 0f)
      {
        direction = UnitMovieClip.WalkDirection.FrontLeft;
      }

      unit.walkDirection = direction;
    }

    void SubscribeOnMove()
    {
      // Uses the first UnitMovieClip among the children, inactive ones included, and starts its
      // looping front walk.
      var unitMovieClip = GetComponentsInChildren<UnitMovieClip>(true).First();
      unitMovieClip.GotoAndPlay("walk_f", true);
      // Because this starts at zero, the first frame at a position such as (100, -40) yields that
      // whole position as the delta, which gives FrontRight.
      Vector2 oldPosition = Vector2.zero;

      this.UpdateAsObservable()
        .Where(_ => oldPosition != rectTransform.anchoredPosition)
        .Select(_ =>
        {
          var delta = rectTransform.anchoredPosition - oldPosition;
          oldPosition = rectTransform.anchoredPosition;
          return delta;
        })
        .Subscribe(delta =>
        {
          OnMove(delta);
        });
    }

    void SubscribeDead(FieldMapUnitVO fieldMapUnitVO)
    {
      fieldMapUnitVO.IsDead.Subscribe(
        (isDead) =>
        {
          // Dead units stay visible at half alpha.
          canvasGroup.alpha = isDead ? 0.5f : 1f;
        }
      );
    }
  }
}
