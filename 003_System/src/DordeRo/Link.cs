using System;

namespace DordeRo
{
    /// <summary>
    /// A named entry that points at a resource: e.g. a theme offered for choice, by its name and
    /// the Uri of its dictionary.
    /// </summary>
    public class Link
    {
        public string DisplayName { get; set; }

        public Uri Source { get; set; }
    }
}
