using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Own units and parties. Unit answers are merged by id into the UnitVO objects of
	/// App.core.unitVOs (never replaced: screens keep them across reloads), and a unit passed by the
	/// caller is patched in place; a full unit list also drops the units no longer owned.
	/// </summary>
	public class UnitProxy : ProxyBase
	{
		readonly Dictionary<object, UnitVO> _meritUnits = new Dictionary<object, UnitVO>();

		public void LoadSelfUnits(Action callback)
		{
			LoadUnits("unit/self_units", true, callback);
		}

		/// <summary>
		/// All own units with their abilities, AI type and limit counts.
		/// </summary>
		public void LoadSelfUnitsDetail(Action loadSelfUnitsDetailCallback)
		{
			LoadUnits("unit/self_units_detail", true, loadSelfUnitsDetailCallback);
		}

		public void LoadUnitSelf(int unitId, Action callback)
		{
			Request("unit/self_unit", Args("unit_id", unitId), body =>
			{
				MergeUnit(JsonHelper.Get(body, "unitVO"));
				Call(callback);
			});
		}

		/// <summary>
		/// The party flags (in_party, in_current_party, current_party_index) of the own units.
		/// </summary>
		public void LoadSelfPartyUnits(Action callback)
		{
			LoadUnits("unit/self_party_units", false, callback);
		}

		public void LoadSelfPartyUnitsInfo(Action<List<PartyVO>> callback, Action<WWW> onError = null)
		{
			PartyRequest("unit/parties", null, callback, onError);
		}

		/// <summary>
		/// partyIndex: the party's position in the list (sent as its PartyVO.index).
		/// </summary>
		public void UpdateCurrentParty(int partyIndex, Action<List<PartyVO>> callback)
		{
			PartyRequest("unit/update_current_party", Args("party_index", PartyIndex(partyIndex)), callback, null);
		}

		/// <summary>
		/// Sends every party (unit_info slots; a slot without "unit_id" is empty).
		/// </summary>
		public void UpdateParty(List<PartyVO> parties, Action<List<PartyVO>> callback)
		{
			PartyRequest("unit/update_party", Args("parties", JsonMapper.ToJson(parties ?? new List<PartyVO>())), callback, null);
		}

		public void UpdateSupportUnitID(int partyIndex, int unitId, Action<List<PartyVO>> callback)
		{
			PartyRequest("unit/update_support_unit", Args("party_index", PartyIndex(partyIndex), "unit_id", unitId), callback, null);
		}

		public void LoadHeroineAllJobs(Action<List<JobMasterVO>> callback)
		{
			Request("unit/heroine_jobs", null, body => callback(JsonHelper.ToList<JobMasterVO>(body, "jobMasterVOs")));
		}

		/// <summary>
		/// Changes the heroine's job; the heroine UnitVO is merged before the callback.
		/// </summary>
		public void JobChange(int jobKind, Action callback)
		{
			Request("unit/job_change", Args("job_kind", jobKind), body =>
			{
				MergeUnit(JsonHelper.Get(body, "unitVO"));
				Call(callback);
			});
		}

		/// <summary>
		/// Stores the AI type; the caller sets ai_type on its unit itself.
		/// </summary>
		public void UpdateAIType(int unitId, int aiType, Action callback)
		{
			Request("unit/update_ai_type", Args("unit_id", unitId, "ai_type", aiType), body => Call(callback));
		}

		/// <summary>
		/// Sets the active abilities by server slot ({slot: active ability id}); is_set and index are
		/// patched into the unit.
		/// </summary>
		public void UpdateAllActiveAbility(Dictionary<int, int> serverSlotToAbilityId, UnitVO unitVO, Action callback)
		{
			var slots = new JsonData();
			slots.SetJsonType(JsonType.Object);
			if (serverSlotToAbilityId != null)
			{
				foreach (KeyValuePair<int, int> pair in serverSlotToAbilityId)
				{
					slots[pair.Key.ToString()] = pair.Value;
				}
			}
			UnitRequest("unit/update_active_abilities", unitVO, Args("unit_id", unitVO.id, "slots", slots.ToJson()), callback);
		}

		public void UnSetAllActiveAbility(UnitVO unitVO, Action callback)
		{
			UnitRequest("unit/unset_active_abilities", unitVO, Args("unit_id", unitVO.id), () =>
			{
				if (unitVO.active_abilities != null)
				{
					unitVO.active_abilities.ForEach(a => a.is_set = false);
				}
				Call(callback);
			});
		}

		public void UpdateAllPassiveAbility(List<int> setPassiveCodes, UnitVO unitVO, Action callback)
		{
			UnitRequest("unit/update_passive_abilities", unitVO, Args("unit_id", unitVO.id, "codes", JsonMapper.ToJson(setPassiveCodes ?? new List<int>())), callback);
		}

		public void UnSetAllPassiveAbility(UnitVO unitVO, Action callback)
		{
			UnitRequest("unit/unset_passive_abilities", unitVO, Args("unit_id", unitVO.id), () =>
			{
				if (unitVO.passive_abilities != null)
				{
					unitVO.passive_abilities.ForEach(a => a.is_set = false);
				}
				Call(callback);
			});
		}

		/// <summary>
		/// Loads the merit bonus costs of a unit (the call of the merit menu).
		/// </summary>
		public void LoadMeritBonus(UnitVO unitVO, Action<MeritBonusVO> callback)
		{
			Request("unit/merit_bonus", Args("unit_id", unitVO.id), body =>
			{
				MeritBonusVO vo = JsonHelper.Read<MeritBonusVO>(body, "meritBonusVO") ?? new MeritBonusVO();
				_meritUnits[vo] = unitVO;
				callback(vo);
			});
		}

		/// <summary>
		/// Loads the merit abilities of a unit (the call of the merit menu); the unit is remembered for
		/// the gain and lose calls, which are not given it.
		/// </summary>
		public void LoadMeritAbility(UnitVO unitVO, Action<MeritAbilityVO> callback)
		{
			Request("unit/merit_abilities", Args("unit_id", unitVO.id), body =>
			{
				MeritAbilityVO vo = JsonHelper.Read<MeritAbilityVO>(body, "meritAbilityVO") ?? new MeritAbilityVO();
				_meritUnits[vo] = unitVO;
				callback(vo);
			});
		}

		/// <summary>
		/// Spends merit exp on one status ("hp", "mp", "offense_attrN", "defense_attrN"); the unit and
		/// the bonus costs are patched in place.
		/// </summary>
		public void GainMeritBonus(UnitVO unitVO, string attr, MeritBonusVO meritBonusVO, Action callback, Action<WWW> onError)
		{
			Request("unit/gain_merit_bonus", Args("unit_id", unitVO.id, "attr", attr), body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				JsonHelper.Merge(meritBonusVO, JsonHelper.Get(body, "meritBonusVO"));
				Call(callback);
			}, onError);
		}

		public void GainMeritActiveAbility(MeritActiveAbilityVO meritActiveAbilityVO, MeritAbilityVO meritAbilityVO, Action callback, Action<WWW> onError)
		{
			MeritAbilityRequest("unit/gain_merit_ability", meritActiveAbilityVO, meritAbilityVO, callback, onError);
		}

		/// <summary>
		/// Lowers the ability's merit level; the spent merit exp is not given back.
		/// </summary>
		public void LoseMeritActiveAbility(MeritActiveAbilityVO meritActiveAbilityVO, MeritAbilityVO meritAbilityVO, Action callback, Action<WWW> onError)
		{
			MeritAbilityRequest("unit/lose_merit_ability", meritActiveAbilityVO, meritAbilityVO, callback, onError);
		}

		/// <summary>
		/// The unit and the merit state are patched in place; the chosen entry keeps its instance.
		/// </summary>
		void MeritAbilityRequest(string endpoint, MeritActiveAbilityVO selected, MeritAbilityVO meritAbilityVO, Action callback, Action<WWW> onError)
		{
			UnitVO unitVO = MeritUnit(selected, meritAbilityVO);
			int code = selected.currentAbility == null ? 0 : selected.currentAbility.code;
			Request(endpoint, Args("unit_id", unitVO == null ? 0 : unitVO.id, "job_code", selected.job_code, "code", code), body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				JsonData merit = JsonHelper.Get(body, "meritAbilityVO");
				int index = meritAbilityVO.active_abilities == null ? -1 : meritAbilityVO.active_abilities.IndexOf(selected);
				JsonHelper.Merge(meritAbilityVO, merit);
				JsonData entries = JsonHelper.Get(merit, "active_abilities");
				if (index >= 0 && entries != null && entries.IsArray && index < entries.Count && index < meritAbilityVO.active_abilities.Count)
				{
					JsonHelper.Merge(selected, entries[index]);
					meritAbilityVO.active_abilities[index] = selected;
				}
				Call(callback);
			}, onError);
		}

		/// <summary>
		/// The unit the merit state was loaded for; else the own unit holding that ability.
		/// </summary>
		UnitVO MeritUnit(MeritActiveAbilityVO selected, MeritAbilityVO meritAbilityVO)
		{
			UnitVO unitVO;
			if (_meritUnits.TryGetValue(meritAbilityVO, out unitVO))
			{
				return unitVO;
			}
			int abilityId = selected.currentAbility == null ? 0 : selected.currentAbility.id;
			return OwnUnits.Find(u => u.active_abilities != null && u.active_abilities.Exists(a => a.id == abilityId));
		}

		static void LoadUnits(string endpoint, bool wholeList, Action callback)
		{
			Request(endpoint, null, body =>
			{
				MergeUnits(JsonHelper.Get(body, "unitVOs"), wholeList);
				Call(callback);
			});
		}

		static void UnitRequest(string endpoint, UnitVO unitVO, Dictionary<string, object> args, Action callback)
		{
			Request(endpoint, args, body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				Call(callback);
			});
		}

		static void PartyRequest(string endpoint, Dictionary<string, object> args, Action<List<PartyVO>> callback, Action<WWW> onError)
		{
			Request(endpoint, args, body =>
			{
				parties = JsonHelper.ToList<PartyVO>(body, "partyVOs");
				callback(parties);
			}, onError);
		}
	}
}
