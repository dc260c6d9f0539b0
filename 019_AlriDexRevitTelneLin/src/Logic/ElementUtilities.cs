/*
 * Reads and writes Revit element parameters through one pattern that repeats for each value kind.
 * A GetParameter overload finds the parameter from a shared-parameter Guid, a Definition, a
 * BuiltInParameter or a name, and the calling method then reads or writes it. A null element or a
 * parameter that cannot be found never throws here. Plain setters then do nothing, plain getters
 * return null or 0, and Try variants return false. Try setters pass on the bool from
 * Parameter.Set, while Try getters report only whether the parameter was found. Double values stay
 * in Revit internal units, and the decimal readers build on the double readers.
 */
using AlriDex.Common;
using System;
using Autodesk.Revit.DB;

namespace AlriDex.Revit.Logic
{
    /// <summary>
    /// Holds no state: every member is static and works only on the element passed in, so calls can
    /// come in any order. Writes through Parameter.Set still need the caller to have an open Revit
    /// transaction.
    /// </summary>
    public static class ElementUtilities
    {
        /// <summary>
        /// キーを元にパラメータ取得
        /// </summary>
        public static Parameter GetParameter(Element element, object key)
        {
            //　どちらかが指定されてなければ　null返却
            if (null == element || null == key)
            {
                // Returns null before any type test when either argument is null, so callers can
                // pass an unchecked key straight through.
                return null;
            }

            //* 共有パラメータ
            if (key is Guid)
            {
                // The runtime type of key picks the typed overload. This cast cannot fail because
                // the is test just matched, and the four key types cannot overlap, so the order of
                // the tests does not change the result.
                return GetParameter(element, (Guid)key);
            }
            //　スキーマ
            else if (key is Definition)
            {
                // A Definition goes to the overload that calls get_Parameter(Definition), which
                // also null-checks the key.
                return GetParameter(element, (Definition)key);
            }
            // 標準パラメータ
            else if (key is BuiltInParameter)
            {
                // A boxed BuiltInParameter matches here. A boxed int with the same numeric value
                // does not match, so it falls through to the final null.
                return GetParameter(element, (BuiltInParameter)key);
            }
            // プロジェクトパラメータ
            else if (key is string)
            {
                // Every string is treated as a parameter name, so the text form of a Guid is
                // looked up by name and is not parsed into a Guid.
                return GetParameter(element, (string)key);
            }
            else
            {
                // Any other key type, such as an int or an ElementId, gives null instead of
                // throwing.
                return null;
            }
        }

        /// <summary>
        /// 共有パラメータのGUIDを指定してパラメータ取得
        /// </summary>
        public static Parameter GetParameter(Element element, Guid key)
        {
            // Guid is a value type, so only the element needs a null check before
            // get_Parameter(Guid).
            if (null == element)
            {
                return null;
            }
            return element.get_Parameter(key);
        }

        /// <summary>
        /// スキーマを指定してパラメータ取得
        /// </summary>
        public static Parameter GetParameter(Element element, Definition key)
        {
            // Definition is a reference type, so it is null-checked together with the element.
            if (null == element || null == key)
            {
                return null;
            }
            return element.get_Parameter(key);
        }

        /// <summary>
        /// 標準パラメータのキーを指定して取得
        /// </summary>
        public static Parameter GetParameter(Element element, BuiltInParameter key)
        {
            // BuiltInParameter is an enum and cannot be null, so only the element is checked.
            if (null == element)
            {
                return null;
            }
            return element.get_Parameter(key);
        }

        /// <summary>
        /// パラメータ名を指定して取得
        /// </summary>
        public static Parameter GetParameter(Element element, string name)
        {
            if (null == element)
            {
                return null;
            }
            // Finds the parameter by its name through LookupParameter, not through get_Parameter
            // as the key overloads do.
            return element.LookupParameter(name);
        }

        /// <summary>
        /// キーを指定して書き込み可能なパラメータを取得
        /// </summary>
        public static Parameter GetWritableParameter(Element element, object key)
        {
            // Reuses the object-key dispatcher, so it accepts the same four key types and returns
            // null for any other type.
            var parameter = GetParameter(element, key);
            // A read-only parameter becomes null, so a non-null result can be written to. A
            // missing parameter also comes back as null, and the caller cannot tell these two
            // cases apart.
            if (null != parameter && parameter.IsReadOnly)
            {
                return null;
            }
            return parameter;
        }

        #region SET

        /// <summary>
        /// パラメータに文字を設定（共有パラメータ）
        /// </summary>
        public static void SetStringValueToParam(Element element, Guid paramUid, string value)
        {
            // If the element is null, GetParameter returns null and this method returns without
            // doing anything.
            var param = GetParameter(element, paramUid);
            // A null string is refused before Set is called. An empty string still counts as a
            // value and is written.
            if (null == param || null == value)
            {
                return;
            }
            // The bool from Set is thrown away, so a rejected write cannot be seen here. Use
            // TrySetStringValueToParam when the caller needs to know about failure.
            param.Set(value);
        }

        /// <summary>
        /// パラメータに文字を設定（BuiltinParameter）
        /// </summary>
        public static void SetStringValueToParam(Element element, BuiltInParameter builtInParam, string value)
        {
            // Same flow as the Guid overload, but the parameter is found by BuiltInParameter.
            var param = GetParameter(element, builtInParam);
            if (null == param || null == value)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータに文字を設定（パラメータ名）
        /// </summary>
        public static void SetStringValueToParam(Element element, string name, string value)
        {
            // Same flow, but the parameter is found by its name through LookupParameter.
            var param = GetParameter(element, name);
            if (null == param || null == value)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（共有パラメータ）
        /// </summary>
        public static void SetDoubleValueToParam(Element element, Guid paramUid, double value)
        {
            // A double can never be null, so only a missing element or parameter stops the write.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                return;
            }
            // The value must already be in Revit internal units.
            // ParameterUtilities.ToRevitUnitAsDouble converts from a display unit first: for
            // example, 1000 with the Millimeters key becomes about 3.2808 internal feet.
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（BuiltinParameter）
        /// </summary>
        public static void SetDoubleValueToParam(Element element, BuiltInParameter builtInParam, double value)
        {
            // Same as the Guid overload: no value check, and the result of Set is thrown away.
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（パラメータ名）
        /// </summary>
        public static void SetDoubleValueToParam(Element element, string name, double value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定（共有パラメータ）
        /// </summary>
        public static void SetElementIdToParam(Element element, Guid paramUid, ElementId value)
        {
            // Only a null ElementId is refused. ElementId.InvalidElementId is a real object, so it
            // passes this check and is handed to Set.
            var param = GetParameter(element, paramUid);
            if (null == param || value == null)
            {
                return;
            }
            // The result of Set is thrown away, so a write the parameter rejects goes unnoticed
            // here.
            param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定（BuiltinParameter）
        /// </summary>
        public static void SetElementIdToParam(Element element, BuiltInParameter builtInParam, ElementId value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param || value == null)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定（パラメータ名）
        /// </summary>
        public static void SetElementIdToParam(Element element, string name, ElementId value)
        {
            // Same null rules as the Guid overload, with the parameter found by name.
            var param = GetParameter(element, name);
            if (null == param || null == value)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（共有パラメータ）
        /// </summary>
        public static void SetIntValueToParam(Element element, Guid paramUid, int value)
        {
            // The int goes to Set(int). No value check is needed because an int cannot be null.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                return;
            }
            // The result of Set is thrown away here, as in the other void setters.
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（BuiltinParameter）
        /// </summary>
        public static void SetIntValueToParam(Element element, BuiltInParameter builtInParam, int value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return;
            }
            param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定（パラメータ名）
        /// </summary>
        public static void SetIntValueToParam(Element element, string name, int value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return;
            }
            param.Set(value);
        }

        #endregion SET

        #region トライ

        /// <summary>
        /// パラメータに文字を設定し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TrySetStringValueToParam(Element element, Guid paramUid, string value)
        {
            // Returns false before any write when the element, the parameter or the string is
            // missing.
            var param = GetParameter(element, paramUid);
            if (null == param || null == value)
            {
                return false;
            }
            // When the parameter is found, the result is whatever Set returns. So true means the
            // write was accepted, not just that the parameter exists.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに文字を設定し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TrySetStringValueToParam(Element element, BuiltInParameter builtInParam, string value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param || null == value)
            {
                return false;
            }
            // Same as the Guid overload: a parameter that exists can still give false when Set
            // rejects the value.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに文字を設定し成否を返却（パラメータ名）
        /// </summary>
        public static bool TrySetStringValueToParam(Element element, string name, string value)
        {
            var param = GetParameter(element, name);
            if (null == param || null == value)
            {
                return false;
            }
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TrySetDoubleValueToParam(Element element, Guid paramUid, double value)
        {
            // Only a missing element or parameter gives false before Set. The double itself is not
            // checked.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                return false;
            }
            // The value is taken as internal units. For example, 1.0 on a length parameter means
            // one foot, not one metre.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TrySetDoubleValueToParam(Element element, BuiltInParameter builtInParam, double value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（パラメータ名）
        /// </summary>
        public static bool TrySetDoubleValueToParam(Element element, string name, double value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            // Same result rules as the other Try setters: false comes either from the lookup or
            // from Set.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TrySetElementIdToParam(Element element, Guid paramUid, ElementId value)
        {
            var param = GetParameter(element, paramUid);
            // A null ElementId gives false without calling Set, just as a missing parameter does.
            if (null == param || null == value)
            {
                return false;
            }
            // InvalidElementId is not null, so it reaches Set, and whether it is accepted is up to
            // Set's result.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TrySetElementIdToParam(Element element, BuiltInParameter builtInParam, ElementId value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param || null == value)
            {
                return false;
            }
            return param.Set(value);
        }

        /// <summary>
        /// パラメータにエレメントIDを設定し成否を返却（パラメータ名）
        /// </summary>
        public static bool TrySetElementIdToParam(Element element, string name, ElementId value)
        {
            var param = GetParameter(element, name);
            if (null == param || null == value)
            {
                return false;
            }
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TrySetIntValueToParam(Element element, Guid paramUid, int value)
        {
            // An int has no null state, so false here always means the element or parameter is
            // missing.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                return false;
            }
            // The bool from Set becomes the method's result.
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TrySetIntValueToParam(Element element, BuiltInParameter builtInParam, int value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            return param.Set(value);
        }

        /// <summary>
        /// パラメータに数値を設定し成否を返却（パラメータ名）
        /// </summary>
        public static bool TrySetIntValueToParam(Element element, string name, int value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            return param.Set(value);
        }

        #endregion トライ

        #region 値取得

        #region 文字列

        /// <summary>
        /// パラメータから文字を取得（共有パラメータ）
        /// </summary>
        public static string GetStringValueFromParam(Element element, Guid paramUid)
        {
            // Returns null when the parameter is missing. Otherwise it returns what AsString
            // gives, which can also be null, so a null result does not prove the parameter is
            // missing.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                return null;
            }
            // No StorageType check is made before AsString; the text comes straight from the
            // parameter.
            return param.AsString();
        }

        /// <summary>
        /// パラメータから文字を取得（BuiltinParameter）
        /// </summary>
        public static string GetStringValueFromParam(Element element, BuiltInParameter builtInParam)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return null;
            }
            return param.AsString();
        }

        /// <summary>
        /// パラメータから文字を取得（パラメータ名）
        /// </summary>
        public static string GetStringValueFromParam(Element element, string name)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return null;
            }
            return param.AsString();
        }

        #endregion

        #region ダブル

        /// <summary>
        /// パラメータから数値を取得（共有パラメータ）
        /// </summary>
        public static double GetDoubleValueFromParam(Element element, Guid paramUid)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // A missing parameter gives 0, which looks the same as a stored 0. Callers that
                // must tell them apart use TryGetDoubleValueFromParam.
                return 0;
            }
            // AsDouble returns internal units: a length reads in feet. ParameterUtilities.ToMeters
            // converts it, so 10.0 becomes 3.048.
            return param.AsDouble();
        }

        /// <summary>
        /// パラメータから数値を取得（BuiltinParameter）
        /// </summary>
        public static double GetDoubleValueFromParam(Element element, BuiltInParameter builtInParam)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return 0;
            }
            // Same 0-on-missing rule as the Guid overload, with the value still in internal units.
            return param.AsDouble();
        }

        /// <summary>
        /// パラメータから数値を取得（パラメータ名）
        /// </summary>
        public static double GetDoubleValueFromParam(Element element, string name)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return 0;
            }
            // Same 0-on-missing rule, with the parameter found by name.
            return param.AsDouble();
        }

        #endregion

        #region エレメントID

        /// <summary>
        /// パラメータからエレメントIDを取得（共有パラメータ）
        /// </summary>
        public static ElementId GetElementIdFromParam(Element element, Guid paramUid)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // Returns null for a missing element or parameter, which is separate from any
                // ElementId that AsElementId returns.
                return null;
            }
            // No StorageType check is made here; the result is returned just as AsElementId gives
            // it.
            return param.AsElementId();
        }

        /// <summary>
        /// パラメータからエレメントIDを取得（BuiltinParameter）
        /// </summary>
        public static ElementId GetElementIdFromParam(Element element, BuiltInParameter builtInParam)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return null;
            }
            return param.AsElementId();
        }

        /// <summary>
        /// パラメータからエレメントIDを取得（パラメータ名）
        /// </summary>
        public static ElementId GetElementIdFromParam(Element element, string name)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return null;
            }
            return param.AsElementId();
        }

        #endregion

        #region 整数

        /// <summary>
        /// パラメータから数値を取得（共有パラメータ）
        /// </summary>
        public static int GetIntValueFromParam(Element element, Guid paramUid)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // A missing parameter gives 0, which looks the same as a stored 0.
                return 0;
            }
            // The integer from AsInteger is returned unchanged; no unit conversion applies to it.
            return param.AsInteger();
        }

        /// <summary>
        /// パラメータから数値を取得（BuiltinParameter）
        /// </summary>
        public static int GetIntValueFromParam(Element element, BuiltInParameter builtInParam)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return 0;
            }
            return param.AsInteger();
        }

        /// <summary>
        /// パラメータから数値を取得（パラメータ名）
        /// </summary>
        public static int GetIntValueFromParam(Element element, string name)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return 0;
            }
            return param.AsInteger();
        }



        /// <summary>
        /// パラメータから10進数の数値を取得（共有パラメータ）
        /// </summary>
        public static decimal GetDecimalValueFromParam(Element element, Guid paramUid)
        {
            // Builds on the double reader, so a missing parameter becomes
            // ConvertUtility.ToDecimal(0). The value stays in internal units; only its type
            // changes.
            return ConvertUtility.ToDecimal(GetDoubleValueFromParam(element, paramUid));
        }

        /// <summary>
        /// パラメータから10進数の数値を取得（BuiltinParameter）
        /// </summary>
        public static decimal GetDecimalValueFromParam(Element element, BuiltInParameter builtInParam)
        {
            // Same as the Guid overload: the double reader, then ConvertUtility.ToDecimal.
            return ConvertUtility.ToDecimal(GetDoubleValueFromParam(element, builtInParam));
        }

        /// <summary>
        /// パラメータから10進数の数値を取得（パラメータ名）
        /// </summary>
        public static decimal GetDecimalValueFromParam(Element element, string name)
        {
            // Same, with the parameter found by name.
            return ConvertUtility.ToDecimal(GetDoubleValueFromParam(element, name));
        }

        #endregion

        #endregion 値取得

        #region トライ

        #region 文字列

        /// <summary>
        /// パラメータから文字を取得し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TryGetStringValueFromParam(Element element, Guid paramUid, ref string value)
        {
            // Try getters report only whether the parameter was found. On true, value holds
            // whatever AsString returned, which can be null.
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // On false the ref argument is not touched, so the caller can set a default in it
                // before the call.
                return false;
            }
            value = param.AsString();
            // Returns true after any read, whatever the value turns out to be.
            return true;
        }

        /// <summary>
        /// パラメータから文字を取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetStringValueFromParam(Element element, BuiltInParameter builtInParam, ref string value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            value = param.AsString();
            return true;
        }

        /// <summary>
        /// パラメータから文字を取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetStringValueFromParam(Element element, string name, ref string value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            value = param.AsString();
            return true;
        }

        #endregion

        #region ダブル

        /// <summary>
        /// パラメータから数値を取得し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TryGetDoubleValueFromParam(Element element, Guid paramUid, ref double value)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // The caller's double keeps its earlier value, because it is written only after
                // the parameter has been found.
                return false;
            }
            // The value is stored in internal units, just as AsDouble gives it.
            value = param.AsDouble();
            return true;
        }

        /// <summary>
        /// パラメータから数値を取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetDoubleValueFromParam(Element element, BuiltInParameter builtInParam, ref double value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            value = param.AsDouble();
            return true;
        }

        /// <summary>
        /// パラメータから数値を取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetDoubleValueFromParam(Element element, string name, ref double value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            value = param.AsDouble();
            return true;
        }

        #endregion

        #region エレメントID

        /// <summary>
        /// パラメータからエレメントIDを取得し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TryGetElementIdFromParam(Element element, Guid paramUid, ref ElementId value)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // value is not assigned on this path, so an ElementId set up by the caller
                // survives.
                return false;
            }
            // value now holds whatever AsElementId returns; a null check is no longer the way to
            // find out whether the read happened.
            value = param.AsElementId();
            return true;
        }

        /// <summary>
        /// パラメータからエレメントIDを取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetElementIdFromParam(Element element, BuiltInParameter builtInParam, ref ElementId value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            value = param.AsElementId();
            return true;
        }

        /// <summary>
        /// パラメータからエレメントIDを取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetElementIdFromParam(Element element, string name, ref ElementId value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            value = param.AsElementId();
            return true;
        }

        #endregion

        #region 整数

        /// <summary>
        /// パラメータから数値を取得し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TryGetIntValueFromParam(Element element, Guid paramUid, ref int value)
        {
            var param = GetParameter(element, paramUid);
            if (null == param)
            {
                // Returns false without writing, so the caller's int is left as it was.
                return false;
            }
            // Only after the parameter has been found does the integer overwrite the caller's
            // value.
            value = param.AsInteger();
            return true;
        }

        /// <summary>
        /// パラメータから数値を取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetIntValueFromParam(Element element, BuiltInParameter builtInParam, ref int value)
        {
            var param = GetParameter(element, builtInParam);
            if (null == param)
            {
                return false;
            }
            value = param.AsInteger();
            return true;
        }

        /// <summary>
        /// パラメータから数値を取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetIntValueFromParam(Element element, string name, ref int value)
        {
            var param = GetParameter(element, name);
            if (null == param)
            {
                return false;
            }
            value = param.AsInteger();
            return true;
        }

        #endregion

        #region 10進数

        /// <summary>
        /// パラメータから10進数の数値を取得し成否を返却（共有パラメータ）
        /// </summary>
        public static bool TryGetDecimalValueFromParam(Element element, Guid paramUid, ref decimal value)
        {
            // tmp is set to 0 only because a ref argument must be assigned first; it is read only
            // when the lookup succeeds.
            double tmp = 0;
            var hasValue = TryGetDoubleValueFromParam(element, paramUid, ref tmp);
            if (hasValue)
            {
                // value is written only on success, so on false the caller's decimal is left
                // untouched, just as in the other Try getters.
                value = ConvertUtility.ToDecimal(tmp);
            }
            // The result from the double reader is passed on unchanged, so false still means only
            // that the parameter was not found.
            return hasValue;
        }

        /// <summary>
        /// パラメータから10進数の数値を取得し成否を返却（BuiltinParameter）
        /// </summary>
        public static bool TryGetDecimalValueFromParam(Element element, BuiltInParameter builtInParam, ref decimal value)
        {
            double tmp = 0;
            var hasValue = TryGetDoubleValueFromParam(element, builtInParam, ref tmp);
            if (hasValue)
            {
                value = ConvertUtility.ToDecimal(tmp);
            }
            // Same behaviour as the Guid overload, with the parameter found by BuiltInParameter.
            return hasValue;
        }

        /// <summary>
        /// パラメータから10進数の数値を取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetDecimalValueFromParam(Element element, string name, ref decimal value)
        {
            double tmp = 0;
            var hasValue = TryGetDoubleValueFromParam(element, name, ref tmp);
            if (hasValue)
            {
                value = ConvertUtility.ToDecimal(tmp);
            }
            // Same behaviour, with the parameter found by name.
            return hasValue;
        }

        #endregion

        #endregion トライ
    }
}
