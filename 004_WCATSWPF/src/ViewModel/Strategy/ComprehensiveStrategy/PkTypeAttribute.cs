/*
 * Marks an enum field with the quote level its order price is taken from and, if given, a shift
 * from that level.
 */
using System;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    /// <summary>
    /// 委托价格类型对应的行情价位, 及价位上的偏移(单位: 分)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PkTypeAttribute : Attribute
    {
        public PkType PkType { get; }

        /// <summary>
        /// Null when the one-argument constructor is used, so no shift was given; START5 passes
        /// -10.
        /// </summary>
        public int? Offset { get; }

        public PkTypeAttribute(PkType pkType)
        {
            PkType = pkType;
        }

        public PkTypeAttribute(PkType pkType, int offset)
        {
            PkType = pkType;
            Offset = offset;
        }
    }
}
