/*
 * Declares an attribute usable on any code element that carries an optional description string and
 * value string.
 */
using System;
using System.Linq;

namespace WCATSCS.Utils
{
    [AttributeUsage(AttributeTargets.All)]
    public class EnumEntryAttribute : Attribute
    {
        public string Description { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Both arguments default to null, so either can be left out when applying the attribute.
        /// </summary>
        public EnumEntryAttribute(string description = null, string value = null)
        {
            Description = description;
            Value = value;
        }
    }
}
