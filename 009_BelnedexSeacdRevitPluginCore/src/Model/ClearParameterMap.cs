using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器ファミリを更新する前に値をクリアするパラメータの一覧
    /// </summary>
    public class ClearParameterMap
    {
        /// <summary>
        /// クリア対象パラメータ一覧の場所
        /// </summary>
        private static readonly string embeddedClearParameterFile = ".Resources.FamilyParameter.ClearParameters.dat";

        private ClearParameterMap()
        {
        }

        /// <summary>
        /// クリア対象のパラメータ
        /// </summary>
        public IList<IParameter> Parameters { get; } = new List<IParameter>();

        /// <summary>
        /// 読み込みを実施し、<see cref="ClearParameterMap"/>の生成を試行する
        /// </summary>
        public static ClearParameterMap TryLoad(Assembly assembly)
        {
            var result = new ClearParameterMap();

            var table = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedClearParameterFile).FirstOrDefault().Value;
            foreach (var row in table)
            {
                var guid = row[0].ToGuid();
                result.Parameters.Add(new GuidParameter(guid, guid, row[1]));
            }

            logger.DebugFormat("ClearParameterMap:{0} ", result.Parameters.Count);
            return result;
        }

        /// <summary>
        /// エレメントのクリア対象パラメータの値を空にする
        /// </summary>
        /// <param name="element">対象エレメント</param>
        public void ClearParameters(Element element)
        {
            foreach (var parameter in Parameters)
            {
                var revitParameter = parameter.GetRevitParameter(element);
                if (revitParameter == null || revitParameter.IsReadOnly)
                {
                    continue;
                }

                switch (revitParameter.StorageType)
                {
                    case StorageType.String:
                        revitParameter.Set(string.Empty);
                        break;
                    case StorageType.Integer:
                        revitParameter.Set(0);
                        break;
                    case StorageType.Double:
                        revitParameter.Set(0.0);
                        break;
                }
            }
        }

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
