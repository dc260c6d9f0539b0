/*
 * An abstract base for family parameter handlers. Subclasses receive the project model and the
 * Revit document through the constructor. They implement two hooks: one for values written only
 * when a family is first created, and one for values refreshed on every parameter change.
 */
using Autodesk.Revit.DB;
using Belnedex.Seacd.Model;
using log4net;
using System.Reflection;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// ファミリパラメータイベント処理に利用するデリゲータクラス
    /// </summary>
    public abstract class FamilyParameterDelegater
    {
        /// <summary>
        /// ファミリパラメータを新規作成時のみ更新する
        /// </summary>
        /// <remarks>
        /// 継承クラスで<see cref="FamilyParameterManager.UpdateFamilyParameter(ElementId, ElementId, Element, bool)"/>と
        /// 同じ値が自動計算されたとき、ファミリの作成時のみ値を更新する。
        /// 常に上書きされた場合、図面上のファミリを直接選択して変更されたパラメータが機器選定で変更した工数(機器数)で上書きされてしまう
        /// </remarks>
        public abstract void UpdateFirstTimeOnly(Element element, ApplianceInfo applianceInfo);

        /// <summary>
        /// ファミリパラメータの変更のたびに更新する
        /// </summary>
        public abstract void UpdateEveryTime(Element element, ApplianceInfo applianceInfo);

        /// <summary>
        /// Both documents are stored as passed and exposed to subclasses through protected
        /// read-only properties.
        /// </summary>
        public FamilyParameterDelegater(Project seacdDocument, Autodesk.Revit.DB.Document revitDocument)
        {
            SeacdDocument = seacdDocument;
            RevitDocument = revitDocument;
        }

        protected Project SeacdDocument { get; }

        protected Autodesk.Revit.DB.Document RevitDocument { get; }

        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
