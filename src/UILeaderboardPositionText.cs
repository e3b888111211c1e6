using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardPositionText : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public void SetScoreText(int score)
    {
        text.text = score.ToString();
    }

    public void SetPositionText(int position)
    {
        text.text = position.ToString();
    }

    public void Clear()
    {
        text.text = string.Empty;
    }
}
