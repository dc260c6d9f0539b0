using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using AlriDex.Common;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Revit.Plugin.Core;
using log4net;

namespace Belnedex.Seacd.Revit.Addon.Core.ViewModel {
    /// <summary>オプション画面のViewModel（SefrAppConfig のオプション設定を編集する）</summary>
    public class OptionViewModel : INotifyPropertyChanged {

        #region P r o p e r t i e s ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        decimal acTentsuriOffset;
        string rugFamilyDirectoryPath;

        /// <summary>プロパティ変更</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>画面を確定して閉じる処理</summary>
        public Action EnterCloseViewHandler { get; set; }
        /// <summary>画面を閉じる処理</summary>
        public Action CloseViewHandler { get; set; }
        /// <summary>OKボタンにフォーカスを移す処理</summary>
        public Action SetOkButtonFocusHandler { get; set; }

        /// <summary>天吊（空調吹出口）の天井高基準オフセット</summary>
        public decimal AcTentsuriOffset {
            get => acTentsuriOffset;
            set { acTentsuriOffset = value; OnPropertyChanged(nameof(AcTentsuriOffset)); }
        }

        /// <summary>RUG 汎用ファミリの格納フォルダ（…\4_機械設備\機械設備）</summary>
        public string RugFamilyDirectoryPath {
            get => rugFamilyDirectoryPath;
            set { rugFamilyDirectoryPath = value; OnPropertyChanged(nameof(RugFamilyDirectoryPath)); }
        }

        /// <summary>OKコマンド</summary>
        public ICommand OkCommand { get; }
        /// <summary>キャンセルコマンド</summary>
        public ICommand CancelCommand { get; }
        #endregion

        #region P u b l i c ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>コンストラクタ（現在のオプション設定を読み込む）</summary>
        public OptionViewModel() {
            logger.Info(LogUtilities.GetStartLog());

            acTentsuriOffset = Application.SefrAppConfig.AcTentsuriOffset;
            rugFamilyDirectoryPath = Application.SefrAppConfig.RugGenericFamilyDirectoryPath;

            OkCommand = new DelegateCommand(() => true, OkExecute);
            CancelCommand = new DelegateCommand(() => true, () => CloseViewHandler?.Invoke());

            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion

        #region P r i v a t e ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>設定をオプションファイルに保存して画面を閉じる</summary>
        void OkExecute() {
            logger.Info(LogUtilities.GetStartLog());

            Application.SefrAppConfig.SetValue(RevitParams.AcInitialTentsuriOffset_TXT, AcTentsuriOffset);
            Application.SefrAppConfig.SetValue(RevitParams.RugFamilyDirectoryPath_TXT, RugFamilyDirectoryPath ?? string.Empty);
            Application.SefrAppConfig.SaveFile();

            EnterCloseViewHandler?.Invoke();

            logger.Info(LogUtilities.GetEndLog());
        }

        void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
