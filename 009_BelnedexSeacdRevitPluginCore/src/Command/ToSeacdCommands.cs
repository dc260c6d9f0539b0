/*
 * Provides the ToSeacd command. It is enabled only while a Revit document and a Seacd project are
 * both present, linking to Revit is allowed, and the Revit document is still a valid object.
 * Executing it only raises ToSeacdEvent between a start and an end log line.
 */
using Belnedex.Seacd.View;
using AlriDex.WPF;
using log4net;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Logic;
using static Belnedex.Seacd.Revit.Plugin.Core.Logic.ExternalEvents;
using AlriDex.Common;


namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// Revitコマンドクラスの中でToSeacdへのコマンド
    /// </summary>
    public static class ToSeacdCommands
    {
        #region フィールド
        /// <summary>
        /// ロガー
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// toSeacdを取得
        /// </summary>
        public static ICommand ToSeacd { get; } = new DelegateCommand(ToSeacdCanExecute, ToSeacdExecute);

        #endregion

        #region DelegateCommand

        #region ToSeacd

        /// <summary>
        /// ToSeacd実行可能かどうかを決定するメソッド
        /// </summary>
        /// <returns>true:実行可能, false:実行不可</returns>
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
        /// toSeacdコマンドの実行メソッド
        /// </summary>
        private static void ToSeacdExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            // ToSeacdEvent comes from the ExternalEvents class imported with using static; no work
            // beyond raising it happens in this method.
            ToSeacdEvent.Raise();

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        #endregion
    }
}
