/*
 * Builds and runs the solo expedition map. Initialize starts a SaveData run and lays out a grid of
 * cells sized by the largest point indexes. It then places one FieldPoint per point, spawns the
 * party actors and puts the party on the start point. Clicking a point walks the party there, and
 * when the leader arrives that point becomes current. An exit point raises onExit; an uncleared
 * point with an enemy group is recorded as the battle point and raises onStartBattle. After the
 * battle, UpdateClearedPoint marks it cleared and pulls HP, MP and new rewards from SaveData, and
 * ClearCurrentBattlePoint lifts the battle lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle.Solo;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
    /// <summary>
    /// 遠征の地図: マス目、ポイント、歩くパーティ、状態表示。シーンと一緒にキャッシュされるので、
    /// 戦闘中のポイントは戦闘の後も残る。ポイントの種類: 敵がいる (enemy_group_code &gt; 0) ポイントに着くと戦闘、
    /// 出口 (kind 3、なければ最後のポイント) に着くと脱出、開始位置は kind 1 (なければ最初のポイント)。
    /// </summary>
    public class SoloBattleField : MonoBehaviour
    {
        public const int KIND_START = 1;
        public const int KIND_EXIT = 3;
        /// <summary>
        /// Cells and points are both placed by Position at CELL_SIZE pixels per index.
        /// </summary>
        public const float CELL_SIZE = 120f;

        [SerializeField] private RectTransform _mapRoot;
        [SerializeField] private GameObject _fieldCellPrefab;
        [SerializeField] private GameObject _fieldPointPrefab;
        [SerializeField] private GameObject _reachableCherryPrefab;
        [SerializeField] private GameObject _seFieldPointClickPrefab;
        [SerializeField] private GameObject _unitActorPrefab;
        [SerializeField] private VerticalLinedParty _party;
        [SerializeField] private FieldStatus _fieldStatus;
        [SerializeField] private PopupRewardTextures _popupRewardTextures;

        /// <summary>
        /// Receives the point's code and its enemy_group_code.
        /// </summary>
        public event Action<int, int> onStartBattle;
        public event Action onExit;

        private readonly List<FieldCell> _cells = new List<FieldCell>();
        private readonly List<FieldPoint> _fieldPoints = new List<FieldPoint>();
        private List<FieldMapUnitVO> _units = new List<FieldMapUnitVO>();
        private GameObject _bgGO;
        /// <summary>
        /// _currentPoint is where the party stands, _targetPoint is where it is walking, and
        /// _battlePoint is the point whose battle is pending. While _battlePoint is set, clicks are
        /// ignored.
        /// </summary>
        private SoloBattlePointVO _currentPoint;
        private SoloBattlePointVO _targetPoint;
        private SoloBattlePointVO _battlePoint;
        /// <summary>
        /// Reward totals last shown in the status, so that after each battle only the increase is
        /// added.
        /// </summary>
        private int _shownExp;
        private int _shownMon;
        private int _shownItemNum;

        public void Initialize(List<FieldMapUnitVO> units, List<SoloBattlePointVO> points, GameObject bgGO, Action surrender)
        {
            var saveData = SaveData.Instance;
            saveData.StartRun();
            _units = units;

            if (bgGO != null)
            {
                _bgGO = Instantiate(bgGO);
                _bgGO.transform.SetParent(_mapRoot, false);
            }

            // Grid size comes from the largest indexes. Points at (0,0) and (2,3) give 3 rows by 4
            // columns, with a cell in every slot whether or not a point sits there. An empty list
            // gives no cells, and each indexes array needs at least two entries.
            var rowNum = points.Count == 0 ? 0 : points.Max(p => p.indexes[0]) + 1;
            var columnNum = points.Count == 0 ? 0 : points.Max(p => p.indexes[1]) + 1;
            for (int row = 0; row < rowNum; row++)
            {
                for (int column = 0; column < columnNum; column++)
                {
                    var cell = FieldCell.Build(_fieldCellPrefab, row, column);
                    cell.transform.SetParent(_mapRoot, false);
                    cell.rectTransform.anchoredPosition = Position(new[] { row, column });
                    _cells.Add(cell);
                }
            }

            foreach (var pointVO in points)
            {
                var fieldPoint = Instantiate(_fieldPointPrefab).GetComponent<FieldPoint>();
                fieldPoint.transform.SetParent(_mapRoot, false);
                fieldPoint.rectTransform.anchoredPosition = Position(pointVO.indexes);
                fieldPoint.Initialize(pointVO, _reachableCherryPrefab, _seFieldPointClickPrefab);
                fieldPoint.onClick += OnClickPoint;
                _fieldPoints.Add(fieldPoint);
            }

            // VerticalLinedParty は最後の子を先頭にするので、パーティの先頭を最後に置く
            foreach (var unit in units.OrderByDescending(u => u.currentPartyIndex))
            {
                var actorGO = Instantiate(_unitActorPrefab);
                actorGO.name = unit.name;
                actorGO.transform.SetParent(_party.transform, false);
                actorGO.GetComponent<UnitActor>().Init(unit);
                // Makes sure every actor has a PointMove, adding one when the prefab lacks it.
                if (actorGO.GetComponent<PointMove>() == null)
                {
                    actorGO.AddComponent<PointMove>();
                }
            }
            _party.Initialize();
            // OnArrived is the one handler this class adds to the party; Dispose removes it.
            _party.OnArrivedLeader += OnArrived;

            _currentPoint = points.FirstOrDefault(p => p.kind == KIND_START) ?? points.FirstOrDefault();
            // With no points, _currentPoint stays null and the party keeps its prefab position.
            if (_currentPoint != null)
            {
                _party.GetComponent<RectTransform>().anchoredPosition = Position(_currentPoint.indexes);
            }
            UpdateReachable();

            _fieldStatus.Initialize(units, _popupRewardTextures);
            _fieldStatus.surrender = surrender;
            // The saved totals are snapshotted so rewards earned before this map opened are not
            // shown again as new.
            _shownExp = saveData.rewardExp;
            _shownMon = saveData.rewardMon;
            _shownItemNum = saveData.rewardItems.Sum(i => i.num);
        }

        public void UpdateUnitsHpAndMpFromSaveData()
        {
            foreach (var unitData in SaveData.Instance.unitDatas)
            {
                // Units missing from the save data keep their values, and save entries with no
                // matching unit are ignored.
                var unit = _units.FirstOrDefault(u => u.id == unitData.id);
                if (unit != null)
                {
                    unit.Hp.Value = unitData.hp;
                    unit.Mp.Value = unitData.mp;
                }
            }
        }

        /// <summary>勝った戦闘のポイントを制圧済みにし、HP/MP と報酬を保存データから反映する。</summary>
        public void UpdateClearedPoint()
        {
            // HP, MP and rewards are applied even when no battle point is recorded, for example
            // after ClearCurrentBattlePoint.
            UpdateUnitsHpAndMpFromSaveData();
            AddRewardsFromSaveData();
            if (_battlePoint == null)
            {
                return;
            }
            _battlePoint.cleared = true;
            var fieldPoint = FindFieldPoint(_battlePoint);
            if (fieldPoint != null)
            {
                fieldPoint.UpdateClearedPoint();
                if (fieldPoint.fieldMapObject != null)
                {
                    // With a map object, reachability is refreshed a second time when the clear
                    // animation ends, on top of the immediate refresh below.
                    fieldPoint.PlayClearAnimation(_ => UpdateReachable());
                }
            }
            UpdateReachable();
        }

        public void ClearCurrentBattlePoint()
        {
            // Lifts the click lock without marking the point cleared, so arriving there again
            // starts its battle again.
            _battlePoint = null;
        }

        public void Dispose()
        {
            foreach (var fieldPoint in _fieldPoints)
            {
                fieldPoint.Dispose();
                Destroy(fieldPoint.gameObject);
            }
            _fieldPoints.Clear();
            foreach (var cell in _cells)
            {
                cell.Dispose();
                Destroy(cell.gameObject);
            }
            _cells.Clear();
            if (_bgGO != null)
            {
                Destroy(_bgGO);
                _bgGO = null;
            }
            _party.OnArrivedLeader -= OnArrived;
            _party.Dispose();
            _fieldStatus.Dispose();
            // The point and cell lists are emptied, so a later Initialize builds from nothing;
            // _units and the events are left as they are.
            _currentPoint = _targetPoint = _battlePoint = null;
        }

        private void OnClickPoint(SoloBattlePointVO pointVO)
        {
            // Clicks are ignored on the current point, while a battle is pending, and while the
            // leader is still walking.
            if (pointVO == _currentPoint || _battlePoint != null || _party.isLeaderMoving)
            {
                return;
            }
            _targetPoint = pointVO;
            // The walk is a straight two-point line from the current point to the clicked one;
            // cells play no part in the route.
            _party.Walk(new List<Vector2> { Position(_currentPoint.indexes), Position(pointVO.indexes) });
        }

        private void OnArrived(Vector2 position)
        {
            // An arrival with no pending target changes nothing.
            if (_targetPoint == null)
            {
                return;
            }
            _currentPoint = _targetPoint;
            _targetPoint = null;
            UpdateReachable();
            // Exit is checked first, so an exit point that has an enemy group leaves without a
            // battle.
            if (IsExit(_currentPoint))
            {
                if (onExit != null)
                {
                    onExit();
                }
            }
            else if (_currentPoint.enemy_group_code > 0 && !_currentPoint.cleared)
            {
                _battlePoint = _currentPoint;
                if (onStartBattle != null)
                {
                    onStartBattle(_currentPoint.code, _currentPoint.enemy_group_code);
                }
            }
        }

        /// <summary>保存データの報酬が前に見せた分より増えていれば、その差を状態表示に足す。</summary>
        private void AddRewardsFromSaveData()
        {
            var saveData = SaveData.Instance;
            if (saveData.rewardExp > _shownExp)
            {
                _fieldStatus.AddReward(new SoloBattleRewardVO.Reward(SoloBattleRewardVO.Kind.exp, saveData.rewardExp - _shownExp, 0, 0));
            }
            if (saveData.rewardMon > _shownMon)
            {
                _fieldStatus.AddReward(new SoloBattleRewardVO.Reward(SoloBattleRewardVO.Kind.money, saveData.rewardMon - _shownMon, 0, 0));
            }
            var itemNum = saveData.rewardItems.Sum(i => i.num);
            if (itemNum > _shownItemNum)
            {
                // Takes as many trailing entries as the count rose by. For example, entries [a:3,
                // b:1, c:1] with 3 shown and 5 now give an increase of 2, so Skip(1) yields b and
                // c, and each is added with its own num.
                foreach (var item in saveData.rewardItems.Skip(saveData.rewardItems.Count - (itemNum - _shownItemNum)).Where(i => i != null))
                {
                    _fieldStatus.AddReward(new SoloBattleRewardVO.Reward(SoloBattleRewardVO.Kind.item, item.num, item.code, item.rarity));
                }
            }
            // The totals are stored even if they dropped, so the next increase is measured from
            // the new value.
            _shownExp = saveData.rewardExp;
            _shownMon = saveData.rewardMon;
            _shownItemNum = itemNum;
        }

        private void UpdateReachable()
        {
            foreach (var fieldPoint in _fieldPoints)
            {
                // A point counts as reachable whenever it is not the current one; cleared state
                // and distance are not considered here.
                fieldPoint.UpdateReachable(fieldPoint.pointVO != _currentPoint);
            }
        }

        private bool IsExit(SoloBattlePointVO pointVO)
        {
            // The exit is recomputed on each call: the first point of kind 3, otherwise the last
            // point in list order.
            var points = _fieldPoints.Select(f => f.pointVO).ToList();
            var exit = points.FirstOrDefault(p => p.kind == KIND_EXIT) ?? points.LastOrDefault();
            return pointVO == exit;
        }

        private FieldPoint FindFieldPoint(SoloBattlePointVO pointVO)
        {
            return _fieldPoints.FirstOrDefault(f => f.pointVO == pointVO);
        }

        private static Vector2 Position(int[] indexes)
        {
            // Column maps to x and row to negative y, so rows run downward. For example, indexes
            // {2, 3} give (360, -240).
            return new Vector2(indexes[1] * CELL_SIZE, -indexes[0] * CELL_SIZE);
        }
    }
}
