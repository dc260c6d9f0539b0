// 代替 (stand-in): SEACD デスクトップ本体のメイン画面がプラグインを名前で呼び出す処理
// (読み込み時の MainView_Loaded、閉じる前の CanMainView_Closing_CloseExeute)。
using System.ComponentModel;
using System.Windows;
using AlriDex.Common;

namespace Belnedex.Seacd.View
{
    public partial class MainView
    {
        /// <summary>
        /// ウィンドウのハンドルができた時、読み込み時にプラグインを呼ぶよう登録する
        /// </summary>
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            Loaded -= MainView_Loaded;
            Loaded += MainView_Loaded;
        }

        /// <summary>
        /// 読み込み時: プラグインの MainView_Loaded を呼ぶ
        /// </summary>
        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            PluginManager.Current.CallMethod("MainView_Loaded", this, sender, e);
        }

        /// <summary>
        /// 閉じる前: プラグインの CanMainView_Closing_CloseExeute が false を返したら、閉じる処理はプラグインに任せる
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!PluginManager.Current.CallCanExecute("CanMainView_Closing_CloseExeute", this, e))
            {
                return;
            }

            base.OnClosing(e);
        }
    }
}
