using UnityEngine;

// A league's box in the league info popup; the player's own league box plays its highlight.
public class UILeaderboardInfoLeagueBox : MonoBehaviour
{
    public int index;
    public Animation highlightAnimation;

    public void StartAnimation()
    {
        highlightAnimation.Play();
    }
}
