/*
 * Moves a party in single file. Initialize gathers the child PointMove components and reverses
 * their order so the last child becomes the leader. The leader's arrival is passed on through
 * OnArrivedLeader. Walk starts a coroutine that sends each member along the same points 0.3
 * seconds apart, and does nothing if the leader is still moving. Dispose stops that coroutine and
 * destroys all child objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UniRx;
using UniRx.Triggers;

namespace Scenes.ExpeditionMenu.Solo
{
  public class VerticalLinedParty : MonoBehaviour
  {
    public event Action<Vector2> OnArrivedLeader;

    const float NEXT_INTERVAL = 0.3f;

    List<PointMove> _pointMoveList = new List<PointMove>();

    Coroutine _walkCoroutine;

    public bool isLeaderMoving
    {
      get
      {
        // After the reversal, the leader is the first entry in the list.
        PointMove leader = _pointMoveList.First();

        if (leader == null)
        {
          return false;
        }
        return leader.isMoving;
      }
    }

    public void Initialize()
    {
      _pointMoveList = GetComponentsInChildren<PointMove>(true).ToList();
      _pointMoveList.Reverse();
      var leader = _pointMoveList.First();

      leader.OnArrived += OnArrived;
    }


    public void Walk(List<Vector2> pointList)
    {
      _walkCoroutine = StartCoroutine(
        WalkCoroutine(pointList)
      );
    }

    public void Stop()
    {
      foreach (var pointMove in _pointMoveList)
      {
        pointMove.Stop();
      }
    }

    IEnumerator WalkCoroutine(List<Vector2> pointList)
    {
      if (_pointMoveList.First().isMoving)
      {
        yield break;
      }

      // For example, three members set off at 0, 0.3 and 0.6 seconds.
      foreach (var pointMove in _pointMoveList)
      {
        pointMove.Move(pointList);

        // 時間間隔ズラしながら出発
        yield return new WaitForSeconds(NEXT_INTERVAL);
      }
    }

    void OnArrived(Vector2 point)
    {
      Debug.Log("OnArrived in VerticalLinedParty\tx:\t" + point.x + "\ty:\t" + point.y);

      OnArrivedLeader(point);
    }

    public void Dispose()
    {
      if (_walkCoroutine != null)
      {
        // Stopping the coroutine keeps members that have not started from setting off.
        StopCoroutine(_walkCoroutine);
      }

      foreach (Transform child in transform)
      {
        // GameObjectを破棄
        Destroy(child.gameObject);
      }
    }
  }
}
