using UnityEngine;
using DALTETEC.Core;
using UnityEngine.UI;

// The statistics part of a profile: games, wins, streaks, holes in one, winnings, best ranks.
public class UIUserDataContent : MonoBehaviour
{
    public Text TfGamesPlayed;
    public Text TfGamesWon;
    public Text TfWinRate;
    public Text TfWinStreak;
    public Text TfBestWinStreak;
    public Text TfHolesInOne;
    public Text TfTotalWinnings;
    public Text TfBestRankCountry;
    public Text TfBestRankGlobal;
    public Text TfEquippedClubs;

    public void ResetData()
    {
        Text[] texts = { TfGamesPlayed, TfGamesWon, TfWinRate, TfWinStreak, TfBestWinStreak, TfHolesInOne, TfTotalWinnings, TfBestRankCountry, TfBestRankGlobal, TfEquippedClubs };
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] != null)
            {
                texts[i].text = "-";
            }
        }
    }

    public void FillData(GameActivityUserDetails activityDetails, golf.customization_info equippedItems = null)
    {
        Set(TfGamesPlayed, activityDetails.GamesPlayed.ToString());
        Set(TfGamesWon, activityDetails.GamesWon.ToString());
        int winRate = activityDetails.GamesPlayed > 0 ? Mathf.RoundToInt(100f * activityDetails.GamesWon / activityDetails.GamesPlayed) : 0;
        Set(TfWinRate, winRate + "%");
        Set(TfWinStreak, activityDetails.WinStreak.ToString());
        Set(TfBestWinStreak, activityDetails.BestWinStreak.ToString());
        Set(TfHolesInOne, activityDetails.HolesInOne.ToString());
        Set(TfTotalWinnings, StringUtils.FormatGroupSeparator(activityDetails.TotalWinnings));
        Set(TfBestRankCountry, activityDetails.BestRankCountry > 0 ? activityDetails.BestRankCountry.ToString() : "-");
        Set(TfBestRankGlobal, activityDetails.BestRankGlobal > 0 ? activityDetails.BestRankGlobal.ToString() : "-");
        if (equippedItems != null)
        {
            Set(TfEquippedClubs, equippedItems.clubs.Count.ToString());
        }
    }

    private static void Set(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }
}
