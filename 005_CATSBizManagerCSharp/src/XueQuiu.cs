/*
 * Describes portfolio updates. Each XueQiuPortfolioUpdate holds a portfolio id, a net value and a
 * list of symbol weight changes, each with its before and after weights and a time string.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    public class XueQuiuPortfolioPosiontUpdate
    {
        public String sSymbol;
        public double dblWeightBefore;
        public double dblWeightAfter;
        public String sDatetime;
    }

    public class XueQiuPortfolioUpdate
    {
        public string sPortfolioId;
        public double dblNetValue;

        public List<XueQuiuPortfolioPosiontUpdate> v_PositionUpdates =
            new List<XueQuiuPortfolioPosiontUpdate>();
    }
}
