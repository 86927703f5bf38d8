using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Maps the members of a parameter class to the keys the back end uses (TData), each with its
    /// conversion to and from text, so that a parameter object can be written to and read from a
    /// key/value dictionary. Register takes the mapping once; it is built on first use.
    /// </summary>
    public static class AccessorHelper
    {
        public static Accessor<T, TData> Register<T, TData>(Action<Accessors<T, TData>> register)
        {
            return new Accessor<T, TData>(register);
        }

        /// <summary>One mapped member: its key, and how its value is read and written as text.</summary>
        public class Member<T, TData>
        {
            public TData Data { get; set; }
            public Func<T, string> GetMethod { get; set; }
            public Action<T, string> SetMethod { get; set; }
        }

        public class Accessors<T, TData>
        {
            private readonly List<Member<T, TData>> _members = new List<Member<T, TData>>();

            public IReadOnlyList<Member<T, TData>> Members => _members;

            /// <summary>
            /// Maps a property or field. Without converters a value is written with ToString (null
            /// as null) and read back with Convert.ChangeType, which leaves text as it is.
            /// </summary>
            public void Add<TValue>(Expression<Func<T, TValue>> member, TData data, Func<TValue, string> toString = null, Func<string, TValue> fromString = null)
            {
                var getter = member.Compile();
                var setter = CreateSetter(member);
                toString ??= v => v?.ToString();
                fromString ??= s => (TValue)Convert.ChangeType(s, typeof(TValue));
                _members.Add(new Member<T, TData>
                {
                    Data = data,
                    GetMethod = obj => toString(getter(obj)),
                    SetMethod = (obj, text) => setter(obj, fromString(text)),
                });
            }

            private static Action<T, TValue> CreateSetter<TValue>(Expression<Func<T, TValue>> member)
            {
                var body = member.Body as MemberExpression
                    ?? (member.Body as UnaryExpression)?.Operand as MemberExpression
                    ?? throw new ArgumentException("A property or field is expected", nameof(member));
                switch (body.Member)
                {
                    case PropertyInfo property:
                        return (obj, value) => property.SetValue(obj, value);
                    case FieldInfo field:
                        return (obj, value) => field.SetValue(obj, value);
                    default:
                        throw new ArgumentException("A property or field is expected", nameof(member));
                }
            }
        }

        public class Accessor<T, TData>
        {
            private readonly Lazy<Accessors<T, TData>> _accessors;

            public Accessor(Action<Accessors<T, TData>> register)
            {
                _accessors = new Lazy<Accessors<T, TData>>(() =>
                {
                    var accessors = new Accessors<T, TData>();
                    register(accessors);
                    return accessors;
                });
            }

            public Accessors<T, TData> Get() => _accessors.Value;
        }
    }
}
