/*
 * Builds one text block from every public int field of DetailStatusesVO, read by reflection and
 * labelled through LABELS, then ATTRS, then the raw field name. When a second VO is given, each
 * line also carries the difference against it. In mode 1 a line shows only the signed difference,
 * and in other modes it shows the value plus a bracketed difference when that is nonzero. A null
 * VO blanks the text.
 */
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

		/// <summary>
		/// Field names with fixed labels; a name not found here goes on to the attribute lookup in
		/// Label.
		/// </summary>
		private static readonly Dictionary<string, string> LABELS = new Dictionary<string, string>
		{
			{ "max_hp", "HP" }, { "max_mp", "MP" }, { "strength", "筋力" }, { "dexterity", "器用さ" },
			{ "intellect", "知力" }, { "mind", "精神力" }, { "agility", "素早さ" },
		};
		/// <summary>
		/// Keys are the suffixes that follow "offense_attr" or "defense_attr" in a field name.
		/// </summary>
		private static readonly Dictionary<string, string> ATTRS = new Dictionary<string, string>
		{
			{ "1", "打撃" }, { "2", "斬撃" }, { "3", "刺突" }, { "10", "火" }, { "11", "水" }, { "12", "風" }, { "20", "聖" }, { "21", "呪" },
		};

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
			// Both dictionaries come from the fields of the same type, so the compared[status.Key]
			// lookup below always finds the key.
			Dictionary<string, int> compared = compareWith == null ? null : ReadStatuses(compareWith);
			foreach (KeyValuePair<string, int> status in ReadStatuses(statuses))
			{
				int diff = compared == null ? 0 : status.Value - compared[status.Key];
				// Worked example: value 120 against 100 gives " (+20)", and 95 against 100 gives "
				// (-5)". The minus sign comes from the number itself.
				string diffText = diff == 0 ? "" : (diff > 0 ? " (+" + diff + ")" : " (" + diff + ")");
				if (displayStatusType == 1)
				{
					// A zero difference prints as "+0" in this mode.
					builder.AppendLine(Label(status.Key) + " " + (diff >= 0 ? "+" : "") + diff);
				}
				else
				{
					builder.AppendLine(Label(status.Key) + " " + status.Value + diffText);
				}
			}
			// TrimEnd drops the newline left by the last AppendLine.
			_statusText.text = builder.ToString().TrimEnd();
		}

		public void ClearAllInfo()
		{
			_statusText.text = "";
		}

		/// <summary>
		/// "offense_attr10" reads 攻撃-火, "max_hp" HP.
		/// </summary>
		private static string Label(string field)
		{
			string label;
			if (LABELS.TryGetValue(field, out label))
			{
				return label;
			}
			foreach (string kind in new string[] { "offense_attr", "defense_attr" })
			{
				// A suffix missing from ATTRS, such as "offense_attr99", falls through to the raw
				// field name.
				if (field.StartsWith(kind) && ATTRS.TryGetValue(field.Substring(kind.Length), out label))
				{
					return (kind == "offense_attr" ? "攻撃-" : "防御-") + label;
				}
			}
			return field;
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
