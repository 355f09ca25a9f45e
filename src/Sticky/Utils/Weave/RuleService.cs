/*
 * Parses a JSON response's "data" array into a key-to-rule map and serves typed lookups from that
 * map. The constructor reads the saved response, or the bundled asset when none is saved.
 * RetrieveRules asks Weave for new rules, and OnRulesRequestCompleted swaps in the new map, saves
 * the response text and raises RulesRetrievedEvent. Each read replaces the whole map, so rules
 * missing from a new response disappear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	public delegate void RulesRetrievedHandler(bool success, bool rulesChanged, RequestError error);

	/// <summary>
	/// Holds the remote rules (settings the backend can change) retrieved from Weave; a rule that is
	/// missing, out of its dates or not of the asked type gives the caller's default. The last rules
	/// retrieved are kept in the saved data, and the service starts from them; before any retrieval it
	/// starts from the default rules bundled with the game (Resources/WeaveRules).
	/// </summary>
	public class RuleService : IService
	{
		public event RulesRetrievedHandler RulesRetrievedEvent;

		private const string DEFAULT_RULES = "WeaveRules";

		private readonly WeaveRequestService weaveRequestService;
		private readonly LocalDataManager localDataManager;
		private readonly DataPacket savedRules;
		private Dictionary<string, WeaveRule> rules = new Dictionary<string, WeaveRule>();
		/// <summary>
		/// The raw text last read from Weave or from saved data; each new response is compared with
		/// it to set rulesChanged.
		/// </summary>
		private string lastResponse;

		public bool IsRetrievingRules { get; private set; }
		public bool HasRetrievedRules { get; private set; }

		public RuleService(WeaveRequestService weaveRequestService, LocalDataManager localDataManager)
		{
			this.weaveRequestService = weaveRequestService;
			this.localDataManager = localDataManager;
			savedRules = localDataManager.GetDataPacket("rules");
			lastResponse = savedRules.GetString("response");
			// When nothing is saved, the bundled text is read but lastResponse stays null, so it
			// is never compared with a response.
			ReadRules(lastResponse ?? Resources.Load<TextAsset>(DEFAULT_RULES).text);
		}

		public void RetrieveRules()
		{
			// A call made while a request is in flight is dropped; that caller hears the first
			// request's event.
			if (IsRetrievingRules)
			{
				return;
			}
			IsRetrievingRules = true;
			weaveRequestService.PerformRequest("rules", false, OnRulesRequestCompleted);
		}

		public List<IRule> GetAllRules()
		{
			return new List<IRule>(rules.Values);
		}

		public RuleValue<bool> GetBoolRule(string key, bool defaultValue = false)
		{
			return GetRule(key, WeaveRuleType.BOOL, defaultValue);
		}

		public RuleValue<int> GetIntRule(string key, int defaultValue = 0)
		{
			return GetRule(key, WeaveRuleType.INT, defaultValue);
		}

		public RuleValue<float> GetFloatRule(string key, float defaultValue = 0f)
		{
			return GetRule(key, WeaveRuleType.FLOAT, defaultValue);
		}

		private RuleValue<T> GetRule<T>(string key, WeaveRuleType type, T defaultValue)
		{
			WeaveRule rule;
			if (rules.TryGetValue(key, out rule) && rule.IsValid && rule.Type == type)
			{
				// RawValue is a string, parsed into T with the invariant culture, so "1.5" reads
				// the same under any device locale.
				return new RuleValue<T>((T)Convert.ChangeType(rule.RawValue, typeof(T), CultureInfo.InvariantCulture));
			}
			return new RuleValue<T>(defaultValue);
		}

		private void OnRulesRequestCompleted(WeaveRequestResult result)
		{
			// Cleared before the event, so a handler can start another retrieval.
			IsRetrievingRules = false;
			if (result.Error != null)
			{
				RulesRetrievedEvent?.Invoke(false, false, result.Error);
				return;
			}

			bool rulesChanged = result.ResponseText != lastResponse;
			lastResponse = result.ResponseText;
			// Parsed before saving, so a response that throws while being read is not saved.
			ReadRules(result.ResponseText);
			savedRules.Set("response", lastResponse);
			localDataManager.Save(savedRules);
			HasRetrievedRules = true;
			RulesRetrievedEvent?.Invoke(true, rulesChanged, null);
		}

		private void ReadRules(string response)
		{
			var read = new Dictionary<string, WeaveRule>();
			// A response without a "data" array gives an empty map; a later rule with the same key
			// replaces an earlier one.
			DataContainer[] ruleArray = DataContainerJSONSerializer.Deserialize(response).GetDataContainerArray("data", new DataContainer[0]);
			foreach (DataContainer ruleData in ruleArray)
			{
				var rule = new WeaveRule(ruleData);
				read[rule.Key] = rule;
			}
			rules = read;
		}
	}
}
