using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UniRx;
using Jalriren.VO;

namespace Jalriren.Json
{
	/// <summary>
	/// LitJson helpers for the web API answers: VO mapping (JSON keys = VO field names), merging an
	/// answer into an existing VO, and the VOs LitJson can't map by itself (int-keyed dictionaries,
	/// reactive members), built by hand.
	/// </summary>
	public static class JsonHelper
	{
		static JsonHelper()
		{
			JsonMapper.RegisterImporter<double, float>(d => (float)d);
			JsonMapper.RegisterImporter<int, float>(i => i);
			JsonMapper.RegisterImporter<long, int>(l => (int)l);
			JsonMapper.RegisterImporter<long, uint>(l => (uint)l);
			JsonMapper.RegisterImporter<string, int>(s => ParseInt(s));
		}

		/// <summary>
		/// The value under key, or null when obj is not an object or has no such key.
		/// </summary>
		public static JsonData Get(JsonData obj, string key)
		{
			if (obj == null || !obj.IsObject || !obj.ContainsKey(key))
			{
				return null;
			}
			return obj[key];
		}

		public static bool Has(JsonData obj, string key)
		{
			return Get(obj, key) != null;
		}

		/// <summary>
		/// An int read from any JSON scalar (int, long, double, numeric string, bool); def when absent.
		/// </summary>
		public static int Int(JsonData obj, string key, int def = 0)
		{
			return ToInt(Get(obj, key), def);
		}

		public static int ToInt(JsonData value, int def = 0)
		{
			if (value == null) return def;
			if (value.IsInt) return (int)value;
			if (value.IsLong) return (int)(long)value;
			if (value.IsDouble) return (int)(double)value;
			if (value.IsBoolean) return (bool)value ? 1 : 0;
			if (value.IsString) return ParseInt((string)value);
			return def;
		}

		public static bool Bool(JsonData obj, string key, bool def = false)
		{
			JsonData value = Get(obj, key);
			if (value == null) return def;
			if (value.IsBoolean) return (bool)value;
			if (value.IsString) return (string)value == "true" || (string)value == "1";
			return ToInt(value) != 0;
		}

		public static string Str(JsonData obj, string key, string def = null)
		{
			JsonData value = Get(obj, key);
			if (value == null) return def;
			return value.IsString ? (string)value : value.ToJson();
		}

		static double SortKey(JsonData mail)
		{
			JsonData key = Get(mail, "sort_key");
			if (key == null) return 0;
			if (key.IsInt) return (int)key;
			if (key.IsLong) return (long)key;
			if (key.IsDouble) return (double)key;
			double d;
			return key.IsString && double.TryParse((string)key, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		static int ParseInt(string s)
		{
			int i;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
		}

		/// <summary>
		/// Maps a JSON value to T; null when json is null. Null members are dropped first so value
		/// fields keep their defaults, and the keys in skipKeys (top level) are left to the caller.
		/// </summary>
		public static T To<T>(JsonData json, params string[] skipKeys)
		{
			if (json == null)
			{
				return default(T);
			}
			return JsonMapper.ToObject<T>(Clean(json, skipKeys).ToJson());
		}

		/// <summary>
		/// Maps key of obj to T (default when absent).
		/// </summary>
		public static T Read<T>(JsonData obj, string key)
		{
			return To<T>(Get(obj, key), new string[0]);
		}

		/// <summary>
		/// Maps a JSON array to a list; an absent or non-array value gives an empty list.
		/// </summary>
		public static List<T> ToList<T>(JsonData array)
		{
			var list = new List<T>();
			if (array == null || !array.IsArray)
			{
				return list;
			}
			for (int i = 0; i < array.Count; i++)
			{
				list.Add(To<T>(array[i], new string[0]));
			}
			return list;
		}

		public static List<T> ToList<T>(JsonData obj, string key)
		{
			return ToList<T>(Get(obj, key));
		}

		/// <summary>
		/// Builds an int-keyed dictionary from a JSON object ({"12":{...}}) or from an array of
		/// objects keyed by their keyField; LitJson can't import int keys.
		/// </summary>
		public static Dictionary<int, T> ToIntDictionary<T>(JsonData json, string keyField = "code")
		{
			var dict = new Dictionary<int, T>();
			if (json == null)
			{
				return dict;
			}
			if (json.IsObject)
			{
				foreach (string key in json.Keys)
				{
					dict[ParseInt(key)] = To<T>(json[key], new string[0]);
				}
			}
			else if (json.IsArray)
			{
				for (int i = 0; i < json.Count; i++)
				{
					dict[Int(json[i], keyField)] = To<T>(json[i], new string[0]);
				}
			}
			return dict;
		}

		/// <summary>
		/// Copies into target only the members the JSON object names, so that a partial answer (units
		/// without abilities) keeps the rest, and the same instance stays referenced by the screens.
		/// Lists of objects with an id (abilities) keep their list and element instances, matched by id.
		/// </summary>
		public static void Merge(object target, JsonData json)
		{
			if (target == null || json == null || !json.IsObject)
			{
				return;
			}
			Type type = target.GetType();
			object fresh = JsonMapper.ToObject(Clean(json, new string[0]).ToJson(), type);
			foreach (string key in json.Keys)
			{
				FieldInfo field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
				if (json[key] == null)
				{
					// null clears a reference member (an unequipped slot); value members keep theirs.
					if (field != null && !field.IsInitOnly && !field.FieldType.IsValueType)
					{
						field.SetValue(target, null);
					}
					continue;
				}
				if (field != null && !field.IsInitOnly && !field.IsLiteral)
				{
					field.SetValue(target, MergeValue(field.GetValue(target), field.GetValue(fresh), json[key]));
					continue;
				}
				PropertyInfo property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
				if (property != null && property.CanRead && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
				{
					property.SetValue(target, property.GetValue(fresh, null), null);
				}
			}
		}

		static object MergeValue(object oldValue, object newValue, JsonData json)
		{
			var oldList = oldValue as System.Collections.IList;
			var newList = newValue as System.Collections.IList;
			Type type = oldValue == null ? null : oldValue.GetType();
			if (oldList == null || newList == null || !json.IsArray || !type.IsGenericType || oldList == newList)
			{
				return newValue;
			}
			FieldInfo idField = type.GetGenericArguments()[0].GetField("id", BindingFlags.Public | BindingFlags.Instance);
			if (idField == null || idField.FieldType != typeof(int))
			{
				return newValue;
			}
			var merged = new List<object>();
			var old = new List<object>();
			foreach (object item in oldList) old.Add(item);
			for (int i = 0; i < newList.Count; i++)
			{
				object item = newList[i];
				object match = item == null ? null : old.Find(o => o != null && !merged.Contains(o) && idField.GetValue(o).Equals(idField.GetValue(item)));
				if (match != null)
				{
					Merge(match, json[i]);
					item = match;
				}
				merged.Add(item);
			}
			oldList.Clear();
			merged.ForEach(item => oldList.Add(item));
			return oldList;
		}

		/// <summary>
		/// A copy without null members (and without skipKeys at the top level).
		/// </summary>
		static JsonData Clean(JsonData json, string[] skipKeys)
		{
			if (json == null) return null;
			if (json.IsObject)
			{
				var copy = new JsonData();
				copy.SetJsonType(JsonType.Object);
				foreach (string key in json.Keys)
				{
					if (json[key] == null || System.Array.IndexOf(skipKeys, key) >= 0) continue;
					copy[key] = Clean(json[key], new string[0]);
				}
				return copy;
			}
			if (json.IsArray)
			{
				var copy = new JsonData();
				copy.SetJsonType(JsonType.Array);
				for (int i = 0; i < json.Count; i++)
				{
					copy.Add(Clean(json[i], new string[0]));
				}
				return copy;
			}
			return json;
		}

		/// <summary>
		/// MatchingVO: status is a ReactiveProperty and players/raidPlayers are ReactiveCollections,
		/// so they are set by hand; then InitReactiveProperty and the enemy pop (enemy_pop_code, row, column).
		/// </summary>
		public static MatchingVO ToMatchingVO(JsonData json)
		{
			if (json == null)
			{
				return null;
			}
			MatchingVO vo = To<MatchingVO>(json, "status", "players", "raidPlayers", "chat_messages", "enemyPopVO");
			vo.status = new ReactiveProperty<int>(Int(json, "status"));
			vo.InitReactiveProperty();
			vo.players = new ReactiveCollection<PlayerVO>();
			ToList<PlayerVO>(json, "players").ForEach(vo.players.Add);
			vo.raidPlayers = new ReactiveCollection<RaidPlayerVO>();
			ToList<RaidPlayerVO>(json, "raidPlayers").ForEach(vo.raidPlayers.Add);
			if (Has(json, "enemy_pop_code"))
			{
				vo.setEnemyPopVO(json);
				vo.enemyPopVO.enemyUnitVO = vo.enemyUnitVO;
			}
			return vo;
		}

		public static List<MatchingVO> ToMatchingVOs(JsonData array)
		{
			var list = new List<MatchingVO>();
			if (array != null && array.IsArray)
			{
				for (int i = 0; i < array.Count; i++)
				{
					list.Add(ToMatchingVO(array[i]));
				}
			}
			return list;
		}

		/// <summary>
		/// GachaResultVO: unitStories is keyed by unit id ({"<unit_id>":StoryVO}).
		/// </summary>
		public static GachaResultVO ToGachaResultVO(JsonData json)
		{
			if (json == null)
			{
				return null;
			}
			GachaResultVO vo = To<GachaResultVO>(json, "unitStories");
			vo.unitStories = ToIntDictionary<StoryVO>(Get(json, "unitStories"), "unit_id");
			return vo;
		}

		/// <summary>
		/// Mails sorted by sort_key, newest first (as MailVO.sort_key_Descending orders them, also for
		/// keys beyond int), then mapped.
		/// </summary>
		public static List<MailVO> ToMailVOsSorted(JsonData array)
		{
			var items = new List<JsonData>();
			if (array != null && array.IsArray)
			{
				for (int i = 0; i < array.Count; i++)
				{
					items.Add(array[i]);
				}
			}
			items.Sort((x, y) => SortKey(y).CompareTo(SortKey(x)));
			return items.ConvertAll(item => To<MailVO>(item, new string[0]));
		}
	}
}
