/*
 * Pulls values out of text from Python backtest output and scripts: quoted strings, timestamps,
 * bracketed symbols and simple name = value assignments. Each helper works on its own input with
 * regular expressions or index searches. When the pattern is absent they return the input
 * unchanged, an empty string, an empty list or DateTime.MinValue. ParseExact or Substring can
 * still throw on text that matches only partly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public static class ParseUtils
    {
        public static string ExtractSingleQuote(string singleQuoteText)
        {
            // Strips exactly one pair of outer single quotes, so 'abc' gives abc; text without a
            // quote at both ends comes back unchanged, and so do null and empty input.
            if (!string.IsNullOrEmpty(singleQuoteText) && singleQuoteText[0] == '\'' && singleQuoteText[singleQuoteText.Length - 1] == '\'')
            {
                return singleQuoteText.Substring(1, singleQuoteText.Length - 2);
            }
            return singleQuoteText;
        }
        public static DateTime ParseTimestamp(string timestamp)
        {
            // Only the text between the first two single quotes is parsed; it must carry the +ffff
            // digits the format asks for, and any other shape makes ParseExact throw.
            int pre = timestamp.IndexOf('\'');
            if (pre > -1)
            {
                int post = timestamp.IndexOf('\'', pre + 1);
                if (post > pre)
                {
                    return DateTime.ParseExact(timestamp.Substring(pre + 1, post - pre - 1), "yyyy-MM-dd HH:mm:ss+ffff", CultureInfo.InvariantCulture);
                }
            }
            return DateTime.MinValue;
        }

        public static string ParseEquity_Symbol(string equity)
        {
            // Takes the first [...] group and drops its brackets, so Equity(1 [000001.SZ]) gives
            // 000001.SZ; with no brackets the result is empty.
            Regex reg = new Regex(@"\[[^\]]+\]");
            Match match = reg.Match(equity);
            if (match.Success)
            {
                return match.Value.Substring(1, match.Value.Length - 2);
            }
            return string.Empty;
        }
        public static DateTime ParseDateTime(this string datetime)
        {
            // The text is read as UTC and turned into local time.
            string format = "yyyy-MM-dd HH:mm:ss";
            // Only the first 19 characters, the length of the format, are read, so a trailing
            // suffix is ignored; shorter input makes Substring throw.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.ParseExact(datetime.Substring(0, format.Length), format, CultureInfo.InvariantCulture), TimeZoneInfo.Local);
        }
        public static IList<string> ParsePythonListVariable(string text, string variableName)
        {
            List<string> result = new List<string>();
            // variableName is inserted into the pattern as regex text; the list may hold no ']'
            // because the character class stops at the first one.
            Regex reg = new Regex(variableName + "[\\s]*=[\\s]*\\[[^\\]]*\\]");
            Match match = reg.Match(text);
            if (match != null)
            {
                // Each quoted item is trimmed, so x = ['a', " b "] yields a and b; when the
                // assignment is missing, the empty match value yields an empty list.
                Regex reg2 = new Regex("['\"][^'^\"]*['\"]");
                MatchCollection matches = reg2.Matches(match.Value);
                if (matches != null)
                {
                    foreach (Match m in matches)
                    {
                        result.Add(m.Value.Substring(1, m.Value.Length - 2).Trim());
                    }
                }
            }
            return result;
        }
        public static string ParsePythonStringVariable(string text, string variableName)
        {
            // The quoted value may contain no quote characters, so the greedy second match below
            // spans exactly that one value, which is returned trimmed.
            Regex reg = new Regex(variableName + "[\\s]*=[\\s]*['\"][^'^\"]*['\"]");
            Match match = reg.Match(text);
            if (match.Success)
            {
                Regex reg2 = new Regex("['\"].*['\"]");
                Match m = reg2.Match(match.Value);
                if (m.Success)
                {
                    return m.Value.Substring(1, m.Value.Length - 2).Trim();
                }
            }
            return string.Empty;
        }
    }
}
