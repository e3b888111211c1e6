/*
 * Holds an upgrade Type with an int PriceList and a string CurrencyList. PrintDatas walks both
 * arrays, building comma-terminated local strings such as "10,20,"; a null array makes its loop
 * throw.
 */
using System;

/// <summary>
/// Purchase upgrade configuration.
/// </summary>
public class PurchaseUpgradesDataConfig
{
    public string Type;
    public int[] PriceList;
    public string[] CurrencyList;

    public void PrintDatas()
    {
        string priceString = string.Empty;
        foreach (int eachPrice in this.PriceList)
        {
            priceString = priceString + eachPrice + ",";
        }

        string currencyString = string.Empty;
        foreach (string eachCurrency in this.CurrencyList)
        {
            currencyString = currencyString + eachCurrency + ",";
        }
    }
}
