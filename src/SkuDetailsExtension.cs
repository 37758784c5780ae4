/*
 * Returns a SKU's price as a plain decimal string for tracking. It reads price_amount_micros from
 * the SKU's JSON and divides by one million. For example, 1990000 becomes "1.99" with the
 * invariant culture. If the key is missing or parsing throws, it falls back to PriceValue; the
 * failure is only logged on Android.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JsonFx.Json;
using OnePF;

static public class SkuDetailsExtension
{
    static public string GetPriceValue (this SkuDetails self)
    {
        try
        {
            var dictionary = JsonReader.Deserialize<Dictionary<string, object>> (self.Json);
            object amountMicros;
            if (dictionary.TryGetValue ("price_amount_micros", out amountMicros))
            {
                var micro = Convert.ToDouble (amountMicros);
                var value = micro / 1000000.0;
                return value.ToString (CultureInfo.InvariantCulture);
            }
        }
        catch (Exception e)
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                Logger.WarnCh ("iap", "Failed to get price_amount_micros for tracking ", e);
            }
        }
        return self.PriceValue;
    }
}
