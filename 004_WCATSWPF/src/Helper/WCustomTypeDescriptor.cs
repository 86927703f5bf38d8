using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WCATSWPF.Helper;

/// <summary>
/// A type descriptor that gives the parent's properties, with the ones set by OverrideProperty
/// (matched by name) in their place: WHelper uses it to change a property's attributes for the
/// property grid at run time.
/// </summary>
public class WCustomTypeDescriptor : CustomTypeDescriptor
{
    private readonly Dictionary<string, PropertyDescriptor> _overrides = new Dictionary<string, PropertyDescriptor>();

    public WCustomTypeDescriptor(ICustomTypeDescriptor parent)
        : base(parent)
    {
    }

    public void OverrideProperty(PropertyDescriptor property)
    {
        _overrides[property.Name] = property;
    }

    public override PropertyDescriptorCollection GetProperties()
    {
        return Replace(base.GetProperties());
    }

    public override PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
    {
        return Replace(base.GetProperties(attributes));
    }

    private PropertyDescriptorCollection Replace(PropertyDescriptorCollection properties)
    {
        return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>()
            .Select(p => _overrides.TryGetValue(p.Name, out var o) ? o : p).ToArray());
    }
}
