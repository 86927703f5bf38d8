/*
 * A user control whose constructor loads its XAML layout and then runs two regex routines on
 * hard-coded strings. One substitutes placeholder tokens, and the other splits dictionary-like
 * records into their fields. The control also implements INotifyPropertyChanged through
 * OnPropertyChanged. The parse and click handlers have empty bodies.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.View
{
    /// <summary>
    /// Interaction logic for DemoView.xaml
    /// </summary>
    public partial class DemoView : UserControl, INotifyPropertyChanged
    {
        public DemoView()
        {
            InitializeComponent();
            test();
            test2();
          
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler? handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// MatchEvaluator for test(): the exact token "{d}" maps to one resource key, and every
        /// other match of the pattern, such as "{1d}", maps to the other.
        /// </summary>
        private string ReplaceFormatString(Match m)
        {
            if (m.Value == "{d}")
            {
                return "Res_ThisIsFool";
            }
            return "Res_SmartGuy";
        }

        private void test()
        {
            string str = "DemoView.xaml " + ResourcesHelper.GetResource("Res_InteractiveLogicOf") + "{d}InitializeComponent{1d}" + ResourcesHelper.GetResource("Res_Logic");
            // The pattern matches a brace, any number of digits, the letter d and a closing brace,
            // so both "{d}" and "{1d}" in the string above are replaced.
            Regex r = new Regex(@"\{\d*d\}");
            str = r.Replace(str, new MatchEvaluator(this.ReplaceFormatString));
        }
        private void test2()
        {
            string text = "[{'amount': 100, 'last_sale_price': 17.649999999999999, 'cost_basis': 17.660000000000014, 'sid': Equity(0, symbol=u'600030.SH', asset_name='', exchange=u'TEST', start_date=Timestamp('2016-01-04 00:00:00+0000', tz='UTC'), end_date=Timestamp('2016-12-30 00:00:00+0000', tz='UTC'), first_traded=None, auto_close_date=None, exchange_full=u'TEST FULL')}, {'amount': 100, 'last_sale_price': 11.4, 'cost_basis': 11.410000000000011, 'sid': Equity(1, symbol=u'000001.SZ', asset_name='', exchange=u'TEST', start_date=Timestamp('2016-01-04 00:00:00+0000', tz='UTC'), end_date=Timestamp('2016-12-30 00:00:00+0000', tz='UTC'), first_traded=None, auto_close_date=None, exchange_full=u'TEST FULL')}]";
            // Each match runs from an opening brace to the first closing brace after it, so each
            // of the two records in the list is captured separately, since the records hold no
            // inner braces.
            Regex rgx2 = new Regex(@"\{[^\}]+\}");
            MatchCollection matches2 = rgx2.Matches(text);
            if (matches2 != null)
            {
                foreach (Match m in matches2)
                {
                    // The greedy .+ reaches the last closing parenthesis in the record, so the
                    // whole Equity(...) call, with its commas and nested Timestamp calls,
                    // collapses to the word Equity before the record is split on commas.
                    Regex r = new Regex(@"Equity\(.+\)");
                    string valueString = r.Replace(m.Value, "Equity");
                    // Substring drops the surrounding braces, and the split then yields pieces
                    // like 'amount': 100.
                    string[] array=valueString.Substring(1, valueString.Length - 2).Split(',');
                    // Takes the text after the first colon of each piece, so every piece must
                    // contain a colon or indexing [1] throws. The Equity replacement above also
                    // removes the time colons inside Timestamp, leaving four clean pieces here.
                    string[] array2= array.Select(x => x.Split(':')[1]).ToArray();
                    foreach(string s in array)
                    {
                        string[] strs = s.Split(':');
                    }
                    
                    // The same pattern is matched against the unmodified record, so the full
                    // Equity(...) text is printed.
                    Match match = r.Match(m.Value);
                    if (match != null)
                    {
                        Console.WriteLine(match.Value);
                    }
                }
            }
        }
        private void ParsePosition(String text)
        {
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
