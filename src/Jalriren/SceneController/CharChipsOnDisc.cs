/*
 * Lays out the chips on an ellipse around a disc and turns them as one ring; the index arithmetic
 * assumes four chips. Awake binds every chip's position to the reactive angle _rad, so any change
 * from a drag or a GoTween moves all chips together. Taps start a quarter-turn tween and a
 * released drag snaps to the nearest quarter. Both update _currentSelectedIndex and report it
 * through onClickCallBack. A new tween is refused while one is still playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren;
using Jalriren.SwfMovieClip;

namespace Jalriren.SceneController
{
  [RequireComponent(typeof(EventTrigger))]
  public class CharChipsOnDisc : MonoBehaviour
  {
    public Action<int> onClickCallBack;

    private int _currentSelectedIndex;
    private float _longR;
    private float _shortR;
    private GoTweenChain _goTweenChain;
    private RectTransform _discRectTransform;
    private float _radForSwipe;
    /// <summary>
    /// True from BeginDragDisk to EndDragDisk so that OnClickDisk ignores taps during a drag.
    /// </summary>
    private bool _SwipeFlag;

    // インスペクター用
    // --------------------
    [SerializeField]
    private RectTransform _charChipsRT;
    [SerializeField]
    private GameObject[] _charChips;
    public List<UnitVO> _unitVOs = new List<UnitVO>();
    private ReactiveProperty<float> _rad = new ReactiveProperty<float>(0f);

    private RectTransform discRectTransform
    {
      get
      {
        // （遅延）初期化
        if (this._discRectTransform == null)
        {
          this._discRectTransform = this.transform.FindDeep("Disc", false).GetComponent<RectTransform>();
        }
        return this._discRectTransform;
      }
    }


    // UNITY UI側から実行する処理
    // ==================
    private void Awake()
    {
      _longR = _charChipsRT.sizeDelta.x * 0.5f;
      _shortR = _charChipsRT.sizeDelta.y * 0.5f;
      for (int i = 0; i < _charChips.Length; i++)
      {
        int tmpI = i;
        // Chip i sits at angle _rad + (i - 1)·π/2, so with _rad = π/2 chip 0 is at angle 0, the
        // point (_longR, 0), and neighbouring chips are a quarter turn apart.
        _rad.Select(a => GetAnchoredPos(a + (Mathf.PI * 0.5f) * (tmpI - 1)))
          .Subscribe(a => _charChips[tmpI].GetComponent<RectTransform>().anchoredPosition = a);
        _charChips[tmpI].GetComponent<Button>().onClick.AddListener(() =>
          {
            RotateDisk(tmpI);
          });
      }
    }

    // ==========
    // 外部から実行する処理
    // ==========
    /// <summary>
    /// <para>【関数説明】初期設定を行います</para>
    /// <para>【引数】第一引数（index）は初期位置に配置するCharChipのインデックスです</para>
    /// </summary>
    public void Initialize(int index)
    {
      _currentSelectedIndex = index;
      // Puts the chip at index on angle 0: chip index is at _rad + (index - 1)·π/2, which this
      // value makes 0; for index 2, _rad = -π/2.
      _rad.Value = Mathf.PI * 0.5f - index * 0.5f * Mathf.PI;
    }


    // ==========
    // プロパティー
    // ==========
    /// <summary>
    /// <para>【プロパティー】CharChipsを取得します</para>
    /// </summary>
    public GameObject[] charChips
    {
      get{ return this._charChips; }
    }

    public void OnClickDisk()
    {
      if (!_SwipeFlag)
      {
        RotateDisk((_currentSelectedIndex + 1) % 4);
      }
    }

    public void BeginDragDisk()
    {
      _radForSwipe = GetRadian(ConvertScreenToUIPosition(Input.mousePosition) - discRectTransform.rect.center);
      _SwipeFlag = true;
    }

    public void DragDisk()
    {
      float swipeValue = GetRadian(ConvertScreenToUIPosition(Input.mousePosition) - discRectTransform.rect.center);
      // Adds only the angle change since the last event; an Atan2 wrap between π and -π adds a
      // full turn, which leaves every chip position unchanged.
      _rad.Value += swipeValue - _radForSwipe;
      _radForSwipe = swipeValue;
    }

    public void EndDragDisk()
    {
      if (_rad.Value % (Mathf.PI * 0.5f) != 0)
      {
        // Passes the signed offset from the nearest quarter, in [-π/4, π/4); for _rad = 0.9π the
        // offset is -0.1π and the tween ends at π.
        RotateCorrectDisk(GetSurplus(_rad.Value, -(Mathf.PI * 0.25f), (Mathf.PI * 0.25f)));
      }
      _radForSwipe = 0f;
      _SwipeFlag = false;
    }

    // ロジック部分
    // ==================
    private float GetSurplus(float value, float min, float max)
    {
      float length = max - min;
      // The C# remainder keeps the sign of the dividend, so a result below min is raised by one
      // length: value -π with range [-π/4, π/4) first gives -π/2, then 0.
      float roopValue = (value - min) % length + min;
      if (roopValue < min)
        roopValue += length;

      return roopValue;
    }

    // Disc回転
    private void RotateDisk(int nextIndex)
    {
      if (_goTweenChain != null && _goTweenChain.state != GoTweenState.Complete)
      {
        return;
      }

      if (nextIndex == _currentSelectedIndex)
      {
        nextIndex = (_currentSelectedIndex + 1) % 4;
      }
      if (_goTweenChain != null)
      {
        _goTweenChain.destroy();
      }

      // 時計周りに行くか反時計周りに行くか先行ショートカッツで処理する
      _goTweenChain = new GoTweenChain();
      // Maps the index difference to -1..2 quarter turns: from 0 to 1 gives 1, to 2 gives 2, to 3
      // gives -1, so the ring never turns three quarters one way.
      _goTweenChain.append(Rotate((nextIndex - _currentSelectedIndex + 5) % 4 - 1));

      _goTweenChain.play();

      // 回転した先のキャラチップの情報を送る
      _currentSelectedIndex = nextIndex;
      if (onClickCallBack != null)
      {
        onClickCallBack(_currentSelectedIndex);
      }
    }

    // Disc補正回転
    private void RotateCorrectDisk(float rad)
    {
      if (_goTweenChain != null && _goTweenChain.state != GoTweenState.Complete)
      {
        return;
      }

      if (_goTweenChain != null)
      {
        _goTweenChain.destroy();
      }

      _goTweenChain = new GoTweenChain();
      _goTweenChain.append(RotateCorrect(rad));

      _goTweenChain.play();

      // 回転した先のキャラチップの情報を送る
      _currentSelectedIndex = GetNearestIndex(_rad.Value);
      if (onClickCallBack != null)
      {
        onClickCallBack(_currentSelectedIndex);
      }
    }

    /// <summary>
    /// <para>【関数説明】ラジアンから一番近いインデックスを取得します</para>
    /// <para>【引数】第一引数（rad）は指定した値です</para>
    /// </summary>
    private int GetNearestIndex(float rad)
    {
      // Bands of width π/2 centred on the quarters: π/2 gives index 0, π gives 3, 3π/2 gives 2 and
      // 0 gives 1, matching the angles Initialize sets.
      float value = GetSurplus(rad, 0f, Mathf.PI * 2);

      if (value >= (Mathf.PI * 0.25f) && value < (Mathf.PI * 0.75f))
      {
        return 0;
      }
      else if (value >= (Mathf.PI * 0.75f) && value < (Mathf.PI * 1.25f))
      {
        return 3;
      }
      else if (value >= (Mathf.PI * 1.25f) && value < (Mathf.PI * 1.75f))
      {
        return 2;
      }
      else
      {
        return 1;
      }
    }

    /// <summary>
    /// <para>【関数説明】指定ラジアン位置のCharChipの位置を取得します</para>
    /// <para>【引数】第一引数（rad）はラジアンです</para>
    /// </summary>
    private Vector2 GetAnchoredPos(float rad)
    {
      return new Vector2(_longR * Mathf.Cos(rad), _shortR * Mathf.Sin(rad));
    }

    // TWEEN
    // ====================
    /// <summary>
    /// <para>【関数説明】Tweenを生成します</para>
    /// <para>【引数】第一引数（value）は0.5f * Mathf.PIを単位とした値を指定してください</para>
    /// </summary>
    private GoTween Rotate(int value)
    {
      GoTweenConfig gTC = new GoTweenConfig();
      // Tweens the ReactiveProperty's Value by value quarter turns in the negative direction; each
      // frame's change reaches the chip subscriptions made in Awake, and the tween lasts 0.25
      // seconds per quarter.
      gTC.floatProp("Value", _rad.Value - 0.5f * value * Mathf.PI);
      return Go.to(_rad, 0.25f * Math.Abs(value), gTC);
    }

    private GoTween RotateCorrect(float rad)
    {
      GoTweenConfig gTC = new GoTweenConfig();
      gTC.floatProp("Value", _rad.Value - rad);
      // Lasts |rad|/π seconds, so the largest offset, π/4, takes 0.25 seconds.
      return Go.to(_rad, Mathf.Abs(rad)/Mathf.PI, gTC);
    }

    private Vector2 ConvertScreenToUIPosition(Vector2 screenPosition)
    {
      Vector2 localPosition;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(this.discRectTransform, screenPosition, Camera.main, out localPosition);
      return localPosition;
    }

    private float GetRadian(Vector2 pos)
    {
      return Mathf.Atan2(pos.y, pos.x);
    }
  }
}
