using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Belnedex.Seacd.ViewModel;
using AlriDex.Common;
using log4net;
using System.Reflection;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// Revitへデータ連携する前の確認画面 (ファミリ配置のオフセット) のViewModel
    /// </summary>
    public class ConfirmToRevitViewModel : ViewModelBase
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// ファミリ配置のオフセット
        /// </summary>
        private readonly FamilyOffset familyOffset;

        /// <summary>
        /// Revitへデータ連携する前の確認画面ViewModelのコンストラクタ
        /// </summary>
        /// <param name="familyOffset">ファミリ配置のオフセット (OK で確定した値が Revit へのデータ連携に使われる)</param>
        public ConfirmToRevitViewModel(FamilyOffset familyOffset)
        {
            logger.Info(LogUtilities.GetStartLog());

            this.familyOffset = familyOffset;

            OkCommand = new DelegateCommand(() => { return true; }, OkExecute);
            CancelCommand = new DelegateCommand(() => { return true; }, CancelExecute);

            logger.Info(LogUtilities.GetEndLog());
        }

        #region オフセット (mm)

        /// <summary>換気 天吊の天井高からのオフセット</summary>
        public decimal? VTentsuri { get => familyOffset.VTentsuri; set { familyOffset.VTentsuri = value; OnPropertyChanged(nameof(VTentsuri)); } }

        /// <summary>換気 床置の床からのオフセット</summary>
        public decimal? VYukaoki { get => familyOffset.VYukaoki; set { familyOffset.VYukaoki = value; OnPropertyChanged(nameof(VYukaoki)); } }

        /// <summary>換気 壁掛の天井高からのオフセット</summary>
        public decimal? VKabekake { get => familyOffset.VKabekake; set { familyOffset.VKabekake = value; OnPropertyChanged(nameof(VKabekake)); } }

        /// <summary>換気 天井埋込の天井高からのオフセット</summary>
        public decimal? VTenume { get => familyOffset.VTenume; set { familyOffset.VTenume = value; OnPropertyChanged(nameof(VTenume)); } }

        /// <summary>空調 天吊の天井高からのオフセット</summary>
        public decimal? AcTentsuri { get => familyOffset.AcTentsuri; set { familyOffset.AcTentsuri = value; OnPropertyChanged(nameof(AcTentsuri)); } }

        /// <summary>空調 床置の床からのオフセット</summary>
        public decimal? AcYukaoki { get => familyOffset.AcYukaoki; set { familyOffset.AcYukaoki = value; OnPropertyChanged(nameof(AcYukaoki)); } }

        /// <summary>空調 壁掛の天井高からのオフセット</summary>
        public decimal? AcKabekake { get => familyOffset.AcKabekake; set { familyOffset.AcKabekake = value; OnPropertyChanged(nameof(AcKabekake)); } }

        /// <summary>空調 隠蔽の天井高からのオフセット</summary>
        public decimal? AcInpei { get => familyOffset.AcInpei; set { familyOffset.AcInpei = value; OnPropertyChanged(nameof(AcInpei)); } }

        /// <summary>空調 カセットの天井高からのオフセット</summary>
        public decimal? AcCassette { get => familyOffset.AcCassette; set { familyOffset.AcCassette = value; OnPropertyChanged(nameof(AcCassette)); } }

        #endregion

        /// <summary>
        /// OKコマンド
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// キャンセルコマンド
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// OKコマンド処理
        /// </summary>
        private void OkExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            EnterCloseView();

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// キャンセルコマンド処理
        /// </summary>
        private void CancelExecute()
        {
            logger.Info(LogUtilities.GetStartLog());

            CloseView();

            logger.Info(LogUtilities.GetEndLog());
        }
    }
}
