/*
 * Fills the sibling Text by invoking, by name, the method listed in functionValues[0]. Later
 * entries serve as arguments, such as the league key in functionValues[1]. The text is refreshed
 * on enable, when SetFunctionValues is called, and whenever LocalizationManager raises its
 * language-change delegate. Each handler reads localized strings from LocalizationManager and
 * config data from ConfigurationManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextLocalizationSetter : MonoBehaviour
{
	
	public List<string> functionValues;

	void OnEnable()
	{
		// This placeholder remains if LocalizationManager has no instance or the named method
		// returns early.
		GetComponent<Text>().text = "NOT SET";
		UpdateContent();
		// The matching removal in OnDisable keeps exactly one subscription while the component is
		// enabled.
		LocalizationManager.changeLanguageDelegate += UpdateContent;	
	}

	void OnDisable()
	{
		LocalizationManager.changeLanguageDelegate -= UpdateContent;	
	}

	private void UpdateContent()
	{
		if(LocalizationManager.Instance == null)
			return ;
		// functionValues must hold at least one entry, and that entry must name a method of this
		// component.
		Invoke(functionValues[0], 0);		
	}

	public void SetFunctionValues(List<string> funValues)
	{
		functionValues = funValues;
		UpdateContent();
	}

    void UILuckyShotPayLabel()
    {
        if(ConfigurationManager.Instance == null)
            return;

        if( ConfigurationManager.Instance.DataReady == false )
        {
            return;
        }

        string LocalizedString = LocalizationManager.Instance.GetLocaleString("lucky_shot_x_shots_2");
        // This stays -1 when no product data exists, so the label then shows -1.
        int productCount = -1;
        if( ConfigurationManager.Instance.ProductsDataConfigs.GetProductData("golden_shot_0") != null )
        {
            productCount = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData("golden_shot_0").Amount;
        }
        LocalizedString = LocalizedString.Replace("$", productCount.ToString());
        // When the button has a badge, the computed shot-count text is discarded in favour of the
        // play label.
        if(LuckyShotManager.Instance.LuckyShotButtonHasBadge == true)
        {
            LocalizedString = LocalizationManager.Instance.GetLocaleString("menu_play");
        }

        GetComponent<Text>().text = LocalizedString;
    }

	void UILeaderboardInfoLeagueBox_League()
	{
		int leagueKey										= System.Convert.ToInt32(functionValues[1]);
		// Pads the key to two digits, so 3 gives "ranking_league_cat_03" and 12 gives
		// "ranking_league_cat_12".
		GetComponent<Text>().text							= LocalizationManager.Instance.GetLocaleString("ranking_league_cat_"+((leagueKey < 10) ? "0"+leagueKey : ""+leagueKey));
	}
	
	void UILeaderboardInfoLeagueBox_Level()
	{
		int leagueKey										= System.Convert.ToInt32(functionValues[1]);
		string levelString									= LocalizationManager.Instance.GetLocaleString("ranking_level_min_max");
		int levelByLeagueMin 								= ConfigurationManager.Instance.LeaderboardsConfigs.GetLeagueLevelRangeMin (System.Convert.ToInt32(leagueKey));
		int levelByLeagueMax 								= ConfigurationManager.Instance.LeaderboardsConfigs.GetLeagueLevelRangeMax (System.Convert.ToInt32(leagueKey));
		// This fills the $1 and $2 placeholders with the level range of the league.
		levelString											= levelString.Replace ("$1", levelByLeagueMin.ToString());
		levelString											= levelString.Replace ("$2", levelByLeagueMax.ToString());
		GetComponent<Text>().text							= levelString;
	}
	
	void UILeaderboardInfoLeagueBox_Prize()
	{
		int leagueKey										= System.Convert.ToInt32(functionValues[1]);
		int prizeByLeagueGems 								= ConfigurationManager.Instance.LeaderboardsConfigs.GetLeaderboardLeaguePrizeAmount(System.Convert.ToInt32(leagueKey), 1);
		GetComponent<Text>().text							= DALTETEC.Core.StringUtils.FormatGroupSeparator(prizeByLeagueGems);
	}
	
	void UILeaderboardInfoLeagueBox_Rules()
	{
		string localizedText 								= LocalizationManager.Instance.GetLocaleString("ranking_league_info_descr");
		// A CRLF line break is appended after the description.
		GetComponent<Text>().text							= localizedText + "\r\n";
	}
}
