// Web API contract (the server stand-in follows it). Every call: POST <server>/api/<endpoint>, WWWForm
// fields; `token` (Jalriren.Auth.AuthToken.token) on every call but server/access_point, auth/*,
// transfer_code/check. Values: ints and strings as text, bools "true"/"false", lists and dictionaries
// as JSON; party_index is the party's PartyVO.index (the screens' 0-based list position is converted).
// Answer: {"response":{"head":{"status":0,"message":""},"body":{...}}}; an error is HTTP 4xx/5xx and/or
// status != 0 with a message. Body keys are VO field names; [X] = list of X.
//
// endpoint                         request fields                                   body keys
// server/access_point              version, build                                   access_point
// auth/create                      transfer_code, transfer_password                 uuid, token
// auth/login                       uuid                                             token
// auth/debug_login                 player_id                                        token
// master/all                       -                                                gameInfoVO, activeAbilityExpMasters, passiveAbilityExpMasters, jobCapMasters, jobImageMasters, ableToEvoloveJobCode, gachaVOs, jobMessageMasters, proficientLevelMasters, jobExpMasters
// battle/mode                      -                                                mode (0 run, 1 join, 2 lot, 3 finish, 10 none)
// battle/enemy_pop                 enemy_pop_code, player_num (4-argument form)     mode, battleVO
// battle/match_join                -                                                mode (0 = not ready), battleVO|null
// battle/restart                   -                                                mode, battleVO|null
// battle/finish                    -                                                battle_result {result, money, drop_items[{item_index,code,name,description}]}, expeditionResultVO
// compose/info                     -                                                secret_book_num
// compose/confirm                  base_unit_id, material_unit_id                   unitVO (with *_compose_estimate), merit_exp_bonus
// compose/compose                  base_unit_id, material_unit_id, use_secret_book  unitVO (the material unit is deleted)
// enchant/equip_info               equipment_id                                     equipmentVO (unit_id = wearer, 0 none)
// enchant/enchant                  equipment_id, item_code                          equipmentVO, enchantInfoVO
// enemy_catalog/list               -                                                areaVOs, enemyCatalogVOs
// enemy_catalog/gain_reward        catalog_id                                       enemyCatalogVO
// evolve/show                      unit_id                                          evolveVO
// evolve/evolve                    unit_id, dont_accident, use_soul_code            unitVO, storyVO|null, party_alert
// exchange/list                    npc_code                                         exchangeItemVOs
// exchange/exchange                exchange_code, count                             -
// field/world                      is_event                                         regionVOs
// field/areas                      region_id, is_event                              areaVOs
// friend/list                      -                                                friendVOs
// friend/offerd_list               -                                                friendOfferdVOs
// friend/answer_offer              offer_id, answer (0 accept, 1 reject)            -
// friend/send_offer                player_id                                        -
// friend/raid_candidates           matching_id                                      friendCandidateVOs, friend_count, friend_max_count
// housing/garden_objects           -                                                gardenObjectVOs
// inventory/load                   -                                                bagVO (its itemVOs: the bag items), importantItemVOs (or every item here, split by important_item)
// inventory/equipments             -                                                equipmentVOs
// item/use_to_player               item_code, num                                   playerVO
// item/use_to_unit                 item_code, unit_id, num                          exp, unitVO, levelUpResultUnitVO|null
// mail/inbox, mail/outbox          -                                                mailVOs
// mail/open                        mail_id                                          mailVO
// mail/receive_attachment          mail_id                                          mailVO
// mail/lock_inbox, unlock_inbox    mail_id                                          mailVO
// mail/lock_outbox, unlock_outbox  mail_id                                          mailVOs
// mail/delete_inbox, delete_outbox mail_id                                          -
// mail/delete_all_inbox            -                                                -
// mail/send                        player_id, subject, body, important              -
// matching/open_possible_enemies   kind (0 host, 1 join)                            matchingVOs
// matching/rooms                   enemy_pop_code                                   matchingVOs
// matching/create                  enemy_pop_code, party_index                      matchingVO (the room-creation call; the owner's room)
// matching/join                    matching_id                                      matchingVO | error_reason (1-5)
// matching/poll, matching/quit     -                                                -
//   (a matching VO: MatchingVO's fields, status int, players [PlayerVO], raidPlayers [{playerVO, partyUnitVOs}],
//    enemy_pop_code, row, column, left_sec, reserve_player_scale)
// passive/load                     -                                                passiveAbilityVOs, passiveStatusVOs
// payment_shop/buy_information     -                                                buyInformationVO
// payment_shop/item                item_code                                        paymentShopVO
// player/load_self                 -                                                playerVO (gaps/04 §5 calls it player/self)
// player/new_arrival               -                                                newArrivalVO
// player/received_friend_gacha_point -                                              rceivedFriendGachaPointVO
// player/can_restart               -                                                solo_flg, raid_flg
// player/polling                   flag                                             playerVO
// player/update_emotion            kind, comment                                    -
// player_rental/list               -                                                playerRentalVOs
// player_rental/set_field_party    party_index, helper_player_id, area_code         unitVOs (party, isOwn; helper isOwn=false)
// quest/complete                   quest_id                                         storyVO|null, expeditionResultVO
// shop/sell                        shop_code, item_code, num, flag                  playerVO
// solo_battle/enter_area           area_code                                        areaVO, soloBattleFieldVO, soloBattleRewardVO
// solo_battle/restart              -                                                areaVO, soloBattleFieldVO, soloBattleRewardVO, unitVOs
// solo_battle/abort_restart        -                                                -
// solo_battle/start, tutorial_start point_code, enemy_group_code                    battleVO
// solo_battle/exit                 -                                                expeditionResultVO
// solo_battle/surrender            -                                                -
// story/list                       -                                                storyVOs
// story/scenes                     story_code                                       storyVO (sceneVOs, open_areas, is_achieve_reward)
// summon/introduction              -                                                summonIntroductionVO, gachaVOs (optional)
// summon/is_daily_free             kind                                             is_daily_free
// summon/lot                       kind, count                                      gachaResultVO (unitStories {"<unit_id>":StoryVO})
// summon/list                      -                                                summonVOs
// summon/select                    summon_code, use_soul_code                       gachaResultVO
// transfer_code/check              code, password                                   status ("ok"|"already_used"|"not_found"|"error")
// travel/leave, cancel, finish     unit_id                                          unitVO
// travel/come_back                 unit_id                                          travelRewardVO
// travel/return_unit               unit_id                                          unitVO
// unit/self_units                  -                                                unitVOs (all owned units)
// unit/self_units_detail           -                                                unitVOs (all owned units, with abilities)
// unit/self_unit                   unit_id                                          unitVO
// unit/self_party_units            -                                                unitVOs
// unit/parties                     -                                                partyVOs
// unit/update_current_party        party_index                                      partyVOs
// unit/update_party                parties ([PartyVO] as JSON)                      partyVOs
// unit/update_support_unit         party_index, unit_id                             partyVOs
// unit/heroine_jobs                -                                                jobMasterVOs
// unit/job_change                  job_kind                                         unitVO
// unit/update_ai_type              unit_id, ai_type                                 -
// unit/update_active_abilities     unit_id, slots ({"<server slot>":ability id})    unitVO
// unit/unset_active_abilities      unit_id                                          unitVO
// unit/update_passive_abilities    unit_id, codes ([code] as JSON)                  unitVO
// unit/unset_passive_abilities     unit_id                                          unitVO
// unit/merit_bonus                 unit_id                                          meritBonusVO (load call of the absent merit screens)
// unit/merit_abilities             unit_id                                          meritAbilityVO (same)
// unit/gain_merit_bonus            unit_id, attr                                    unitVO, meritBonusVO
// unit/gain_merit_ability          unit_id, job_code, code                          unitVO, meritAbilityVO
// unit/lose_merit_ability          unit_id, job_code, code                          unitVO, meritAbilityVO
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Jalriren.WebAPI
{
	/// <summary>
	/// The game's web API client: POSTs form fields to the server's /api/endpoint with a WWW in a
	/// coroutine on App, unwraps the answer envelope and hands the body to the caller. On failure the
	/// caller's error callback gets the WWW; without one an error window is shown and the success
	/// callback is dropped.
	/// </summary>
	public static class WebAPIClient
	{
		static readonly HashSet<string> _noTokenEndpoints = new HashSet<string> {
			"server/access_point", "auth/create", "auth/login", "auth/debug_login", "transfer_code/check"
		};

		static MonoBehaviour _runner;

		/// <summary>
		/// The server of this session: ServerConfig.authServer, which login points at the access point.
		/// </summary>
		static string baseUrl
		{
			get { return (ServerConfig.Instance.authServer ?? "").TrimEnd('/'); }
		}

		/// <summary>
		/// Sends one request; onBody gets the answer's body object on success.
		/// </summary>
		public static void Request(string endpoint, Dictionary<string, object> args, Action<JsonData> onBody, Action<WWW> onError = null)
		{
			var form = new WWWForm();
			if (args != null)
			{
				foreach (KeyValuePair<string, object> pair in args)
				{
					form.AddField(pair.Key, FormValue(pair.Value));
				}
			}
			if (!_noTokenEndpoints.Contains(endpoint))
			{
				form.AddField("token", Jalriren.Auth.AuthToken.token ?? "");
			}
			Runner().StartCoroutine(Send(baseUrl + "/api/" + endpoint, form, onBody, onError));
		}

		static MonoBehaviour Runner()
		{
			if (App.Instance != null)
			{
				return App.Instance;
			}
			if (_runner == null)
			{
				var go = new GameObject("WebAPIClient");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<WebAPIRunner>();
			}
			return _runner;
		}

		static string FormValue(object value)
		{
			if (value == null) return "";
			if (value is string) return (string)value;
			if (value is bool) return (bool)value ? "true" : "false";
			if (value is IConvertible) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
			return JsonMapper.ToJson(value);
		}

		static IEnumerator Send(string url, WWWForm form, Action<JsonData> onBody, Action<WWW> onError)
		{
			var www = new WWW(url, form);
			yield return www;

			int status = -1;
			string message = www.error;
			JsonData body = null;
			try
			{
				JsonData response = JsonMapper.ToObject(www.text)["response"];
				JsonData head = response["head"];
				status = Jalriren.Json.JsonHelper.Int(head, "status", -1);
				message = Jalriren.Json.JsonHelper.Str(head, "message", message);
				body = Jalriren.Json.JsonHelper.Get(response, "body");
			}
			catch (System.Exception e)
			{
				message = message ?? e.Message;
			}

			if (string.IsNullOrEmpty(www.error) && status == 0)
			{
				if (body == null || !body.IsObject)
				{
					body = new JsonData();
					body.SetJsonType(JsonType.Object);
				}
				if (onBody != null)
				{
					onBody(body);
				}
				yield break;
			}

			Debug.LogWarning("WebAPI " + url + " failed: " + message);
			if (onError != null)
			{
				onError(www);
			}
			else
			{
				WindowManager.OpenWithModal(ConfirmWindow.Build("エラー", string.IsNullOrEmpty(message) ? "通信に失敗しました" : message, null, "閉じる"));
			}
		}

		/// <summary>
		/// Runs the requests when App does not exist yet.
		/// </summary>
		class WebAPIRunner : MonoBehaviour
		{
		}
	}
}
