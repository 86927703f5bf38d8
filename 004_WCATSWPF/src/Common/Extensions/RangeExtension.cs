/*
 * A markup extension that yields Count consecutive integers starting at Start; for example, Start
 * 2 and Count 3 give 2, 3, 4. Both values are required, and ProvideValue throws ArgumentException
 * naming the missing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace WCATSWPF.Common.Extensions
{
    [MarkupExtensionReturnType(typeof(IEnumerable<int>))]
    public class RangeExtension: MarkupExtension
    {
        public RangeExtension() { }
        public RangeExtension(int start, int count)
        {
            Start = start;
            Count = count;
        }


        /// <summary>
        /// The property is nullable so that a value left unset after the parameterless constructor
        /// can be told apart from zero.
        /// </summary>
        [ConstructorArgument("start")]
        public int? Start { get; set; }

        [ConstructorArgument("count")]
        public int? Count { get; set; }


        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (!Start.HasValue)
            {
                throw new ArgumentException("Start");
            }
            if (!Count.HasValue)
            {
                throw new ArgumentException("Count");
            }

            return Enumerable.Range(Start.Value, Count.Value);
        }
    }
}
