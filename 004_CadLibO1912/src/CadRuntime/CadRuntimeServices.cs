namespace Belnedex.CadRuntime
{

    using System;


    /// <summary>CADランタイムのサービス。</summary>
    public static class CadRuntimeServices
    {
        /// <summary>ホストアプリケーションのサービス。</summary>
        public static class HostAppServices
        {
            /// <summary>参照ファイル(外部参照・画像等)を探すときに使うカレントディレクトリを取得及び設定する。</summary>
            /// <remarks>図面ファイルの読み込み中は、その図面ファイルのフォルダにする。</remarks>
            public static string FileFindCurrectDirPath { get; set; }
        }
    }

}
