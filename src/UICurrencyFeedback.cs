using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flies coins or gems from a prize to the header, which adds each arrival to the balance it shows.
/// </summary>
public class UICurrencyFeedback : UISharedObject
{
    [SerializeField] private UICurrency softCurrencyPrefab;
    [SerializeField] private UICurrency hardCurrencyPrefab;
    [SerializeField] private int maxCurrencyObjects = 10;
    [SerializeField] private float flyDuration = 0.6f;
    [SerializeField] private float delayBetweenObjects = 0.05f;

    private static int lastAnimationID;

    private readonly List<UICurrency> flying = new List<UICurrency>();
    private readonly List<UICurrency> pool = new List<UICurrency>();
    private readonly Dictionary<UICurrency, UICurrencyAnimationData> flyingAnims = new Dictionary<UICurrency, UICurrencyAnimationData>();
    private readonly Dictionary<UICurrencyAnimationData, bool> ignoreTextUpdates = new Dictionary<UICurrencyAnimationData, bool>();

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.SpecialNotice;
    }

    public void AddCurrency(int totalBeforeAdding, int amount, UICurrency.CurrencyTypes currencyType, Vector3 spawnPosition, bool ignoreTextUpdate = true)
    {
        UIHeader header = UIManager.Instance.Get<UIHeader>();
        int objectsNumber = Mathf.Clamp(amount, 1, maxCurrencyObjects);

        UICurrencyAnimationData animData = new UICurrencyAnimationData();
        animData.AnimationID = ++lastAnimationID;
        animData.AnimCurrencyType = currencyType;
        animData.CurrencyObjectsNumber = objectsNumber;
        animData.TotalBeforeAdding = (ulong)Mathf.Max(totalBeforeAdding, 0);
        animData.AmountToAdd = (ulong)Mathf.Max(amount, 0);
        animData.PartialToAdd = animData.AmountToAdd / (ulong)objectsNumber;
        header.SetupCurrencyAnim(currencyType, animData);
        ignoreTextUpdates[animData] = ignoreTextUpdate;

        Vector3 target = currencyType == UICurrency.CurrencyTypes.Soft ? header.GetSoftCurrencyPosition() : header.GetHardCurrencyPosition();
        for (int i = 0; i < objectsNumber; i++)
        {
            UICurrency currency = GetCurrencyObject(currencyType);
            flying.Add(currency);
            flyingAnims[currency] = animData;
            currency.Fly(spawnPosition, target, i * delayBetweenObjects, flyDuration, OnCurrencyArrived);
        }
    }

    /// <summary>
    /// Lands every flying object at once, so the header shows the final balances.
    /// </summary>
    public void StopFeedbackAnimation()
    {
        UICurrency[] all = flying.ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            all[i].Arrive();
        }
    }

    private UICurrency GetCurrencyObject(UICurrency.CurrencyTypes currencyType)
    {
        UICurrency prefab = currencyType == UICurrency.CurrencyTypes.Soft ? softCurrencyPrefab : hardCurrencyPrefab;
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].name == prefab.name)
            {
                UICurrency pooled = pool[i];
                pool.RemoveAt(i);
                return pooled;
            }
        }
        UICurrency created = Instantiate(prefab, transform);
        created.name = prefab.name;
        return created;
    }

    private void OnCurrencyArrived(UICurrency currency)
    {
        UICurrencyAnimationData animData = flyingAnims[currency];
        flyingAnims.Remove(currency);
        flying.Remove(currency);
        pool.Add(currency);

        bool ignoreTextUpdate = ignoreTextUpdates[animData];
        if (animData.CurrencyObjectsNumber <= 1)
        {
            ignoreTextUpdates.Remove(animData);
        }

        UIHeader header = UIManager.Instance.Get<UIHeader>();
        if (animData.AnimCurrencyType == UICurrency.CurrencyTypes.Soft)
        {
            header.AddSoftCurrencyOnArrive(animData, ignoreTextUpdate);
        }
        else
        {
            header.AddHardCurrencyOnArrive(animData, ignoreTextUpdate);
        }
    }
}
