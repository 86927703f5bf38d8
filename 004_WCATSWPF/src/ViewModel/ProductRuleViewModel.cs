/*
 * Shows the rules of one product. ProductRuleViewModel holds the product id and the current rule
 * list. Its RefreshCommand queries the rules through the authorization adapter and either replaces
 * Rules or shows the returned message. Each ProductRuleItemViewModel carries one rule and two text
 * helpers. One fills placeholders in rule text from a comma-separated value string, optionally
 * shown as a percentage; the other turns semicolons into line breaks.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using ResString = System.UiKey;

namespace WCATSWPF.ViewModel
{
    public class ProductRuleItemViewModel : BaseViewModel
    {
        public string ProductId { get; set; }
        public string RuleId { get; set; }
        public string RuleName { get; set; }
        public string Param { get; set; }
        public string CurrentValue { get; set; }
        public string RuleNameWithValues { get; set; }

        /// <summary>
        /// Only the 'p' flag changes anything: a numeric value is multiplied by 100 and gets a
        /// percent sign, so "0.5" becomes "50%". Text that does not parse, and every other flag
        /// including 'd', returns the value unchanged.
        /// </summary>
        private string ConvertString(string value, char c)
        {
            if (c == 'p')
            {
                double t;
                if (double.TryParse(value, out t))
                {
                    return (t * 100).ToString() + "%";
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }
        /// <summary>
        /// 使用当前值替换规则文本中的部分文本，规则文本中的 {}会被规则值所替换，其中{}内默认替换当前值，
        /// {1}替换当前值中第一个值，{2}替换当前值中的第二个值，以此类推，
        /// 如果{}中含有d标记，则转换为数值型，如果{}中含有p标记，则以百分比的数据形式显示。
        /// </summary>
        /// <param name="ruleText"></param>
        /// <param name="ruleValueString"></param>
        /// <returns></returns>
        public string ReplaceRuleStringWithValues(string ruleText, string ruleValueString)
        {
            if (!string.IsNullOrEmpty(ruleText) && !string.IsNullOrEmpty(ruleValueString))
            {
                var ruleValues = ruleValueString.Split(',');
                if (ruleValues == null || ruleValues.Length == 0)
                {
                    return ruleText;
                }
                // A placeholder needs a d or p flag, so "{d}", "{2p}" and "{1dv}" match, while a
                // bare "{}" or "{2}" stays as written.
                var reg = new Regex(@"\{\d*(d|p)v*\}");
                var result = reg.Replace(ruleText,
                  (m =>
                  {
                      // Only the first single digit counts, so "{12d}" uses value 1.
                      var inner = Regex.Match(m.Value, @"\d");
                      if (inner.Success)
                      {
                          int index = -1;
                          int.TryParse(inner.Value, out index);
                          // Indexes are one-based. For ruleText "limit {2p}" and values
                          // "1000,0.5", index 2 selects "0.5" and the result is "limit 50%". An
                          // index of 0, or one beyond the value count, leaves the placeholder text
                          // unchanged.
                          if (index > 0 && index <= ruleValues.Length)
                          {
                              if (m.Value.Contains('p'))
                              {
                                  return ConvertString(ruleValues[index - 1], 'p');
                              }
                              else
                              {
                                  return ConvertString(ruleValues[index - 1], 'd');
                              }
                          }
                      }
                      else
                      {
                          // A placeholder without a digit always uses the first value.
                          if (m.Value.Contains('p'))
                          {
                              return ConvertString(ruleValues[0], 'p');
                          }
                          else
                          {
                              return ConvertString(ruleValues[0], 'd');
                          }
                      }
                      return m.Value;
                  }
                  ));
                return result;
            }
            else
            {
                // Null or empty input in either argument returns ruleText untouched.
                return ruleText;
            }
        }
        /// <summary>
        /// 将文本中的分号替换成换行
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string EnterLine(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Each ";" becomes a CRLF pair; null or empty text is returned as given.
                var reg = new Regex(";");
                var result = reg.Replace(text,
                  (m =>
                  {
                      return "\r\n";
                  }
                  ));
                return result;
            }
            else
            {
                return text;
            }
        }
    }
    public class ProductRuleViewModel : CloseableViewModel
    {
        public string ProductId { get; set; }
        private IEnumerable<ProductRuleItemViewModel> _Rules;
        public IEnumerable<ProductRuleItemViewModel> Rules
        {
            get { return _Rules; }
            set
            {
                // The comparison is by reference, so assigning the same collection again raises no
                // change notification.
                if (_Rules != value)
                {
                    _Rules = value;
                    OnPropertyChanged("Rules");
                }
            }
        }
        /// <summary>
        /// Rules stays null until the first successful refresh.
        /// </summary>
        public ProductRuleViewModel(string productID)
        {
            this.ProductId = productID;
        }

        System.Windows.Input.ICommand _RefreshCommand;
        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Built on the first get and reused afterwards. Each execution queries the
                    // rules for the current ProductId.
                    _RefreshCommand = new RelayCommand((o)=> {
                        CATSManagerAuthorizeAdapter.QueryProductRule(this.ProductId, (ret, rules, msg) => {
                            // On success the returned rules replace the whole list. On failure the
                            // list is kept and the adapter's message is shown in a reminder box.
                            if (ret)
                            {
                                this.Rules = rules;
                                return;
                            }
                            MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource(ResString.Res_Remind));
                        });
                    });
                }
                return _RefreshCommand;
            }
        }
    }
}
