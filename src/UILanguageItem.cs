using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One language of the language panel
/// </summary>
public class UILanguageItem : MonoBehaviour
{
    [HideInInspector]
    public UILanguagePanel languagePanel;
    [HideInInspector]
    public string langId;
    public Text tfLabel;
    public GameObject selectedGo;

    public void SetSelected(bool selected)
    {
        if (selectedGo != null)
        {
            selectedGo.SetActive(selected);
        }
    }

    public void Signal_OnClick()
    {
        languagePanel.OnLanguageClick(this);
    }
}
