/*
 * Reflection helpers for enum types. They check that a type is an enum or that a value is a named
 * member, list values and names, and read attributes such as Description from enum fields. They
 * also split and combine flag values and convert to and from strings and numbers. Most generic
 * helpers call CheckEnumType first, so a non-enum type argument fails early with an exception
 * naming the type. Attribute reads go through GetCustomAttribute, which maps a value to its member
 * name and reads that field's attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 枚举操作
    /// </summary>
    public static class EnumHelper
    {
        //校验枚举类型
        public static void CheckEnumType(this Type type)
        {
            IsEnumType(type, true);
        }

        /// <summary>
        /// Returns whether the type is an enum; throws only when isThrow is true, otherwise a
        /// non-enum simply yields false.
        /// </summary>
        public static bool IsEnumType(this Type type, bool isThrow = false)
        {
            var isEnumType = type.IsEnum;
            if (!isEnumType)
            {
                if (isThrow)
                {
                    throw new Exception($"{type} is not enum");
                }
            }
            return isEnumType;
        }


        /// <summary>
        /// Validation meant for chaining: it throws by default and returns the value unchanged.
        /// </summary>
        public static T CheckEnum<T>(this T source, bool isThrow = true)
        {
            IsEnum(source, isThrow);
            return source;
        }

        public static bool IsEnum<T>(this T source, bool isThrow = false)
        {
            var type = typeof(T);
            if (!IsEnumType(type, isThrow))
            {
                return false;
            }
            // Enum.IsDefined accepts only values equal to a named member. For a flags enum with A
            // = 1 and B = 2, the combined value 3 is not defined unless some member equals 3.
            var isDefined = Enum.IsDefined(type, source);
            if (isThrow && !isDefined)
            {
                throw new Exception($"{type.Name}没定义:{source}");
            }
            return isDefined;
        }




        /// <summary>
        /// 枚举的Key和Description转换成KeyValuePair
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<KeyValuePair<object, string>> GetEnumKeyValues(Type type)
        {
            // Every member must carry a DescriptionAttribute, or the whole call throws
            // ArgumentException naming the first member found without one. Otherwise each name
            // yields its boxed enum value paired with its description, in Enum.GetNames order.
            return Enum.GetNames(type)
                .Select(name =>
                {
                    object[] objs = type.GetField(name)
                        .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                    if (objs.Length == 0)
                    {
                        throw new ArgumentException(string.Format("Enum.{0}" + System.ResourcesHelper.GetResource(nameof(UiStrings.Res_ThereIsNoDescriptionattributeAttribute)), name));
                    }

                    var attr = (System.ComponentModel.DescriptionAttribute)objs.First();

                    return new KeyValuePair<object, string>(Enum.Parse(type, name), attr.Description);
                })
                .ToList();
        }


        /// <summary>
        /// 返回所有枚举值
        /// </summary>
        /// <typeparam name="T">枚举值</typeparam>
        public static T[] GetValues<T>()
        {
            // No CheckEnumType here; Enum.GetValues itself throws ArgumentException when T is not
            // an enum.
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// 获取枚举的自定义属性
        /// </summary>
        /// <typeparam name="T">自定义属性的类型</typeparam>
        /// <param name="source">枚举值</param>
        public static T GetCustomAttribute<T>(object source)
           where T : System.Attribute
        {
            var type = source.GetType();
            CheckEnumType(type);

            // Enum.GetName returns null for a value that matches no member, and GetField then
            // throws; a null source already fails at GetType. Returns the first attribute of type
            // T on the member, or null when there is none.
            var memberName = System.Enum.GetName(type, source);
            var objs = type.GetField(memberName).GetCustomAttributes(typeof(T), false);
            foreach (var obj in objs)
            {
                if (obj is T)
                {
                    return (T)obj;
                }
            }
            return default;
        }

        /// <summary>
        /// 分解为一位一位表示的Flags
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T[] SplitFlags<T>(this T obj, bool removeZero = false)
            where T : struct, IConvertible
        {

            var type = typeof(T);
            CheckEnumType(type);
            // Only enums marked with FlagsAttribute are accepted, as found by
            // Helpers.GetCustomAttributes.
            var attribute = Helpers.GetCustomAttributes(type, typeof(FlagsAttribute));
            if (!attribute.Any())
            {
                throw new Exception("No FlagsAttribute");
            }

            // HasFlag keeps every defined value whose bits are all set in obj, including composite
            // members and the zero member, which always matches. With None = 0, A = 1, B = 2, AB =
            // 3 and obj = 3, the result is None, A, B, AB, or A, B, AB when removeZero is true.
            return GetEnumValues<T>().Where(p => ((Enum)(object)obj).HasFlag((Enum)(object)p))
                .Where(p => !removeZero || Convert.ToInt64(p) != 0)
                .ToArray();

        }

        public static T CombineFlags<T>()
            where T : struct, IConvertible
        {
            // ORs every defined value together through dynamic, starting from default(T), which is
            // zero: members 1, 2 and 4 give 7. No Flags check is made.
            return GetEnumValues<T>().Select(p => p).Aggregate(default(T), (a1, a2) => (T)((dynamic)a1 | a2));
        }

        /// <summary>
        /// 获取枚举的自定义属性 Description
        /// </summary>
        /// <param name="source"></param>
        /// <returns>返回的是Description</returns>
        public static string GetDescription(Enum source)
        {
            System.ComponentModel.DescriptionAttribute attributeDescription = null;
            // Any exception from the lookup, such as a value matching no member or a null source,
            // is swallowed. Callers therefore get null both for that and for a member without a
            // Description.
            try
            {
                attributeDescription = GetCustomAttribute<System.ComponentModel.DescriptionAttribute>(source);
            }
            catch (Exception)
            {
            }

            if (attributeDescription == null)
            {
                return null;
            }
            return attributeDescription.Description;
        }

        /// <summary>
        /// 将枚举值转为枚举名
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="member">枚举值</param>
        public static string GetMemberName<T>(object member)
        {
            // Unboxing cast: member must be boxed as exactly T or it throws InvalidCastException;
            // a value with no named member yields null.
            T typeEnum = (T)member;
            return Enum.GetName(typeof(T), typeEnum);
        }


        /// <summary>
        /// 字符串转枚举
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="text"></param>
        /// <returns></returns>
        public static T ToEnum<T>(this string text)
        where T : struct, IConvertible
        {
            // Ignores case and, like Enum.Parse, also accepts numeric text and comma-separated
            // names; unknown text throws.
            return (T)Enum.Parse(typeof(T), text, true);
        }


        public static List<T> GetEnumValues<T>()
        where T : struct, IConvertible
        {
            CheckEnumType(typeof(T));
            var ver = Enum.GetValues(typeof(T));
            return ver.Cast<T>().ToList();
        }

        public static string EnumToIntStr<T>(this T obj)
        where T : struct, IConvertible
        {
            // Uses the underlying number: a member equal to 5 gives "5". In a ulong-based enum,
            // values above long.MaxValue make Convert.ToInt64 throw OverflowException.
            return Convert.ToInt64(obj).ToString();
        }

        public static List<string> GetNames<T>()
        where T : struct, IConvertible
        {
            CheckEnumType(typeof(T));
            return Enum.GetNames(typeof(T)).ToList();
        }
    }
}
