using System;
using UnityEngine;
using UnityEngine.UI;

// One rank row of the reward page: place, avatar, name, score (or time), tie stopwatch and chat bubble.
public class UIRewardInfo : MonoBehaviour
{
    public Text tfRank;
    public Text tfName;
    public Text tfScore;
    public Image avatar;
    public GameObject playerHighlight;
    public GameObject leftMark;
    public GameObject stopwatchRoot;
    public Text tfStopwatch;
    public Animation anim;
    public UIChatPlayer chat;

    public event Action<int> OnStopWatchClick;

    private PlayerInRankData rankData;
    private bool showingPoints = true;

    public int CurrentScore { get { return rankData != null ? rankData.score : -1; } }

    public void Setup(int rank, string playerName, PlayerInRankData pRank, Sprite avatarSprite, bool isPlayer, bool hasLeft)
    {
        rankData = pRank;
        showingPoints = true;
        tfRank.text = rank.ToString();
        tfName.text = playerName;
        tfScore.text = pRank != null ? pRank.score.ToString() : string.Empty;
        avatar.sprite = avatarSprite;
        playerHighlight.SetActive(isPlayer);
        leftMark.SetActive(hasLeft);
        stopwatchRoot.SetActive(false);
        chat.ClearChat();
    }

    public void PlayAnim()
    {
        anim.Play();
    }

    public void UpdateSprite(Sprite avatarSprite)
    {
        avatar.sprite = avatarSprite;
    }

    // Marks a tie on points: the tied players are ordered by time, shown when tapped.
    public void SetStopwatch(int position)
    {
        tfStopwatch.text = position.ToString();
        stopwatchRoot.SetActive(position > 0);
    }

    public void Signal_OnStopwatchRelease()
    {
        if (OnStopWatchClick != null)
        {
            OnStopWatchClick(CurrentScore);
        }
    }

    public void TogglePoints()
    {
        if (rankData == null)
        {
            return;
        }

        showingPoints = !showingPoints;
        tfScore.text = showingPoints ? rankData.score.ToString() : UIUtils.SecondsToTimeStringOnlySeconds(rankData.time);
    }

    public void ClearChat()
    {
        chat.ClearChat();
    }

    public void SetChatMessage(ChatManager.ChatIDs messageId)
    {
        chat.ReceivedChatMessage(messageId, true);
    }
}
