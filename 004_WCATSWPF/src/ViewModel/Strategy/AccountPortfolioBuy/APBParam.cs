/*
 * Holds and reads the full parameter set of an account-portfolio-buy file. APBParamReader.ReadFile
 * turns each line into a dictionary and routes it to the single type-1 block, the list of type-2
 * blocks or the list of portfolio components. APBParam.CopyTo then makes independent copies for
 * the add dialog and the strategy instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.AccountPortfolioBuy
{
    public class APBParam : BindableBase
    {
        public APBType1ParamEx            Type1Param  { get; private set; }
        public List<APBType2ParamEx>      Type2Params { get; private set; }
        public List<APBPortfolioComponent> Components { get; private set; }

        public APBParam()
        {
            Type1Param  = new APBType1ParamEx();
            Type2Params = new List<APBType2ParamEx>();
            Components  = new List<APBPortfolioComponent>();
        }

        /// <summary>
        /// Deep copy into an existing target. Type-1 values are assigned through its setters, while
        /// both lists are cleared and refilled with new objects, so source and target share no
        /// entries. A null target is ignored.
        /// </summary>
        public void CopyTo(APBParam param)
        {
            if (param == null)
            {
                return;
            }

            Type1Param.CopyTo(param.Type1Param);

            param.Type2Params.Clear();
            param.Type2Params.AddRange(this.Type2Params.Select(x =>
            {
                APBType2ParamEx newItem = new APBType2ParamEx();
                x.CopyTo(newItem);
                return newItem;
            }));

            param.Components.Clear();
            param.Components.AddRange(this.Components.Select(x =>
            {
                APBPortfolioComponent newItem = new APBPortfolioComponent();
                newItem.SymbolFull = x.SymbolFull;
                newItem.Ratio      = x.Ratio;
                return newItem;
            }));
        }
    }

    public class APBParamReader
    {
        private static readonly string _TypeKey = "type";
        private static readonly string _ComponentKey = "code";

        /// <summary>
        /// Returns null, with an empty invalid-code list, for an empty path or a missing file.
        /// Otherwise it returns the parsed parameters even when some codes were invalid, and leaves
        /// the rejection to the caller.
        /// </summary>
        public static APBParam ReadFile(string filePath, out List<string> invalideCodes)
        {
            invalideCodes = new List<string>();
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            // FileShare.None opens the file exclusively, so opening fails with an IOException
            // while another process holds it open.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    APBParam param = new APBParam();
                    // Splits on line feeds only; each line goes to WHelper.StringToDic with ','
                    // and '=' as separators.
                    foreach (var line in sr.ReadToEnd().Split('\n'))
                    {
                        var dic = WHelper.StringToDic(line, ",", "=");
                        // A type key takes precedence over a code key, so a line with both is a
                        // parameter line. All type 1 lines fill the same Type1Param, and a later
                        // line overwrites keys set earlier. Each type 2 line adds an entry, and
                        // other type values or lines with neither key are ignored.
                        if (dic.ContainsKey(_TypeKey))
                        {
                            if (dic[_TypeKey] == "1")
                            {
                                param.Type1Param.FillParam(dic);
                            }
                            else if (dic[_TypeKey] == "2")
                            {
                                APBType2ParamEx p = new APBType2ParamEx();
                                p.FillParam(dic);
                                param.Type2Params.Add(p);
                            }
                        }
                        else if (dic.ContainsKey(_ComponentKey))
                        {
                            APBPortfolioComponent component = new APBPortfolioComponent();
                            component.FillParam(dic);
                            // If padding or appending the exchange throws, the raw code from the
                            // file is recorded and the component is dropped.
                            try
                            {
                                string symbolSF = WHelper.PadSymbol(component.SymbolFull);
                                component.SymbolFull = WCATSWPF.Helper.WHelper.AppendExchange(symbolSF, true, true);
                            }
                            catch (Exception)
                            {
                                invalideCodes.Add(component.SymbolFull);
                                continue;
                            }

                            param.Components.Add(component);
                        }
                    }

                    return param;
                }
            }
        }
    }
}
