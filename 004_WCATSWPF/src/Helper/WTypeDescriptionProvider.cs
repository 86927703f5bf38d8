/*
 * Hands out the one custom type descriptor given to its constructor, whatever type or instance is
 * asked about, so that descriptor stands in for the type's metadata.
 */
using System;
using System.ComponentModel;

namespace WCATSWPF.Helper;

public class WTypeDescriptionProvider : TypeDescriptionProvider
{
    private readonly ICustomTypeDescriptor ctd;

    public WTypeDescriptionProvider(ICustomTypeDescriptor ctd)
    {
        this.ctd = ctd;
    }

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
        return ctd;
    }
}
