using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One prize ring of the lucky-shot page: the coins, gems or chest it gives, its colour, and
/// whether it has been won.
/// </summary>
public class UIPrizeLuckyShot : MonoBehaviour
{
    [SerializeField]
    private UILuckyShotCircleItem circle;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text tfAmount;
    [SerializeField]
    private GameObject achievedMark;

    public bool IsAchieved { get; private set; }

    public void SetAchieved()
    {
        IsAchieved = true;
        achievedMark.SetActive(true);
        circle.ToggleAchieved(true);
    }

    // colorId 1..3: the inner, middle and outer ring colours.
    public void SetColor(int colorId, bool achieved)
    {
        circle.SetBorderColor(colorId);
        circle.ToggleAchieved(achieved);
    }

    public void SetCurrency(int amount, bool isSoftCurrency, int iconId, int areaId)
    {
        IsAchieved = false;
        achievedMark.SetActive(false);
        tfAmount.gameObject.SetActive(true);
        tfAmount.text = "x" + amount;
        icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>((isSoftCurrency ? "sp_SoftCurrency_" : "sp_HardCurrency_") + iconId);
        SetColor(areaId + 1, false);
    }

    public void SetChest(BoxCategory category, int areaId)
    {
        IsAchieved = false;
        achievedMark.SetActive(false);
        tfAmount.gameObject.SetActive(false);
        icon.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category.ToString()).icon;
        SetColor(areaId + 1, false);
    }
}
