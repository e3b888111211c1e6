/*
 * Shows one past leaderboard result with the board it came from, the final position and the prize.
 * Setup stores the result, hides the board-type, flag and league containers, and then shows only
 * the one that matches the result type. Ranks 1 to 3 get a medal without a number; other ranks get
 * a generic rank sprite with the number. The prize amount and currency come from the leaderboards
 * manager. The click handler reads the stored result, so Setup must run before it.
 */
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UILeaderboardPrizeItem : MonoBehaviour
{
	[SerializeField] Image positionImage;
	[SerializeField] Text tfPositionRank;
	[SerializeField] Image leaderboardTypeImage;
	[SerializeField] Image flagImage;
	[SerializeField] Text tfLeaderboardType;
	[SerializeField] GameObject[] leaguesItems;
	[SerializeField] GameObject flagContainer;
	[SerializeField] GameObject leaderboardTypeContainer;
	[SerializeField] GameObject leagueContainer;
	[SerializeField] Image prizeImage;
	[SerializeField] Text tfPrize;
	[SerializeField] Text tfLastWeekResult;

	golf.leaderboard_result result;

	SpriteDatabase spriteDatabase;

	public void Setup(golf.leaderboard_result _result)
	{
		result = _result;

		spriteDatabase = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();

		tfLastWeekResult.text = LocalizationManager.Instance.GetLocaleString("ranking_last_week_result");


		// Setup leaderboard or country or league
		leaderboardTypeContainer.SetActive(false);
		flagContainer.SetActive(false);
		leagueContainer.SetActive(false);

		// A type that matches no case leaves all three containers hidden and the type label
		// unchanged.
		switch (result.type)
		{
		case golf.leaderboard_result.result_type.LT_WORLD:
			leaderboardTypeImage.sprite = spriteDatabase.Get<Sprite>("sp_WorldIcon");
			tfLeaderboardType.text = LocalizationManager.Instance.GetLocaleString("ranking_world_tab");
			leaderboardTypeContainer.SetActive(true);
			break;

		case golf.leaderboard_result.result_type.LT_COUNTRY:
			flagImage.sprite = spriteDatabase.Get<Sprite>(result.country);
			tfLeaderboardType.text = LocalizationManager.Instance.GetLocaleString("ranking_country_tab");
			flagContainer.SetActive(true);
			break;

		case golf.leaderboard_result.result_type.LT_LEAGUE:
			// League items are indexed by the league enum value; for example, league value 2
			// activates only the third item, and a value outside the array leaves every item off.
			for (int i = 0, length = leaguesItems.Length; i < length; i++)
			{
				leaguesItems[i].SetActive((int)result.league == i);
			}
			tfLeaderboardType.text = LocalizationManager.Instance.GetLocaleString("ranking_league_tab");
			leagueContainer.SetActive(true);
			break;

		case golf.leaderboard_result.result_type.LT_FRIENDS:
			leaderboardTypeImage.sprite = spriteDatabase.Get<Sprite>("sp_Social");
			tfLeaderboardType.text = LocalizationManager.Instance.GetLocaleString("ranking_friends_tab");
			leaderboardTypeContainer.SetActive(true);
			break;
		}

		// Setup position
		if (result.rank == 1)
		{
			// Ranks 1 to 3 show only the medal with empty text; for example, rank 12 shows the
			// generic rank sprite labelled "12".
			positionImage.sprite = spriteDatabase.Get<Sprite>("sp_IconLeadGold");
			tfPositionRank.text = string.Empty;
		}
		else if (result.rank == 2)
		{
			positionImage.sprite = spriteDatabase.Get<Sprite>("sp_IconLeadSilver");
			tfPositionRank.text = string.Empty;
		}
		else if (result.rank == 3)
		{
			positionImage.sprite = spriteDatabase.Get<Sprite>("sp_IconLeadBronze");
			tfPositionRank.text = string.Empty;
		}
		else
		{
			positionImage.sprite = spriteDatabase.Get<Sprite>("sp_RewardRank");
			tfPositionRank.text = result.rank.ToString();
		}

		// Setup Win Amount
		golf.leaderboard_award leaderboardPrize = Manager<LeaderboardsManager>.Instance.GetLeaderboardAward(result);

		// A premium award shows the hard-currency sprite and any other type the soft-currency one;
		// the amount is cast to int before formatting.
		bool isCurrencyPremium = leaderboardPrize.type == golf.leaderboard_award.result_type.PREMIUM;

		tfPrize.text = StringUtils.FormatGroupSeparator((int)leaderboardPrize.amount);

		prizeImage.sprite = isCurrencyPremium ? spriteDatabase.Get<Sprite>("sp_HardCurrency_1") : spriteDatabase.Get<Sprite>("sp_SoftCurrency_1");
	}

	public void Signal_LastWeekResultsRelease()
	{
		// Country is the default, so LT_COUNTRY and any unmatched type open the popup on the
		// country category.
		UILeaderboardPage.LeaderboardCategories category = UILeaderboardPage.LeaderboardCategories.Country;
		if (result.type == golf.leaderboard_result.result_type.LT_LEAGUE)
		{
			category = UILeaderboardPage.LeaderboardCategories.League;
		}
		else if (result.type == golf.leaderboard_result.result_type.LT_WORLD)
		{
			category = UILeaderboardPage.LeaderboardCategories.World;
		}
		else if (result.type == golf.leaderboard_result.result_type.LT_FRIENDS)
		{
			category = UILeaderboardPage.LeaderboardCategories.Friends;
		}

		UIManager.Instance.Get<UILeaderboardLastWeekResultsPopup>().SetupPopup(category);
		UIManager.Instance.Show<UILeaderboardLastWeekResultsPopup>();
	}
}
