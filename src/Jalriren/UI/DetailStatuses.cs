using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// The status table: one line per numeric status of a DetailStatusesVO, with the change against a second
	/// VO when one is given. displayStatusType 0 shows the values, 1 only the changes.
	/// </summary>
	public class DetailStatuses : MonoBehaviour
	{
		[SerializeField]
		private Text _statusText;

		public int displayStatusType { get; private set; }

		public void Initialize(DetailStatusesVO statuses, DetailStatusesVO compareWith = null, int displayStatusType = 0)
		{
			this.displayStatusType = displayStatusType;
			if (statuses == null)
			{
				ClearAllInfo();
				return;
			}
			StringBuilder builder = new StringBuilder();
			foreach (KeyValuePair<string, int> status in ReadStatuses(statuses))
			{
				int diff = 0;
				if (compareWith != null)
				{
					diff = status.Value - ReadStatuses(compareWith)[status.Key];
				}
				string diffText = diff == 0 ? "" : (diff > 0 ? " (+" + diff + ")" : " (" + diff + ")");
				if (displayStatusType == 1)
				{
					builder.AppendLine(status.Key + " " + (diff >= 0 ? "+" : "") + diff);
				}
				else
				{
					builder.AppendLine(status.Key + " " + status.Value + diffText);
				}
			}
			_statusText.text = builder.ToString().TrimEnd();
		}

		public void ClearAllInfo()
		{
			_statusText.text = "";
		}

		private static Dictionary<string, int> ReadStatuses(DetailStatusesVO vo)
		{
			Dictionary<string, int> result = new Dictionary<string, int>();
			foreach (FieldInfo field in typeof(DetailStatusesVO).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(int))
				{
					result[field.Name] = (int)field.GetValue(vo);
				}
			}
			return result;
		}
	}
}
