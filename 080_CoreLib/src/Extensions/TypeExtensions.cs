/*
 * Extension helpers for reflection on types, value conversion and generic string parsing.
 * IsCastableTo first asks the runtime whether the target is assignable, then checks castTable for
 * built-in numeric widening, then looks for conversion operators. The TryParse<T> overloads match
 * enum names themselves. For other types they hand off to the private TryParse overloads, which
 * find the target type's public static TryParse by reflection (unwrapping Nullable<T> first),
 * invoke it and read the parsed value back from the argument array. GetMinValue, GetMaxValue and
 * GetInvalidValue read a public constant field by name through GetValueOrDefault.
 */
namespace Core.Lib.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// 拡張メソッド/型
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Keyed by target type; each list holds the source types that convert to that key through
        /// a built-in implicit numeric conversion. Built-in types such as int declare no
        /// op_Implicit methods, so IsCastableTo can only find these conversions here. It is read
        /// only by IsCastableTo.
        /// </summary>
        private static Dictionary<Type, List<Type>> castTable = new Dictionary<Type, List<Type>>
        {
            [typeof(decimal)] = new List<Type>
            {
                typeof(sbyte),
                typeof(byte),
                typeof(short),
                typeof(ushort),
                typeof(int),
                typeof(uint),
                typeof(long),
                typeof(ulong),
                typeof(char)
            },
            [typeof(double)] = new List<Type>
            {
                typeof(sbyte),
                typeof(byte),
                typeof(short),
                typeof(ushort),
                typeof(int),
                typeof(uint),
                typeof(long),
                typeof(ulong),
                typeof(char),
                typeof(float)
            },
            [typeof(float)] = new List<Type>
            {
                typeof(sbyte),
                typeof(byte),
                typeof(short),
                typeof(ushort),
                typeof(int),
                typeof(uint),
                typeof(long),
                typeof(ulong),
                typeof(char),
                typeof(float)
            },
            [typeof(ulong)] = new List<Type>
            {
                typeof(byte),
                typeof(ushort),
                typeof(uint),
                typeof(char)
            },
            [typeof(long)] = new List<Type>
            {
                typeof(sbyte),
                typeof(byte),
                typeof(short),
                typeof(ushort),
                typeof(int),
                typeof(uint),
                typeof(char)
            },
            [typeof(uint)] = new List<Type>
            {
                typeof(byte),
                typeof(ushort),
                typeof(char)
            },
            [typeof(int)] = new List<Type>
            {
                typeof(sbyte),
                typeof(byte),
                typeof(short),
                typeof(ushort),
                typeof(char)
            },
            [typeof(ushort)] = new List<Type>
            {
                typeof(byte),
                typeof(char)
            },
            [typeof(short)] = new List<Type>
            {
                typeof(byte)
            }
        };

        /// <summary>
        /// インスタンス化可能か判定
        /// </summary>
        public static bool CanBeInstantiated(this Type that) => that.IsClass && !that.IsAbstract;

        /// <summary>
        /// 値型をキャストして返します。
        /// キャストできない場合は引数の初期値を返します。
        /// </summary>
        /// <typeparam name="T">キャスト先の型。</typeparam>
        /// <param name="value">何らかの値。</param>
        /// <param name="defaultValue">キャストできない場合の初期値。</param>
        /// <returns>
        /// キャストできた場合は<paramref name="value"/>をキャストしたもの。
        /// そうでない場合は<paramref name="defaultValue"/>。
        /// </returns>
        public static T ChangeValueType<T>(this object value, T defaultValue)
        {
            // Fast path: if the object already is a T, it is returned unconverted, and no culture
            // is involved.
            if (value is T t)
            {
                return t;
            }

            // Invariant culture is tried first, so "1.5" becomes 1.5 for double regardless of the
            // thread culture.
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                // Second attempt with the ja-JP culture, only reached when the invariant
                // conversion threw.
                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.GetCultureInfo("ja-JP"));
                }
                catch
                {
                    // Any exception from either attempt ends here, whether it is a format, cast or
                    // overflow error, or a value type that cannot take null.
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// オブジェクトが目的の型に変換できるか。
        /// </summary>
        /// <typeparam name="T">比較するオブジェクトの型。</typeparam>
        /// <param name="source">変換できるか確かめるオブジェクト。</param>
        /// <exception cref="ArgumentException">
        /// <paramref name="source"/>が<typeparamref name="T"/>に変換できない。
        /// </exception>
        public static void CheckType<T>(this object source)
        {
            // A null source never matches `is T`, so null always throws, even when T is a
            // reference type.
            if (!(source is T))
            {
                throw new ArgumentException($"引数の型を{typeof(T)}に変換できませんでした。");
            }
        }

        /// <summary>プロパティのうち、 Browsable 属性がついたものだけを返す</summary>
        /// <param name="source">ソース</param>
        /// <returns>Browsable 属性がついたもの</returns>
        public static IEnumerable<PropertyInfo> GetBrowsableProperties(this Type source)
        {
            // Because GetProperties filters with All, a property with no BrowsableAttribute at all
            // also passes, since All over an empty sequence is true. Only properties marked
            // Browsable(false) are dropped.
            return source.GetProperties<BrowsableAttribute>(ba => ba.Browsable);
        }

        /// <summary>カスタム属性取得</summary>
        /// <typeparam name="T">対象の属性の型</typeparam>
        /// <param name="source">属性が紐づくタイプ</param>
        /// <returns>属性</returns>
        public static T GetCustomAttribute<T>(this Type source)
            where T : Attribute
        {
            // Attributes inherited from base types are ignored (inherit is false). The result is
            // null when the attribute is absent, and the first one found when several are applied.
            return source.GetCustomAttributes(typeof(T), false).Cast<T>().FirstOrDefault();
        }

        /// <summary>
        /// 値型の場合は初期値を、
        /// 参照型及び<see langword="nullable"/>型は<see langword="null"/>が返ります。
        /// </summary>
        /// <param name="type">型。</param>
        public static object GetDefault(this Type type)
        {
            // For int this boxes 0. For int? the type is still a value type, but CreateInstance
            // yields null, which matches the summary.
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            return null;
        }

        /// <summary>
        /// 型の定数フィールドから無効値を取得します。
        /// </summary>
        public static T GetInvalidValue<T>() => GetValueOrDefault<T>("GetInvalidValue");

        /// <summary>
        /// 型の定数フィールドから最大値を取得します。
        /// </summary>
        public static T GetMaxValue<T>() => GetValueOrDefault<T>("GetMaxValue");

        /// <summary>
        /// 型の定数フィールドから最小値を取得します。
        /// </summary>
        public static T GetMinValue<T>() => GetValueOrDefault<T>("GetMinValue");

        /// <summary>
        /// 属性情報取得
        /// </summary>
        /// <typeparam name="TAttribute">取得対象属性</typeparam>
        /// <param name="source">対象のタイプ</param>
        /// <param name="predicate">テスト</param>
        /// <returns>属性セット</returns>
        public static IEnumerable<PropertyInfo> GetProperties<TAttribute>(this Type source, Func<TAttribute, bool> predicate)
        {
            // Covers public instance and static properties, and attributes inherited from
            // overridden members count. Each property is kept only when every attached TAttribute
            // satisfies the predicate.
            return source
                .GetProperties()
                .Where(p => p
                    .GetCustomAttributes(typeof(TAttribute), true)
                    .OfType<TAttribute>()
                    .All(predicate));
        }

        /// <summary>
        /// 型固有のフィールドをキャストして返します。
        /// </summary>
        /// <typeparam name="T">フィールドの型。</typeparam>
        /// <param name="fieldName">フィールド名。</param>
        public static T GetValueOrDefault<T>(string fieldName)
        {
            // Each caller passes a field name, and GetMaxValue<T> looks for a public field
            // literally named "GetMaxValue" on T, not the usual MaxValue.
            try
            {
                // A missing field gives null here. A field that exists but is not a constant makes
                // GetRawConstantValue throw, which the catch turns into default.
                var value = typeof(T).GetField(fieldName)?.GetRawConstantValue();

                // The boxed constant must already be exactly T: a const int read with T = long is
                // not a long, so default is returned.
                return value is T t ? t : default;
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// 型が T に代入可能な場合true
        /// </summary>
        public static bool IsAssignableTo<T>(this Type that)
        {
            var t = typeof(T);
            // Same relation as Type.IsAssignableFrom with the operands reversed:
            // typeof(string).IsAssignableTo<object>() is true.
            return t.IsAssignableFrom(that);
        }

        /// <summary>
        /// 指定の型へキャスト可能か判定
        /// </summary>
        public static bool IsCastableTo(this Type from, Type to)
        {
            // Identity, base types, interfaces and boxing all pass here without consulting the
            // table.
            if (!to.IsAssignableFrom(from))
            {
                // Example: from int, to long is found in castTable[long] and returns true. From
                // long, to int has no entry, so the operator search below decides.
                if (!castTable.ContainsKey(to) || !castTable[to].Contains(from))
                {
                    // Only conversion operators declared on the source type are inspected, and
                    // only by return type. Operators declared on the target type are not seen.
                    return from.GetMethods(BindingFlags.Public | BindingFlags.Static)
                        .Any(m => m.ReturnType == to && (m.Name == "op_Explicit" || m.Name == "op_Implicit"));
                }
            }

            return true;
        }

        /// <summary>
        /// Returns default in result whenever parsing fails. Throws NotImplementedException when T
        /// is neither an enum nor a type with a public static TryParse(string, out T).
        /// </summary>
        public static bool TryParse<T>(this string s, out T result)
        {
            result = default;
            var t = typeof(T);

            if (t.IsEnum)
            {
                // Enum values are compared through their ToString names, case-insensitively, and
                // the first match wins. Numeric text such as "1" matches no name and returns
                // false.
                foreach (var name in Enum.GetValues(t))
                {
                    if (string.Compare(s, name.ToString(), true, CultureInfo.InvariantCulture) == 0)
                    {
                        result = (T)name;
                        return true;
                    }
                }

                return false;
            }

            // With T = int?, the private helper parses through int.TryParse. The boxed int in tmp
            // then unboxes into int? by the cast below.
            var success = s.TryParse(t, out var tmp);
            if (success)
            {
                result = (T)tmp;
            }

            return success;
        }

        /// <summary>
        /// Same flow as the two-argument overload, except that style and provider reach the
        /// four-argument TryParse. They are ignored on the enum path.
        /// </summary>
        public static bool TryParse<T>(this string s, NumberStyles style, IFormatProvider provider, out T result)
        {
            result = default;
            var t = typeof(T);

            if (t.IsEnum)
            {
                foreach (var name in Enum.GetValues(t))
                {
                    if (string.Compare(s, name.ToString(), true, CultureInfo.InvariantCulture) == 0)
                    {
                        result = (T)name;
                        return true;
                    }
                }

                return false;
            }

            var success = s.TryParse(t, style, provider, out var tmp);
            if (success)
            {
                result = (T)tmp;
            }

            return success;
        }

        /// <summary>
        /// Returns null for any mismatch, and the callers turn that null into
        /// NotImplementedException. The checks after GetMethod repeat the signature requirements
        /// explicitly: public static, bool return, (string, out t).
        /// </summary>
        private static MethodInfo GetTryParseMethod(Type t)
        {
            var bf = BindingFlags.Static | BindingFlags.Public;

            Type[] argTypes =
            {
                typeof(string),
                t.MakeByRefType()
            };

            // The out parameter is matched as t.MakeByRefType(), so for int the lookup finds
            // TryParse(string, out int) only.
            var method = t.GetMethod("TryParse", bf, null, argTypes, null);
            if (method == null)
            {
                return null;
            }

            if (method.ContainsGenericParameters ||
                !method.IsStatic ||
                method.ReturnType != typeof(bool))
            {
                return null;
            }

            var args = method.GetParameters();

            if (args.Length != 2)
            {
                return null;
            }

            if (args[0].ParameterType != typeof(string) ||
                args[1].ParameterType != t.MakeByRefType())
            {
                return null;
            }

            return method;
        }

        /// <summary>
        /// Same search as GetTryParseMethod but for the (string, NumberStyles, IFormatProvider, out
        /// t) form, which numeric types such as int and double declare.
        /// </summary>
        private static MethodInfo GetTryParseMethodWithStyle(Type t)
        {
            var bf = BindingFlags.Static | BindingFlags.Public;

            Type[] argTypes =
            {
                typeof(string),
                typeof(NumberStyles),
                typeof(IFormatProvider),
                t.MakeByRefType()
            };

            var method = t.GetMethod("TryParse", bf, null, argTypes, null);
            if (method == null)
            {
                return null;
            }

            if (method.ContainsGenericParameters ||
                !method.IsStatic ||
                method.ReturnType != typeof(bool))
            {
                return null;
            }

            var args = method.GetParameters();

            if (args.Length != 4)
            {
                return null;
            }

            if (args[0].ParameterType != typeof(string) ||
                args[1].ParameterType != typeof(NumberStyles) ||
                args[2].ParameterType != typeof(IFormatProvider) ||
                args[3].ParameterType != t.MakeByRefType())
            {
                return null;
            }

            return method;
        }

        /// <summary>
        /// Maps int? to int and leaves every other type unchanged, because Nullable&lt;T&gt; itself
        /// declares no TryParse.
        /// </summary>
        private static Type GetNonNullableValueType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(t) : t;

        /// <summary>
        /// Declared on object but reached from the string overloads. Its extra Type argument makes
        /// overload resolution pick it over the generic TryParse&lt;T&gt;.
        /// </summary>
        private static bool TryParse(this object s, Type t, out object r)
        {
            r = null;

            var method = GetTryParseMethod(GetNonNullableValueType(t));
            if (method == null)
            {
                throw new NotImplementedException(string.Format("TryParse({0}) の実装がありません。", t.ToString()));
            }
            else
            {
                // The null slot stands for the out argument. After Invoke, reflection writes the
                // parsed value back into args[1].
                var args = new object[] { s, null };
                var result = (bool)method.Invoke(null, args);
                if (result)
                {
                    r = args[1];
                }

                return result;
            }
        }

        private static bool TryParse(this object s, Type t, NumberStyles style, object provider, out object r)
        {
            r = null;

            var method = GetTryParseMethodWithStyle(GetNonNullableValueType(t));
            if (method == null)
            {
                throw new NotImplementedException(string.Format("TryParse({0}) の実装がありません。", t.ToString()));
            }
            else
            {
                // Provider is passed as object. Invoke accepts it as long as it is null or an
                // IFormatProvider, and the out value comes back in args[3].
                var args = new object[] { s, style, provider, null };
                var result = (bool)method.Invoke(null, args);
                if (result)
                {
                    r = args[3];
                }

                return result;
            }
        }
    }
}
