// Stand-in for DeltaDNA's Product: the products spent or received in an event.
using System;
using System.Collections.Generic;

namespace DeltaDNA
{
    public class Product
    {
        internal readonly Dictionary<string, object> Params = new Dictionary<string, object>();

        public Product() { }

        public Product SetRealCurrency(string type, int amount)
        {
            Params["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            return Add("virtualCurrencies", "virtualCurrency", new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } });
        }

        public Product AddItem(string name, string type, int amount)
        {
            return Add("items", "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } });
        }

        Product Add(string listKey, string entryKey, Dictionary<string, object> entry)
        {
            if (!Params.TryGetValue(listKey, out object list)) Params[listKey] = list = new List<object>();
            ((List<object>)list).Add(new Dictionary<string, object> { { entryKey, entry } });
            return this;
        }

        static readonly HashSet<string> s_NoMinorUnit = new HashSet<string> { "BIF", "CLP", "DJF", "GNF", "ISK", "JPY", "KMF", "KRW", "PYG", "RWF", "UGX", "UYI", "VND", "VUV", "XAF", "XOF", "XPF" };
        static readonly HashSet<string> s_ThreeMinorDigits = new HashSet<string> { "BHD", "IQD", "JOD", "KWD", "LYD", "OMR", "TND" };

        /// <summary>The amount in the currency's smallest unit (ISO 4217), e.g. 4.99 USD -> 499.</summary>
        public static int ConvertCurrency(string code, decimal value)
        {
            int digits = s_NoMinorUnit.Contains(code ?? "") ? 0 : s_ThreeMinorDigits.Contains(code ?? "") ? 3 : 2;
            return decimal.ToInt32(Math.Round(value * (decimal)Math.Pow(10, digits)));
        }
    }
}
