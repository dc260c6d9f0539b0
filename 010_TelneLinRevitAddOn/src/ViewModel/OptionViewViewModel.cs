using System;
using System.Windows.Input;
using AlriDex.WPF;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.ViewModel
{
    /// <summary>
    /// オプション画面のViewModel(構造体の記号の接頭文字を編集する)
    /// </summary>
    public class OptionViewViewModel : ViewModelBase
    {
        #region メンバ変数

        /// <summary>
        /// 編集するオプション設定
        /// </summary>
        private readonly SfrAppConfig config;

        #endregion

        #region プロパティ

        /// <summary>OKで閉じる処理(View が設定する)</summary>
        public Action EnterCloseViewHandler { get; set; }

        /// <summary>キャンセルで閉じる処理(View が設定する)</summary>
        public Action CloseViewHandler { get; set; }

        /// <summary>OKボタンにフォーカスを移す処理(View が設定する)</summary>
        public Action SetOkButtonFocusHandler { get; set; }

        /// <summary>OKコマンド</summary>
        public ICommand OkCommand { get; }

        /// <summary>キャンセルコマンド</summary>
        public ICommand CancelCommand { get; }

        /// <summary>窓ガラスの記号</summary>
        public string SymbolTypeNameWindowGlass { get; set; }

        /// <summary>ドアの記号</summary>
        public string SymbolTypeNameDoor { get; set; }

        /// <summary>外壁の記号</summary>
        public string SymbolTypeNameOuterWall { get; set; }

        /// <summary>屋根の記号</summary>
        public string SymbolTypeNameRoof { get; set; }

        /// <summary>ピロティ床の記号</summary>
        public string SymbolTypeNamePilotiFloor { get; set; }

        /// <summary>内壁の記号</summary>
        public string SymbolTypeNameInnerWall { get; set; }

        /// <summary>天井・床の記号</summary>
        public string SymbolTypeNameCeilingFloor { get; set; }

        /// <summary>地中壁の記号</summary>
        public string SymbolTypeNameUndergroundWall { get; set; }

        /// <summary>土間床の記号</summary>
        public string SymbolTypeNameUndergroundSlab { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// オプション設定の値で初期化する。
        /// </summary>
        /// <param name="config">オプション設定</param>
        public OptionViewViewModel(SfrAppConfig config)
        {
            this.config = config;
            SymbolTypeNameWindowGlass = config.SymbolTypeNameWindowGlass;
            SymbolTypeNameDoor = config.SymbolTypeNameDoor;
            SymbolTypeNameOuterWall = config.SymbolTypeNameOuterWall;
            SymbolTypeNameRoof = config.SymbolTypeNameRoof;
            SymbolTypeNamePilotiFloor = config.SymbolTypeNamePilotiFloor;
            SymbolTypeNameInnerWall = config.SymbolTypeNameInnerWall;
            SymbolTypeNameCeilingFloor = config.SymbolTypeNameCeilingFloor;
            SymbolTypeNameUndergroundWall = config.SymbolTypeNameUndergroundWall;
            SymbolTypeNameUndergroundSlab = config.SymbolTypeNameUndergroundSlab;

            OkCommand = new GenericCommand(() => true, () => EnterCloseViewHandler?.Invoke());
            CancelCommand = new GenericCommand(() => true, () => CloseViewHandler?.Invoke());
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 編集した値をオプション設定に書き戻し、ファイルに保存する。
        /// </summary>
        public void Save()
        {
            config.SymbolTypeNameWindowGlass = SymbolTypeNameWindowGlass;
            config.SymbolTypeNameDoor = SymbolTypeNameDoor;
            config.SymbolTypeNameOuterWall = SymbolTypeNameOuterWall;
            config.SymbolTypeNameRoof = SymbolTypeNameRoof;
            config.SymbolTypeNamePilotiFloor = SymbolTypeNamePilotiFloor;
            config.SymbolTypeNameInnerWall = SymbolTypeNameInnerWall;
            config.SymbolTypeNameCeilingFloor = SymbolTypeNameCeilingFloor;
            config.SymbolTypeNameUndergroundWall = SymbolTypeNameUndergroundWall;
            config.SymbolTypeNameUndergroundSlab = SymbolTypeNameUndergroundSlab;
            config.IsSaved = false;
            config.SaveFile();
        }

        #endregion
    }
}
