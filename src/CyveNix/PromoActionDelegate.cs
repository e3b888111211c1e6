using System;
using System.Collections.Generic;
using CyveNix.Components;
using CyveNix.FoundationData;

namespace CyveNix
{
	/// <summary>
	/// Runs the popup actions of the promos (game specific in ExecuteAction). Actions whose result comes later
	/// (a purchase) are kept until TriggerActionEvents reports how they ended.
	/// </summary>
	public abstract class PromoActionDelegate : PromoActionDelegateListener
	{
		private List<PromoDefinition.PopupAction> savedActions = new List<PromoDefinition.PopupAction>();
		private Action<string> eventTrigger;

		public void SetEventTrigger(Action<string> trigger)
		{
			eventTrigger = trigger;
		}

		public ActionResult RunAction(PromoDefinition.PopupAction action)
		{
			ActionResult result = ExecuteAction(action);
			if (result == ActionResult.Delayed)
			{
				SaveAction(action);
			}
			else
			{
				TriggerActionEvents(action, result == ActionResult.Success);
			}
			return result;
		}

		protected abstract ActionResult ExecuteAction(PromoDefinition.PopupAction action);

		public void TriggerActionEvents(PromoDefinition.PopupAction action, bool success)
		{
			DeleteAction(action);
			if (eventTrigger == null)
			{
				return;
			}
			foreach (string eventName in success ? action.SuccessEvents : action.FailureEvents)
			{
				eventTrigger(eventName);
			}
		}

		public List<PromoDefinition.PopupAction> LoadSavedActions()
		{
			return savedActions;
		}

		public void SaveAction(PromoDefinition.PopupAction action)
		{
			if (!savedActions.Contains(action))
			{
				savedActions.Add(action);
			}
		}

		public void DeleteAction(PromoDefinition.PopupAction action)
		{
			savedActions.Remove(action);
		}
	}
}
