// Stands in for the game server's login, player, mail, friend, inventory, item, shop and billing endpoints.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// Rules of this stand-in: a new player is a copy of the world's "$newPlayer"; a transfer code moves its player to
	/// the new uuid once; AP recovers one point per gameInfoVO "$ap_recover_sec" seconds on polling; friend gacha points
	/// waiting in "$friend_gacha_pending" are granted on the next read; an AP item adds its "$ap".
	/// </summary>
	internal partial class Api
	{
		private string Login(JsonObject p)
		{
			int id = I(p["playerVO"], "id");
			string token = "token-" + id + "-" + (_tokens.Count + 1);
			_tokens[token] = id;
			return token;
		}

		private void RegisterPlayer()
		{
			_h["server/access_point"] = () => new JsonObject { ["access_point"] = url };
			_h["transfer_code/check"] = () => new JsonObject { ["status"] = TransferStatus(Arg("code"), Arg("password") ?? Arg("transfer_password")) };
			_h["auth/create"] = () =>
			{
				string code = Arg("transfer_code");
				JsonObject p;
				if (!string.IsNullOrEmpty(code))
				{
					string status = TransferStatus(code, Arg("transfer_password") ?? "");
					if (status == "already_used")
					{
						throw Fail("この引き継ぎコードは使用済みです");
					}
					if (status != "ok")
					{
						throw Fail("引き継ぎコード、もしくは引き継ぎパスワードが違います。");
					}
					JsonObject tc = Arr(_w, "$transferCodes").OfType<JsonObject>().First(t => S(t, "code") == code);
					tc["used"] = true;
					p = Player(I(tc, "player_id"));
				}
				else
				{
					p = (JsonObject)C(_w["$newPlayer"]);
					int id = NewId();
					p["playerVO"]["id"] = id;
					p["playerVO"]["display_id"] = 100000 + id;
					p["playerVO"]["player_ch"] = "/private/" + id;
					foreach (JsonObject u in Units(p).OfType<JsonObject>())
					{
						int old = I(u, "id");
						u["id"] = NewId();
						u["player_id"] = id;
						if (old == I(p["playerVO"], "unit_id"))
						{
							p["playerVO"]["unit_id"] = I(u, "id");
						}
						foreach (JsonObject slot in Arr(p, "parties").SelectMany(party => Arr(party, "unit_info")).OfType<JsonObject>().Where(s => I(s, "unit_id") == old))
						{
							slot["unit_id"] = I(u, "id");
						}
					}
					Arr(_w, "players").Add(p);
				}
				p["uuid"] = Guid.NewGuid().ToString();
				return new JsonObject { ["uuid"] = S(p, "uuid"), ["token"] = Login(p) };
			};
			_h["auth/login"] = () =>
			{
				JsonObject p = Arr(_w, "players").OfType<JsonObject>().FirstOrDefault(o => S(o, "uuid") == Arg("uuid") && Arg("uuid") != null);
				if (p == null)
				{
					throw Fail("ユーザーが存在しません", 404);
				}
				return new JsonObject { ["token"] = Login(p) };
			};
			_h["auth/debug_login"] = () => new JsonObject { ["token"] = Login(Player(ArgInt("player_id"))) };
			_h["master/all"] = () =>
			{
				JsonObject body = new JsonObject();
				foreach (string key in new[] { "gameInfoVO", "activeAbilityExpMasters", "passiveAbilityExpMasters", "jobCapMasters", "jobImageMasters", "ableToEvoloveJobCode", "gachaVOs", "jobMessageMasters", "proficientLevelMasters", "jobExpMasters" })
				{
					body[key] = C(_w[key]);
				}
				return body;
			};

			// ---- player ----
			_h["player/self"] = () =>
			{
				PV["has_unread_mail"] = Arr(_p, "inbox").Any(m => !B(m, "opened"));
				PV["mail_unread"] = B(PV, "has_unread_mail");
				return new JsonObject { ["playerVO"] = C(PV) };
			};
			_h["player/load_self"] = _h["player/self"];
			_h["player/polling"] = () =>
			{
				int every = Math.Max(1, I(_w["gameInfoVO"], "$ap_recover_sec"));
				long at = I(PV, "$ap_at") == 0 ? Now() : I(PV, "$ap_at");
				int gained = (int)((Now() - at) / every);
				if (I(PV, "ap") < I(PV, "max_ap"))
				{
					PV["ap"] = Math.Min(I(PV, "max_ap"), I(PV, "ap") + gained);
				}
				PV["$ap_at"] = at + (long)gained * every;
				PV["ap_next_recover_sec"] = every - (int)((Now() - at) % every);
				return new JsonObject { ["playerVO"] = C(PV) };
			};
			_h["player/new_arrival"] = () =>
			{
				SyncParty();
				return new JsonObject
				{
					["newArrivalVO"] = new JsonObject
					{
						["is_travel"] = Units().Any(u => B(u, "returnable")),
						["mail_count"] = Arr(_p, "inbox").Count(m => !B(m, "opened")),
						["friend_offerd_count"] = Offers().Count(),
						["new_notice_id"] = I(_w, "$new_notice_id"),
						["is_quest"] = Arr(_p, "quests").Any(q => I(q, "status") == 2),
					}
				};
			};
			_h["player/received_friend_gacha_point"] = () =>
			{
				JsonObject pending = _p["$friend_gacha_pending"] as JsonObject;
				JsonObject vo = new JsonObject { ["is_receive"] = pending != null };
				if (pending != null)
				{
					int point = I(pending, "add_point_from_friend") + I(pending, "add_point_from_others");
					foreach (string key in new[] { "friend_count", "others_count", "add_point_from_friend", "add_point_from_others" })
					{
						vo[key] = I(pending, key);
					}
					PV["friend_gacha_point"] = I(PV, "friend_gacha_point") + point;
					vo["point"] = point;
					_p.Remove("$friend_gacha_pending");
				}
				vo["gacha_count"] = I(PV, "friend_gacha_point") / 200;
				return new JsonObject { ["rceivedFriendGachaPointVO"] = vo };
			};
			_h["player/can_restart"] = () => new JsonObject { ["solo_flg"] = _p["$field_run"] != null, ["raid_flg"] = RaidMode() <= 1 };
			_h["player/update_emotion"] = () =>
			{
				PV["emotionVO"] = new JsonObject { ["emotion_comment"] = Arg("comment") ?? "" };
				return null;
			};

			// ---- inventory, items, shop ----
			_h["inventory/load"] = () =>
			{
				JsonArray items = Arr(_p, "items");
				int used = items.Count(i => !B(i, "important_item"));
				int limit = I(PV, "$bag_limit");
				return new JsonObject
				{
					["bagVO"] = new JsonObject { ["real_limit_quantity"] = limit, ["used_space"] = used, ["free_space"] = limit - used },
					["importantItemVOs"] = List(items),
				};
			};
			_h["inventory/equipments"] = () =>
			{
				JsonArray list = List(Arr(_p, "equipments"));
				foreach (JsonObject e in list.OfType<JsonObject>())
				{
					JsonObject wearer = Find(Units(), "id", I(e, "unit_id"));
					e["unit_info"] = wearer == null ? null : new JsonObject { ["name"] = S(wearer, "name"), ["job_kind"] = I(wearer, "job_kind"), ["face_icon_image_path"] = "face_icon/c_" + S(wearer, "face_name") + "_0001", ["player_unit_flg"] = B(wearer, "player_unit_flg") };
				}
				return new JsonObject { ["equipmentVOs"] = list };
			};
			_h["item/use_to_player"] = () =>
			{
				int code = ArgInt("item_code");
				int num = Math.Max(1, ArgInt("num"));
				TakeItem(code, num);
				PV["ap"] = I(PV, "ap") + I(ItemMaster(code), "$ap") * num;
				return new JsonObject { ["playerVO"] = C(PV) };
			};
			_h["shop/sell"] = () =>
			{
				int code = ArgInt("item_code");
				int num = Math.Max(1, ArgInt("num"));
				TakeItem(code, num);
				AddMoney(I(ItemMaster(code), "sell_price") * num);
				return new JsonObject { ["playerVO"] = C(PV) };
			};
			_h["payment_shop/buy_information"] = () => new JsonObject { ["buyInformationVO"] = new JsonObject { ["charge_point"] = I(PV, "$charge_point"), ["free_point"] = I(PV, "point") - I(PV, "$charge_point") } };
			_h["payment_shop/item"] = () =>
			{
				JsonObject shop = Find(_w["$paymentShop"], "$item_code", ArgInt("item_code"));
				if (shop == null)
				{
					throw Fail("販売していない商品です");
				}
				JsonObject vo = (JsonObject)C(shop);
				vo["over_item_limit_quantity"] = ItemNum(ArgInt("item_code")) >= I(shop, "item_limit_quantity");
				return new JsonObject { ["paymentShopVO"] = vo };
			};
			_h["housing/garden_objects"] = () => new JsonObject { ["gardenObjectVOs"] = List(Arr(_p, "gardenObjectVOs")) };
			_h["passive/load"] = () => new JsonObject { ["passiveAbilityVOs"] = List(Arr(_p, "passiveAbilityVOs")), ["passiveStatusVOs"] = List(Arr(_p, "passiveStatusVOs")) };

			// ---- mail ----
			_h["mail/inbox"] = () => new JsonObject { ["mailVOs"] = List(Arr(_p, "inbox").OrderByDescending(m => I(m, "sort_key"))) };
			_h["mail/outbox"] = () => new JsonObject { ["mailVOs"] = List(Arr(_p, "outbox").OrderByDescending(m => I(m, "sort_key"))) };
			_h["mail/open"] = () => MailAnswer("inbox", m => m["opened"] = true);
			_h["mail/lock_inbox"] = () => MailAnswer("inbox", m => m["deletion_lock"] = true);
			_h["mail/unlock_inbox"] = () => MailAnswer("inbox", m => m["deletion_lock"] = false);
			_h["mail/receive_attachment"] = () => MailAnswer("inbox", m =>
			{
				if (I(m, "kind") != 4 || B(m, "attach_recived"))
				{
					throw Fail("受け取れる添付はありません");
				}
				AddItem(I(m, "$attach_code"), I(m, "attach_num"));
				m["attach_recived"] = true;
				m["locked"] = B(m, "deletion_lock");
			});
			_h["mail/lock_outbox"] = () => OutboxLock(true);
			_h["mail/unlock_outbox"] = () => OutboxLock(false);
			_h["mail/delete_inbox"] = () =>
			{
				JsonObject m = Mail("inbox");
				if (Locked(m))
				{
					throw Fail("保護されている書簡は削除できません");
				}
				Arr(_p, "inbox").Remove(m);
				return null;
			};
			_h["mail/delete_all_inbox"] = () =>
			{
				foreach (JsonNode m in Arr(_p, "inbox").Where(m => !Locked(m)).ToList())
				{
					Arr(_p, "inbox").Remove(m);
				}
				return null;
			};
			_h["mail/delete_outbox"] = () =>
			{
				JsonObject m = Mail("outbox");
				if (B(m, "deletion_lock"))
				{
					throw Fail("保護されている書簡は削除できません");
				}
				Arr(_p, "outbox").Remove(m);
				return null;
			};
			_h["mail/send"] = () =>
			{
				JsonObject to = Player(ArgInt("player_id"));
				if (string.IsNullOrWhiteSpace(Arg("body")))
				{
					throw Fail("内容を入力してください");
				}
				int key = I(_w, "$next_sort_key") + 1;
				_w["$next_sort_key"] = key;
				JsonObject mail = new JsonObject
				{
					["id"] = NewId(), ["kind"] = 1, ["sort_key"] = key, ["sender_player_id"] = I(PV, "id"), ["sender_name"] = S(PV, "name"),
					["sender_face_name"] = S(Leader(_p), "face_name"), ["reciever_name"] = S(to["playerVO"], "name"), ["subject"] = Arg("subject") ?? "",
					["body"] = Arg("body"), ["send_timestamp"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm"), ["important"] = ArgBool("important"),
					["opened"] = false, ["deletion_lock"] = false, ["locked"] = false, ["attach_recived"] = false,
				};
				JsonObject copy = (JsonObject)C(mail);
				copy["id"] = NewId();
				copy["opened"] = true;
				Arr(to, "inbox").Add(mail);
				Arr(_p, "outbox").Add(copy);
				return null;
			};

			// ---- friends ----
			_h["friend/list"] = () => new JsonObject
			{
				["friendVOs"] = new JsonArray(Arr(_p, "$friends").Select(id => Player(I(id, "player_id"))).Select(f => (JsonNode)new JsonObject
				{
					["friend_status"] = 4, ["friend_id"] = I(f["playerVO"], "id"), ["friend_player_id"] = I(f["playerVO"], "id"),
					["friend_player_vo"] = C(f["playerVO"]), ["friend_unit_vo"] = C(Leader(f)),
				}).ToArray())
			};
			_h["friend/offerd_list"] = () => new JsonObject
			{
				["friendOfferdVOs"] = new JsonArray(Offers().Select(o => (JsonNode)new JsonObject
				{
					["offer_id"] = I(o, "offer_id"), ["player_id"] = I(o, "player_id"), ["from_player_id"] = I(o, "from_player_id"),
					["from_player_vo"] = C(Player(I(o, "from_player_id"))["playerVO"]), ["from_player_unit_vo"] = C(Leader(Player(I(o, "from_player_id")))),
				}).ToArray())
			};
			_h["friend/answer_offer"] = () =>
			{
				JsonObject offer = Offers().FirstOrDefault(o => I(o, "offer_id") == ArgInt("offer_id"));
				if (offer == null)
				{
					throw Fail("申請が見つかりません");
				}
				Arr(_w, "$offers").Remove(offer);
				if (ArgInt("answer") == 0)
				{
					JsonObject from = Player(I(offer, "from_player_id"));
					if (!IsFriend(_p, I(from["playerVO"], "id")))
					{
						Arr(_p, "$friends").Add(new JsonObject { ["player_id"] = I(from["playerVO"], "id") });
						Arr(from, "$friends").Add(new JsonObject { ["player_id"] = I(PV, "id") });
					}
				}
				return null;
			};
			_h["friend/send_offer"] = () =>
			{
				int to = ArgInt("player_id");
				Player(to);
				if (to == I(PV, "id") || IsFriend(_p, to))
				{
					throw Fail("すでにフレンドです");
				}
				if (Arr(_w, "$offers").Any(o => I(o, "from_player_id") == I(PV, "id") && I(o, "player_id") == to))
				{
					throw Fail("すでに申請済みです");
				}
				if (Arr(_p, "$friends").Count >= I(PV, "friend_max_num"))
				{
					throw Fail("フレンドの数が上限に達しています");
				}
				Arr(_w, "$offers").Add(new JsonObject { ["offer_id"] = NewId(), ["player_id"] = to, ["from_player_id"] = I(PV, "id") });
				return null;
			};
			_h["friend/raid_candidates"] = () =>
			{
				JsonObject room = Find(_w["$rooms"], "id", ArgInt("matching_id"));
				var others = room == null ? new JsonNode[0] : Arr(room, "$members").Where(m => I(m, "player_id") != I(PV, "id")).ToArray();
				if (others.Length == 0)
				{
					throw Fail("フレンド申請できるプレイヤーがいません");
				}
				return new JsonObject
				{
					["friendCandidateVOs"] = new JsonArray(others.Select(m => Player(I(m, "player_id"))).Select(o => (JsonNode)new JsonObject
					{
						["friend_status"] = IsFriend(_p, I(o["playerVO"], "id")) ? 4 : Arr(_w, "$offers").Any(f => I(f, "player_id") == I(o["playerVO"], "id") && I(f, "from_player_id") == I(PV, "id")) ? 2 : 1,
						["player_id"] = I(o["playerVO"], "id"), ["player_vo"] = C(o["playerVO"]), ["support_unit_vo"] = C(Leader(o)),
					}).ToArray()),
					["friend_count"] = Arr(_p, "$friends").Count,
					["friend_max_count"] = I(PV, "friend_max_num"),
				};
			};

			// ---- rental helpers ----
			_h["player_rental/list"] = () => new JsonObject
			{
				["playerRentalVOs"] = new JsonArray(Arr(_w, "players").OfType<JsonObject>().Where(o => B(o, "$rental") && o != _p).Select(o => (JsonNode)new JsonObject
				{
					["player_id"] = I(o["playerVO"], "id"), ["is_friend"] = IsFriend(_p, I(o["playerVO"], "id")),
					["player_vo"] = C(o["playerVO"]), ["unit_vo"] = C(Leader(o)),
				}).ToArray())
			};
			_h["player_rental/set_field_party"] = () =>
			{
				JsonObject party = Find(_p["parties"], "index", ArgInt("party_index"));
				if (party == null)
				{
					throw Fail("討伐隊が存在しません");
				}
				foreach (JsonObject other in Arr(_p, "parties").OfType<JsonObject>())
				{
					other["current"] = other == party;
				}
				SyncParty();
				JsonArray units = List(Slots(party).Select(Unit));
				foreach (JsonObject u in units.OfType<JsonObject>())
				{
					u["isOwn"] = true;
				}
				int helperId = ArgInt("helper_player_id");
				if (helperId != 0)
				{
					JsonObject helper = (JsonObject)C(Leader(Player(helperId)));
					helper["isOwn"] = false;
					helper["in_party"] = true;
					helper["current_party_index"] = units.Count + 1;
					units.Add(helper);
				}
				_p["$field_party"] = C(units);
				return new JsonObject { ["unitVOs"] = units };
			};
		}

		private string TransferStatus(string code, string password)
		{
			JsonObject tc = Arr(_w, "$transferCodes").OfType<JsonObject>().FirstOrDefault(t => S(t, "code") == code);
			if (tc == null || S(tc, "password") != (password ?? ""))
			{
				return "not_found";
			}
			return B(tc, "used") ? "already_used" : "ok";
		}

		private static bool Locked(JsonNode m)
		{
			return B(m, "deletion_lock") || (I(m, "kind") == 4 && !B(m, "attach_recived"));
		}

		private JsonObject Mail(string box)
		{
			JsonObject m = Find(_p[box], "id", ArgInt("mail_id"));
			if (m == null)
			{
				throw Fail("書簡が存在しません");
			}
			return m;
		}

		private JsonObject MailAnswer(string box, Action<JsonObject> change)
		{
			JsonObject m = Mail(box);
			change(m);
			m["locked"] = Locked(m);
			return new JsonObject { ["mailVO"] = C(m) };
		}

		private JsonObject OutboxLock(bool locked)
		{
			Mail("outbox")["deletion_lock"] = locked;
			return new JsonObject { ["mailVOs"] = List(Arr(_p, "outbox").OrderByDescending(m => I(m, "sort_key"))) };
		}

		private JsonObject[] Offers()
		{
			return Arr(_w, "$offers").OfType<JsonObject>().Where(o => I(o, "player_id") == I(PV, "id")).ToArray();
		}

		private bool IsFriend(JsonObject p, int otherId)
		{
			return Arr(p, "$friends").Any(f => I(f, "player_id") == otherId);
		}
	}
}
