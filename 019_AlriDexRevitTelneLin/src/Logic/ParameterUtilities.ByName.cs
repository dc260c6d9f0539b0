using Autodesk.Revit.DB;

namespace AlriDex.Revit.Logic
{
    public static partial class ParameterUtilities
    {
        #region トライ

        #region 文字列

        /// <summary>
        /// パラメータから文字を取得し成否を返却（パラメータ名）
        /// </summary>
        public static bool TryGetStringValueFromParam(Element element, string parameterName, ref string value)
        {
            var param = element?.LookupParameter(parameterName);
            if (null == param)
            {
                return false;
            }
            value = param.AsString();
            return true;
        }
        #endregion
        #endregion トライ
    }
}
