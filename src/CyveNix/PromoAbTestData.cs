/*
 * Tracks the group assigned to each A/B test id and which test/group events have been recorded;
 * both collections are handed out by reference through the getters.
 */
using System;
using System.Collections.Generic;

namespace CyveNix
{
	/// <summary>
	/// Keeps the track of A/B Tests that have been added, and event completion.
	/// </summary>
	public class PromoAbTestData
	{
		private Dictionary<string, string> currentAbTests = new Dictionary<string, string>();
		
		private List<string> sentEvents = new List<string>();
		
		public Dictionary<string, string> GetCurrentAbTests()
		{
			return currentAbTests;
		}
		
		public List<string> GetSentEvents()
		{
			return sentEvents;
		}
		
		public void AddAbTest(string testId, string group)
		{
			// Re-adding a known test id replaces its group instead of throwing.
			if(currentAbTests.ContainsKey(testId))
			{
				currentAbTests[testId] = group;
				return;
			}
			currentAbTests.Add(testId, group);
		}
		
		public void ClearAbTests()
		{
			currentAbTests.Clear();
			// Sent-event records are cleared together with the tests.
			sentEvents.Clear();
		}
		
		public string GetGroupForAbTest(string testId)
		{
			if(currentAbTests.ContainsKey(testId))
			{
				return currentAbTests[testId];
			}
			// Unknown test ids give string.Empty, not null.
			return string.Empty;
		}
		
		public void OnAbTestEventSent(string testId, string group)
		{
			// The key joins test and group with "#", e.g. "t1" and "B" give "t1#B"; a repeated
			// pair is recorded once.
			string key = BuildEventKey(testId, group);
			if(sentEvents.Contains(key))
			{
				return;
			}
			
			sentEvents.Add(key);
		}
		
		public static string BuildEventKey(string testId, string group)
		{
			return testId + "#" + group;
		}
	}
}
