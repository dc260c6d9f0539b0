/*
 * Reflection and JSON helpers exposed as static and extension methods. The property helpers match
 * public instance properties of two objects by name, mostly through a per-type cache of names, to
 * list differing values or copy values across; dotted paths such as A.B.C are resolved one segment
 * at a time by recursion. Serialization uses DataContractJsonSerializer, with the string and typed
 * forms layered on Serialize and Deserialize, while CopyInstance by default round-trips through a
 * shared JavaScriptSerializer. Many failures go to ExceptionUtilities.DebugException and come back
 * as null, default(T) or an empty string instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Linq.Expressions;
using System.Web.Script.Serialization;
using System.Web;
using System.Dynamic;
using Enum = System.Enum;

namespace AlriDex.Common
{
    //=========================================================================
    /// <summary> C#版のReflectionのユーティリティです。</summary>
    //=========================================================================
    public static class ReflectionUtility
    {
        /// <summary>
        /// Cache of public instance property names per runtime type, filled on first use by
        /// GatSameNamePublicInstancePropaties and shared by every caller for the life of the
        /// process.
        /// </summary>
        private static ConcurrentDictionary<Type, string[]> publicPropatelis
            = new ConcurrentDictionary<Type, string[]>();
        public static JavaScriptSerializer Jss { get; }

        /// <summary>
        /// Creates the shared serializer once and lifts its JSON length limit to int.MaxValue, so
        /// CopyInstance can round-trip large object graphs.
        /// </summary>
        static ReflectionUtility()
        {
            Jss = new JavaScriptSerializer();
            Jss.MaxJsonLength = int.MaxValue;
        }

        /// <summary>
        /// Copies by serializing value and reading the text back as T, so the result is a newly
        /// built object and T only needs to fit the JSON shape, not the source type; null input and
        /// any failure give default(T).
        /// </summary>
        public static T CopyInstance<T>(this object value, bool useJavaScriptSerializer = true)
        {
            if (value == null) return default(T);
            try
            {
                // The default path uses JavaScriptSerializer, which works on public properties and
                // fields; the other path goes through Serialize and Deserialize and so follows
                // DataContractJsonSerializer rules.
                if (useJavaScriptSerializer)
                {
                    var json = Jss.Serialize(value);
                    return Jss.Deserialize<T>(json);
                }
                else
                {
                    var bytes = ReflectionUtility.Serialize(value);
                    // Serialize writes with the source's runtime type but the bytes are read as
                    // typeof(T); a null from a failed read cast to a value type throws and lands
                    // in the catch.
                    return (T)ReflectionUtility.Deserialize(bytes, typeof(T));
                }
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "CopyInstanceに失敗しました", true);
                return default(T);
            }
        }

        //=========================================================================
        #region OverrideProperty
        //  <summary>
        //  指定した値のプロパティを、指定したインスタンスのプロパティに調整された値を作成する
        //  </summary>
        //=========================================================================
        #endregion
        public static void OverrideDifferentValueProperty(this object source, object dest)
        {
            // With three arguments the call binds to the overload without optional parameters, so
            // only differing values are written, and a null source value still clears a non-null
            // destination.
            OverrideProperty(source, dest, true);
        }

        /// <summary>
        /// Copies each public instance property of source to the same-named writable property of
        /// dest, reading both member lists fresh on every call instead of from the cache. Matching
        /// is by name only, so a type mismatch makes SetValue throw; that property is logged and
        /// skipped while the rest continue.
        /// </summary>
        public static void OverrideProperty(object source, object dest, bool isDifferentValueOnly)
        {
            // Passing the same instance twice is a no-op, since copying onto itself would change
            // nothing.
            if (source == null || dest == null || source == dest) return;
            var srcProties = source.GetType();
            var destProties = dest.GetType();
            var srcNames = srcProties.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.MemberType == MemberTypes.Property).ToArray();
            var destNames = destProties.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.MemberType == MemberTypes.Property).Select(m => m.Name).ToList();
            foreach (var name in srcNames)
            {
                if (destNames.Contains(name.Name))
                {
                    try
                    {
                        var sorceValue = srcProties.GetProperty(name.Name).GetValue(source);
                        var destProtyInfo = destProties.GetProperty(name.Name);
                        if (destProtyInfo.CanWrite)
                        {
                            var destValue = destProtyInfo.GetValue(dest);
                            // With isDifferentValueOnly true: source null over dest "x" clears
                            // dest; 5 over 5 is skipped because boxed Equals compares values; null
                            // over null is skipped. With it false every readable pair is written,
                            // null over null included. Reference types without an Equals override
                            // compare by reference, so an equal-looking but distinct instance is
                            // still written.
                            if (sorceValue == null && destValue != null)
                            {
                                //nullセット
                                destProties.GetProperty(name.Name).SetValue(dest, sorceValue);
                            }
                            else if (!isDifferentValueOnly || (sorceValue != null && !sorceValue.Equals(destValue)))
                            {
                                destProties.GetProperty(name.Name).SetValue(dest, sorceValue);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionUtilities.DebugException(ex, "プロパティの値コピーに失敗しました", true);
                    }
                }
            }
        }
        /// <summary>
        /// Same copy rules as the overload above, but the names come from
        /// GatSameNamePublicInstancePropaties, so the per-type cache is used and targetPropaties
        /// can narrow the set.
        /// </summary>
        public static void OverrideProperty(object source, object dest, bool isDifferentValueOnly = false, IEnumerable<string> targetPropaties = null)
        {
            if (source == null || dest == null || source == dest) return;
            // Listed target names are checked against the source's names only; one that dest lacks
            // raises inside the try below and is logged, and the loop moves to the next name.
            var sharePropatites = GatSameNamePublicInstancePropaties(source, dest, targetPropaties);
            var srcProties = source?.GetType();
            var destProties = dest?.GetType();
            foreach (var name in sharePropatites)
            {
                try
                {
                    var sorceValue = srcProties.GetProperty(name).GetValue(source);
                    var destProtyInfo = destProties.GetProperty(name);
                    if (destProtyInfo.CanWrite)
                    {
                        var destValue = destProtyInfo.GetValue(dest);
                        if (sorceValue == null && destValue != null)
                        {
                            //nullセット
                            destProties.GetProperty(name).SetValue(dest, sorceValue);
                        }
                        else if (!isDifferentValueOnly || (sorceValue != null && !sorceValue.Equals(destValue)))
                        {
                            destProties.GetProperty(name).SetValue(dest, sorceValue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing property is logged and skipped while earlier writes stay in
                    // place, so dest can end up partly updated.
                    ExceptionUtilities.DebugException(ex, "プロパティの値コピーに失敗しました", true);
                }
            }
        }

        //=========================================================================
        #region GatSameNamePublicInstancePropaties
        //  <summary>
        //  指定した2つのオブジェクトで同じ名前のプロパティ名一覧を取得する。
        //  </summary>
        //  <remarks>
        //  値一致チェック等する際に使用
        //  </remarks>
        //=========================================================================
        #endregion
        public static IEnumerable<string> GatSameNamePublicInstancePropaties(object value1, object value2, IEnumerable<string> targetPropaties = null)
        {
            // Reference equality: the same instance returns an empty list, while two distinct but
            // equal objects are still compared.
            if (value1 == null || value2 == null || value1 == value2) return new string[0];
            var v1Type = value1.GetType();
            // Names are read by reflection once per runtime type; later calls for that type reuse
            // the cached array.
            if (!publicPropatelis.ContainsKey(v1Type))
            {
                publicPropatelis[v1Type] = v1Type.GetMembers(BindingFlags.Instance | BindingFlags.Public).Where(m => m.MemberType == MemberTypes.Property).Select(m => m.Name).ToArray();
            }
            var v2Type = value2.GetType();
            if (!publicPropatelis.ContainsKey(v2Type))
            {
                publicPropatelis[v2Type] = v2Type.GetMembers(BindingFlags.Instance | BindingFlags.Public).Where(m => m.MemberType == MemberTypes.Property).Select(m => m.Name).ToArray();
            }
            // Without targetPropaties the filter is value2's names; with it, the given list
            // replaces them, so value2's own properties are not consulted.
            IEnumerable<string> targetNames = (targetPropaties == null) ? publicPropatelis[v2Type] : targetPropaties;
            // The result follows value1's member order and is a lazy query that reruns the
            // Contains filter on every enumeration. Example: value1 with Id, Name, Age and value2
            // with Name, Id gives Id then Name.
            var sharePropaties = publicPropatelis[v1Type].Where(from => targetNames.Contains(from));
            return sharePropaties;
        }

        //=========================================================================
        #region GetDiffarentValuePropaties
        //  <summary>
        //  指定した2つのオブジェクトで同じ名前のプロパティのうち、値が異なるものの一覧を取得する。
        //  </summary>
        //  <remarks>
        //  値一致チェック等する際に使用
        //  </remarks>
        //=========================================================================
        #endregion
        public static List<Tuple<string, object, object>> GetDiffarentValuePropaties(object value1, object value2, IEnumerable<string> targetPropaties = null)
        {
            var dic = new List<Tuple<string, object, object>>();
            // Null or same-instance inputs give an empty list, never null.
            if (value1 == null || value2 == null || value1 == value2) return dic;
            var samepropaties = GatSameNamePublicInstancePropaties(value1, value2, targetPropaties);
            var value1PropertyInfo = value1.GetType();
            var value2PropertyInfo = value2.GetType();
            foreach (var name in samepropaties)
            {
                try
                {
                    var v1Value = value1PropertyInfo.GetProperty(name).GetValue(value1);
                    var v2Value = value2PropertyInfo.GetProperty(name).GetValue(value2);
                    // A pair is reported when value1 is null and value2 is not, or when value1 is
                    // non-null and not Equals value2; both null counts as equal. Example: Age 30
                    // against 31 adds ("Age", 30, 31).
                    if ((v1Value == null && v2Value != null) || (v1Value != null && !v1Value.Equals(v2Value)))
                    {
                        dic.Add(new Tuple<string, object, object>(name, v1Value, v2Value));
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable or missing property is logged and left out of the result
                    // instead of stopping the comparison.
                    ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false);
                }
            }
            return dic.ToList();
        }

        /// <summary>プロパティの値を返す。</summary>
        public static object GetHierarchicalPropertyValue(this object value, string name)
        {
            // Gives null when the path cannot start (null object or blank name) or when the last
            // segment names no public property, because the PropertyInfo is then null.
            var tuple = ReflectionUtility.GetHierarchicalProperty(value, name);
            var result = tuple?.Item1?.GetValue(tuple.Item2);
            return result;
        }
        /// <summary>キーを表示用の文字列にして返す。（ExceptionManager の既定のキー作成）</summary>
        public static string CreateKey(object key)
        {
            // A null key, or a ToString that returns null, becomes an empty string, so the result
            // is never null.
            return key?.ToString() ?? string.Empty;
        }
        /// <summary>プロパティの値を設定する</summary>
        public static void SetHierarchicalPropertyValue(object propertyValue, string name, object value)
        {
            // Resolves the path like the getter; an unresolved path sets nothing. The value must
            // be assignable to the final property's type, or SetValue throws to the caller.
            var tuple = ReflectionUtility.GetHierarchicalProperty(propertyValue, name);
            tuple?.Item1?.SetValue(tuple.Item2, value);
        }

        /// <summary>親を持つ指定したプロパティ情報を返す。name=A.B.Cの場合A→B→CのPropertyInfo</summary>
        /// <returns>PropertyInfo,親のPropertyInfo</returns>
        public static Tuple<PropertyInfo, object> GetHierarchicalProperty(object propertyValue, string name)
        {
            // Also ends the recursion when an intermediate property value is null, so "A.B" with A
            // null yields null.
            if (propertyValue == null || string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            // Last segment: the tuple pairs its PropertyInfo, possibly null, with the object that
            // owns it, which is what GetValue and SetValue need.
            if (!name.Contains("."))
            {
                var partentType = propertyValue.GetType();
                var p = partentType.GetProperty(name);
                return new Tuple<PropertyInfo, object>(p, propertyValue);
            }

            // Example: "A.B.C" takes "A" here, reads A's value and recurses with "B.C" on it; an
            // intermediate name that is not a public property makes GetProperty return null, so
            // GetValue throws to the caller.
            var n = name.Split(".".ToCharArray())[0];
            var value = propertyValue.GetType().GetProperty(n).GetValue(propertyValue);
            var subName = name.Substring(name.IndexOf(".") + 1);
            return ReflectionUtility.GetHierarchicalProperty(value, subName);
        }

        //=========================================================================
        #region GetName
        //  <summary>
        //  指定した式ツリーからプロパティ名を取得して返します。
        //  </summary>
        //  <remarks>
        //  クラスインスタンスのプロパティ名を動的に文字列で取得します。
        //  </remarks>
        //  <param name="expression">式ツリー。文字列に変換したいproperty名</param>
        //  <returns>
        //  指定したプロパティ名の文字列
        //  </returns>
        //=========================================================================
        #endregion 
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            try
            {
                // Works for a lambda whose body is a member access, for example () => item.Count
                // gives "Count", with the "$VB$Local_" prefix removed from the name; any other
                // body, or a null expression, fails here, is logged and yields an empty string.
                return ((MemberExpression)expression?.Body).Member.Name.Replace("$VB$Local_", "");
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false);
            }
            return string.Empty;
        }

        //=========================================================================
        #region GetCurrentPropertyName
        //  <summary>
        //  実行時のプロパティ名称を取得する。
        //  </summary>
        //  <param name="flameindex">次の行が処理をしているメソッドの名前を表示するため1を設定する。処理しているメソッドを出す場合は0</param>
        //=========================================================================
        #endregion
        public static string GetCurrentPropertyName(int flameindex = 1)
        {
            try
            {
                // Frame 0 is this method, so the default 1 is its caller; an index past the end of
                // the stack gives a null frame and lands in the catch.
                var method = new StackTrace(false).GetFrame(flameindex).GetMethod();//flameindex:処理中のメソッド名を取得したい場合は0
                // Drops the first four characters, turning accessor names such as "get_Title" or
                // "set_Title" into "Title"; a name shorter than four characters throws and yields
                // an empty string.
                var name = method.Name.Remove(0, 4);
                return name;
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false);
            }
            return string.Empty;
        }

        //=========================================================================
        #region GetCurrentMethodName
        //  <summary>
        //  実行時のメソッド名称を取得する。
        //  </summary>
        //  <param name="flameindex">次の行が処理をしているメソッドの名前を表示するため1を設定する。処理しているメソッドを出す場合は0</param>
        //=========================================================================
        #endregion
        public static string GetCurrentMethodName(int flameindex = 1)
        {
            string s = string.Empty;
            try
            {
                // Unlike GetCurrentPropertyName the raw name is returned, so a call from a
                // property getter gives "get_X"; on failure the empty string set above is kept.
                s = new StackTrace(false).GetFrame(flameindex).GetMethod().Name;//flameindex:処理中のメソッド名を取得したい場合は0
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "■■■Exception Information■■■\r\n", false);
            }
            return s;
        }


        #region シリアライズ

        //=========================================================================
        #region ObjectToJson
        //  <summary>
        //  指定されたオブジェクトを、JsonStringにシリアライズします。
        //  </summary>
        //  <param name="target">シリアライズするオブジェクト。</param>
        //  <returns>UTF-8にエンコードされたJson文字列。</returns>
        //=========================================================================
        #endregion
        public static string ObjectToJson(object target, IEnumerable<Type> knownTypes = null)
        {
            // Null for a null target or a failed serialization; otherwise the UTF-8 bytes the
            // serializer wrote, decoded back to a string.
            if (target == null)
            {
                return null;
            }
            string strjson = string.Empty;
            var bytes = Serialize(target, knownTypes);
            if (bytes == null)
            {
                return null;
            }
            strjson = System.Text.Encoding.UTF8.GetString(bytes);
            return strjson;
        }

        //=========================================================================
        #region Serialize
        //  <summary>
        //  指定されたオブジェクトを、シリアライズします。
        //  </summary>
        //  <param name="target">シリアライズするオブジェクト。</param>
        //  <returns>UTF-8にエンコードされたbyteArrey。</returns>
        //=========================================================================
        #endregion
        public static byte[] Serialize(object target, IEnumerable<Type> knownTypes = null)
        {
            if (target == null)
            {
                return null;
            }
            try
            {
                // The serializer is built for the runtime type, so members of a derived type are
                // written; knownTypes lets it handle members declared as a base type that hold
                // other types. A new serializer is made on every call.
                var instance = new System.Runtime.Serialization.Json.DataContractJsonSerializer(target.GetType(), knownTypes);
                using (var ms = new MemoryStream())
                {
                    instance.WriteObject(ms, target);
                    // ToArray copies the written bytes out before the stream is disposed.
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "オブジェクトのシリアライズエラー", true);
                return null;
            }
        }

        //=========================================================================
        #region JsonToObject
        //  <summary>
        //  指定されたJsonStringからオブジェクトにデシリアライズします。
        //  </summary>
        //  <param name="json">デシリアライズするJsonString</param>
        //  <returns>指定されたTyoeのクラスのインスタンスのObject。</returns>
        //=========================================================================
        #endregion
        public static T JsonToObject<T>(string json, IEnumerable<Type> knownTypes = null)
        {
            // Blank or whitespace-only text gives default(T) without calling the serializer.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            try
            {
                // A failed read gives null from the untyped overload; for a value type T the cast
                // then throws and is caught, so both cases end in default(T).
                var result = (T)ReflectionUtility.JsonToObject(json, typeof(T), knownTypes);
                return result;
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "JSON形式からのデシリアライズエラー", true);
                return default(T);
            }
        }

        //=========================================================================
        #region JsonToObject
        //  <summary>
        //  指定されたJsonStringからオブジェクトにデシリアライズします。
        //  </summary>
        //  <param name="json">デシリアライズするJsonString</param>
        //  <returns>指定されたTyoeのクラスのインスタンスのObject。</returns>
        //=========================================================================
        #endregion
        public static object JsonToObject(string json, Type type, IEnumerable<Type> knownTypes = null)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            // The text is encoded back to UTF-8 bytes so the string and byte entry points share
            // one reader.
            var model = Deserialize(System.Text.Encoding.UTF8.GetBytes(json), type, knownTypes);
            return model;
        }

        //=========================================================================
        #region Deserialize
        //  <summary>
        //  指定されたbyte配列からオブジェクトにデシリアライズします。
        //  </summary>
        //  <param name="byteArry">デシリアライズするbyte配列</param>
        //  <returns>指定されたTyoeのクラスのインスタンスのObject。</returns>
        //=========================================================================
        #endregion
        public static object Deserialize(byte[] byteArry, Type type, IEnumerable<Type> knownTypes = null)
        {
            // Null or empty input gives null without building a serializer; malformed bytes are
            // logged and also give null.
            if (byteArry == null || byteArry.Length == 0)
            {
                return null;
            }
            try
            {
                // The requested type decides the shape that is read; knownTypes must list any
                // concrete types that appear where the data declares a base type.
                var instance = new System.Runtime.Serialization.Json.DataContractJsonSerializer(type, knownTypes);
                using (var ms = new System.IO.MemoryStream(byteArry))
                {
                    return instance.ReadObject(ms);
                }
            }
            catch (Exception ex)
            {
                ExceptionUtilities.DebugException(ex, "byte配列からのデシリアライズエラー", true);
                return null;
            }
        }
        #endregion
    }
}
