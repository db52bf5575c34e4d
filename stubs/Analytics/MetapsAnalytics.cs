// Stand-in for the Metaps analytics / conversion SDK: every event it is asked to send is kept and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Metaps
{
	/// <summary>
	/// Records each tracked event ("category/name=value") instead of sending it, and logs it.
	/// </summary>
	public static class MetapsAnalytics
	{
		private static readonly List<string> _events = new List<string>();

		public static IList<string> events
		{
			get { return _events.AsReadOnly(); }
		}

		public static void TrackEvent(string category, string name, int value)
		{
			string entry = category + "/" + name + "=" + value;
			_events.Add(entry);
			Debug.Log("[Metaps] " + entry);
		}

		public static void TrackSpent(string usage, int point)
		{
			TrackEvent("spent", usage, point);
		}
	}
}
