using System;
using System.Reflection;
using System.Windows;
using AlriDex.Common;
using log4net;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View
{
    /// <summary>
    /// 最新版の更新情報を表示する画面
    /// </summary>
    public partial class UpdateInfoView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 最新版の確認
        /// </summary>
        private readonly Belnedex.UpdateCheck.UpdateCheck updateCheck;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="updateCheck">更新情報を取得した最新版の確認</param>
        /// <param name="title">画面のタイトル</param>
        public UpdateInfoView(Belnedex.UpdateCheck.UpdateCheck updateCheck, string title)
        {
            logger.Info(LogUtility.GetStartLog("title:{0}", title));

            InitializeComponent();

            this.updateCheck = updateCheck;
            Title = title;
            updateInfoText.Text = updateCheck.UpdateInfo?.ToString();
            startingUpdateCheckBox.IsChecked = updateCheck.StartingUpdateChecked;

            logger.Info(LogUtility.GetEndLog("title:{0}", title));
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 閉じた時に「起動時に最新版を確認する」をオプション設定に保存する
        /// </summary>
        private void this_Closed(object sender, EventArgs e)
        {
            logger.Info(LogUtility.GetStartLog());

            updateCheck.StartingUpdateChecked = startingUpdateCheckBox.IsChecked.GetValueOrDefault();
            Application.SfrConfig.IsExecUpdatecheck = updateCheck.StartingUpdateChecked;
            Application.SfrConfig.IsSaved = false;
            Application.SfrConfig.SaveFile();

            logger.Info(LogUtility.GetEndLog());
        }
    }
}
