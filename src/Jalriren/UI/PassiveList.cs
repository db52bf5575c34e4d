using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A list of ability and status names, one row each, built from a row prefab under the content.
	/// </summary>
	public class PassiveList : MonoBehaviour
	{
		[SerializeField]
		private GameObject _rowPrefab;
		[SerializeField]
		private Transform _content;

		private readonly List<GameObject> _rows = new List<GameObject>();

		/// <summary>
		/// A job's passives and actives (JobInfo).
		/// </summary>
		public void Init(List<PassiveStatusVO> passives, List<ActiveAbilityVO> actives)
		{
			Clear();
			if (passives != null)
			{
				passives.ForEach(p => AddRow(p.name, p.description));
			}
			if (actives != null)
			{
				actives.ForEach(a => AddRow(a.name, a.description));
			}
		}

		/// <summary>
		/// The heroine's passive abilities and statuses (HeroineMenu).
		/// </summary>
		public void Init(List<PassiveAbilityVO> passiveAbilities, List<PassiveStatusVO> passiveStatuses)
		{
			Clear();
			if (passiveAbilities != null)
			{
				passiveAbilities.ForEach(p => AddRow(p.name, p.description));
			}
			if (passiveStatuses != null)
			{
				passiveStatuses.ForEach(p => AddRow(p.name, p.description));
			}
		}

		private void Clear()
		{
			foreach (GameObject row in _rows)
			{
				Destroy(row);
			}
			_rows.Clear();
		}

		private void AddRow(string name, string description)
		{
			if (_rowPrefab.transform.parent == _content)
			{
				_rowPrefab.SetActive(false);
			}
			GameObject row = Instantiate(_rowPrefab);
			row.name = "Row" + _rows.Count;
			row.transform.SetParent(_content, false);
			row.SetActive(true);
			Text[] texts = row.GetComponentsInChildren<Text>(true);
			if (texts.Length == 0)
			{
				texts = new Text[] { row.AddComponent<Text>() };
			}
			texts[0].text = name;
			if (texts.Length > 1)
			{
				texts[1].text = description;
			}
			_rows.Add(row);
		}
	}
}
