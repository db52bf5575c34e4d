// Stands in for the game server's field, solo battle, story, quest, enemy catalog, raid matching and raid battle endpoints.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Jalriren.Battle.Solo;

namespace GameServer
{
	/// <summary>
	/// Game results of this stand-in, each the plainest deterministic rule:
	/// - enemy pops: each field point of "$fields" names its enemy group, and a solo battle's enemies are that
	///   group's "enemy_units" at full HP; raid bosses stand at their "$enemyPops" row and column; clearing an area pays
	///   required_ap x 10 money and the area's exp to each field party unit, and opens the areas whose "$open_after"
	///   is that area; the area's exp is also the player's rank exp, and each 50 of it raises the rank and max AP by one;
	/// - a raid battle's enemy is the room's boss; the fight runs in the battle stand-in (RaidBattleHost, opened by
	///   battle/enemy_pop, joined by battle/match_join); battle/finish reports its result and a win pays the boss's
	///   "$money" and its "$drop_item";
	/// - a quest pays its reward_money, reward item, reward souls and reward_exp to each current party unit.
	/// Push messages (FayeProxy reads them): /matching/{id} gets {matching_id, member_count} plus raid_player and player
	/// (RaidPlayerVO, PlayerVO) on a join or status on a change; /matching_list gets the changed room as MatchingJSON.
	/// </summary>
	internal partial class Api
	{
		private void RegisterField()
		{
			_h["field/world"] = () => new JsonObject { ["regionVOs"] = List(Arr(_w, "regions").Where(r => B(r, "$is_event") == ArgBool("is_event"))) };
			_h["field/areas"] = () => new JsonObject { ["areaVOs"] = new JsonArray(OpenAreas().Where(a => I(a, "region_code") == ArgInt("region_id")).Select(AreaVO).ToArray()) };
			_h["enemy_catalog/list"] = () => new JsonObject
			{
				["areaVOs"] = new JsonArray(OpenAreas().Select(AreaVO).ToArray()),
				["enemyCatalogVOs"] = List(Arr(_p, "catalogs")),
			};
			_h["enemy_catalog/gain_reward"] = () =>
			{
				JsonObject c = Find(_p["catalogs"], "id", ArgInt("catalog_id"));
				if (c == null || !B(c, "rewardable"))
				{
					throw Fail("報酬を受け取れません");
				}
				AddItem(int.Parse(S(c, "reward_soul_code")), int.Parse(S(c, "reward_soul_num")));
				c["rewardable"] = false;
				c["completed"] = true;
				return new JsonObject { ["enemyCatalogVO"] = C(c) };
			};

			// ---- stories and quests ----
			_h["story/list"] = () => new JsonObject { ["storyVOs"] = List(Arr(_w, "stories")) };
			_h["story/scenes"] = () =>
			{
				JsonObject story = (JsonObject)C(Find(_w["stories"], "code", ArgInt("story_code")));
				if (story == null)
				{
					throw Fail("ストーリーが存在しません");
				}
				JsonArray read = Arr(_p, "$stories_read");
				bool first = !read.Any(c => Int(c) == ArgInt("story_code"));
				JsonArray opened = new JsonArray();
				if (first)
				{
					read.Add(ArgInt("story_code"));
					foreach (JsonObject area in Arr(_w, "areas").OfType<JsonObject>().Where(a => I(a, "start_story_code") == ArgInt("story_code")))
					{
						Achieve(I(area, "code"));
						opened = OpenAfter(I(area, "code"));
					}
				}
				story["is_achieve_reward"] = first && opened.Count > 0;
				story["open_areas"] = opened;
				return new JsonObject { ["storyVO"] = story };
			};
			_h["quest/list"] = () => new JsonObject { ["questVOs"] = List(Arr(_p, "quests").OrderBy(q => I(q, "sort_order"))) };
			_h["quest/complete"] = () =>
			{
				JsonObject q = Find(_p["quests"], "id", ArgInt("quest_id"));
				if (q == null || I(q, "status") != 2)
				{
					throw Fail("このクエストはまだ達成していません");
				}
				q["status"] = 3;
				AddMoney(I(q, "reward_money"));
				if (I(q, "$reward_item_code") != 0)
				{
					AddItem(I(q, "$reward_item_code"), Math.Max(1, I(q, "reward_item_count")));
				}
				if (I(q, "reward_soul_code") != 0)
				{
					AddItem(I(q, "reward_soul_code"), I(q, "reward_soul_num"));
				}
				SyncParty();
				foreach (JsonObject u in Units().OfType<JsonObject>().Where(u => B(u, "in_current_party")))
				{
					GainJobExp(u, I(q, "reward_exp"));
				}
				JsonObject story = Find(_w["stories"], "code", I(q, "$story_code"));
				return new JsonObject
				{
					["storyVO"] = C(story),
					["expeditionResultVO"] = new JsonObject { ["money"] = I(q, "reward_money"), ["exp"] = I(q, "reward_exp"), ["open_areas"] = new JsonArray() },
				};
			};

			// ---- solo battle ----
			_h["solo_battle/enter_area"] = () =>
			{
				JsonObject area = OpenAreas().FirstOrDefault(a => I(a, "code") == ArgInt("area_code"));
				if (area == null)
				{
					throw Fail("このエリアにはまだ入れません");
				}
				if (I(PV, "ap") < I(area, "required_ap"))
				{
					throw Fail("行動力が不足しています");
				}
				if (_p["$field_party"] == null)
				{
					throw Fail("討伐隊が選ばれていません");
				}
				PV["ap"] = I(PV, "ap") - I(area, "required_ap");
				_p["$field_run"] = new JsonObject { ["area_code"] = I(area, "code"), ["units"] = C(_p["$field_party"]) };
				return FieldAnswer();
			};
			_h["solo_battle/restart"] = () =>
			{
				if (_p["$field_run"] == null)
				{
					throw Fail("再開できる探索がありません");
				}
				JsonObject body = FieldAnswer();
				body["unitVOs"] = C(_p["$field_run"]["units"]);
				return body;
			};
			_h["solo_battle/abort_restart"] = () =>
			{
				_p.Remove("$field_run");
				return null;
			};
			_h["solo_battle/surrender"] = _h["solo_battle/abort_restart"];
			_h["solo_battle/start"] = SoloBattle;
			_h["solo_battle/tutorial_start"] = SoloBattle;
			_h["solo_battle/exit"] = () =>
			{
				JsonObject run = _p["$field_run"] as JsonObject;
				if (run == null)
				{
					throw Fail("探索中ではありません");
				}
				JsonObject area = Find(_w["areas"], "code", I(run, "area_code"));
				JsonObject region = Find(_w["regions"], "code", I(area, "region_code"));
				int money = I(area, "required_ap") * 10;
				AddMoney(money);
				foreach (JsonObject u in Arr(run, "units").OfType<JsonObject>().Where(u => B(u, "isOwn")))
				{
					JsonObject own = Find(Units(), "id", I(u, "id"));
					if (own != null)
					{
						GainJobExp(own, I(area, "exp"));
					}
				}
				Achieve(I(area, "code"));
				_p.Remove("$field_run");
				int rankExp = I(_p, "$rank_exp");
				_p["$rank_exp"] = rankExp + I(area, "exp");
				int upRank = (rankExp + I(area, "exp")) / 50 - rankExp / 50;
				PV["rank"] = I(PV, "rank") + upRank;
				PV["max_ap"] = I(PV, "max_ap") + upRank;
				JsonObject helper = Arr(run, "units").OfType<JsonObject>().FirstOrDefault(u => !B(u, "isOwn"));
				JsonObject owner = helper == null ? null : (JsonObject)Player(I(helper, "player_id"))["playerVO"];
				return new JsonObject
				{
					["expeditionResultVO"] = new JsonObject
					{
						["region_name"] = S(region, "name"), ["region_id"] = I(region, "id"), ["is_event"] = B(region, "$is_event"),
						["map_name"] = S(area, "name"), ["money"] = money, ["exp"] = I(area, "exp"), ["open_areas"] = OpenAfter(I(area, "code")),
						["rank_exp"] = I(area, "exp"), ["up_rank_num"] = upRank, ["up_max_ap"] = upRank,
						["rental_owner_is_friend"] = owner != null && IsFriend(_p, I(owner, "id")),
						["rental_owner_name"] = S(owner, "name"), ["rental_owner_rank"] = I(owner, "rank"),
					}
				};
			};

			// ---- raid matching ----
			_h["matching/open_possible_enemies"] = () =>
			{
				JsonArray list = new JsonArray();
				foreach (JsonObject pop in Arr(_w, "$enemyPops").OfType<JsonObject>())
				{
					JsonObject[] rooms = Arr(_w, "$rooms").OfType<JsonObject>().Where(r => I(r, "enemy_pop_code") == I(pop, "code") && I(r, "status") <= 2).ToArray();
					if (ArgInt("kind") == 1 && rooms.Length == 0)
					{
						continue;
					}
					JsonObject vo = Room(rooms.FirstOrDefault() ?? NewRoom(pop, null));
					vo["other_recruit_num"] = rooms.Length;
					vo["matching_exist"] = rooms.Length > 0;
					list.Add(vo);
				}
				return new JsonObject { ["matchingVOs"] = list };
			};
			_h["matching/rooms"] = () => new JsonObject
			{
				["matchingVOs"] = new JsonArray(Arr(_w, "$rooms").OfType<JsonObject>().Where(r => I(r, "enemy_pop_code") == ArgInt("enemy_pop_code") && I(r, "status") <= 2).Select(r => (JsonNode)Room(r)).ToArray())
			};
			_h["matching/create"] = () =>
			{
				JsonObject pop = Find(_w["$enemyPops"], "code", ArgInt("enemy_pop_code"));
				if (pop == null)
				{
					throw Fail("そのボスはいません");
				}
				LeaveRoom();
				JsonObject room = NewRoom(pop, _p);
				Arr(_w, "$rooms").Add(room);
				Publish("/matching_list", Room(room));
				return new JsonObject { ["matchingVO"] = Room(room) };
			};
			_h["matching/join"] = () =>
			{
				JsonObject room = Find(_w["$rooms"], "id", ArgInt("matching_id"));
				int reason = room == null || I(room, "status") == 5 ? 3 : I(room, "status") >= 3 ? 2 : Now() - I(room, "$polled_at") > 60 ? 4
					: I(room, "member_count") >= I(room, "matching_player_max") ? 1 : CurrentRoom() != null ? 5 : 0;
				if (reason != 0)
				{
					return new JsonObject { ["error_reason"] = reason };
				}
				AddMember(room, _p);
				Notify(room, new JsonObject { ["raid_player"] = RaidPlayer(_p), ["player"] = C(PV) });
				return new JsonObject { ["matchingVO"] = Room(room) };
			};
			_h["matching/poll"] = () =>
			{
				JsonObject room = CurrentRoom();
				if (room != null && I(room, "owner_id") == I(PV, "id"))
				{
					room["$polled_at"] = Now();
				}
				return null;
			};
			_h["matching/quit"] = () =>
			{
				LeaveRoom();
				return null;
			};

			// ---- raid battle ----
			_h["battle/mode"] = () => new JsonObject { ["mode"] = RaidMode() };
			_h["battle/enemy_pop"] = () =>
			{
				JsonObject room = CurrentRoom();
				if (room == null)
				{
					JsonObject boss = Find(_w["$enemyPops"], "code", ArgInt("enemy_pop_code"));
					if (boss == null)
					{
						throw Fail("そのボスはいません");
					}
					room = NewRoom(boss, _p);
					Arr(_w, "$rooms").Add(room);
				}
				if (I(room, "owner_id") != I(PV, "id") || I(room, "status") >= 3)
				{
					throw Fail("討伐を開始できません");
				}
				room["status"] = 3;
				JsonObject pop = Find(_w["$enemyPops"], "code", I(room, "enemy_pop_code"));
				JsonObject enemy = (JsonObject)C(pop["enemyUnitVO"]);
				enemy["battle_index"] = 1;
				enemy["real_hp"] = I(enemy, "max_hp");
				enemy["battle_real_hp"] = I(enemy, "max_hp");
				enemy["alive"] = true;
				JsonObject battle = new JsonObject
				{
					["id"] = NewId(), ["matching_id"] = I(room, "id"), ["owner_id"] = I(PV, "id"), ["bgm_path"] = S(pop, "$bgm_path"),
					["battle_partyVOs"] = new JsonArray(), ["enemy_unitVOs"] = new JsonArray(enemy), ["p_active_unitVOs"] = new JsonArray(),
				};
				room["$battle"] = battle;
				foreach (JsonObject m in Arr(room, "$members").OfType<JsonObject>())
				{
					Player(I(m, "player_id"))["$raid"] = new JsonObject { ["matching_id"] = I(room, "id"), ["mode"] = 1 };
				}
				JoinBattle(room);
				Notify(room, new JsonObject { ["status"] = 3 });
				return new JsonObject { ["mode"] = 0, ["battleVO"] = C(battle) };
			};
			_h["battle/match_join"] = () =>
			{
				JsonObject room = RaidRoom();
				if (room == null || room["$battle"] == null)
				{
					return new JsonObject { ["mode"] = 0, ["battleVO"] = null };
				}
				JoinBattle(room);
				return new JsonObject { ["mode"] = 1, ["battleVO"] = C(room["$battle"]) };
			};
			_h["battle/restart"] = () =>
			{
				JsonObject room = RaidRoom();
				int mode = RaidMode();
				return new JsonObject { ["mode"] = mode, ["battleVO"] = mode <= 1 && room != null ? C(room["$battle"]) : null };
			};
			_h["battle/finish"] = () =>
			{
				JsonObject room = RaidRoom();
				if (room == null)
				{
					throw Fail("戦闘がありません");
				}
				JsonObject pop = Find(_w["$enemyPops"], "code", I(room, "enemy_pop_code"));
				int result = room["$battle"] == null ? 2 : RaidBattleHost.Finish(I(room["$battle"], "id"));
				JsonArray drops = result == 1 ? RaidDrops(pop) : new JsonArray();
				foreach (JsonNode drop in drops)
				{
					AddItem(I(drop, "code"), 1);
				}
				int money = result == 1 ? I(pop, "$money") : 0;
				AddMoney(money);
				_p.Remove("$raid");
				room["status"] = 4;
				return new JsonObject
				{
					["battle_result"] = new JsonObject { ["result"] = result, ["money"] = money, ["drop_items"] = drops },
					["expeditionResultVO"] = new JsonObject { ["map_name"] = S(pop["enemyUnitVO"], "name"), ["money"] = money, ["open_areas"] = new JsonArray() },
				};
			};
		}

		private JsonObject[] OpenAreas()
		{
			JsonArray open = Arr(PV, "open_area_codes");
			return Arr(_w, "areas").OfType<JsonObject>().Where(a => open.Any(c => Str(c) == S(a, "code"))).ToArray();
		}

		private JsonNode AreaVO(JsonObject area)
		{
			JsonObject vo = (JsonObject)C(area);
			vo["achieved_times"] = I(_p["$achieved"], S(area, "code"));
			vo["has_required_item_num"] = ItemNum(I(area, "required_item_code"));
			return vo;
		}

		private void Achieve(int areaCode)
		{
			JsonObject achieved = _p["$achieved"] as JsonObject ?? new JsonObject();
			_p["$achieved"] = achieved;
			achieved[areaCode.ToString()] = I(achieved, areaCode.ToString()) + 1;
		}

		/// <summary>Opens the areas that follow the given one; answers the newly opened ones as open_areas entries.</summary>
		private JsonArray OpenAfter(int areaCode)
		{
			JsonArray open = Arr(PV, "open_area_codes");
			JsonArray opened = new JsonArray();
			foreach (JsonObject area in Arr(_w, "areas").OfType<JsonObject>().Where(a => I(a, "$open_after") == areaCode))
			{
				if (!open.Any(c => Str(c) == S(area, "code")))
				{
					open.Add(S(area, "code"));
					JsonObject region = Find(_w["regions"], "code", I(area, "region_code"));
					opened.Add(new JsonObject
					{
						["area_code"] = S(area, "code"), ["area_name"] = S(area, "name"), ["region_code"] = S(area, "region_code"),
						["region_name"] = S(region, "name"), ["story"] = I(area, "start_story_code") > 0 ? "true" : "false",
					});
				}
			}
			return opened;
		}

		private JsonObject FieldAnswer()
		{
			JsonObject area = Find(_w["areas"], "code", I(_p["$field_run"], "area_code"));
			return new JsonObject
			{
				["areaVO"] = AreaVO(area),
				["soloBattleFieldVO"] = C(Find(_w["$fields"], "$area_code", I(area, "code")) ?? (JsonObject)Arr(_w, "$fields")[0]),
				["soloBattleRewardVO"] = new JsonObject(),
			};
		}

		private JsonObject SoloBattle()
		{
			JsonObject run = _p["$field_run"] as JsonObject;
			JsonObject group = Find(_w["$enemyGroups"], "code", ArgInt("enemy_group_code"));
			if (group == null)
			{
				throw Fail("敵が存在しません");
			}
			JsonArray units = List(run != null ? Arr(run, "units") : Arr(_p, "$field_party"));
			if (units.Count == 0)
			{
				SyncParty();
				units = List(Units().Where(u => B(u, "in_current_party")));
			}
			int index = 1;
			foreach (JsonObject u in units.OfType<JsonObject>())
			{
				u["battle_index"] = index++;
				u["real_hp"] = I(u, "max_hp");
				u["real_mp"] = I(u, "max_mp");
				u["battle_real_hp"] = I(u, "max_hp");
				u["alive"] = true;
			}
			JsonArray enemies = List(Arr(group, "enemy_units"));
			index = 1;
			foreach (JsonObject e in enemies.OfType<JsonObject>())
			{
				e["battle_index"] = index++;
				e["real_hp"] = I(e, "max_hp");
				e["battle_real_hp"] = I(e, "max_hp");
				e["alive"] = true;
			}
			JsonObject battle = new JsonObject
			{
				["id"] = NewId(), ["matching_id"] = 0, ["owner_id"] = I(PV, "id"), ["bgm_path"] = S(group, "bgm_path"),
				["battle_partyVOs"] = new JsonArray(new JsonObject { ["party_index"] = 1, ["player_id"] = I(PV, "id"), ["player_name"] = S(PV, "name"), ["unitVOs"] = units }),
				["enemy_unitVOs"] = enemies,
				["p_active_unitVOs"] = C(units),
			};
			return new JsonObject { ["battleVO"] = battle };
		}

		// ---- raid rooms: "$rooms" hold MatchingJSON fields plus "$members" [{player_id}], "$polled_at", "$battle" ----

		private JsonObject NewRoom(JsonObject pop, JsonObject owner)
		{
			JsonObject room = new JsonObject
			{
				["id"] = owner == null ? 0 : NewId(), ["status"] = 1, ["enemy_pop_code"] = I(pop, "code"), ["row"] = I(pop, "row"), ["column"] = I(pop, "column"),
				["enemyUnitVO"] = C(pop["enemyUnitVO"]), ["area_code"] = I(pop, "$area_code"), ["required_ap"] = I(pop, "$required_ap"),
				["matching_player_max"] = I(pop, "$player_max"), ["matching_player_min"] = I(pop, "$player_min"), ["reserve_player_scale"] = "small",
				["left_sec"] = 600, ["member_count"] = 0, ["$polled_at"] = Now(), ["$members"] = new JsonArray(),
			};
			if (owner != null)
			{
				room["owner_id"] = I(owner["playerVO"], "id");
				room["owner_name"] = S(owner["playerVO"], "name");
				room["owner_rank"] = I(owner["playerVO"], "rank");
				AddMember(room, owner);
			}
			return room;
		}

		private void AddMember(JsonObject room, JsonObject p)
		{
			Arr(room, "$members").Add(new JsonObject { ["player_id"] = I(p["playerVO"], "id") });
			room["member_count"] = Arr(room, "$members").Count;
		}

		private JsonObject RaidPlayer(JsonObject p)
		{
			SyncParty(p);
			return new JsonObject { ["playerVO"] = C(p["playerVO"]), ["partyUnitVOs"] = List(Units(p).Where(u => B(u, "in_current_party"))) };
		}

		/// <summary>A room as MatchingJSON: its fields plus players, raidPlayers and the owner's party units.</summary>
		private JsonObject Room(JsonObject room)
		{
			JsonObject vo = (JsonObject)C(room);
			JsonObject[] members = Arr(room, "$members").Select(m => Player(I(m, "player_id"))).ToArray();
			vo["players"] = new JsonArray(members.Select(m => C(m["playerVO"])).ToArray());
			vo["raidPlayers"] = new JsonArray(members.Select(m => (JsonNode)RaidPlayer(m)).ToArray());
			vo["ownerUnitLists"] = members.Length == 0 ? new JsonArray() : C(RaidPlayer(members[0])["partyUnitVOs"]);
			vo["left_sec"] = (int)Math.Max(0, Math.Min(600, 600 - (Now() - I(room, "$polled_at"))));
			return vo;
		}

		private JsonObject CurrentRoom()
		{
			return Arr(_w, "$rooms").OfType<JsonObject>().FirstOrDefault(r => I(r, "status") <= 3 && Arr(r, "$members").Any(m => I(m, "player_id") == I(PV, "id")));
		}

		private void LeaveRoom()
		{
			JsonObject room = CurrentRoom();
			if (room == null)
			{
				return;
			}
			foreach (JsonNode m in Arr(room, "$members").Where(m => I(m, "player_id") == I(PV, "id")).ToList())
			{
				Arr(room, "$members").Remove(m);
			}
			room["member_count"] = Arr(room, "$members").Count;
			if (I(room, "owner_id") == I(PV, "id"))
			{
				room["status"] = 5;
			}
			Notify(room, new JsonObject { ["status"] = I(room, "status") });
		}

		/// <summary>Pushes a room change to its channel (with matching_id and member_count) and the room to /matching_list.</summary>
		private void Notify(JsonObject room, JsonObject message)
		{
			message["matching_id"] = I(room, "id");
			message["member_count"] = I(room, "member_count");
			Publish("/matching/" + I(room, "id"), message);
			Publish("/matching_list", Room(room));
		}

		/// <summary>The boss's drop as battle result drop_items.</summary>
		private JsonArray RaidDrops(JsonObject pop)
		{
			JsonObject item = I(pop, "$drop_item") == 0 ? null : ItemMaster(I(pop, "$drop_item"));
			return item == null ? new JsonArray()
				: new JsonArray(new JsonObject { ["item_index"] = 1, ["code"] = I(item, "code"), ["name"] = S(item, "name"), ["description"] = S(item, "description") });
		}

		private JsonObject RaidRoom()
		{
			return Find(_w["$rooms"], "id", I(_p["$raid"], "matching_id")) ?? CurrentRoom();
		}

		/// <summary>0 IN_RUN, 1 IN_JOIN, 3 BATTLE_FINISH (the battle has its result), 10 NOT_EXIST.</summary>
		private int RaidMode()
		{
			JsonObject raid = _p["$raid"] as JsonObject;
			JsonObject room = raid == null ? null : RaidRoom();
			return raid == null ? 10 : room != null && room["$battle"] != null && RaidBattleHost.Result(I(room["$battle"], "id")) != 0 ? 3 : I(raid, "mode");
		}

		private void JoinBattle(JsonObject room)
		{
			JsonObject battle = (JsonObject)room["$battle"];
			JsonArray parties = Arr(battle, "battle_partyVOs");
			if (parties.Any(b => I(b, "player_id") == I(PV, "id")))
			{
				return;
			}
			JsonArray units = (JsonArray)RaidPlayer(_p)["partyUnitVOs"];
			int index = Arr(battle, "p_active_unitVOs").Count + 1;
			foreach (JsonObject u in units.OfType<JsonObject>())
			{
				u["battle_index"] = index++;
				u["real_hp"] = I(u, "max_hp");
				u["battle_real_hp"] = I(u, "max_hp");
				u["alive"] = true;
				Arr(battle, "p_active_unitVOs").Add(C(u));
			}
			parties.Add(new JsonObject { ["party_index"] = parties.Count + 1, ["player_id"] = I(PV, "id"), ["player_name"] = S(PV, "name"), ["unitVOs"] = C(units) });
			_p["$raid"] = new JsonObject { ["matching_id"] = I(room, "id"), ["mode"] = 0 };
			JsonObject pop = Find(_w["$enemyPops"], "code", I(room, "enemy_pop_code"));
			RaidBattleHost.Serve(I(battle, "id"), battle, I(pop, "$money"), RaidDrops(pop));
		}
	}
}
