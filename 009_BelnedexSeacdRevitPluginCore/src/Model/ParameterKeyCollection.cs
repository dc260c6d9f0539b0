using Autodesk.Revit.DB;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core.Logic;
using AlriDex.Common;
using AlriDex.Revit.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// スペース (室) パラメータのキーとパラメータの対応をキャッシュするクラス
    /// </summary>
    public class ParameterKeyCollection : GenericKeyedCollection<SefrConstants.ParameterKeys, ParameterMap<SefrConstants.ParameterKeys>>
    {
        /// <summary>
        /// 存在しないキーの場合に返す仮のパラメータ
        /// </summary>
        private static ParameterMap<SefrConstants.ParameterKeys> undefinedParameter;

        /// <summary>
        /// パラメータキーの対応表の場所
        /// </summary>
        private static readonly string embeddedParameterKeyName = ".Resources.Parameter.ParameterKeyMap.dat";

        /// <summary>
        /// パラメータ一覧の場所
        /// </summary>
        private static readonly string embeddedParameterFile = ".Resources.Parameter.Parameters.dat";

        private GenericKeyedCollection<Guid, IParameter> parameters = new GenericKeyedCollection<Guid, IParameter>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ParameterKeyCollection()
        {
            var undefinedParameterValue = new NameParameter(Guid.Empty, string.Empty, string.Empty);
            var undefinedDefinition = new ParameterDefinition(Guid.Empty, BuiltInCategory.INVALID, BuiltInParameterGroup.INVALID);

            ParameterKeyCollection.undefinedParameter
                = new ParameterMap<SefrConstants.ParameterKeys>(default(SefrConstants.ParameterKeys), undefinedParameterValue, Guid.Empty, undefinedDefinition);
        }

        /// <summary>
        /// キーのパラメータを返す。存在しない場合は仮のパラメータを返す
        /// </summary>
        public new ParameterMap<SefrConstants.ParameterKeys> TryItem(SefrConstants.ParameterKeys key)
        {
            if (!Contains(key))
            {
                return undefinedParameter;
            }

            return this[key];
        }

        /// <summary>
        /// パラメータの一意キーのパラメータを返す。存在しない場合は仮のパラメータを返す
        /// </summary>
        public ParameterMap<SefrConstants.ParameterKeys> TryItem(Guid uid)
        {
            return this.FirstOrDefault(item => item.Uid == uid) ?? undefinedParameter;
        }

        /// <summary>
        /// 読み込みを実施し、<see cref="ParameterKeyCollection"/>の生成を試行する
        /// </summary>
        /// <remarks>
        /// 読み込みに失敗するとプロパティーは空となる。
        /// </remarks>
        public static ParameterKeyCollection TryLoad(Assembly assembly, IEnumerable<ParameterDefinition> definitions)
        {
            var collection = new ParameterKeyCollection();

            //IDとキーの変換テーブルを生成
            ApplianceParameterKeyCollection.LoadParameters(assembly, embeddedParameterFile, collection.parameters);

            var book = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedParameterKeyName).FirstOrDefault();

            foreach (var sheet in book.Value)
            {
                var key = sheet[0].ToEnum<SefrConstants.ParameterKeys>();

                var paramId = sheet[1].ToGuid();

                var parameter = collection.parameters.TryItem(paramId);

                var unitUid = sheet[2].ToGuid();

                var definition = definitions.FirstOrDefault(x => x.Key == paramId);

                collection.Add(new ParameterMap<SefrConstants.ParameterKeys>(key, parameter, unitUid, definition));
            }

            return collection;
        }
    }
}
