/*
 * Builds a localized message about invite rewards from a list of referral prize entries. Build
 * returns an empty string for a null or empty list. Otherwise ReplaceStrings picks a base string
 * by the number of rewards, fills in display names, and, when there are more than two rewards,
 * fills in a count of the other friends. Names go into $n, or into $n1 and $n2 when there are
 * exactly two rewards. The count goes into $q.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FacebookInvitePrizeMessageBuilder
{
    public static string Build(List<PlayerData.ReferralPrize.RewardInfo> rewardInfos)
    {
        // Null and empty lists both give an empty string, so the later steps always have at least
        // rewardInfos[0] to read.
        if (rewardInfos == null)
        {
            return string.Empty;
        }

        if (rewardInfos.Count == 0)
        {
            return string.Empty;
        }

        return ReplaceStrings(rewardInfos);
    }

    private static string ReplaceStrings(List<PlayerData.ReferralPrize.RewardInfo> rewardInfos)
    {
        string msgString = GetFacebookRewardBaseString(rewardInfos.Count);

        ReplaceFriendsNames(rewardInfos, ref msgString);
        ReplaceNumberOfFriends(rewardInfos.Count, ref msgString);

        return msgString;
    }

    private static string GetFacebookRewardBaseString(int numRewards)
    {
        // The count is at least 1 here, so the default branch covers three or more rewards.
        switch (numRewards)
        {
            case 1:
                return LocalizationManager.Instance.GetLocaleString("friends_invite_reward_single_firned");
            case 2:
                return LocalizationManager.Instance.GetLocaleString("friends_invite_reward_two_friends");
            default:
                return LocalizationManager.Instance.GetLocaleString("friends_invite_reward_multiple_friends");
        }
    }

    private static void ReplaceFriendsNames(List<PlayerData.ReferralPrize.RewardInfo> rewardInfos, 
                                            ref string msgString)
    {
        // With exactly two rewards, $n1 and $n2 take the first two names. Otherwise only the first
        // entry's name fills $n, even when there are more entries.
        if (rewardInfos.Count == 2)
        {
            for (int i = 0; i < 2; ++i)
            {
                ReplaceWithDisplayName("$n" + (i + 1), rewardInfos[i], ref msgString);
            }
        }
        else
        {
            ReplaceWithDisplayName("$n", rewardInfos[0], ref msgString);
        }

    }

    private static void ReplaceWithDisplayName(string oldValue, 
                                               PlayerData.ReferralPrize.RewardInfo rewardInfo,
                                               ref string msgString)
    {
        // An entry without user details leaves its placeholder text in the message unchanged.
        if (rewardInfo == null || rewardInfo.UserDetails == null)
        {
            return;
        }

        msgString = msgString.Replace(oldValue, rewardInfo.UserDetails.DisplayName);
    }

    private static void ReplaceNumberOfFriends(int numRewards, ref string msgString)
    {
        if (numRewards > 2)
        {
            // The count shown is the number of friends beyond the named first one: with 4 rewards,
            // $q becomes 3.
            msgString = msgString.Replace("$q", (numRewards - 1).ToString());
        }
    }
}
