// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Common) の DataManagementSys (データ管理システム B-LOOP からの起動判定) の代わり。
// B-LOOP は起動時のコマンドライン引数 (/bloop, /link, /lock) で起動方法を渡すものとして判定する。
using System;
using System.Linq;

namespace Belnedex.Brarerex.AcLoad.Common
{
    /// <summary>データ管理システム (B-LOOP) からの起動状態</summary>
    public static class DataManagementSys
    {
        /// <summary>B-LOOP から起動されたか</summary>
        public static bool IsStartFrom { get; private set; }

        /// <summary>サーバーのデータと連携するモードか</summary>
        public static bool IsDataLinkMode { get; private set; }

        /// <summary>B-LOOP のデータを入力禁止にするか</summary>
        public static bool IsInputLock { get; private set; }

        /// <summary>コマンドライン引数から起動状態を判定します。</summary>
        public static void Judgment()
        {
            var args = Environment.GetCommandLineArgs().Skip(1).Select(a => a.ToLowerInvariant()).ToList();
            IsStartFrom = args.Contains("/bloop");
            IsDataLinkMode = IsStartFrom && args.Contains("/link");
            IsInputLock = IsStartFrom && args.Contains("/lock");
        }
    }
}
