// 代替 (stand-in): SEACD デスクトップ本体の処理の道具 (データ形式の更新・例外表示・機器選定・暗号化・機器表・排他・カルチャ・ウィンドウ)。
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.Logic
{
    /// <summary>
    /// プロジェクトのデータ形式の更新
    /// </summary>
    public static class ProjectFileVersionUp
    {
        /// <summary>今のデータ形式</summary>
        private static readonly Version CurrentVersion = Project.Version1_0_12_0;

        /// <summary>
        /// 古い形式のプロジェクトを今の形式にする
        /// </summary>
        /// <returns>更新したら真</returns>
        public static bool Convert(Project project)
        {
            if (project.Information.FormatVersion >= CurrentVersion) return false;
            project.Information.FormatVersion = CurrentVersion;
            project.Update();
            return true;
        }
    }

    /// <summary>
    /// 例外の表示
    /// </summary>
    public static class ExceptionLogic
    {
        /// <summary>
        /// 例外のメッセージを表示する
        /// </summary>
        public static void Show(Exception ex, MessageBoxImage image = MessageBoxImage.Error)
        {
            MessageBox.Show(ex.Message, "SEACD", MessageBoxButton.OK, image);
        }
    }

    /// <summary>
    /// 機器選定
    /// </summary>
    public static class ApplianceSelectionLogic
    {
        /// <summary>
        /// 選定情報に空調機器の仕様のキーを加える
        /// </summary>
        public static void SetAcAppliacneSpec(ApplianceSpec spec, ApplianceSelectionInfo selectionInfo)
        {
            if (spec != null && !selectionInfo.AcSpecKeys.Contains(spec.Key)) selectionInfo.AcSpecKeys.Add(spec.Key);
        }
    }

    /// <summary>
    /// XOR による暗号化・復号
    /// </summary>
    public static class XorEncodeTools
    {
        /// <summary>
        /// パスワードのバイト列と XOR する (同じ処理で元に戻る)
        /// </summary>
        public static byte[] EncodeBytes(byte[] bytes, string password)
        {
            var key = Encoding.UTF8.GetBytes(password ?? "");
            var result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                result[i] = key.Length == 0 ? bytes[i] : (byte)(bytes[i] ^ key[i % key.Length]);
            }
            return result;
        }
    }

    /// <summary>
    /// 機器表の共通処理
    /// </summary>
    public static class AppTableBase
    {
        /// <summary>
        /// 真偽値を機器表の文字 (○ / 空) にする
        /// </summary>
        public static string GetBoolString(bool value)
        {
            return value ? "○" : "";
        }

        /// <summary>
        /// 系統の給排気区分に応じた機器の風量を取得する
        /// </summary>
        public static decimal? GetAirVolume(Project project, ApplianceSpec spec, ModelConstants.VSystemAirSectionTypes airSectionType)
        {
            if (airSectionType == ModelConstants.VSystemAirSectionTypes.排気)
            {
                return spec.GetDecimalNValue(ApplianceSpecItemKeys.機器排気量) ?? spec.GetDecimalNValue(ApplianceSpecItemKeys.機器風量);
            }
            return spec.GetDecimalNValue(ApplianceSpecItemKeys.機器風量);
        }

        /// <summary>
        /// 機器の機外静圧を取得する
        /// </summary>
        public static decimal? GetStaticPressure(Project project, ApplianceSpec spec)
        {
            return spec.GetDecimalNValue(ApplianceSpecItemKeys.機外静圧);
        }
    }

    /// <summary>
    /// プロセス間の排他
    /// </summary>
    public static class MutexTools
    {
        /// <summary>
        /// 名前付きミューテックスを取得する (取得できなければ null)
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="timeoutMilliseconds">待ち時間 (ミリ秒)</param>
        public static Mutex Lock(string name, int timeoutMilliseconds = 0)
        {
            var mutex = new Mutex(false, name);
            try
            {
                if (mutex.WaitOne(timeoutMilliseconds)) return mutex;
            }
            catch (AbandonedMutexException)
            {
                return mutex;
            }
            mutex.Dispose();
            return null;
        }

        /// <summary>
        /// ミューテックスを解放する
        /// </summary>
        public static void Unlock(Mutex mutex)
        {
            if (mutex == null) return;
            mutex.ReleaseMutex();
            mutex.Dispose();
        }
    }

    /// <summary>
    /// カルチャの切り替え
    /// </summary>
    public static class CultureTools
    {
        /// <summary>
        /// 今のスレッドのカルチャを設定する
        /// </summary>
        /// <returns>設定前のカルチャ</returns>
        public static CultureInfo SetCurrentCulture(CultureInfo culture)
        {
            var before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
            return before;
        }
    }

    /// <summary>
    /// プロセスのメインウィンドウの検索
    /// </summary>
    public static class WindowHandleSearch
    {
        /// <summary>このプロセスのメインウィンドウ</summary>
        public static WindowHandle MainWindowHandle
        {
            get { return new WindowHandle(Process.GetCurrentProcess().MainWindowHandle); }
        }
    }

    /// <summary>
    /// ウィンドウハンドル
    /// </summary>
    public class WindowHandle
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WindowHandle(IntPtr handle)
        {
            Handle = handle;
        }

        /// <summary>ハンドル</summary>
        public IntPtr Handle { get; }

        /// <summary>
        /// WPF ウィンドウのオーナーにする
        /// </summary>
        public void SetAsOwner(Window window)
        {
            if (window != null) new WindowInteropHelper(window).Owner = Handle;
        }
    }

    /// <summary>
    /// 空調系統図
    /// </summary>
    public static class AcDiagramDrawing
    {
        /// <summary>
        /// 空調系統図の図形が表す室
        /// </summary>
        public class AcShapeTag
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public AcShapeTag(Room room)
            {
                Room = room;
            }

            /// <summary>室</summary>
            public Room Room { get; }
        }
    }
}
