/*
 * Keeps three character trees over a commodity list, so a typed keyword can match a commodity's
 * name spelling, its full code, or parts of its code without the exchange. CreateIndex only queues
 * a list. A background task started by the constructor builds fresh trees from each queued list,
 * swaps them in, and clears the old ones under the index lock. Search looks the keyword up in the
 * three current trees, merges the hits, applies an optional filter and orders them with
 * CommodityComparer. CodeHelper separately strips a trailing dot-and-letters suffix from a code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Google.FlatBuffers;

namespace WCATSWPF.Helper
{
    public sealed class CommodityIndexer
    {
        /// <summary>
        /// Built at type initialisation, which also starts the background build task. Until a list
        /// has been queued and built, Search finds nothing.
        /// </summary>
        static CommodityIndexer instance = new CommodityIndexer();
        static object _InitedIndexFuncMutex = new object();
        static bool _InitedIndexFunc = false;
        /// <summary>
        /// The Build trees are filled by PutCommodity during a rebuild and then become the live
        /// trees.
        /// </summary>
        CommodityIndexTree treeSymbolNoExchBuild;
        CommodityIndexTree treeSymbolWithExchBuild;
        CommodityIndexTree treeSymbolNameBuild;
        /// <summary>
        /// Live trees read by Search: substrings of the stripped symbol, the full code, and
        /// prefixes of the name spelling.
        /// </summary>
        CommodityIndexTree treeSymbolNoExch = new CommodityIndexTree();
        CommodityIndexTree treeSymbolWithExch = new CommodityIndexTree();
        CommodityIndexTree treeSymbolName = new CommodityIndexTree();
        /// <summary>
        /// Lists waiting to be indexed. Each list is built in full, one after another, on the
        /// background task.
        /// </summary>
        BlockingCollection<List<Commodity>> _CommodityIndexList = new BlockingCollection<List<Commodity>>();
        readonly object _IndexMutex = new object();

        CommodityIndexer()
        {
            Task.Factory.StartNew(CreateIndexFunc);

        }

        /// <summary>
        /// Starts its own background builder and queues the given list, so the index is not ready
        /// when the constructor returns.
        /// </summary>
        public CommodityIndexer(List<Commodity> commodities)
        {
            Task.Factory.StartNew(CreateIndexFunc);

            if(commodities != null)
            {
                CreateIndex(commodities);
            }
        }

        public static  CommodityIndexer GetInstance()
        {
            return CommodityIndexer.instance;
        }

        /// <summary>
        /// Only enqueues, so a Search right after this call can still see the previous trees.
        /// </summary>
        public void CreateIndex(List<Commodity> commodities)
        {
            _CommodityIndexList.Add(commodities);
        }

        /// <param name="acctType">The account type the search is made for ("ALL" or empty for any);
        /// the trees hold every market's commodities, so the filter alone narrows the result.</param>
        public IEnumerable<Commodity> Search(string keyword, Predicate<Commodity> filter=null, string acctType = null)
        {
            // The trees are keyed by upper-case characters, so matching ignores case.
            keyword = keyword.ToUpper();
            
            // Reads whichever tree is current; a rebuild may swap it at any time, and the old
            // trees are cleared only under the same lock, so results are copied out inside it.
            IEnumerable<Commodity> result;
            lock (_IndexMutex)
            {
                result = SearchTree(keyword, this.treeSymbolNoExch);

                // Union drops repeats under Commodity's equality, so a commodity found in several
                // trees appears once.
                result = result.Union(SearchTree(keyword, this.treeSymbolName));

                result = result.Union(SearchTree(keyword, this.treeSymbolWithExch)).ToList();
            }
            
            if(filter != null) {
                // The filter runs lazily, when the caller enumerates the result.
                result = result.Where(x => filter(x));

            }
            return result.OrderBy(x => x, new CommodityComparer(keyword));
        }

        /// <summary>
        /// Returns the commodities stored at the node reached by the whole keyword. A missing path
        /// or an empty keyword gives an empty array.
        /// </summary>
        IEnumerable<Commodity> SearchTree(string keyword, CommodityIndexTree tree)
        {
            var node = tree.GetChild(keyword);
            if(node != null && node.Commodities != null) {
                return node.Commodities;
            }
            return new Commodity[0];
        }

        /// <summary>
        /// Fills new trees from the whole list, swaps them into the live fields, then empties the
        /// previous trees.
        /// </summary>
        void DoCreateIndex(List<Commodity> commodities)
        {
            this.treeSymbolNoExchBuild = new  CommodityIndexTree();
            this.treeSymbolWithExchBuild = new CommodityIndexTree();
            this.treeSymbolNameBuild = new CommodityIndexTree();

            commodities.ForEach(c => {
                this.PutCommodity(c);
            });

            // References to the outgoing trees. They are cleared under _IndexMutex, so a Search
            // holding the lock never reads a tree while it is being emptied.
            var toClear = new List<CommodityIndexTree>() {this.treeSymbolNoExch, this.treeSymbolWithExch, this.treeSymbolName};
            this.treeSymbolNoExch = this.treeSymbolNoExchBuild;
            this.treeSymbolWithExch = this.treeSymbolWithExchBuild;
            this.treeSymbolName = this.treeSymbolNameBuild;

            lock (_IndexMutex)
            {
                toClear.ForEach(x => x.Clear());
            }
            toClear.Clear();  
        }

        /// <summary>
        /// Runs for the life of the process. GetConsumingEnumerable blocks until a list arrives, so
        /// builds happen in the order lists were queued. Any exception ends the loop; it is logged,
        /// and if a WPF application is running the user is shown a message and the app is closed.
        /// </summary>
        void CreateIndexFunc()
        {
            try
            {
                while (true) {
                    foreach (var item in _CommodityIndexList.GetConsumingEnumerable()) {
                      
                        this.DoCreateIndex(item);
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                WHelper.Log(Const.LogLevel.Info, "CommodityIndexer Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                       
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalSituationOccurred", WordsType.Sentence, null) + ex.Message + ResourcesHelper.GetResource("Res_PleaseExitTheProgramAndTryAgain"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.OK, true);

                        System.Threading.Thread.Sleep(500);
                        App.DoCloseApp(true);
                        System.Windows.Application.Current.Shutdown();
                    }));
                }
            }
        }
        /// <summary>
        /// Indexes one commodity into all three build trees. The name tree gets every prefix of the
        /// spelling, and the full-code tree gets only the whole code. The stripped-symbol tree gets
        /// substrings whose start runs from 0 to one before the last position; for "ABC" these are
        /// A, AB, ABC, B and BC.
        /// </summary>
        void PutCommodity(Commodity commodity)
        {
            if (commodity == null) {
                return;
            }

            
            string spell = commodity.m_strCommoditySpell.ToUpper();
            for(int i = 1; i <= spell.Length; i++) {
                this.DoPutCommodity(this.treeSymbolNameBuild, spell.Substring(0, i), commodity);
            }
           
            this.DoPutCommodity(this.treeSymbolWithExchBuild, commodity.m_strCommodityCode.ToUpper(), commodity);

            string symbol = WHelper.RipExchange(commodity.m_strCommodityCode).ToUpper();
            for (int i = 0; i < symbol.Length - 1; i++)
            {
                for(int j =1; j <= symbol.Length; j++)
                {
                    if (i + j <= symbol.Length)
                    {
                        string subtr = symbol.Substring(i, j);
                        this.DoPutCommodity(this.treeSymbolNoExchBuild, subtr, commodity);
                    }
                }
            }
        }

        /// <summary>
        /// Walks or creates one child per character of key and adds the commodity to the set at the
        /// node of the key's last character. For example, "AB" lands in the set under A then B,
        /// which is exactly where GetChild("AB") looks.
        /// </summary>
        void DoPutCommodity(CommodityIndexTree node, string key, Commodity commodity)
        {
            if (node == null || key == null || key.Length < 1 || commodity == null) {
                return;
            }

            var first = key.Substring(0, 1);
            if (node.Children == null) {
                node.Children = new Dictionary<string, CommodityIndexTree>();
            }
            CommodityIndexTree child = null;
            if (node.Children.ContainsKey(first)) {
                child = node.Children[first];
            }
            else {
                child = new CommodityIndexTree();
                child.Parent = node;
                child.Key = first;
                node.Children[first] = child;
            }

            if (key.Length == 1) {
                if (child.Commodities == null) {
                    child.Commodities = new HashSet<Commodity>();
                }
                child.Commodities.Add(commodity);
            }
            else {
                this.DoPutCommodity(child, key.Substring(1), commodity);
            }
        }

        /// <summary>
        /// Orders search results by descending rank, then by code.
        /// </summary>
        class CommodityComparer : IComparer<Commodity>
        {
            /// <summary>
            /// Weight per commodity type code; codes not listed here add 0.
            /// </summary>
            static Dictionary<string, int> comTypeRank;

            static CommodityComparer()
            {
                comTypeRank = new Dictionary<string, int>();
                comTypeRank["01"] = 90; //股票
                comTypeRank["03"] = 80; // 指数
                comTypeRank["02"] = 70; // 债券
                comTypeRank["05"] = 60; // ETF 基金
                comTypeRank["06"] = 50; // ETF LOF 基金
                comTypeRank["99"] = 40;
                comTypeRank["04"] = 30; // 场内货币
            }

            string keyword;

            public CommodityComparer(string keyword)
            {
                this.keyword = keyword;
            }

            static bool IsInt(string str)
            {
                int ret;
                return int.TryParse(str, out ret);
            }

            /// <summary>
            /// Rank is the sum of a keyword-match score, a type weight and a bonus of 1 for
            /// stock-type commodities on SH or SZ. A numeric keyword of 3 digits is compared with
            /// "600" plus the keyword, and one of 4 digits with "00" plus it, against the code
            /// without exchange; equality scores 100. Otherwise the score is 90 when the code's
            /// first character equals the keyword's. For example, keyword "123" against a type 01
            /// commodity whose stripped code is "600123" scores 100 + 90, plus 1 if it is a stock
            /// on SH or SZ.
            /// </summary>
            int GetRank(Commodity commodity)
            {
                int rankSymbolMatch = 0;
                int rankTypeWeight = 0;
                int rankStockExchange = 0;

                if (keyword != null) {
                    
                    if (IsInt(keyword)) {
                        var matchSymbol = keyword.Length == 3 ? "600" + keyword : (keyword.Length == 4 ? "00" + keyword : "");
                        rankSymbolMatch = WHelper.RipExchange(commodity.m_strCommodityCode) == matchSymbol ? 100 : 0;
                    }

                    if (rankSymbolMatch != 100) {
                        rankSymbolMatch = (commodity.m_strCommodityCode.ToUpper()[0] == keyword[0] ? 90 : 0);
                    }

                }
                rankTypeWeight =  comTypeRank.ContainsKey(commodity.m_strCommodityType) ? comTypeRank[commodity.m_strCommodityType] : 0;

                switch (commodity.m_strExchange)
                {
                    case "SH":
                    case "SZ":

                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK) //股票
                        {
                            rankStockExchange = 1;
                        }
                        break;

                }

                return rankSymbolMatch + rankTypeWeight + rankStockExchange;
            }

            /// <summary>
            /// Higher rank sorts first, since cy - cx is negative when x ranks higher. Equal ranks
            /// fall back to a string comparison of the full codes.
            /// </summary>
            public int Compare(Commodity x, Commodity y)
            {
                var cx = GetRank(x);
                var cy = GetRank(y);

                if(cx == cy) {
                    return x.m_strCommodityCode.CompareTo(y.m_strCommodityCode);
                }
                return cy - cx;
            }
        }

        /// <summary>
        /// Trie node: Children maps one upper-case character to the next node, and Commodities
        /// holds the items whose indexed key ends at this node. The root has no Key.
        /// </summary>
        internal class CommodityIndexTree
        {
            public CommodityIndexTree Parent { get; set; }
            /// <summary>
            /// Rebuilds the key path by prepending each ancestor's Key; the root's null Key adds
            /// nothing to the string.
            /// </summary>
            public string FullPath { get
                {
                    string result = this.Key;
                    for (var parent = this.Parent;  parent != null; parent = parent.Parent) {
                        result = parent.Key + result;
                    }
                    return result;
                }
            }
            public string Key { get; set; }
            public Dictionary<string, CommodityIndexTree> Children { get; set; }
            public HashSet<Commodity> Commodities { get; set; }

            /// <summary>
            /// Follows key one character per level and returns the node at its last character, or
            /// null if any step is missing or the key is empty.
            /// </summary>
            public CommodityIndexTree GetChild(string key)
            {
                if(key == null || key.Length < 1) {
                    return null;
                }

                if(key.Length == 1) {
                    if(this.Children == null || !this.Children.ContainsKey(key)) {
                        return null;
                    }
                    return this.Children[key];
                }

                var first = key.Substring(0, 1);
                if (this.Children == null || !this.Children.ContainsKey(first)) {
                    return null;
                }

                return  this.Children[first].GetChild(key.Substring(1));
            }

            /// <summary>
            /// Empties this node's set and, depth first, every descendant, then drops the children;
            /// used to empty the old trees after a rebuild.
            /// </summary>
            public void Clear()
            {
                if(this.Commodities != null) {
                    this.Commodities.Clear();
                }

                if (this.Children != null) {
                    var keys = this.Children.Keys.ToList();
                    keys.ForEach(key =>{
                        this.Children[key].Clear();
                    });
                    this.Children.Clear();
                }
            }
        }
    }

    static class CodeHelper
    {
        /// <summary>
        /// Returns the code without a trailing dot-and-letters suffix: "ABC.XY" gives "ABC", while
        /// "A.B1" and codes with no dot come back unchanged. Null or empty input gives an empty
        /// string.
        /// </summary>
        internal static string GetPureCode(string commodityCode)
        {
            if (string.IsNullOrEmpty(commodityCode))
            {
                return string.Empty;
            }
            var match = ExchangeSuffixRegex.Match(commodityCode);
            if (match.Success)
            {
                return commodityCode.Substring(0, match.Index);
            }
            return commodityCode;
        }

        /// <summary>
        /// Anchored at the end, so only the final suffix is cut: "A.B.CD" becomes "A.B".
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex ExchangeSuffixRegex = new System.Text.RegularExpressions.Regex(@"(\.[A-Za-z]+)$");
    }
}
