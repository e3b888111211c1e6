using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page that deals cards out of a chest: spawns one card per place of the spawn setup, reveals
/// them on tap and keeps which prizes are still to be collected.
/// </summary>
public abstract class UICardsSpawnPage : UIPage
{
    [SerializeField]
    protected UICard cardPrefab;

    protected bool inputsEnabled;
    protected Transform CardsPositions;
    protected Transform CardsRoot;
    protected List<UICard> cards;
    protected List<UICard> nonCollectedPrizes = new List<UICard>();
    protected bool equippedItemsUpdated;
    protected bool allTokenShown;
    protected int tokenShownCount;
    protected int index;
    protected List<BoxItem> m_kReceivedItems = new List<BoxItem>();
    protected CardsSpawnSetup currrentSpawnSetup = CardsSpawnSetup.Invalid;
    protected Transform[] m_kEquipTokenPositions;

    protected abstract CardsSpawnSetup DefineSpawnSetup();

    protected abstract void OnAllTokensShown();

    protected abstract CustomizationItemRarity GetDefaultRarityType();

    public abstract bool ShouldTapCardsOnBack();

    public abstract bool ShouldExitOnBack();

    protected void RetrieveTokensSpawnPositions()
    {
        currrentSpawnSetup = DefineSpawnSetup();
        Transform setupRoot = CardsPositions != null ? CardsPositions.Find(currrentSpawnSetup.ToString()) : null;
        m_kEquipTokenPositions = new Transform[setupRoot != null ? setupRoot.childCount : 0];
        for (int i = 0; i < m_kEquipTokenPositions.Length; ++i)
        {
            m_kEquipTokenPositions[i] = setupRoot.GetChild(i);
        }
    }

    protected int GetTotalEquipTokensCount()
    {
        return m_kEquipTokenPositions != null ? m_kEquipTokenPositions.Length : 0;
    }

    protected UICard SpawnCard(Transform startTr)
    {
        if (cards == null)
        {
            cards = new List<UICard>();
        }
        if (index >= GetTotalEquipTokensCount())
        {
            return null;
        }

        UICard card = Object.Instantiate(cardPrefab, CardsRoot, false);
        card.gameObject.SetActive(true);
        card.transform.position = startTr.position;
        card.Initialize(m_kEquipTokenPositions[index], this, GetDefaultRarityType());
        cards.Add(card);
        nonCollectedPrizes.Add(card);
        ++index;
        return card;
    }

    int DealtCardsCount()
    {
        if (cards == null)
        {
            return 0;
        }
        return m_kReceivedItems != null && m_kReceivedItems.Count > 0 ? Mathf.Min(cards.Count, m_kReceivedItems.Count) : cards.Count;
    }

    public void TapCards()
    {
        int dealt = DealtCardsCount();
        for (int i = 0; i < dealt; ++i)
        {
            UICard card = cards[i];
            if (card != null && !card.HasStartedCollecting)
            {
                card.OnTokenClick();
                return;
            }
        }
    }

    public void PrizeCollected(UICard card)
    {
        if (!nonCollectedPrizes.Remove(card))
        {
            return;
        }
        UICardCurrency currency = card.cardContent as UICardCurrency;
        if (currency != null)
        {
            currency.Collect();
        }
    }

    public void OnEquipTokenShown(UICard card)
    {
        ++tokenShownCount;
        if (!allTokenShown && tokenShownCount >= DealtCardsCount())
        {
            allTokenShown = true;
            UpdateEquippedItems();
            OnAllTokensShown();
        }
    }

    public void RefreshCards()
    {
        if (cards == null)
        {
            return;
        }
        for (int i = 0; i < cards.Count; ++i)
        {
            if (cards[i] != null)
            {
                cards[i].Refresh();
            }
        }
    }

    protected virtual bool AreAllTokensReady()
    {
        int dealt = DealtCardsCount();
        if (dealt == 0)
        {
            return false;
        }
        for (int i = 0; i < dealt; ++i)
        {
            if (cards[i] == null || !cards[i].IsInPosition || !cards[i].DataReceived)
            {
                return false;
            }
        }
        return true;
    }

    protected bool AreAllTokensShown()
    {
        return allTokenShown;
    }

    // Items equipped from the cards (ball powers, clubs) are sent to the server once per chest.
    protected void UpdateEquippedItems()
    {
        if (equippedItemsUpdated)
        {
            return;
        }
        equippedItemsUpdated = true;
        Manager<PlayerCustomizationDataManager>.Get().SynchServer();
    }

    protected void ClearEquipTokens()
    {
        if (cards != null)
        {
            for (int i = 0; i < cards.Count; ++i)
            {
                if (cards[i] != null)
                {
                    Object.Destroy(cards[i].gameObject);
                }
            }
        }
        cards = null;
        nonCollectedPrizes.Clear();
        tokenShownCount = 0;
        index = 0;
    }
}
