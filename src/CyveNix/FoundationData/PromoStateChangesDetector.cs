using System;
using System.Collections.Generic;

namespace CyveNix.FoundationData
{
	/// <summary>
	/// Object that detects changes in the state of promotions, by keeping a list of
	/// promotions that have just started or ended.
	/// </summary>
	public class PromoStateChangesDetector
	{
		private List<PromoDefinition> justBorn;
		private List<PromoDefinition> justEnded;

		/// <summary>
		/// Initializes a new instance of the <see cref="CyveNix.FoundationData.PromoStateChangesDetector"/> class.
		/// </summary>
		/// <param name="previouslyAlivePromos">Previously alive promos.</param>
		/// <param name="currentlyAlivePromos">Currently alive promos.</param>
		public PromoStateChangesDetector(List<PromoDefinition> previouslyAlivePromos, List<PromoDefinition> currentlyAlivePromos)
		{
			// Promos are matched by PromoId, not by reference. A rebuilt definition with an
			// unchanged id is therefore neither born nor ended. For example, previous {a, b} and
			// current {b, c} give born {c} and ended {a}.
			justBorn = SearchMissingIdsFromPromoList(currentlyAlivePromos, ConvertToPromoIdsList(previouslyAlivePromos));
			justEnded = SearchMissingIdsFromPromoList(previouslyAlivePromos, ConvertToPromoIdsList(currentlyAlivePromos));
		}

		public List<PromoDefinition> GetJustBorn()
		{
			return justBorn;
		}
		
		public List<PromoDefinition> GetJustEnded()
		{
			return justEnded;
		}

		/// <summary>
		/// Returns the promos whose id is absent from the id list, keeping their order. Duplicates
		/// in the input are kept as duplicates.
		/// </summary>
		private static List<PromoDefinition> SearchMissingIdsFromPromoList(List<PromoDefinition> listToSearchIn, List<string> missingFromList)
		{
			var list = new List<PromoDefinition>();
			foreach(var promo in listToSearchIn)
			{
				if(!missingFromList.Contains(promo.PromoId))
				{
					list.Add(promo);
				}
			}
			return list;
		}

		private static List<string> ConvertToPromoIdsList(List<PromoDefinition> list)
		{
			var idsList = new List<string>();
			foreach(var promo in list)
			{
				idsList.Add(promo.PromoId);
			}
			return idsList;
		}
	}
}
