/*
 * Tests rule retrieval. A retrieve button asks the rule service to fetch rules, and a print button
 * logs every rule the service currently holds. The retrieve button is disabled each frame while a
 * fetch is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave {
	public class WeaveRulesTestUI : MonoBehaviour {
		[SerializeField]
		private LogPane logPane = null;
		
		[SerializeField]
		private Button retrieveButton = null;

		[SerializeField]
		private Button printButton = null;

		private RuleService rulesService;

		protected void Awake() {
			rulesService = GlobalServiceLocator.Instance.Get<RuleService>();

			retrieveButton.onClick.AddListener(OnRetrieveButtonClickedEvent);
			printButton.onClick.AddListener(OnPrintButtonClickedEvent);
		}

		/// <summary>
		/// The flag is polled every frame rather than watched through an event, so the button
		/// re-enables as soon as the service clears it.
		/// </summary>
		protected void Update() {
			retrieveButton.interactable = !rulesService.IsRetrievingRules;
		}

		private void OnRetrieveButtonClickedEvent() {
			logPane.Append("Retrieving rules from Weave...");
			// Removing before adding keeps exactly one subscription, so repeated clicks still log
			// each completion only once.
			rulesService.RulesRetrievedEvent -= OnRulesRetrievedEvent;
			rulesService.RulesRetrievedEvent += OnRulesRetrievedEvent;
			rulesService.RetrieveRules();
		}

		private void OnPrintButtonClickedEvent() {
			List<IRule> rules = rulesService.GetAllRules();
	
			logPane.Append("Rules : " + rules.Count);
			foreach (var rule in rules) {
				// MetaData is optional; when it is null, that segment is left out instead of
				// printed.
				logPane.Append(rule.Key + " : " + rule.RawValue.ToString()
					+ ", starts: " + rule.StartDate.ToString()
					+ ", ends: " + rule.EndDate.ToString()
					+ (rule.MetaData == null ? string.Empty : ", MetaData: " + rule.MetaData.ToString()));
			}
		}

		private void OnRulesRetrievedEvent(bool success, bool rulesChanged, global::Sticky.Utils.ErrorHandling.RequestError error) {
			logPane.Append("Retrieving rules completed, success: " + success + ", rulesChanged: " + rulesChanged);
		}
	}
}
