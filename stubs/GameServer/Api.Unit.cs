// Stands in for the game server's unit, party, ability, merit, compose, evolve, enchant, travel, summon and exchange endpoints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Game results of this stand-in, each the plainest deterministic rule:
	/// - job exp: a unit's exp is its total; it levels up while exp reaches jobExpMasters[level+1].exp (up to level_cap);
	/// - compose: base exp +100 x material rarity, merit exp +10 x rarity; the material's first active and first passive
	///   ability (all of them with a secret book) are added to the base, or raise the base's own one by a level;
	/// - evolve: the unit takes the "$evolutions" success job, or its accident job when one exists, dont_accident is off
	///   and the unit id is even;
	/// - enchant: the magatama adds an enchant "description" of the item with ratio = the item's exp_value (else rarity x 2.5);
	///   disenchant removes the equipment's last enchant;
	/// - travel: gameInfoVO.travel_sec of waiting; the reward is 100 x job_level money, 20 x job_level exp and one
	///   "$travel_reward_item";
	/// - summon: gold draws cycle through the gold gachaVOs' units, friend draws through "$friendGachaItems", in order,
	///   counted per player; each received unit's story (unitStories) is the world's first story;
	/// - merit bonus: a step costs (current + 1) x 10 merit exp and adds 10 HP, 5 MP or 1 to the attribute.
	/// </summary>
	internal partial class Api
	{
		private static readonly string[] Attrs = { "1", "2", "3", "10", "11", "12", "20", "21" };

		private void RegisterUnit()
		{
			_h["unit/self_units"] = () => new JsonObject { ["unitVOs"] = UnitsOut() };
			_h["unit/self_units_detail"] = _h["unit/self_units"];
			_h["unit/self_party_units"] = _h["unit/self_units"];
			_h["unit/self_unit"] = () => new JsonObject { ["unitVO"] = UnitOut(Unit(ArgInt("unit_id"))) };
			_h["unit/parties"] = Parties;
			_h["unit/update_current_party"] = () =>
			{
				PartyAt(ArgInt("party_index"));
				foreach (JsonObject party in Arr(_p, "parties").OfType<JsonObject>())
				{
					party["current"] = I(party, "index") == ArgInt("party_index");
				}
				return Parties();
			};
			_h["unit/update_party"] = () =>
			{
				JsonNode sent = ArgJson("parties", "party_list", "partyVOs");
				foreach (JsonObject p in (sent as JsonArray ?? new JsonArray(C(sent))).OfType<JsonObject>())
				{
					JsonObject party = PartyAt(I(p, "index"));
					JsonArray slots = new JsonArray();
					foreach (JsonObject slot in Arr(p, "unit_info").OfType<JsonObject>().Where(s => s["unit_id"] != null && I(s, "unit_id") != 0))
					{
						Unit(I(slot, "unit_id"));
						slots.Add(new JsonObject { ["unit_index"] = I(slot, "unit_index"), ["unit_id"] = I(slot, "unit_id") });
					}
					party["unit_info"] = slots;
				}
				return Parties();
			};
			_h["unit/update_support_unit"] = () =>
			{
				Unit(ArgInt("unit_id"));
				PartyAt(ArgInt("party_index"))["support_unit_id"] = ArgInt("unit_id");
				return Parties();
			};
			_h["unit/heroine_jobs"] = () => new JsonObject { ["jobMasterVOs"] = new JsonArray(Arr(_w, "$heroineJobs").Select(HeroineJob).ToArray()) };
			_h["unit/job_change"] = () =>
			{
				JsonObject job = Find(_w["$heroineJobs"], "kind", ArgInt("job_kind"));
				if (job == null || !B(HeroineJob(job), "is_open"))
				{
					throw Fail("この職業にはまだ転職できません");
				}
				JsonObject me = Unit(I(PV, "unit_id"));
				JsonObject levels = me["$job_levels"] as JsonObject ?? new JsonObject();
				levels[S(me, "job_kind")] = I(me, "job_level");
				me["$job_levels"] = levels;
				me["job_kind"] = I(job, "kind");
				me["job_code"] = I(job, "$job_code");
				me["job_name"] = S(job, "name");
				me["face_name"] = S(job, "$face_name");
				me["job_level"] = Math.Max(1, I(levels, S(job, "kind")));
				return new JsonObject { ["unitVO"] = UnitOut(me) };
			};
			_h["unit/update_ai_type"] = () =>
			{
				Unit(ArgInt("unit_id"))["ai_type"] = ArgInt("ai_type");
				return null;
			};
			_h["unit/update_active_abilities"] = () =>
			{
				JsonObject u = Unit(ArgInt("unit_id"));
				JsonObject slots = ArgJson("slots", "abilities", "active_abilities") as JsonObject ?? new JsonObject();
				foreach (JsonObject a in Arr(u, "active_abilities").OfType<JsonObject>())
				{
					KeyValuePair<string, JsonNode> slot = slots.FirstOrDefault(kv => Int(kv.Value) == I(a, "id"));
					a["is_set"] = slot.Key != null;
					a["index"] = slot.Key == null ? 0 : int.Parse(slot.Key);
				}
				return new JsonObject { ["unitVO"] = UnitOut(u) };
			};
			_h["unit/unset_active_abilities"] = () => SetAll("active_abilities");
			_h["unit/update_passive_abilities"] = () =>
			{
				JsonObject u = Unit(ArgInt("unit_id"));
				List<string> codes = (ArgJson("codes", "passive_codes", "passive_abilities") as JsonArray ?? new JsonArray()).Select(c => c.ToJsonString().Trim('"')).ToList();
				int set = 0;
				foreach (JsonObject a in Arr(u, "passive_abilities").OfType<JsonObject>())
				{
					a["is_set"] = codes.Contains(S(a, "code")) && set < I(u, "passive_limit_count");
					set += B(a, "is_set") ? 1 : 0;
				}
				return new JsonObject { ["unitVO"] = UnitOut(u) };
			};
			_h["unit/unset_passive_abilities"] = () => SetAll("passive_abilities");
			_h["unit/merit_bonus"] = () => new JsonObject { ["meritBonusVO"] = MeritBonus(Unit(ArgInt("unit_id"))) };
			_h["unit/gain_merit_bonus"] = () =>
			{
				JsonObject u = Unit(ArgInt("unit_id"));
				string attr = Arg("attr") ?? "";
				string field = "merit_" + attr;
				if (u[field] == null)
				{
					throw Fail("強化できない項目です: " + attr);
				}
				if (I(u, field) >= I(u, field + "_cap"))
				{
					throw Fail("これ以上強化できません");
				}
				int cost = (I(u, field) + 1) * 10;
				if (I(u, "merit_exp") < cost)
				{
					throw Fail("心技体が足りません");
				}
				u["merit_exp"] = I(u, "merit_exp") - cost;
				u[field] = I(u, field) + 1;
				string stat = attr == "hp" ? "max_hp" : attr == "mp" ? "max_mp" : "total_" + attr;
				u[stat] = I(u, stat) + (attr == "hp" ? 10 : attr == "mp" ? 5 : 1);
				return new JsonObject { ["unitVO"] = UnitOut(u), ["meritBonusVO"] = MeritBonus(u) };
			};
			_h["unit/merit_abilities"] = () => new JsonObject { ["meritAbilityVO"] = MeritAbility(Unit(ArgInt("unit_id"))) };
			_h["unit/gain_merit_ability"] = () => MeritStep(1);
			_h["unit/lose_merit_ability"] = () => MeritStep(-1);

			// ---- items to units ----
			_h["item/use_to_unit"] = () =>
			{
				int code = ArgInt("item_code");
				int num = Math.Max(1, ArgInt("num"));
				JsonObject u = Unit(ArgInt("unit_id"));
				JsonObject item = ItemMaster(code);
				TakeItem(code, num);
				int gain = I(item, "exp_value") * num;
				int oldExp = I(u, "exp"), oldNext = I(u, "next_exp");
				int levelups = 0;
				foreach (string key in u.Select(kv => kv.Key).Where(k => k.StartsWith("change_")).ToList())
				{
					u[key] = 0;
				}
				switch (I(item, "item_type"))
				{
					case 101:
						u["merit_exp"] = Math.Min(I(u, "merit_exp_max"), I(u, "merit_exp") + gain);
						break;
					case 105:
						string field = (I(item, "exp_type") == 2 ? "defense_attr" : "offense_attr") + I(item, "exp_attr");
						u[field + "_exp"] = I(u, field + "_exp") + gain;
						int kind = I(item, "exp_type") == 2 ? 2 : 1;
						JsonObject next;
						while ((next = Arr(_w, "proficientLevelMasters").OfType<JsonObject>().FirstOrDefault(m => I(m, "kind") == kind && I(m, "level") == I(u, field + "_level") + 1)) != null && I(u, field + "_exp") >= I(next, "require_exp"))
						{
							u[field + "_level"] = I(u, field + "_level") + 1;
						}
						break;
					case 90:
						string stat = Doping(I(item, "doping_type"));
						u[stat] = I(u, stat) + gain;
						u["change_" + stat] = gain;
						break;
					default:
						levelups = GainJobExp(u, gain);
						break;
				}
				JsonNode result = null;
				if (levelups > 0)
				{
					result = new JsonObject { ["unitVO"] = UnitOut(u), ["levelup_times"] = levelups, ["exp_old"] = oldExp, ["exp_next_old"] = oldNext };
				}
				return new JsonObject { ["exp"] = gain, ["unitVO"] = UnitOut(u), ["levelUpResultUnitVO"] = result };
			};

			// ---- compose ----
			_h["compose/info"] = () => new JsonObject { ["secret_book_num"] = ItemNum(I(_w["gameInfoVO"], "$secret_book_item_code")) };
			_h["compose/confirm"] = () =>
			{
				JsonObject baseUnit = (JsonObject)C(Unit(ArgInt("base_unit_id")));
				JsonObject material = ComposeMaterial();
				baseUnit["active_ability_compose_estimate"] = Inherit(Arr(baseUnit, "active_abilities"), Arr(material, "active_abilities"), true);
				baseUnit["passive_ability_compose_estimate"] = Inherit(Arr(baseUnit, "passive_abilities"), Arr(material, "passive_abilities"), true);
				return new JsonObject { ["unitVO"] = baseUnit, ["merit_exp_bonus"] = 10 * I(material, "rarity") };
			};
			_h["compose/compose"] = () =>
			{
				JsonObject baseUnit = Unit(ArgInt("base_unit_id"));
				JsonObject material = ComposeMaterial();
				bool book = ArgBool("use_secret_book");
				if (book)
				{
					TakeItem(I(_w["gameInfoVO"], "$secret_book_item_code"), 1);
				}
				baseUnit["active_abilities"] = Inherit(Arr(baseUnit, "active_abilities"), Arr(material, "active_abilities"), book);
				baseUnit["passive_abilities"] = Inherit(Arr(baseUnit, "passive_abilities"), Arr(material, "passive_abilities"), book);
				foreach (string key in new[] { "active_abilities", "passive_abilities" })
				{
					foreach (JsonObject a in Arr(baseUnit, key).OfType<JsonObject>())
					{
						a.Remove("compose_add");
						a.Remove("compose_upgrade");
					}
				}
				GainJobExp(baseUnit, 100 * I(material, "rarity"));
				baseUnit["merit_exp"] = Math.Min(I(baseUnit, "merit_exp_max"), I(baseUnit, "merit_exp") + 10 * I(material, "rarity"));
				RemoveUnit(material);
				return new JsonObject { ["unitVO"] = UnitOut(baseUnit) };
			};

			// ---- evolve ----
			_h["evolve/show"] = () => new JsonObject { ["evolveVO"] = EvolveVO(Evolution(Unit(ArgInt("unit_id")))) };
			_h["evolve/evolve"] = () =>
			{
				JsonObject u = Unit(ArgInt("unit_id"));
				JsonObject rule = Evolution(u);
				foreach (JsonObject item in Arr(rule, "itemVOs").OfType<JsonObject>())
				{
					Need(I(item, "code"), I(item, "num"));
				}
				TakeSouls(rule);
				foreach (JsonObject item in Arr(rule, "itemVOs").OfType<JsonObject>())
				{
					TakeItem(I(item, "code"), I(item, "num"));
				}
				JsonObject job = rule["accident"] != null && !ArgBool("dont_accident") && I(u, "id") % 2 == 0 ? (JsonObject)rule["accident"] : (JsonObject)rule["success"];
				foreach (string key in new[] { "job_code", "job_name", "job_kind", "face_name", "rarity" })
				{
					u[key] = C(job[key]);
				}
				u["job_level"] = 1;
				u["exp"] = 0;
				GainJobExp(u, 0);
				SyncParty();
				JsonObject story = Find(_w["stories"], "code", I(rule, "$story_code"));
				return new JsonObject { ["unitVO"] = UnitOut(u), ["storyVO"] = C(story), ["party_alert"] = B(u, "in_party") };
			};

			// ---- enchant ----
			_h["enchant/equip_info"] = () => new JsonObject { ["equipmentVO"] = C(Equipment()) };
			_h["enchant/enchant"] = () =>
			{
				JsonObject e = Equipment();
				if (I(e, "enchant_count") >= I(e, "max_enchant_count"))
				{
					throw Fail("これ以上付呪できません");
				}
				JsonObject item = ItemMaster(ArgInt("item_code"));
				TakeItem(I(item, "code"), 1);
				JsonObject info = new JsonObject { ["description"] = S(item, "description"), ["ratio"] = I(item, "exp_value") > 0 ? I(item, "exp_value") : I(item, "rarity") * 2.5 };
				Arr(e, "enchant_infoVOs").Add(info);
				e["enchant_count"] = I(e, "enchant_count") + 1;
				e["enchant_description"] = string.Join("\n", Arr(e, "enchant_infoVOs").Select(x => S(x, "description")));
				return new JsonObject { ["equipmentVO"] = C(e), ["enchantInfoVO"] = C(info) };
			};
			_h["enchant/disenchant"] = () =>
			{
				JsonObject e = Equipment();
				JsonArray infos = Arr(e, "enchant_infoVOs");
				if (infos.Count == 0)
				{
					throw Fail("付呪されていません");
				}
				JsonNode removed = infos[infos.Count - 1];
				infos.RemoveAt(infos.Count - 1);
				e["enchant_count"] = Math.Max(0, I(e, "enchant_count") - 1);
				e["enchant_description"] = string.Join("\n", infos.Select(x => S(x, "description")));
				return new JsonObject { ["equipmentVO"] = C(e), ["enchantInfoVO"] = C(removed) };
			};

			// ---- travel ----
			_h["travel/leave"] = () => Travel(u =>
			{
				if (B(u, "player_unit_flg") || B(u, "traveling"))
				{
					throw Fail("この式姫は放浪に出られません");
				}
				u["traveling"] = true;
				u["$rewarded"] = false;
				u["$travel_until"] = Now() + I(_w["gameInfoVO"], "travel_sec");
			});
			_h["travel/cancel"] = () => Travel(u => EndTravel(u));
			_h["travel/finish"] = () => Travel(u =>
			{
				int ap = I(_w["gameInfoVO"], "use_ap_for_travel_finish");
				if (I(PV, "ap") < ap)
				{
					throw Fail("行動力が不足しています");
				}
				PV["ap"] = I(PV, "ap") - ap;
				u["$travel_until"] = Now();
			});
			_h["travel/come_back"] = () =>
			{
				JsonObject u = Unit(ArgInt("unit_id"));
				SyncParty();
				if (!B(u, "returnable") || B(u, "$rewarded"))
				{
					throw Fail("まだ帰ってきていません");
				}
				int level = Math.Max(1, I(u, "job_level"));
				int code = I(_w, "$travel_reward_item");
				AddMoney(100 * level);
				GainJobExp(u, 20 * level);
				AddItem(code, 1);
				u["$rewarded"] = true;
				JsonObject item = (JsonObject)C(ItemMaster(code));
				item["num"] = 1;
				return new JsonObject { ["travelRewardVO"] = new JsonObject { ["money"] = 100 * level, ["exp"] = 20 * level, ["itemVOs"] = new JsonArray(item) } };
			};
			_h["travel/return_unit"] = () => Travel(u => EndTravel(u));

			// ---- summon ----
			_h["summon/introduction"] = () => new JsonObject
			{
				["summonIntroductionVO"] = new JsonObject
				{
					["friend_gacha_num"] = I(PV, "friend_gacha_point") / 200,
					["gold_ticket_num"] = ItemNum(I(_w["gameInfoVO"], "gold_ticket_code")),
					["introductionImageVOs"] = C(_w["$introductionImageVOs"]),
					["is_select_summon"] = Arr(_w, "$summons").Count > 0,
				},
				["gachaVOs"] = C(_w["gachaVOs"]),
			};
			_h["summon/is_daily_free"] = () => new JsonObject { ["is_daily_free"] = ArgInt("kind") == 101 && S(_p, "$daily_free_day") != Today() };
			_h["summon/lot"] = () => Lot(ArgInt("kind"), Math.Max(1, ArgInt("count")));
			_h["summon/list"] = () => new JsonObject { ["summonVOs"] = new JsonArray(Arr(_w, "$summons").Select(SummonVO).ToArray()) };
			_h["summon/select"] = () =>
			{
				JsonObject summon = Find(_w["$summons"], "code", ArgInt("summon_code"));
				if (summon == null)
				{
					throw Fail("召喚できません");
				}
				CheckUnitBox(1);
				Need(I(summon["summon_itemVO"], "$code"), I(summon["summon_itemVO"], "item_num"));
				TakeSouls(summon);
				TakeItem(I(summon["summon_itemVO"], "$code"), I(summon["summon_itemVO"], "item_num"));
				JsonObject u = NewUnit(summon["summonUnitVO"]);
				return new JsonObject { ["gachaResultVO"] = GachaResult(0, 1, new JsonArray(), new JsonArray(UnitOut(u))) };
			};

			// ---- exchange ----
			_h["exchange/list"] = () => new JsonObject
			{
				["exchangeItemVOs"] = new JsonArray(Arr(_w, "$exchanges").Where(x => ("," + S(x, "npc_codes") + ",").Contains("," + ArgInt("npc_code") + ",")).Select(ExchangeVO).ToArray())
			};
			_h["exchange/exchange"] = () =>
			{
				JsonObject x = Find(_w["$exchanges"], "code", ArgInt("exchange_code"));
				int count = Math.Max(1, ArgInt("count"));
				if (x == null)
				{
					throw Fail("交換できません");
				}
				JsonObject done = _p["$exchanged"] as JsonObject ?? new JsonObject();
				_p["$exchanged"] = done;
				if (I(x, "exchenge_limit") > 0 && I(done, S(x, "code")) + count > I(x, "exchenge_limit"))
				{
					throw Fail("交換回数の上限を超えています");
				}
				for (int n = 1; n <= 3; n++)
				{
					if (ItemNum(I(x, "require_item_code" + n)) < I(x, "require_count" + n) * count)
					{
						throw Fail(S(ItemMaster(I(x, "require_item_code" + n)), "name") + "が足りません");
					}
				}
				for (int n = 1; n <= 3; n++)
				{
					TakeItem(I(x, "require_item_code" + n), I(x, "require_count" + n) * count);
				}
				AddItem(I(x, "reward_item_code"), I(x, "reward_item_count") * count);
				done[S(x, "code")] = I(done, S(x, "code")) + count;
				return null;
			};
		}

		/// <summary>Takes the souls a rule asks: require_almighty_soul_num almighty souls when use_soul_code is the almighty soul, else require_soul_num of require_soul_code.</summary>
		private void TakeSouls(JsonNode rule)
		{
			int soul = ArgInt("use_soul_code");
			if (soul == I(_w["gameInfoVO"], "almighty_soul_item_code"))
			{
				TakeItem(soul, I(rule, "require_almighty_soul_num"));
			}
			else
			{
				TakeItem(I(rule, "require_soul_code"), I(rule, "require_soul_num"));
			}
		}

		/// <summary>The parties with every own slot (0-3) in unit_info, an empty one without unit_id: the screens index unit_info by slot.</summary>
		private JsonObject Parties()
		{
			SyncParty();
			JsonArray list = List(Arr(_p, "parties").OrderBy(p => I(p, "index")));
			foreach (JsonObject party in list.OfType<JsonObject>())
			{
				JsonArray filled = Arr(party, "unit_info");
				party["unit_info"] = new JsonArray(Enumerable.Range(0, 4).Select(slot =>
					C(filled.FirstOrDefault(s => I(s, "unit_index") == slot)) ?? new JsonObject { ["unit_index"] = slot }).ToArray());
			}
			return new JsonObject { ["partyVOs"] = list };
		}

		private JsonObject PartyAt(int index)
		{
			JsonObject party = Find(_p["parties"], "index", index);
			if (party == null)
			{
				throw Fail("討伐隊が存在しません");
			}
			return party;
		}

		private JsonObject SetAll(string key)
		{
			JsonObject u = Unit(ArgInt("unit_id"));
			foreach (JsonObject a in Arr(u, key).OfType<JsonObject>())
			{
				a["is_set"] = false;
			}
			return new JsonObject { ["unitVO"] = UnitOut(u) };
		}

		private JsonNode HeroineJob(JsonNode job)
		{
			JsonObject me = Find(Units(), "id", I(PV, "unit_id"));
			JsonObject vo = (JsonObject)C(job);
			vo["is_current_job"] = I(me, "job_kind") == I(job, "kind");
			vo["is_open"] = B(job, "$open") || I(job, "open_item_code") == 0 || ItemNum(I(job, "open_item_code")) > 0 || B(vo, "is_current_job");
			vo["lv"] = B(vo, "is_current_job") ? I(me, "job_level") : Math.Max(1, I(me == null ? null : me["$job_levels"], S(job, "kind")));
			return vo;
		}

		/// <summary>Adds job exp and levels up by the jobExpMasters totals; returns the number of level-ups.</summary>
		private int GainJobExp(JsonObject u, int gain)
		{
			u["exp"] = I(u, "exp") + gain;
			int ups = 0;
			Func<int, JsonObject> row = level => Find(_w["jobExpMasters"], "level", level);
			while (I(u, "job_level") < I(_w["gameInfoVO"], "level_cap") && row(I(u, "job_level") + 1) != null && I(u, "exp") >= I(row(I(u, "job_level") + 1), "exp"))
			{
				u["job_level"] = I(u, "job_level") + 1;
				ups++;
			}
			JsonObject next = row(I(u, "job_level") + 1);
			u["next_exp"] = next == null ? I(u, "exp") : I(next, "exp");
			return ups;
		}

		private static string Doping(int type)
		{
			string[] stats = { "max_hp", "max_mp", "total_strength", "total_dexterity", "total_intellect", "total_agility", "total_mind" };
			if (type >= 1 && type <= 7)
			{
				return stats[type - 1];
			}
			int i = type % 10 - 1;
			return (type < 20 ? "total_offense_attr" : type < 30 ? "total_defense_attr" : "total_resistance_attr") + Attrs[Math.Max(0, Math.Min(7, i))];
		}

		private JsonObject MeritBonus(JsonObject u)
		{
			JsonObject vo = new JsonObject();
			foreach (string attr in new[] { "hp", "mp" }.Concat(Attrs.Select(a => "offense_attr" + a)).Concat(Attrs.Select(a => "defense_attr" + a)))
			{
				vo["merit_" + attr + "_cost"] = (I(u, "merit_" + attr) + 1) * 10;
			}
			return vo;
		}

		private JsonObject MeritAbility(JsonObject u)
		{
			JsonArray list = List(Arr(u, "$merit_abilities"));
			foreach (JsonObject m in list.OfType<JsonObject>())
			{
				m["upgradable"] = I(m, "merit_level") < I(m, "max_level") && I(u, "merit_exp") >= I(m, "cost");
				m["downgradable"] = I(m, "merit_level") > 0;
				m["currentAbility"]["level"] = I(m, "merit_level");
			}
			return new JsonObject { ["merit_ability_total"] = list.Sum(m => I(m, "merit_level") * I(m, "cost")), ["merit_ability_max"] = I(u, "$merit_ability_max"), ["active_abilities"] = list };
		}

		private JsonObject MeritStep(int step)
		{
			JsonObject u = Unit(ArgInt("unit_id"));
			int code = ArgInt("code") != 0 ? ArgInt("code") : ArgInt("ability_code");
			JsonObject m = Arr(u, "$merit_abilities").OfType<JsonObject>().FirstOrDefault(x => I(x["currentAbility"], "code") == code && (ArgInt("job_code") == 0 || I(x, "job_code") == ArgInt("job_code")));
			if (m == null)
			{
				throw Fail("その技・術は強化できません");
			}
			int level = I(m, "merit_level") + step;
			if (level < 0 || level > I(m, "max_level"))
			{
				throw Fail("これ以上変更できません");
			}
			if (step > 0)
			{
				if (I(u, "merit_exp") < I(m, "cost"))
				{
					throw Fail("心技体が足りません");
				}
				u["merit_exp"] = I(u, "merit_exp") - I(m, "cost");
			}
			m["merit_level"] = level;
			return new JsonObject { ["unitVO"] = UnitOut(u), ["meritAbilityVO"] = MeritAbility(u) };
		}

		private JsonObject ComposeMaterial()
		{
			JsonObject m = Unit(ArgInt("material_unit_id"));
			SyncParty();
			if (I(m, "id") == ArgInt("base_unit_id") || B(m, "player_unit_flg") || B(m, "deletion_lock") || B(m, "traveling") || B(m, "in_party"))
			{
				throw Fail("この式姫は素材にできません");
			}
			return m;
		}

		/// <summary>The base's abilities after compose: the material's first (or, all) abilities added or levelled up.</summary>
		private JsonArray Inherit(JsonArray own, JsonArray material, bool all)
		{
			JsonArray result = List(own);
			foreach (JsonObject a in material.OfType<JsonObject>().Take(all ? int.MaxValue : 1))
			{
				JsonObject same = Find(result, "code", I(a, "code"));
				if (same != null)
				{
					same["level"] = I(same, "level") + 1;
					same["compose_upgrade"] = true;
				}
				else
				{
					JsonObject added = (JsonObject)C(a);
					added["id"] = NewId();
					added["is_set"] = false;
					added["compose_add"] = true;
					result.Add(added);
				}
			}
			return result;
		}

		private void RemoveUnit(JsonObject u)
		{
			int id = I(u, "id");
			Units().Remove(u);
			foreach (JsonObject party in Arr(_p, "parties").OfType<JsonObject>())
			{
				foreach (JsonNode slot in Arr(party, "unit_info").Where(s => I(s, "unit_id") == id).ToList())
				{
					Arr(party, "unit_info").Remove(slot);
				}
				if (I(party, "support_unit_id") == id)
				{
					party["support_unit_id"] = 0;
				}
			}
			foreach (JsonObject e in Arr(_p, "equipments").OfType<JsonObject>().Where(e => I(e, "unit_id") == id))
			{
				e["unit_id"] = 0;
			}
		}

		private JsonObject Evolution(JsonObject u)
		{
			JsonObject rule = Find(_w["$evolutions"], "job_code", I(u, "job_code"));
			if (rule == null || B(u, "player_unit_flg"))
			{
				throw Fail("この式姫は進化できません");
			}
			return rule;
		}

		private JsonObject EvolveVO(JsonObject rule)
		{
			JsonObject vo = new JsonObject
			{
				["require_soul_code"] = I(rule, "require_soul_code"), ["require_soul_num"] = I(rule, "require_soul_num"),
				["require_almighty_soul_num"] = I(rule, "require_almighty_soul_num"), ["itemVOs"] = C(rule["itemVOs"]),
			};
			foreach (string side in new[] { "success", "accident" })
			{
				JsonObject job = rule[side] as JsonObject;
				if (job == null)
				{
					continue;
				}
				string face = "c_" + S(job, "face_name") + "_0001";
				vo[side + "_job_name"] = S(job, "job_name");
				vo[side + "_job_kind"] = I(job, "job_kind");
				vo[side + "_job_rarity"] = I(job, "rarity");
				vo[side + "_job_star_num"] = I(job, "rarity");
				vo[side + "_job_level"] = 1;
				vo[side + "_job_next_exp"] = I(Find(_w["jobExpMasters"], "level", 2), "exp");
				vo[side + "_job_face_name"] = S(job, "face_name");
				vo[side + "_job_face_summon_image_path"] = "/assets/face/summon/" + face + ".png";
				vo[side + "_job_chip_path"] = "char_chip/" + face;
			}
			return vo;
		}

		private JsonObject Equipment()
		{
			JsonObject e = Find(_p["equipments"], "id", ArgInt("equipment_id"));
			if (e == null)
			{
				throw Fail("装備が存在しません");
			}
			return e;
		}

		private JsonObject Travel(Action<JsonObject> change)
		{
			JsonObject u = Unit(ArgInt("unit_id"));
			SyncParty();
			change(u);
			return new JsonObject { ["unitVO"] = UnitOut(u) };
		}

		private static void EndTravel(JsonObject u)
		{
			u["traveling"] = false;
			u["returnable"] = false;
			u["left_sec"] = 0;
			u.Remove("$travel_until");
		}

		private static string Today()
		{
			return DateTime.Now.ToString("yyyy-MM-dd");
		}

		private void CheckUnitBox(int adding)
		{
			if (Units().Count + adding > I(PV, "unit_max_num"))
			{
				throw Fail("式姫の所持数が上限に達しています");
			}
		}

		private JsonObject NewUnit(JsonNode template)
		{
			JsonObject u = (JsonObject)C(template);
			u["id"] = NewId();
			u["player_id"] = I(PV, "id");
			u["isOwn"] = true;
			u["is_summon_new"] = !Units().Any(x => I(x, "job_code") == I(u, "job_code"));
			Units().Add(u);
			return u;
		}

		private JsonObject GachaResult(int kind, int resultType, JsonArray items, JsonArray units)
		{
			return new JsonObject
			{
				["id"] = NewId(), ["kind"] = kind, ["result_type"] = resultType, ["gachaResultItemVOList"] = items, ["receiveUnitVOList"] = units,
				["receive_item_count"] = items.Count, ["unitStories"] = new JsonObject(units.Select(u => KeyValuePair.Create(I(u, "id").ToString(), C(Arr(_w, "stories")[0])))), ["is_summon_new"] = units.Any(u => B(u, "is_summon_new")) ? 1 : 0,
			};
		}

		private JsonObject Lot(int kind, int count)
		{
			JsonObject info = (JsonObject)_w["gameInfoVO"];
			int draws = I(_p, "$draws_" + kind);
			_p["$draws_" + kind] = draws + count;
			if (kind == 101)
			{
				if (count == 1 && S(_p, "$daily_free_day") != Today())
				{
					_p["$daily_free_day"] = Today();
				}
				else if (I(PV, "friend_gacha_point") < 200 * count)
				{
					throw Fail("フレンドPが足りません");
				}
				else
				{
					PV["friend_gacha_point"] = I(PV, "friend_gacha_point") - 200 * count;
				}
				JsonArray codes = Arr(_w, "$friendGachaItems");
				JsonArray items = new JsonArray();
				for (int i = 0; i < count; i++)
				{
					int code = Int(codes[(draws + i) % codes.Count]);
					bool isNew = ItemNum(code) == 0;
					AddItem(code, 1);
					JsonObject item = (JsonObject)C(ItemMaster(code));
					item["num"] = 1;
					items.Add(new JsonObject { ["itemVO"] = item, ["is_new"] = isNew });
				}
				return new JsonObject { ["gachaResultVO"] = GachaResult(kind, 2, items, new JsonArray()) };
			}
			CheckUnitBox(count);
			int ticket = I(info, "gold_ticket_code");
			if (count == 1 && ItemNum(ticket) > 0)
			{
				TakeItem(ticket, 1);
			}
			else
			{
				int cost = count == 1 ? I(info, "require_gold_gacha_charge_point") : I(info, "require_chain_gold_gacha_charge_point");
				if (I(PV, "point") < cost)
				{
					throw Fail("神力が不足しています");
				}
				PV["point"] = I(PV, "point") - cost;
			}
			JsonObject[] pool = Arr(_w, "gachaVOs").OfType<JsonObject>().Where(g => I(g, "kind") == kind).ToArray();
			if (pool.Length == 0)
			{
				throw Fail("召喚できません");
			}
			JsonArray units = new JsonArray();
			for (int i = 0; i < count; i++)
			{
				units.Add(UnitOut(NewUnit(pool[(draws + i) % pool.Length]["unitVO"])));
			}
			return new JsonObject { ["gachaResultVO"] = GachaResult(kind, 1, new JsonArray(), units) };
		}

		private JsonNode SummonVO(JsonNode summon)
		{
			JsonObject vo = (JsonObject)C(summon);
			vo["has_item_num"] = ItemNum(I(summon["summon_itemVO"], "$code"));
			return vo;
		}

		private JsonNode ExchangeVO(JsonNode x)
		{
			JsonObject done = _p["$exchanged"] as JsonObject;
			JsonObject vo = new JsonObject { ["exchangeItemMasterVO"] = C(x) };
			for (int n = 1; n <= 3; n++)
			{
				int code = I(x, "require_item_code" + n);
				if (code == 0)
				{
					continue;
				}
				JsonObject m = ItemMaster(code);
				vo["exchange_require_item_name" + n] = S(m, "name");
				vo["exchange_require_item_icon_path" + n] = S(m, "icon_path");
				vo["has_require_item_num" + n] = ItemNum(code);
			}
			JsonObject reward = ItemMaster(I(x, "reward_item_code"));
			vo["exchange_require_item_rarity1"] = I(ItemMaster(I(x, "require_item_code1")), "rarity");
			vo["exchange_reward_item_name"] = S(reward, "name");
			vo["exchange_reward_item_icon_path"] = S(reward, "icon_path");
			vo["exchange_reward_item_rarity"] = I(reward, "rarity");
			vo["has_reward_item_num"] = ItemNum(I(reward, "code"));
			vo["reward_item_limit_quantity"] = I(reward, "collision");
			vo["exchenge_limit_num"] = I(x, "exchenge_limit") - I(done, S(x, "code"));
			return vo;
		}
	}
}
