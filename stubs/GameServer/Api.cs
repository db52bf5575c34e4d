// Stands in for the game server's request handling: the world state, login tokens and the asset bundle manifest.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The endpoints over the world (data/world.json, held in memory). Keys starting with "$" are the server's own
	/// bookkeeping and are stripped from answers; every other key is a VO field name. Each handler reads the form
	/// (_form) and the logged-in player (_p), changes the world and returns the answer body.
	/// </summary>
	internal partial class Api
	{
		internal string url;
		private readonly JsonObject _w;
		private readonly Dictionary<string, Func<JsonObject>> _h = new Dictionary<string, Func<JsonObject>>();
		private readonly Dictionary<string, int> _tokens = new Dictionary<string, int>();
		private static readonly string[] NoToken = { "server/access_point", "auth/create", "auth/login", "auth/debug_login", "transfer_code/check" };
		private Dictionary<string, string> _form;
		private JsonObject _p;
		private Dictionary<string, string> _bundles;

		public Api(JsonObject world)
		{
			_w = world;
			// A unit's "$travel_until" below 10^9 in the data counts in seconds from the server's start.
			foreach (JsonObject u in Arr(_w, "players").SelectMany(p => Units((JsonObject)p)).OfType<JsonObject>().Where(u => I(u, "$travel_until") > 1 && I(u, "$travel_until") < 1000000000))
			{
				u["$travel_until"] = Now() + I(u, "$travel_until");
			}
			RegisterPlayer();
			RegisterUnit();
			RegisterField();
		}

		public JsonObject Call(string endpoint, Dictionary<string, string> form)
		{
			Func<JsonObject> handler;
			if (!_h.TryGetValue(endpoint, out handler))
			{
				throw new ApiException("unknown endpoint " + endpoint, 404);
			}
			_form = form;
			_p = null;
			if (Array.IndexOf(NoToken, endpoint) < 0)
			{
				string token;
				int id;
				if (!form.TryGetValue("token", out token) || !_tokens.TryGetValue(token, out id))
				{
					throw new ApiException("ログインしてください", 401);
				}
				_p = Player(id);
			}
			return handler() ?? new JsonObject();
		}

		// ---- form arguments ----

		private string Arg(string key)
		{
			string v;
			return _form.TryGetValue(key, out v) ? v : null;
		}

		private int ArgInt(string key)
		{
			int v;
			return int.TryParse(Arg(key), out v) ? v : 0;
		}

		private bool ArgBool(string key)
		{
			string v = Arg(key);
			return v != null && (v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A JSON-valued form field (lists and dictionaries are sent as JSON text).</summary>
		private JsonNode ArgJson(params string[] keys)
		{
			foreach (string key in keys)
			{
				if (!string.IsNullOrEmpty(Arg(key)))
				{
					return JsonNode.Parse(Arg(key));
				}
			}
			return null;
		}

		// ---- JSON helpers ----

		internal static int I(JsonNode o, string key)
		{
			return Int(o == null ? null : o[key]);
		}

		/// <summary>A number (or numeric string, or true as 1) as int; 0 when absent.</summary>
		internal static int Int(JsonNode n)
		{
			string s = n == null ? "" : n.ToJsonString().Trim('"');
			double d;
			return s == "true" ? 1 : double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
		}

		internal static bool B(JsonNode o, string key)
		{
			JsonNode n = o == null ? null : o[key];
			return n != null && n.ToJsonString() == "true";
		}

		internal static string S(JsonNode o, string key)
		{
			return Str(o == null ? null : o[key]);
		}

		/// <summary>A string as is, any other value as its JSON text; null when absent.</summary>
		internal static string Str(JsonNode n)
		{
			if (n == null)
			{
				return null;
			}
			return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
		}

		internal static JsonArray Arr(JsonNode o, string key)
		{
			JsonArray a = o[key] as JsonArray;
			if (a == null)
			{
				a = new JsonArray();
				o[key] = a;
			}
			return a;
		}

		internal static JsonObject Find(JsonNode array, string key, int value)
		{
			return (array as JsonArray ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(o => I(o, key) == value);
		}

		internal static JsonNode C(JsonNode n)
		{
			return n == null ? null : n.DeepClone();
		}

		internal static JsonArray List(IEnumerable<JsonNode> nodes)
		{
			return new JsonArray(nodes.Select(C).ToArray());
		}

		/// <summary>Removes the server's own "$" keys from an answer.</summary>
		internal static JsonNode Strip(JsonNode n)
		{
			if (n is JsonObject)
			{
				JsonObject o = (JsonObject)n;
				foreach (string key in o.Select(kv => kv.Key).ToList())
				{
					if (key.StartsWith("$"))
					{
						o.Remove(key);
					}
					else
					{
						Strip(o[key]);
					}
				}
			}
			else if (n is JsonArray)
			{
				foreach (JsonNode item in (JsonArray)n)
				{
					Strip(item);
				}
			}
			return n;
		}

		private static ApiException Fail(string message, int httpCode = 400)
		{
			return new ApiException(message, httpCode);
		}

		// ---- world lookups ----

		private int NewId()
		{
			int id = I(_w, "$next_id");
			_w["$next_id"] = id + 1;
			return id;
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private JsonObject Player(int id)
		{
			JsonObject p = Arr(_w, "players").OfType<JsonObject>().FirstOrDefault(o => I(o["playerVO"], "id") == id);
			if (p == null)
			{
				throw Fail("プレイヤーが存在しません");
			}
			return p;
		}

		private JsonObject PV
		{
			get { return (JsonObject)_p["playerVO"]; }
		}

		private JsonArray Units(JsonObject p = null)
		{
			return Arr(p ?? _p, "units");
		}

		private JsonObject Unit(int id)
		{
			JsonObject u = Find(Units(), "id", id);
			if (u == null)
			{
				throw Fail("式姫が存在しません");
			}
			return u;
		}

		/// <summary>The player's own unit (playerVO.unit_id): the heroine, shown as the leader to others.</summary>
		private JsonObject Leader(JsonObject p)
		{
			return Find(Units(p), "id", I(p["playerVO"], "unit_id")) ?? (Units(p).FirstOrDefault() as JsonObject);
		}

		/// <summary>Sets in_party / in_current_party / current_party_index (1-based slot in the current party) from the parties.</summary>
		private void SyncParty(JsonObject p = null)
		{
			p = p ?? _p;
			JsonArray parties = Arr(p, "parties");
			foreach (JsonObject u in Units(p).OfType<JsonObject>())
			{
				int id = I(u, "id");
				u["in_party"] = parties.Any(party => Slots(party).Contains(id));
				JsonObject current = parties.OfType<JsonObject>().FirstOrDefault(party => B(party, "current"));
				List<int> slots = current == null ? new List<int>() : Slots(current);
				u["in_current_party"] = slots.Contains(id);
				u["current_party_index"] = slots.IndexOf(id) + 1;
				if (I(u, "$travel_until") > 0)
				{
					int left = (int)Math.Max(0, I(u, "$travel_until") - Now());
					u["left_sec"] = left;
					u["returnable"] = B(u, "traveling") && left == 0;
				}
			}
		}

		/// <summary>The unit ids in a party's unit_info, in slot order (0 = empty slot).</summary>
		private static List<int> Slots(JsonNode party)
		{
			return Arr(party, "unit_info").OfType<JsonObject>().OrderBy(s => I(s, "unit_index")).Select(s => I(s, "unit_id")).Where(id => id != 0).ToList();
		}

		private JsonObject UnitOut(JsonObject u)
		{
			SyncParty();
			return (JsonObject)C(u);
		}

		private JsonArray UnitsOut()
		{
			SyncParty();
			return List(Units());
		}

		private JsonObject ItemMaster(int code)
		{
			JsonObject m = Find(_w["itemMasters"], "code", code);
			if (m == null)
			{
				throw Fail("アイテムが存在しません: " + code);
			}
			return m;
		}

		private int ItemNum(int code)
		{
			return I(Find(Arr(_p, "items"), "code", code), "num");
		}

		/// <summary>Adds (or, negative, removes) n of an item; a stack at 0 leaves the bag.</summary>
		private void AddItem(int code, int n)
		{
			JsonArray items = Arr(_p, "items");
			JsonObject item = Find(items, "code", code);
			if (item == null)
			{
				item = (JsonObject)C(ItemMaster(code));
				item["id"] = NewId();
				item["num"] = 0;
				items.Add(item);
			}
			item["num"] = I(item, "num") + n;
			if (I(item, "num") <= 0)
			{
				items.Remove(item);
			}
		}

		private void TakeItem(int code, int n)
		{
			Need(code, n);
			if (n > 0)
			{
				AddItem(code, -n);
			}
		}

		/// <summary>Fails (before any change) when fewer than n of the item are held.</summary>
		private void Need(int code, int n)
		{
			if (n > 0 && ItemNum(code) < n)
			{
				throw Fail(S(ItemMaster(code), "name") + (I(ItemMaster(code), "item_type") == 400 ? "（闘気）が足りません" : "が足りません"));
			}
		}

		private void AddMoney(int n)
		{
			if (I(PV, "money") + n < 0)
			{
				throw Fail("所持金が足りません");
			}
			PV["money"] = I(PV, "money") + n;
		}

		// ---- billing and push ----

		internal void Pay(int playerId, int chargePoint)
		{
			JsonObject vo = (JsonObject)Player(playerId)["playerVO"];
			vo["$charge_point"] = I(vo, "$charge_point") + chargePoint;
			vo["point"] = I(vo, "point") + chargePoint;
		}

		/// <summary>Publishes on the push bus (Faye.FayeBus, stubs/Faye).</summary>
		private static void Publish(string channel, JsonNode message)
		{
			Faye.FayeBus.Publish(channel, Strip(C(message)).ToJsonString());
		}

		// ---- asset bundles ----

		/// <summary>
		/// Every bundle the world names: for each face_name the face_icon/face_paper/face_scene/char_chip images
		/// "c_&lt;face&gt;_0001"; story characters' faces; skill icons (icon_name); monster icons and boss/enemy chips
		/// (thumb_path, graphic); field map pieces; story backgrounds; the opening units and movie; and the world's "$bundles".
		/// </summary>
		private Dictionary<string, string> Bundles()
		{
			if (_bundles != null)
			{
				return _bundles;
			}
			Dictionary<string, string> b = new Dictionary<string, string>();
			Action<string, string, string> add = (prefix, name, type) => { b[(prefix + name).ToLowerInvariant()] = type; };
			for (int i = 1; i <= 6; i++)
			{
				add("opening/", "opening_unit_" + i, "GameObject");
			}
			add("opening_movie_bg/", "opening_movie", "GameObject");
			foreach (JsonObject extra in Arr(_w, "$bundles").OfType<JsonObject>())
			{
				add("", S(extra, "asset_bundle_name"), S(extra, "type"));
			}
			Walk(_w, (key, value) =>
			{
				string face = null;
				switch (key)
				{
					case "face_name": face = "c_" + value + "_0001"; break;
					case "character_type": face = "c_0_" + value.PadLeft(3, '0') + "_0001"; break;
					case "icon_name": add("skill_icon/", value, "Texture2D"); break;
					case "graphic":
					case "thumb_path":
						string stem = System.IO.Path.GetFileNameWithoutExtension(value);
						add("monster_small_icon/", stem, "Texture2D");
						add("boss_chip/", stem, "GameObject");
						add("enemy_chip/", stem, "GameObject");
						break;
					case "field_map_bg_code": add("field_map_bg/", value, "GameObject"); break;
					case "field_map_part_code": add("field_map_part/", value, "GameObject"); break;
					case "field_map_object_code": if (value != "0") add("field_map_object/", value, "GameObject"); break;
					case "story_master_code": add("story_bg/", value, "Texture2D"); break;
				}
				if (face != null)
				{
					add("face_icon/", face, "Texture2D");
					add("face_paper/", face, "Texture2D");
					add("face_scene/", face, "GameObject");
					add("char_chip/", face, "GameObject");
				}
			});
			_bundles = b;
			return b;
		}

		private static void Walk(JsonNode n, Action<string, string> visit)
		{
			if (n is JsonObject)
			{
				foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)n)
				{
					if (kv.Value is JsonValue)
					{
						visit(kv.Key, S(n, kv.Key));
					}
					else
					{
						Walk(kv.Value, visit);
					}
				}
			}
			else if (n is JsonArray)
			{
				foreach (JsonNode item in (JsonArray)n)
				{
					Walk(item, visit);
				}
			}
		}

		public bool HasBundle(string name)
		{
			return Bundles().ContainsKey(name.ToLowerInvariant());
		}

		/// <summary>The manifest: AssetBundleVOs with a CRC (decimal string) derived from the name.</summary>
		public JsonArray Manifest()
		{
			JsonArray list = new JsonArray();
			int id = 1;
			foreach (KeyValuePair<string, string> kv in Bundles().OrderBy(kv => kv.Key, StringComparer.Ordinal))
			{
				uint crc = 2166136261;
				foreach (char ch in kv.Key)
				{
					crc = (crc ^ ch) * 16777619;
				}
				string crcText = crc.ToString();
				list.Add(new JsonObject
				{
					["id"] = id++,
					["asset_bundle_name"] = kv.Key,
					["asset_name"] = kv.Key.Substring(kv.Key.IndexOf('/') + 1),
					["type"] = kv.Value,
					["crc_ios"] = crcText,
					["crc_android"] = crcText,
				});
			}
			return list;
		}
	}
}
