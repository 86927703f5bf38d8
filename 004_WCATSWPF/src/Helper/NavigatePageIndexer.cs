/*
 * Indexes navigation pages by their spell and by their sub-page name, so a typed keyword finds
 * pages by prefix, by whole text or by any inner substring. Each kind of match has its own
 * character trie, six in all. CreateIndex fills fresh tries and then swaps them in, so Search
 * keeps working on the previous tries while a build runs. Search upper-cases the keyword, looks it
 * up in all six tries, merges the hits, filters them, and orders them by the rank of each page's
 * parent page type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.ViewModel;

namespace WCATSWPF.Helper
{
    public sealed class NavigatePageIndexer
    {
        private static NavigatePageIndexer instance = new NavigatePageIndexer();

        /// <summary>
        /// The shared instance built here starts with six empty tries until CreateIndex is called
        /// on it.
        /// </summary>
        private NavigatePageIndexer()
        {

        }
        public NavigatePageIndexer(List<NavigatePageInfo> pages)
        {
            if (pages != null)
            {
                this.CreateIndex(pages);
            }
        }

        public static NavigatePageIndexer GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// A trie node keyed by one character. Pages are stored on the node where the last
        /// character of an inserted key ends.
        /// </summary>
        internal class NavigatePageIndexTree
        {
            public NavigatePageIndexTree Parent { get; set; } = null;
            /// <summary>
            /// Joins keys from this node up to the root. The root's key is null, which concatenates
            /// as empty text, so a node reached by "A" then "B" gives "AB".
            /// </summary>
            public string FullPath
            {
                get
                {
                    string path = this.Key;
                    var node = this.Parent;
                    while (node != null)
                    {
                        path = node.Key + path;
                        node = node.Parent;
                    }
                    return path;
                }
            }

            public string Key { get; set; } = null;
            public Dictionary<string, NavigatePageIndexTree> Children { get; set; } = null;
            public HashSet<NavigatePageInfo> NavigatePages { get; set; } = null;

            /// <summary> 获取根据指定关键字查询的子节点</summary>
            public NavigatePageIndexTree GetChild(string key)
            {
                if (key == null || key.Length < 1)
                {
                    return null;
                }
                if (key.Length == 1)
                {
                    ///叶子节点判断
                    if (this.Children == null || !this.Children.ContainsKey(key))
                    {
                        return null;
                    }
                    return this.Children[key];
                }
                string childKey = key.Substring(0, 1);
                if (this.Children == null || !this.Children.ContainsKey(childKey))
                {
                    return null;
                }
                return this.Children[childKey].GetChild(key.Substring(1));
            }

            /// <summary>
            /// Empties this node's pages and every descendant, so emptied old tries no longer hold
            /// references to the pages.
            /// </summary>
            public void Clear()
            {
                this.NavigatePages?.Clear();
                this.Children?.Keys.ToList().ForEach(key => this.Children[key].Clear());
                this.Children?.Clear();
            }
        }

        private NavigatePageIndexTree treePageSpellBuild = null;
        private NavigatePageIndexTree treePageAllSpellBuild = null;
        private NavigatePageIndexTree treePageMiddleSpellBuild = null;
        private NavigatePageIndexTree treePageNameBuild = null;
        private NavigatePageIndexTree treePageAllNameBuild = null;
        private NavigatePageIndexTree treePageMiddleNameBuild = null;

        private NavigatePageIndexTree treePageSpell = new NavigatePageIndexTree();
        private NavigatePageIndexTree treePageAllSpell = new NavigatePageIndexTree();
        private NavigatePageIndexTree treePageMiddleSpell = new NavigatePageIndexTree();
        private NavigatePageIndexTree treePageName = new NavigatePageIndexTree();
        private NavigatePageIndexTree treePageAllName = new NavigatePageIndexTree();
        private NavigatePageIndexTree treePageMiddleName = new NavigatePageIndexTree();

        /// <summary>
        /// Inserts every page into the six build tries, then points the live fields at them. The
        /// previous tries are gathered into treeList before the swap, so only the old trees are
        /// cleared afterwards. `pages` must not be null.
        /// </summary>
        public void CreateIndex(List<NavigatePageInfo> pages)
        {
            this.treePageSpellBuild = new NavigatePageIndexTree();
            this.treePageMiddleSpellBuild = new NavigatePageIndexTree();
            this.treePageAllSpellBuild = new NavigatePageIndexTree();
            this.treePageNameBuild = new NavigatePageIndexTree();
            this.treePageMiddleNameBuild = new NavigatePageIndexTree();
            this.treePageAllNameBuild = new NavigatePageIndexTree();
            pages.ForEach(p =>
            {
                this.PutNavigatePage(p);
            });
            //赋值、清空
            var treeList = new List<NavigatePageIndexTree>() { treePageSpell, treePageMiddleSpell, treePageAllSpell, treePageName, treePageMiddleName, treePageAllName};
            treePageSpell = treePageSpellBuild;
            treePageMiddleSpell = treePageMiddleSpellBuild;
            treePageAllSpell = treePageAllSpellBuild;
            treePageName = treePageNameBuild;
            treePageMiddleName = treePageMiddleNameBuild;
            treePageAllName = treePageAllNameBuild;
            treeList.ForEach(x => x.Clear());
            treeList.Clear();
        }

        /// <summary>
        /// `keyword` must not be null. Name keys are stored without upper-casing, so the name tries
        /// match only where the keyword's characters are unchanged by ToUpper.
        /// </summary>
        public IEnumerable<NavigatePageInfo> Search(string keyword, Predicate<NavigatePageInfo> filter = null)
        {
            keyword = keyword.ToUpper();
            var tempResult = this.SearchTree(keyword, treePageSpell);
            // Union removes pages that are found in more than one trie, so each page appears once.
            tempResult = tempResult.Union(this.SearchTree(keyword, treePageMiddleSpell));
            tempResult = tempResult.Union(this.SearchTree(keyword, treePageAllSpell));
            tempResult = tempResult.Union(this.SearchTree(keyword, treePageName));
            tempResult = tempResult.Union(this.SearchTree(keyword, treePageMiddleName));
            tempResult = tempResult.Union(this.SearchTree(keyword, treePageAllName));
            if (filter != null)
            {
                tempResult = tempResult.Where(x => filter(x));
            }
            // OrderBy is stable, so pages with equal rank keep the order in which the union
            // produced them.
            return tempResult.OrderBy(x => x, new NavigatePageComparer(keyword));
        }

        /// <summary>
        /// Returns the page set stored on the exact node for the whole keyword. An empty array is
        /// returned when the path is missing or the node holds no pages.
        /// </summary>
        private IEnumerable<NavigatePageInfo> SearchTree(string keyword, NavigatePageIndexTree tree)
        {
            var node = tree.GetChild(keyword);
            if (node != null && node.NavigatePages != null)
            {
                return node.NavigatePages;
            }

            return (new NavigatePageInfo[0]).AsEnumerable<NavigatePageInfo>();
        }

        private class NavigatePageComparer : IComparer<NavigatePageInfo>
        {
            /// <summary>
            /// A higher number sorts earlier. Types missing from this table rank 0, the same as
            /// UnKnown.
            /// </summary>
            private static Dictionary<NavigateParentPageType, int> pageTypeRank = new Dictionary<NavigateParentPageType, int>();
            private string keyword;

            static NavigatePageComparer()
            {
                pageTypeRank[NavigateParentPageType.Personal] = 95;
                pageTypeRank[NavigateParentPageType.CSFrame] = 90;
                pageTypeRank[NavigateParentPageType.Strategy] = 85;
                pageTypeRank[NavigateParentPageType.Trade] = 80;
                pageTypeRank[NavigateParentPageType.HQ] = 75;
                pageTypeRank[NavigateParentPageType.OTC] = 70;
                pageTypeRank[NavigateParentPageType.SecuritiesLend] = 65;
                pageTypeRank[NavigateParentPageType.PythonBackTest] = 60;
                pageTypeRank[NavigateParentPageType.LocalTickTest] = 55;
                pageTypeRank[NavigateParentPageType.CSJavaFrame] = 50;
                pageTypeRank[NavigateParentPageType.UnKnown] = 0;
            }

            public NavigatePageComparer(string keyword)
            {
                this.keyword = keyword;
            }

            private int GetRank(NavigatePageInfo page)
            {
                if (!pageTypeRank.ContainsKey(page.PageType))
                {
                    return 0;
                }
                return pageTypeRank[page.PageType];
            }

            /// <summary>
            /// Subtracting x's rank from y's puts higher ranks first. For example, Personal (95)
            /// against Trade (80) gives 80 - 95 = -15, so Personal sorts first.
            /// </summary>
            public int Compare(NavigatePageInfo x, NavigatePageInfo y)
            {
                int v1 = this.GetRank(x);
                int v2 = this.GetRank(y);
                return v2 - v1;
            }
        }

        /// <summary>
        /// Pages with a null or blank parent or sub-page name are not indexed at all.
        /// </summary>
        private void PutNavigatePage(NavigatePageInfo page)
        {
            if (page == null || page.ParentPageName.IsNullOrEmptyOrWhiteSpace() || page.SubPageName.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            string spell = page.SubPageSpell.ToUpper();
            // Starts at length 1 and stops before the full length, so "ABC" adds only "A" and
            // "AB". The whole spell goes into the AllSpell trie instead.
            for(int i = 1; i < spell.Length; ++i)
            {
                this.DoPutNavigatePage(treePageSpellBuild, spell.Substring(0, i), page);
            }
            this.DoPutNavigatePage(treePageAllSpellBuild, page.SubPageSpell.ToUpper(), page);

            // Substrings starting at every position except the last; for "ABC" this gives A, AB,
            // ABC, B and BC. They are upper-cased like the other spell keys.
            for (int i = 0; i < page.SubPageSpell.Length - 1; ++i)
            {                
                for (int j = 1; j <= page.SubPageSpell.Length; ++j)
                {
                    if (i + j > page.SubPageSpell.Length)
                    {
                        //越界
                        break;
                    }
                    string keyspell = page.SubPageSpell.Substring(i, j).ToUpper();
                    this.DoPutNavigatePage(treePageMiddleSpellBuild, keyspell, page);
                }
            }

            string name = page.SubPageName;
            // At i = 0 the key is empty, and DoPutNavigatePage ignores it, so the name keys are
            // the prefixes of length 1 up to length minus 1. For "XYZ", these are "X" and "XY".
            for (int i = 0; i < name.Length; ++i)
            {
                this.DoPutNavigatePage(treePageNameBuild, name.Substring(0, i), page);
            }
            this.DoPutNavigatePage(treePageAllNameBuild, page.SubPageName, page);

            for (int i = 0; i < page.SubPageName.Length - 1; ++i)
            {
                // Unlike the spell loop, j starts at 0, but the empty substring it produces is
                // ignored. The keys therefore match the spell case: every substring that starts
                // before the last character.
                for (int j = 0; j <= page.SubPageName.Length; ++j)
                {
                    if (i + j > page.SubPageName.Length)
                    {
                        //越界
                        break;
                    }
                    string keyname = page.SubPageName.Substring(i, j);
                    this.DoPutNavigatePage(treePageMiddleNameBuild, keyname, page);
                }
            }
        }

        /// <summary>
        /// Walks or creates one child per character and links each new node to its parent with its
        /// key. The page is added to the node for the final character. Because that store is a
        /// HashSet, inserting the same page twice under one key keeps one entry.
        /// </summary>
        private void DoPutNavigatePage(NavigatePageIndexTree node, string key, NavigatePageInfo page)
        {
            if (node == null || key == null || key.Length < 1 || page == null)
            {
                return;
            }
            string childKey = key.Substring(0, 1);
            if (node.Children == null)
            {
                node.Children = new Dictionary<string, NavigatePageIndexTree>();
            }
            NavigatePageIndexTree childNode = null;
            if (node.Children.ContainsKey(childKey))
            {
                childNode = node.Children[childKey];
            }
            else
            {
                childNode = new NavigatePageIndexTree();
                childNode.Parent = node;
                childNode.Key = childKey;
                node.Children[childKey] = childNode;
            }

            if (key.Length == 1)
            {
                if (childNode.NavigatePages == null)
                {
                    childNode.NavigatePages = new HashSet<NavigatePageInfo>();
                }
                childNode.NavigatePages.Add(page);
            }
            else
            {
                this.DoPutNavigatePage(childNode, key.Substring(1), page);
            }
        }
    }
}
