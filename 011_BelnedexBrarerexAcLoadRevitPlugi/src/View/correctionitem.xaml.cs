/*
 * Binds the wizard's list of corrections to a list view when the control loads, showing only the
 * entries whose IsRequired is false. The filter is a deferred Where, so it runs whenever the list
 * view enumerates the source, not once at load time.
 */
using System.Windows;
using System.Linq;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic.ModelAnalyze;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// 変換結果一覧のユーザコントロールを提供するクラスです。
    /// </summary>
    public partial class CorrectionItem : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CorrectionItem()
        {
            logger.Info(LogUtility.GetStartLog(""));

            InitializeComponent();

            logger.Info(LogUtility.GetEndLog(""));
        }

        /// <summary>
        /// ウィンドウ読み込み時処理
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // With no DataContext nothing is bound, and the method returns before its end log
            // entry.
            if (this.DataContext == null)
            {
                return;
            }

            // A direct cast, so a DataContext of any other type throws InvalidCastException
            // instead of returning null.
            var vm = (ViewModel.WizardDataViewModel)this.DataContext;
            if (vm == null)
            {
                return;
            }

            // 必要のないものは非表示にする。(ここではリストビュー表示する一般的な補正情報)
            listview.ItemsSource = vm.Corrections.Where(x => !x.IsRequired);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }
    }
}
