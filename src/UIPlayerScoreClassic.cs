/*
 * Keeps the classic-mode score and position texts in sync with the local player. It subscribes to
 * the player's ScoreChanged and RankChanged events in Start, forwards each value to its text
 * object, and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerScoreClassic : MonoBehaviour
{
    [Header("objects")]
    public UILeaderboardPositionText PositionObject;

    public UILeaderboardPositionText ScoreObject;

    public bool IsAnimating { get; set; }

    private GolfPlayer player;

    // ** MONOBEHAVIOUR METHODS ** //

    void Start()
    {
        GameManager.Instance.ThePlayer.ScoreChanged += OnPlayerScoreChanged;
        GameManager.Instance.ThePlayer.RankChanged += OnPlayerRankChanged;
    }

    void OnDestroy()
    {
        GameManager.Instance.ThePlayer.ScoreChanged -= OnPlayerScoreChanged;
        GameManager.Instance.ThePlayer.RankChanged -= OnPlayerRankChanged;
    }

    /// <summary>
    /// Resets the score text to 0 and the position text to 6.
    /// </summary>
    public void Clear()
    {
        ScoreObject.SetScoreText(0);
        PositionObject.SetPositionText(6);
    }
    
    /// <summary>
    /// Always writes score 0 and shows only the given position.
    /// </summary>
    public void SetScore(int position)
    {
        ScoreObject.SetScoreText(0);
        PositionObject.SetPositionText(position);
    }

    private void OnPlayerScoreChanged(int score)
    {
        ScoreObject.SetScoreText(score);
    }

    private void OnPlayerRankChanged(int rank)
    {
        PositionObject.SetPositionText(rank);
    }
}
