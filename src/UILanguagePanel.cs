/*
 * Shows a language chooser. On show, it lists "system" followed by every configured language id
 * and labels a pooled or newly created item for each. It marks the saved language, using "en" when
 * that id is not defined, and scrolls near it. Clicking an item only changes the local selection;
 * Confirm applies it through LocalizationManager when it differs and then hides. The static
 * NoEnterAnim suppresses the panel sound for a show and is reset on hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// CLASS FOR LANGUAGE POPUP
// ------------------------------------------------
public class UILanguagePanel : UIPopup
{
    // ------------------------------------------------
    // PUBLIC FIELDS
    // ------------------------------------------------
    public static bool NoEnterAnim = false;

    public Text TfCurrentLanguage;

    public GameObject LanguageItemPrefab;
    public Text TfConfirm;

    public RectTransform ScrollerContentRectTransform;
    public ScrollerController ScrollerController;

    [HideInInspector]
    public List<UILanguageItem> LanguageItems;

    // ------------------------------------------------
    // PRIVATE FIELDS
    // ------------------------------------------------
    private string selectedLangId;
    /// <summary>
    /// Stays -1 until a language is clicked; after that, the scroll position at the click is reused
    /// on later shows.
    /// </summary>
    private int lastScrollItemIdxChangingLang = -1;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        TfConfirm.text = LocalizationManager.Instance.GetLocaleString("menu_confirm");

        List<string> allLangs = new List<string>();
        allLangs.Add("system");
        foreach (var pair in ConfigurationManager.Instance.LanguagesConfigs.LanguageDictionary)
        {
            allLangs.Add(pair.Key);
        }

        LanguageItems = new List<UILanguageItem>(); // save here all language items

        int pooledItems = ScrollerController.ItemsPoolSize();
        int itemIndex = 0;
        for (int i = 0; i < allLangs.Count; i++)
        {
            GameObject langItemGo;

            // Pooled items are reused first; any beyond the pool size are instantiated under the
            // content rect.
            if (itemIndex < pooledItems)
            {
                langItemGo = ScrollerController.GetItemFromPool(itemIndex, true);
                langItemGo.name = "language_" + allLangs[i];
            }
            else
            {
                langItemGo = Instantiate(LanguageItemPrefab, Vector3.zero, Quaternion.identity);
                langItemGo.name = "language_" + allLangs[i];
                langItemGo.transform.SetParent(ScrollerContentRectTransform, false);
                var langItemRT = langItemGo.GetComponent<RectTransform>();
                langItemRT.anchoredPosition = Vector2.zero;
                langItemRT.localScale = Vector3.one;
            }

            itemIndex++;

            var langItem = langItemGo.GetComponent<UILanguageItem>();
            langItem.languagePanel = this;
            langItem.langId = allLangs[i];
            langItem.tfLabel.text = allLangs[i].Equals("system")
                ? LocalizationManager.Instance.GetLocaleString("language_system_language")
                : ConfigurationManager.Instance.LanguagesConfigs.GetLanguageData(allLangs[i], "languageName");

            LanguageItems.Add(langItem);
        }

        // disable items lefover from the pool that are higher than languagesToShow's count
        for (int i = pooledItems - 1; i >= allLangs.Count; i--)
        {
            // Walks down from the last pool index. For example, a pool of 10 with 6 languages
            // detaches items 9 through 6.
            ScrollerController.DeattachChild(i);
        }

        // setup scroller count
        ScrollerController.Init(allLangs.Count);
        // For example, 10 languages give a max drag of 6.45; 4 or fewer keep the 0.45 floor.
        ScrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, allLangs.Count - 4 + 0.45f));

        selectedLangId = LocalizationManager.Instance.SavedLangId;
        // "system" is kept as is; any other undefined saved id becomes "en".
        if (selectedLangId != "system" && !LocalizationManager.Instance.LanguageIsDefined(selectedLangId, false))
        {
            selectedLangId = "en";
        }

        int langItemIdx = UpdateLanguageItems();

        int scrollItemIdx = lastScrollItemIdxChangingLang;
        // With no earlier click, this scrolls one above the selected item, clamped to Count - 4.
        // With 10 languages, index 8 gives 6, index 3 gives 2, and index 0 stays 0.
        if (scrollItemIdx < 0)
        {
            scrollItemIdx = langItemIdx;
            if (scrollItemIdx > allLangs.Count - 4)
            {
                scrollItemIdx = allLangs.Count - 4;
            }
            else if (scrollItemIdx > 0)
            {
                scrollItemIdx--;
            }
        }

        ScrollerController.SetScrollActualItemIdx(scrollItemIdx);

        TfCurrentLanguage.text = selectedLangId.Equals("system")
            ? LocalizationManager.Instance.GetLocaleString("language_system_language")
            : ConfigurationManager.Instance.LanguagesConfigs.GetLanguageData(selectedLangId, "languageName");

        if (!NoEnterAnim)
            GameAudioManager.Instance.PlaySound("menu_panel");
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        NoEnterAnim = false;
    }

    public void OnLanguageClick(UILanguageItem languageItem)
    {
        // Nothing is applied until Confirm.
        selectedLangId = languageItem.langId;
        UpdateLanguageItems();

        lastScrollItemIdxChangingLang = ScrollerController.GetActualItemIdx();
    }

    private void ClosePopupInternal()
    {
        UIManager.Instance.Hide<UILanguagePanel>();
    }

    /// <summary>
    /// Returns the selected item's index, or 0 when no id matches, and refreshes the system item's
    /// label.
    /// </summary>
    private int UpdateLanguageItems()
    {
        int selectedItemIndex = 0;
        for (int i = 0, count = LanguageItems.Count; i < count; i++)
        {
            UILanguageItem langItem = LanguageItems[i];
            var selected = selectedLangId == langItem.langId;
            if (selected)
            {
                selectedItemIndex = i;
            }

            langItem.SetSelected(selected);

            if (langItem.langId.Equals("system"))
            {
                langItem.tfLabel.text = LocalizationManager.Instance.GetLocaleString("language_system_language");
            }
        }

        return selectedItemIndex;
    }

    // ------------------------------------------------
    // PUBLIC METHODS
    // ------------------------------------------------
    public void Signal_OnCloseRelease()
    {
        ClosePopupInternal();
    }

    public void Signal_OnConfirmRelease()
    {
        // ChangeLanguage runs only when the choice differs from the saved id.
        if (LocalizationManager.Instance.SavedLangId != selectedLangId)
        {
            LocalizationManager.Instance.ChangeLanguage(selectedLangId);
        }

        ClosePopupInternal();
    }
}
