/*
 * Parse reports success as a bool; two getters expose the algorithm and benchmark period-return
 * lists.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public interface IResultParser
    {
        /// <summary>
        /// 解析文本
        /// </summary>
        bool Parse();

        IList<double> GetAlgoPeriodReturns();

        IList<double> GetBenchmarkPeriodReturns();
    }

}
