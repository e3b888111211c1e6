using System;

// The player's coins (soft) and gems (hard), with the values before the last change.
public class CurrenciesData
{
    public CurrenciesData(ulong softCurrency, ulong hardCurrency)
    {
        SoftCurrency = PrevSoftCurrency = softCurrency;
        HardCurrency = PrevHardCurrency = hardCurrency;
    }

    public ulong SoftCurrency { get; private set; }
    public ulong HardCurrency { get; private set; }
    public ulong PrevSoftCurrency { get; private set; }
    public ulong PrevHardCurrency { get; private set; }

    public void AddSoftCurrency(int amount)
    {
        SetSoftCurrency(Change(SoftCurrency, amount));
    }

    public void AddHardCurrency(int amount)
    {
        SetHardCurrency(Change(HardCurrency, amount));
    }

    public void SpendSoftCurrency(int amount)
    {
        SetSoftCurrency(Change(SoftCurrency, -amount));
    }

    public void SpendHardCurrency(int amount)
    {
        SetHardCurrency(Change(HardCurrency, -amount));
    }

    public bool CanAfford(CostData.CurrencyTypes type, int amount)
    {
        ulong owned = type == CostData.CurrencyTypes.SoftCurrency ? SoftCurrency : HardCurrency;
        return amount <= 0 || owned >= (ulong)amount;
    }

    public void SetSoftCurrency(ulong value)
    {
        PrevSoftCurrency = SoftCurrency;
        SoftCurrency = value;
    }

    public void SetHardCurrency(ulong value)
    {
        PrevHardCurrency = HardCurrency;
        HardCurrency = value;
    }

    private static ulong Change(ulong value, int delta)
    {
        return (ulong)Math.Max(0L, (long)value + delta);
    }
}
