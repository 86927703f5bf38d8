/*
 * Builds the preview text for a grid parameter set. It produces a ladder of grid prices from
 * GridHigh down to GridLow with a resource sentence between levels, and a summary of how many
 * algorithm sheets will be created and how many shares each holds. All text is computed once in
 * the constructor from the parameters passed in, and the three strings are bindable properties.
 * Equal style spaces the prices evenly and splits BuyBackQty evenly; unequal style reads the price
 * nodes and per-sheet quantities from comma-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.GYBB
{
    public class GYBBPreViewViewModel : CloseableViewModel
    {
        private string _TipsContent;
        public string TipsContent
        {
            get => _TipsContent;
            set
            {
                if (_TipsContent != value)
                {
                    _TipsContent = value;
                    OnPropertyChanged(nameof(TipsContent));
                }
            }
        }
        private string _GridContend;
        public string GridContend
        {
            get => _GridContend;
            set
            {
                if (_GridContend != value)
                {
                    _GridContend = value;
                    OnPropertyChanged(nameof(GridContend));
                }
            }
        }

        private string _AttachContend;
        public string AttachContend
        {
            get => _AttachContend;
            set
            {
                if (_AttachContend != value)
                {
                    _AttachContend = value;
                    OnPropertyChanged(nameof(AttachContend));
                }
            }
        }

        public GYBBPreViewViewModel(GYBBParam Param)
        {
            // With a null parameter set, the constructor returns early and all three texts stay
            // null.
            if (Param == null)
                return;
            TipsContent = ResourcesHelper.GetResource("Res_TipsContent");
            CalculateContend(Param);
        }

        private void CalculateContend(GYBBParam Param)
        {
            StringBuilder sb = new StringBuilder();
            //每一格价差
            double perGridChangePrice = (Param.GridHigh - Param.GridLow) / Param.GridNum;
            double changePrice = Param.GridHigh;
            // Decimal places come from the tick size's string form: "0.01" has length 4 and its
            // dot at index 1, so 4 - 2 = 2 and prices print with "f2".
            int size = Param.CurrentSymbolTickSize.ToString().Length - (Param.CurrentSymbolTickSize.ToString().IndexOf(".") + 1);
            if (string.Equals(Param.Style, GYBBParam._Equal))
            {
                // Writes GridNum + 1 price lines. Index 0 is GridHigh with the stop-repurchase
                // label, index GridNum is GridLow with the full-speed label, and each index
                // between subtracts one step first. The example above prints 10.00, 9.50, 9.00,
                // 8.50 and 8.00.
                for (int i = 0; i < Param.GridNum + 1; i++)
                {
                    if (i == 0)
                    {
                        sb.Append(Param.GridHigh.ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------");
                        sb.Append("(" + ResourcesHelper.GetResource("Res_Stoprepurchaseprice") + ")" + "\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");
                        sb.Append("\r\n");
                    }
                    else if (i == Param.GridNum)
                    {
                        sb.Append(Param.GridLow.ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------");
                        sb.Append("(" + ResourcesHelper.GetResource("Res_Fullspeedrepurchaseprice") + ")" + "\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");

                    }
                    else
                    {
                        // changePrice starts at GridHigh, so the first middle line is one step
                        // below it.
                        changePrice -= perGridChangePrice;
                        sb.Append(changePrice.ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");
                        sb.Append("\r\n");
                    }
                }
                GridContend = sb.ToString();
                // Each sheet gets BuyBackQty / (GridNum + 1) by integer division, so 1003 shares
                // over 5 sheets shows 200 each, and the remainder of 3 appears nowhere.
                AttachContend = $"{ResourcesHelper.GetResource("Res_Attachmentamongthemthereare", WordsType.BeforeNumber)}{Param.GridNum + 1}{ResourcesHelper.GetResource("Res_algorithmsheets", WordsType.AfterNumber)}，" +
                    $"{ResourcesHelper.GetResource("Res_eachofwhichhas", WordsType.BeforeNumber)}{(Param.BuyBackQty / (Param.GridNum + 1)).ToString("0")}{ResourcesHelper.GetResource("Res_Shares", WordsType.AfterNumber)}.";
            }
            else if (string.Equals(Param.Style, GYBBParam._Unequal))
            {
                StringBuilder subsb = new StringBuilder();
                List<double> gridPriceNodeList = new List<double>();

                // GridHigh and GridLow are always in the node list; extra nodes are read only when
                // GridNum is above 1.
                gridPriceNodeList.Add(Param.GridHigh);
                gridPriceNodeList.Add(Param.GridLow);
                if (Param.GridNum > 1)
                {
                    // The normalised string is written back to the caller's Param: full-width
                    // characters become half-width, surrounding spaces go, then leading and
                    // trailing commas are removed.
                    Param.OtherPriceNode = GYBBParam.ToDBC(Param.OtherPriceNode).Trim().TrimEnd(',').TrimStart(',');
                    if (Param.OtherPriceNode.Contains(","))
                    {
                        var split = Param.OtherPriceNode.Split(',');
                        foreach (var item in split)
                        {
                            gridPriceNodeList.Add(double.Parse(item));
                        }
                    }
                    else
                    {
                        gridPriceNodeList.Add(double.Parse(Param.OtherPriceNode));
                    }
                }
                // Sorting in descending order makes list index match grid index: high 10, low 8
                // and nodes "9.5,9" give 10, 9.5, 9, 8, and with GridNum 3 the middle lines print
                // 9.5 and 9.
                gridPriceNodeList.Sort((x, y) => { return -x.CompareTo(y); });
                // AlgoQty is normalised and written back the same way, then split on commas; the
                // loop reads algoQtyList[i] for sheet i from 0 to GridNum.
                Param.AlgoQty = GYBBParam.ToDBC(Param.AlgoQty).Trim().TrimEnd(',').TrimStart(',');
                List<int> algoQtyList = new List<int>();
                if (Param.AlgoQty.Contains(","))
                {
                    var split = Param.AlgoQty.Split(',');
                    foreach (var item in split)
                    {
                        algoQtyList.Add(int.Parse(item));
                    }
                }
                // The summary starts with the sheet count, GridNum + 1, followed by one clause per
                // sheet.
                subsb.Append($"{ResourcesHelper.GetResource("Res_Attachmentamongthemthereare", WordsType.BeforeNumber)}{Param.GridNum + 1}{ResourcesHelper.GetResource("Res_algorithmsheets", WordsType.AfterNumber)}，");

                for (int i = 0; i < Param.GridNum + 1; i++)
                {
                    if (i == 0)
                    {
                        sb.Append(Param.GridHigh.ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------");
                        sb.Append("(" + ResourcesHelper.GetResource("Res_Stoprepurchaseprice") + ")" + "\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");
                        sb.Append("\r\n");
                    }
                    else if (i == Param.GridNum)
                    {
                        sb.Append(Param.GridLow.ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------");
                        sb.Append("(" + ResourcesHelper.GetResource("Res_Fullspeedrepurchaseprice") + ")" + "\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");

                    }
                    else
                    {
                        sb.Append(gridPriceNodeList[i].ToString("f" + size.ToString()));
                        sb.Append("---------------------------------------------------------\r\n");
                        sb.Append("\r\n");
                        sb.Append(ResourcesHelper.GetResource("Res_Ifthestockpriceisinthisrangethetradingoperationalgorithmsheet") + "\r\n");
                        sb.Append("\r\n");
                    }
                    // Sheets are numbered from 1, so index i is labelled i + 1; each clause ends
                    // with a full-width comma.
                    subsb.Append($"{ResourcesHelper.GetResource("Res_AlgoOrders", WordsType.BeforeNumber)}{i + 1}{ResourcesHelper.GetResource("Res_Contain", WordsType.BeforeNumber | WordsType.AfterNumber)}{algoQtyList[i]}{ResourcesHelper.GetResource("Res_Shares", WordsType.AfterNumber)}，");
                }
                GridContend = sb.ToString();
                // The last full-width comma is trimmed and replaced by a period.
                AttachContend = subsb.ToString().TrimEnd('，') + ".";
            }
        }

    }
}
