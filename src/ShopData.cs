/*
 * Caches one record per currency, loading its icon on the first request and returning that same
 * record afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop definitions: the currencies and their icons.
/// </summary>
public class ShopData
{
    public class CurrencyData
    {
        public Sprite Icon;
    }

    private Dictionary<Currency, CurrencyData> m_currencies = new Dictionary<Currency, CurrencyData>();

    public CurrencyData GetCurrency(Currency currency)
    {
        CurrencyData data;
        // A currency is cached even when Resources.Load finds no sprite, so its null icon stays
        // cached.
        if (!m_currencies.TryGetValue(currency, out data))
        {
            data = new CurrencyData();
            data.Icon = Resources.Load<Sprite>(currency.ToString());
            m_currencies[currency] = data;
        }
        return data;
    }
}
