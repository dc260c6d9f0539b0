/*
 * Holds one placed appliance: a fresh Guid key per instance, the number and Uid copied from an
 * ApplianceInfo, an optional custom parameter set, and a mutable position and element key set. Two
 * instances built from the same ApplianceInfo share ApplianceInfoUid but never Key.
 */
using Belnedex.CommonEntity.Extensions;
using Belnedex.Seacd.Model;
using AlriDex.Geometory;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using log4net;
using System;
using System.Windows;
using AlriDex.Common;
using Point = AlriDex.Geometory.Point;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器情報
    /// </summary>
    public class ApplianceInstance : IEntityKey<Guid>
    {

        #region プロパティ

        /// <summary>Uidを取得します。</summary>
        /// <value>The uid.</value>
        public Guid Key { get; } = Guid.NewGuid();

        /// <summary>名称を取得します。</summary>
        /// <value>The number.</value>
        private readonly string number;

        /// <summary>FamilyInistance座標を取得・設定します。</summary>
        /// <value>The family inistance position.</value>
        public IPoint FamilyInistancePosition { get; set; } = new Point();

        /// <summary>要素管理情報を取得・設定します。</summary>
        /// <value>The element.</value>
        public ElementKeySet Element { get; set; } = new ElementKeySet();

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// Reads applianceInfo without a null check, so a null argument throws
        /// NullReferenceException; use the other constructor when the info may be absent.
        /// </summary>
        public ApplianceInstance(ApplianceInfo applianceInfo, ApplianceCustomParameter applianceParameter)
        {
            number = applianceInfo.Number;
            ApplianceInfoUid = applianceInfo.Uid;
            ApplianceParameter = applianceParameter;
        }

        /// <summary>
        /// Accepts null: number becomes null and ApplianceInfoUid becomes Guid.Empty, while
        /// ApplianceParameter is never set here and stays null.
        /// </summary>
        public ApplianceInstance(ApplianceInfo applianceInfo)
        {
            number = applianceInfo?.Number;
            ApplianceInfoUid = applianceInfo?.Uid ?? Guid.Empty;
        }

        #endregion コンストラクタ

        /// <summary>使用機器情報を取得・設定します。</summary>
        /// <value>The appliance information.</value>
        public Guid ApplianceInfoUid { get;  }

        public ApplianceCustomParameter ApplianceParameter { get; }

        /// <summary>
        /// Returns null when the instance was built from a null ApplianceInfo.
        /// </summary>
        public override string ToString()
        {
            return number;
        }
    }
}
