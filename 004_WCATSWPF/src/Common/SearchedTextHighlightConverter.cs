/*
 * Splits the first bound value's text around the first occurrence of the second value. It returns
 * a list of Runs, with the matched part colored by the _searchhighlightbgbrush resource.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace WCATSWPF.Common;

public class SearchedTextHighlightConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        string str = values[0].ToString();
        string key = values[1].ToString();
        // IndexOf with a string argument is case-sensitive and culture-sensitive. Example: "ABCDE"
        // with key "CD" gives the runs "AB", "CD" and "E"; an empty key matches at 0, giving an
        // empty start and an empty highlight.
        var index = str.IndexOf(key);
        if (index < 0)
        {
            return new List<Run>() { new Run(str) };
        }
        string start = str.Substring(0, index);
        string center = str.Substring(index, key.Length);
        string end = str.Substring(index + key.Length);

        List<Run> res = new List<Run>();
        Run startRun = new Run(start);
        Run centerRun = new Run(center);
        // The brush colors the text; the cast gives null when the resource is absent or is not a
        // SolidColorBrush.
        centerRun.Foreground = Application.Current.Resources["_searchhighlightbgbrush"] as SolidColorBrush;
        Run endRun = new Run(end);
        res.Add(startRun);
        res.Add(centerRun);
        res.Add(endRun);
        return res;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
