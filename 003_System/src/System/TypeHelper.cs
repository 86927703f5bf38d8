/*
 * Generates proxy types at run time with Reflection.Emit. CreateBuilder gives a dynamic module
 * that runs only in memory. CreatePoco adds a type to that module whose string getters each return
 * their own name. CreateInstanceProxyPropertyType makes its own module and builds a type that
 * wraps an instance of source and reads that instance's members through generated getters. Neither
 * method caches its result.
 */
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
    public static class TypeHelper
    {
        public static ModuleBuilder CreateBuilder()
        {
            var name = new AssemblyName("WCATSThemes.ResourceProxies");
            var assembly = AssemblyBuilder.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            return assembly.DefineDynamicModule(name.Name);
        }

        public static Type CreatePoco(ModuleBuilder builder, Type source, Type baseType)
        {
            // The proxy is named after source plus "Proxy", so proxying the same source twice into
            // one module fails on a duplicate type name.
            var tb = builder.DefineType(source.FullName + "Proxy",
                                        TypeAttributes.Public | TypeAttributes.Class,
                                        baseType);
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            // Only public static properties of type string become members; other static members of
            // source are skipped.
            var props = source.GetProperties(BindingFlags.Public | BindingFlags.Static)
                              .Where(p => p.PropertyType == typeof(string));
            foreach(var p in props)
            {
                var pb = tb.DefineProperty(p.Name, PropertyAttributes.None, typeof(string), Type.EmptyTypes);
                var get = tb.DefineMethod("get_" + p.Name,
                                          MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig,
                                          typeof(string), Type.EmptyTypes);
                var il = get.GetILGenerator();
                // The getter pushes the property's own name as a constant. For example, a static
                // Fail property on Ui yields a getter get_Fail that returns "Fail".
                il.Emit(OpCodes.Ldstr, p.Name);
                il.Emit(OpCodes.Ret);
                pb.SetGetMethod(get);
            }
            return tb.CreateType();
        }

        /// <summary>
        /// A type derived from baseType, built on an instance of source (its one constructor takes it),
        /// with one read-only property per public instance field or property of source, named by name.
        /// </summary>
        public static Type CreateInstanceProxyPropertyType(Type source, Type baseType, Func<MemberInfo, string> name)
        {
            // Each call defines a new dynamic assembly, so repeated calls do not collide on the
            // type name.
            var tb = CreateBuilder().DefineType(source.FullName + "InstanceProxy", TypeAttributes.Public | TypeAttributes.Class, baseType);
            var instance = tb.DefineField("_instance", source, FieldAttributes.Private);
            var ctor = tb.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { source });
            var il = ctor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            // The base class's parameterless constructor, public or not, runs before the wrapped
            // instance is stored in _instance.
            il.Emit(OpCodes.Call, baseType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, instance);
            il.Emit(OpCodes.Ret);
            // Readable non-indexed properties and public fields are kept; indexers and write-only
            // properties would have no parameterless getter.
            var members = source.GetMembers(BindingFlags.Public | BindingFlags.Instance)
                                .Where(m => m is FieldInfo || m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0);
            foreach(var m in members)
            {
                var type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                // The name delegate is called twice per member, so it must return the same text
                // each time to pair the property with its get_ method.
                var pb = tb.DefineProperty(name(m), PropertyAttributes.None, type, Type.EmptyTypes);
                var get = tb.DefineMethod("get_" + name(m),
                                          MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig,
                                          type, Type.EmptyTypes);
                var gil = get.GetILGenerator();
                gil.Emit(OpCodes.Ldarg_0);
                gil.Emit(OpCodes.Ldfld, instance);
                // A field is read directly from the stored instance; a property is read by calling
                // its getter virtually.
                if (m is FieldInfo field)
                    gil.Emit(OpCodes.Ldfld, field);
                else
                    gil.Emit(OpCodes.Callvirt, ((PropertyInfo)m).GetGetMethod());
                gil.Emit(OpCodes.Ret);
                pb.SetGetMethod(get);
            }
            return tb.CreateType();
        }
    }
}
