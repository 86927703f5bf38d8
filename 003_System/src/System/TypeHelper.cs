using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace System
{
    /// <summary>
    /// Builds, at run time, the proxy view models that XAML binds localized text to: one read-only
    /// property per string of a resource class, returning the property's own name (the resource
    /// key), which ResourceNameConverter turns into the text of the current language.
    /// </summary>
    internal static class TypeHelper
    {
        public static ModuleBuilder CreateBuilder()
        {
            var name = new AssemblyName("WCATSThemes.ResourceProxies");
            var assembly = AssemblyBuilder.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            return assembly.DefineDynamicModule(name.Name);
        }

        public static Type CreatePoco(ModuleBuilder builder, Type source, Type baseType)
        {
            var tb = builder.DefineType(source.FullName + "Proxy",
                                        TypeAttributes.Public | TypeAttributes.Class,
                                        baseType);
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            var props = source.GetProperties(BindingFlags.Public | BindingFlags.Static)
                              .Where(p => p.PropertyType == typeof(string));
            foreach(var p in props)
            {
                var pb = tb.DefineProperty(p.Name, PropertyAttributes.None, typeof(string), Type.EmptyTypes);
                var get = tb.DefineMethod("get_" + p.Name,
                                          MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig,
                                          typeof(string), Type.EmptyTypes);
                var il = get.GetILGenerator();
                il.Emit(OpCodes.Ldstr, p.Name);
                il.Emit(OpCodes.Ret);
                pb.SetGetMethod(get);
            }
            return tb.CreateType();
        }
    }
}
