using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab button with a localized label and a selected and an unselected look.
/// </summary>
public class UITabButtonSelector : MonoBehaviour
{
    public Button Button;

    [SerializeField] private Text tfLabel;
    [SerializeField] private GameObject selectedGo;
    [SerializeField] private GameObject unselectedGo;
    [SerializeField] private Color selectedTextColor = Color.white;
    [SerializeField] private Color unselectedTextColor = Color.white;

    public void Setup(string labelKey, bool selected)
    {
        tfLabel.text = LocalizationManager.Instance.GetLocaleString(labelKey);
        SetSelected(selected);
    }

    public void SetSelected(bool selected)
    {
        selectedGo.SetActive(selected);
        unselectedGo.SetActive(!selected);
        tfLabel.color = selected ? selectedTextColor : unselectedTextColor;
        Button.interactable = !selected;
    }
}
