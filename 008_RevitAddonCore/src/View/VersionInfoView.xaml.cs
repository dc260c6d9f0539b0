using System.Reflection;
using System.Windows;
using AlriDex.Common;
using log4net;

namespace Belnedex.Seacd.Revit.Addon.Core.View {
    /// <summary>バージョン情報画面</summary>
    public partial class VersionInfoView : Window {

        #region P r o p e r t i e s ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region P u b l i c ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>コンストラクタ</summary>
        public VersionInfoView() {
            logger.Info(LogUtilities.GetStartLog());
            InitializeComponent();
            logger.Info(LogUtilities.GetEndLog());
        }
        #endregion
    }
}
