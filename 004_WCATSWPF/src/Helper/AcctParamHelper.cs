using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Account-level parameters the server hands at login (QueryAcctParam): one value per
    /// (sub account type, sub account, key); an empty account type and account is the CATS
    /// account's own level.
    /// </summary>
    public class AcctParamHelper
    {
        private static readonly object _mutex = new object();
        private static AcctParamHelper _instance;
        private readonly Dictionary<(string, string, string), string> _params = new Dictionary<(string, string, string), string>();
        private readonly List<AcctParamItem> _items = new List<AcctParamItem>();

        /// <summary>True once the login's parameter list has been loaded (InitParams), until ResetParams.</summary>
        public bool IsInited { get; private set; }

        public static AcctParamHelper GetInstance()
        {
            lock (_mutex)
            {
                return _instance ??= new AcctParamHelper();
            }
        }

        public void InitParams(List<AcctParamItem> paramList)
        {
            lock (_mutex)
            {
                foreach (AcctParamItem ap in paramList ?? new List<AcctParamItem>())
                {
                    _items.Add(ap);
                    if (!string.IsNullOrEmpty(ap.paramKey))
                    {
                        _params[(ap.acctType ?? "", ap.acct ?? "", ap.paramKey)] = ap.paramValue;
                    }
                }
                IsInited = true;
            }
        }

        public void ResetParams()
        {
            lock (_mutex)
            {
                _params.Clear();
                _items.Clear();
                IsInited = false;
            }
        }

        /// <summary>The account's value of key, else the CATS account's, else "".</summary>
        public string GetParam(string key, string acctType, string acct)
        {
            lock (_mutex)
            {
                if (_params.TryGetValue((acctType ?? "", acct ?? "", key), out var value)
                    || _params.TryGetValue(("", "", key), out value))
                {
                    return value ?? "";
                }
                return "";
            }
        }

        /// <summary>The value GetParam gives for key, converted by convert (which also picks the default for an empty value).</summary>
        public T GetParam<T>(Func<string, T> convert, string key, string acctType = "", string acct = "")
        {
            return convert(GetParam(key, acctType, acct));
        }

        /// <summary>Every loaded parameter item of the given category.</summary>
        public List<AcctParamItem> GetParamListByCategory(string category)
        {
            lock (_mutex)
            {
                return _items.Where(p => p.category == category).ToList();
            }
        }

        /// <summary>The values of key set on the CATS account's own level.</summary>
        public List<string> GetParamByCatsAcct(string key)
        {
            lock (_mutex)
            {
                return _params.Where(p => p.Key.Item1 == "" && p.Key.Item2 == "" && p.Key.Item3 == key).Select(p => p.Value).ToList();
            }
        }
    }
}
