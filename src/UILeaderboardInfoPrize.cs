using UnityEngine;
using UnityEngine.UI;

// One row of a leaderboard's prize table: placement and amount, with the coin or gem icon.
public class UILeaderboardInfoPrize : MonoBehaviour
{
    public Text TfAmount;
    public Text TfPlacement;
    public GameObject SoftIcon;
    public GameObject HardIcon;

    public void Setup(string amount, string placement, bool isHard)
    {
        TfAmount.text = amount;
        TfPlacement.text = placement;
        SoftIcon.SetActive(!isHard);
        HardIcon.SetActive(isHard);
    }
}
