using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITiersScroller : MonoBehaviour
{
    public ScrollerController scrollerController;
    public Button btScrollLeft;
    public Button btScrollRight;
    public List<TierConfig> tierEntries = new List<TierConfig>();

    [SerializeField]
    private UITierItem tierItemPrefab;

    private List<UITierItem> tierItems = new List<UITierItem>();

    public void InitScroller(Dictionary<int, TierConfig> tiers, int gameMode, int forcedIdx, bool forChallenge)
    {
        tierEntries.Clear();
        foreach (TierConfig tierConfig in tiers.Values)
        {
            if ((int)tierConfig.GameplayType == gameMode && (!forChallenge || tierConfig.AvailableForChallenge))
            {
                tierEntries.Add(tierConfig);
            }
        }
        tierEntries.Sort((a, b) => a.ScrollIdx.CompareTo(b.ScrollIdx));

        Transform content = scrollerController.scrollerContent.transform;
        for (int i = tierItems.Count; i < tierEntries.Count; i++)
        {
            UITierItem item = Instantiate(tierItemPrefab, content);
            tierItems.Add(item);
        }
        for (int i = 0; i < tierItems.Count; i++)
        {
            bool used = i < tierEntries.Count;
            tierItems[i].gameObject.SetActive(used);
            if (used)
            {
                tierItems[i].Setup(tierEntries[i], gameObject);
                tierItems[i].BtnsEnabled = true;
            }
        }

        scrollerController.onActualItemIdxChanged.AddTarget(gameObject, "OnActualItemIdxChanged");
        scrollerController.Init();

        int idx = forcedIdx >= 0 ? forcedIdx : GetDefaultIdx();
        scrollerController.SetScrollActualItemIdx(Mathf.Clamp(idx, 0, Mathf.Max(0, tierEntries.Count - 1)));
    }

    private int GetDefaultIdx()
    {
        int forcedTierIdx = tierEntries.FindIndex(t => t.ID == UITiersPage.ForceToTierId);
        UITiersPage.ForceToTierId = -1;
        if (forcedTierIdx >= 0)
        {
            return forcedTierIdx;
        }

        int idx = 0;
        for (int i = 0; i < tierEntries.Count; i++)
        {
            if (tierEntries[i].LevelLock <= PlayerData.Instance.ActivityDetails.Level)
            {
                idx = i;
            }
        }
        return idx;
    }

    public void Reset()
    {
        for (int i = 0; i < tierItems.Count; i++)
        {
            tierItems[i].BtnsEnabled = false;
        }
    }

    public void OnActualItemIdxChanged(int idx)
    {
        for (int i = 0; i < tierEntries.Count && i < tierItems.Count; i++)
        {
            tierItems[i].OnItemChanged(i == idx);
        }
        btScrollLeft.gameObject.SetActive(idx > 0);
        btScrollRight.gameObject.SetActive(idx < tierEntries.Count - 1);
    }

    public void Signal_OnScrollLeftRelease()
    {
        scrollerController.GoToPrevious();
    }

    public void Signal_OnScrollRightRelease()
    {
        scrollerController.GoToNext();
    }
}
