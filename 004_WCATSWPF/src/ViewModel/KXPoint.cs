/*
 * Plain data record for one bar: date, time, prices, amount and volume, plus three-slot ma and
 * tech arrays created fresh for each instance.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel
{
    /// <summary>
    /// K线数据点数据结构
    /// </summary>
    public class KXPoint
    {
        public int nDate;                //日期
        public int nTime;                //时间
        public double sspjg;               //昨收盘价格
        public double spjg;//四个价格
        public double kpjg;
        public double zgjg;
        public double zdjg;
        public double cjje;     //成交金额
        public long cjsl; //成交量

        public double[] ma=new double[3];
        public double[] tech=new double[3];
    };
}
