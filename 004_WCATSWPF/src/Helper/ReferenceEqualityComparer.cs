/*
 * Compares objects by identity alone. It hashes with the runtime's identity hash, so any
 * overridden Equals or GetHashCode is ignored, and null hashes to 0.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WCATSWPF.Helper;

public class ReferenceEqualityComparer : EqualityComparer<object>
{
    public override bool Equals(object x, object y)
    {
        return x == y; // 引用相等性
    }

    public override int GetHashCode(object obj)
    {
        if (obj == null)
            return 0;

        return RuntimeHelpers.GetHashCode(obj);
    }
}
