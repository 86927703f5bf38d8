/*
 * Turns a BDS parameter set into a single text field and back. The adapter flattens the parameters
 * into a dictionary. That dictionary is written as a key count, a format marker of 1, all keys,
 * then all values, with every field separated by the character with code 2. Parsing reverses this
 * and returns an empty dictionary for anything that does not fit.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy
{
    /// <summary>
    /// BDS 策略参数序列化工具。
    /// </summary>
    public class BDSUtils
    {
        private static string GetSepString()
        {
            return ((char)2).ToString();
        }

        /// <summary>
        /// 将 BDS 参数序列化为 key/value 列表字符串（分隔符 0x02）。
        /// </summary>
        public static string GetSerializeStr(BDSParam param)
        {
            Dictionary<string, string> dic = CATSBDSAdapter.ParamToDic(param);

            List<string> keyList = new List<string>();
            List<string> valueList = new List<string>();
            foreach (var item in dic)
            {
                keyList.Add(item.Key);
                valueList.Add(item.Value);
            }

            // Joining the values with the same separator makes the result one flat list; for
            // example, keys a and b with values x and y become the fields 2, 1, a, b, x, y.
            string valueStr = string.Join(GetSepString(), valueList);

            List<string> list = new List<string>
            {
                keyList.Count.ToString(),
                "1"
            };
            list.AddRange(keyList);
            list.Add(valueStr);

            return string.Join(GetSepString(), list);
        }

        /// <summary>
        /// 从序列化字符串解析 key/value 字典。
        /// </summary>
        public static Dictionary<string, string> ParseSerializeStr(string content)
        {
            Dictionary<string, string> resDic = new Dictionary<string, string>();
            try
            {
                // A null content throws inside the try and also ends in an empty dictionary.
                List<string> list = content.Split(GetSepString().ToCharArray()).ToList();
                int count = list.Count > 0 ? list[0].ToInt(-1) : 0;
                if (count <= 0) return resDic;

                int type = list.Count > 1 ? list[1].ToInt(-1) : 0;
                if (type != 1) return resDic;

                // With type 1 this needs at least 2 + 2 × count fields; fields beyond that are
                // ignored, and a repeated key keeps its last value.
                if (list.Count < 2 + count * (type + 1)) return resDic;

                List<string> keyList = list.GetRange(2, count);
                List<string> valueList = list.GetRange(2 + count, count);
                for (int i = 0; i < keyList.Count; i++)
                {
                    resDic[keyList[i]] = valueList[i];
                }
            }
            catch (Exception)
            {
                // swallow malformed serialize text
            }
            return resDic;
        }
    }
}
