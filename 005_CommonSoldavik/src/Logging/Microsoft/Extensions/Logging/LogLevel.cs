namespace AlriDex.Common.Logging.Microsoft.Extensions.Logging
{
    /// <summary>
    /// ConsoleLogger compares these values, so keep them ordered from Trace (lowest) to None
    /// (highest).
    /// </summary>
    public enum LogLevel
    {
        Trace,       // デバッグ詳細（最も詳しい情報）変数の変遷、無限ループ
        Debug,       // デバッグ情報 一般デバッグ情報、メソッド／ファンクションの入出力ログ、処理時間、
        Information, // 動作統計                レコード操作数
        Warning,     //  例：参照キーが不正、サブシステム障害、リトライを伴う処理、障害の予兆
        Error,        //例：処理の失敗、ExceptionをCatchした後の場所
        Critical, // 例：メモリ不足、I/Oエラー、致命的なバグ
        None,

    }
}
