/*
 * Provides the ToRevit command. It is enabled only while a Revit document and a Seacd project are
 * both present, linking to Revit is allowed, and the Revit document is still a valid object.
 * Executing it only raises ToRevitEvent between a start and an end log line.
 */
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.View;
using AlriDex.WPF;
using log4net;
using System.Windows;
using System.Reflection;
using System.Windows.Input;
using Belnedex.Seacd.Logic;
using static Belnedex.Seacd.Revit.Plugin.Core.Logic.ExternalEvents;
using AlriDex.Common;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// RevitコマンドクラスをToRevitへのコマンド
    /// </summary>
    public static class ToRevitCommands
    {
        #region フィールド
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// toRevitを取得
        /// </summary>
        public static ICommand ToRevit { get; } = new DelegateCommand(ToSeacdCanExecute, ToRevitExecute);

        #endregion

        #region DelegateCommand

        #region ToRevit

        /// <summary>
        /// toRevitが実行可能かどうかを決定するメソッド
        /// </summary>
        /// <returns>true:実行可能,false:実行不可能</returns>
        private static bool ToSeacdCanExecute()
        {
            // The null check comes first so that the IsValidObject test below never runs on a
            // missing document.
            if (Application.RevitDocument == null || !SefrDocument.IsCurrent)
            {
                return false;
            }

            if (!Application.CanLinkToRevit)
            {
                return false;
            }

            // In the Revit API, IsValidObject is false once the underlying object can no longer be
            // used, for example after its document is closed.
            if (!Application.RevitDocument.IsValidObject)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// toRevitコマンドの実行メソッド
        /// </summary>
        private static void ToRevitExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            // ToRevitEvent comes from the ExternalEvents class imported with using static; no work
            // beyond raising it happens in this method.
            ToRevitEvent.Raise();

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        #endregion
    }
}
