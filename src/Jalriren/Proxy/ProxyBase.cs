using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;
using Jalriren.WebAPI;

namespace Jalriren.Proxy
{
	/// <summary>
	/// What every proxy shares: the request through WebAPIClient, and the App.core updates made
	/// before the callers' callbacks run (units merged by id into the existing UnitVO objects, the
	/// player merged in place, the bag re-read after item- and soul-consuming calls).
	/// </summary>
	public abstract class ProxyBase
	{
		protected static void Request(string endpoint, Dictionary<string, object> args, Action<JsonData> onBody, Action<WWW> onError = null)
		{
			WebAPIClient.Request(endpoint, args, onBody, onError);
		}

		/// <summary>
		/// Form fields from name/value pairs: Args("unit_id", 3, "num", 1).
		/// </summary>
		protected static Dictionary<string, object> Args(params object[] nameValues)
		{
			var args = new Dictionary<string, object>();
			for (int i = 0; i + 1 < nameValues.Length; i += 2)
			{
				args[(string)nameValues[i]] = nameValues[i + 1];
			}
			return args;
		}

		/// <summary>
		/// The party list of the last party answer (unit/parties and the party updates).
		/// </summary>
		protected static List<PartyVO> parties;

		/// <summary>
		/// The screens name a party by its position in the party list (the carousel index, 0-based);
		/// the server by PartyVO.index (0-based too, PartyList and SelectParty index their five pages by it).
		/// Without a loaded list the index is taken as the position.
		/// </summary>
		protected static int PartyIndex(int position)
		{
			if (parties != null && position >= 0 && position < parties.Count)
			{
				return parties[position].index;
			}
			return position;
		}

		protected static void Call(Action callback)
		{
			if (callback != null)
			{
				callback();
			}
		}

		protected static List<UnitVO> OwnUnits
		{
			get
			{
				if (App.core.unitVOs == null)
				{
					App.core.unitVOs = new List<UnitVO>();
				}
				return App.core.unitVOs;
			}
		}

		/// <summary>
		/// Merges one unit answer into the own unit of that id (added when new) and returns that instance.
		/// </summary>
		protected static UnitVO MergeUnit(JsonData json)
		{
			if (json == null || !json.IsObject)
			{
				return null;
			}
			int id = JsonHelper.Int(json, "id");
			UnitVO unit = OwnUnits.Find(u => u.id == id);
			if (unit == null)
			{
				unit = JsonHelper.To<UnitVO>(json);
				unit.isOwn = true;
				OwnUnits.Add(unit);
			}
			else
			{
				JsonHelper.Merge(unit, json);
			}
			return unit;
		}

		/// <summary>
		/// Merges a unit list answer; with wholeList the units missing from it are removed (they are
		/// no longer owned).
		/// </summary>
		protected static List<UnitVO> MergeUnits(JsonData array, bool wholeList)
		{
			var merged = new List<UnitVO>();
			if (array != null && array.IsArray)
			{
				for (int i = 0; i < array.Count; i++)
				{
					merged.Add(MergeUnit(array[i]));
				}
			}
			if (wholeList)
			{
				OwnUnits.RemoveAll(u => !merged.Contains(u));
			}
			return merged;
		}

		/// <summary>
		/// A field party answer: own units (isOwn, the default) merged into the own UnitVO objects, the
		/// helper's unit (isOwn false) a new object.
		/// </summary>
		protected static List<UnitVO> MergeFieldParty(JsonData array)
		{
			var party = new List<UnitVO>();
			for (int i = 0; array != null && array.IsArray && i < array.Count; i++)
			{
				bool isOwn = JsonHelper.Bool(array[i], "isOwn", true);
				UnitVO unit = isOwn ? MergeUnit(array[i]) : JsonHelper.To<UnitVO>(array[i]);
				unit.isOwn = isOwn;
				party.Add(unit);
			}
			return party;
		}

		/// <summary>
		/// A unit answer patched into the given unit object (the caller's), and into the own list.
		/// </summary>
		protected static void PatchUnit(UnitVO unit, JsonData json)
		{
			if (json == null)
			{
				return;
			}
			UnitVO own = MergeUnit(json);
			if (unit != null && unit != own)
			{
				JsonHelper.Merge(unit, json);
			}
		}

		/// <summary>
		/// Merges a player answer into App.core.playerVO (set when there is none yet).
		/// </summary>
		protected static void MergePlayer(JsonData json)
		{
			if (json == null)
			{
				return;
			}
			if (App.core.playerVO == null)
			{
				App.core.playerVO = JsonHelper.To<PlayerVO>(json);
			}
			else
			{
				JsonHelper.Merge(App.core.playerVO, json);
			}
		}

		/// <summary>
		/// Reads the bag and the important items again (inventory/load), then calls back. Items keep
		/// their instances (matched by id and code); an item no longer held is left with num 0.
		/// </summary>
		protected static void ReloadInventory(Action callback)
		{
			Request("inventory/load", null, body =>
			{
				JsonData bag = JsonHelper.Get(body, "bagVO");
				BagVO bagVO = App.core.bagVO ?? new BagVO();
				List<ItemVO> oldItems = bagVO.itemVOs;
				JsonHelper.Merge(bagVO, bag);
				List<ItemVO> important;
				if (JsonHelper.Has(bag, "itemVOs"))
				{
					bagVO.itemVOs = MergeItems(oldItems, JsonHelper.Get(bag, "itemVOs"));
					important = MergeItems(App.core.importantItemVOs, JsonHelper.Get(body, "importantItemVOs"));
				}
				else
				{
					// Every held item came in one list: the bag keeps the consumables.
					var held = new List<ItemVO>(oldItems ?? new List<ItemVO>());
					held.AddRange(App.core.importantItemVOs ?? new List<ItemVO>());
					important = MergeItems(held, JsonHelper.Get(body, "importantItemVOs"));
					bagVO.itemVOs = important.FindAll(i => !i.important_item);
					important = important.FindAll(i => i.important_item);
				}
				App.core.bagVO = bagVO;
				App.core.importantItemVOs = important;
				Call(callback);
			});
		}

		static List<ItemVO> MergeItems(List<ItemVO> oldItems, JsonData array)
		{
			var items = new List<ItemVO>();
			if (array != null && array.IsArray)
			{
				for (int i = 0; i < array.Count; i++)
				{
					int id = JsonHelper.Int(array[i], "id");
					int code = JsonHelper.Int(array[i], "code");
					ItemVO item = oldItems == null ? null : oldItems.Find(o => o.id == id && o.code == code && !items.Contains(o));
					if (item == null)
					{
						item = JsonHelper.To<ItemVO>(array[i]);
					}
					else
					{
						JsonHelper.Merge(item, array[i]);
					}
					items.Add(item);
				}
			}
			if (oldItems != null)
			{
				oldItems.FindAll(o => !items.Contains(o)).ForEach(o => o.num = 0);
			}
			return items;
		}

		/// <summary>
		/// Reads the player again (player/load_self), then calls back.
		/// </summary>
		protected static void ReloadPlayer(Action callback)
		{
			Request("player/load_self", null, body =>
			{
				MergePlayer(JsonHelper.Get(body, "playerVO"));
				Call(callback);
			});
		}

		/// <summary>
		/// The item of that code held in the bag or among the important items (null when none).
		/// </summary>
		protected static ItemVO FindHeldItem(int code)
		{
			ItemVO item = null;
			if (App.core.bagVO != null && App.core.bagVO.itemVOs != null)
			{
				item = App.core.bagVO.itemVOs.Find(i => i.code == code);
			}
			if (item == null && App.core.importantItemVOs != null)
			{
				item = App.core.importantItemVOs.Find(i => i.code == code);
			}
			return item;
		}
	}
}
