namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{

    /// <summary>
    /// モデル解析で有効か無効かを切り分けるオプション。
    /// </summary>
    public enum ModelAnalyzeOption
    {
        /// <summary>
        /// 屋根と天井、又は上階床と天井を一体の構造体にする
        /// </summary>
        屋根と天井_又は上階床と天井を一体の構造体にする = 0,

        /// <summary>
        /// 天井面積を壁芯にする
        /// </summary>
        天井面積を壁芯にする = 1,

        /// <summary>
        /// 天井高より上部の外壁面積を計算対象の外壁にする
        /// </summary>
        天井高より上部の外壁面積を計算対象の外壁にする = 2,

        /// <summary>
        /// 各部位の面積を長方形の組み合わせにする
        /// </summary>
        各部位の面積を長方形の組み合わせにする = 3,

        /// <summary>
        /// 各部位の面積の法線ベクトルを取得する
        /// </summary>
        各面の法線ベクトルを取得する = 4,

        /// <summary>
        /// プレナム階を削除する
        /// </summary>
        プレナム階を削除する = 5,

        /// <summary>
        /// 各階に階高を設定する
        /// </summary>
        各階に階高を設定する = 6,

        /// <summary>
        /// 屋根の小口部を構造体にする
        /// </summary>
        屋根の小口部分を生成する = 7,

        /// <summary>
        /// 室ごとの輪郭線を生成する
        /// </summary>
        室の輪郭線を生成する = 8,

        /// <summary>
        /// 階全体毎の輪郭線を生成する
        /// </summary>
        階全体毎の輪郭線を生成する = 9,

        /// <summary>
        /// 日陰の面を階毎に分割する
        /// </summary>
        日陰の面を階毎に分割する = 10,

        /// <summary>
        /// 実際に使用されている構造体を洗い直し、まとめて一覧に再生成する
        /// </summary>
        実際に使用されている構造体を洗い直しまとめて一覧に再生成する = 11,

        /// <summary>
        /// 垂直Shadeを室ごとの外壁に合体する
        /// </summary>
        垂直Shadeを室ごとの外壁に合体する = 12,

        /// <summary>
        /// 構造体の実際に使用されている構造体区分を洗いなおす
        /// </summary>
        構造体の実際に使用されている構造体区分を洗いなおす = 13,
                
        /// <summary>
        /// 内壁を天井高で切断する
        /// </summary>
        内壁を天井高で切断する = 14,

        /// <summary>
        /// Documentに所属するすべてのSurfaceのPolyLoopを整形する
        /// </summary>
        Documentに所属するすべてのSurfaceのPolyLoopを整形する = 15,

        /// <summary>
        /// 指定した面積未満のSurfaceをすべて削除する
        /// </summary>
        指定した面積未満のSurfaceをすべて削除する = 16,

        /// <summary>
        /// ユーザー定義構造体の読み込みをする
        /// </summary>
        ユーザー定義構造体の読み込みをする = 17,

        /// <summary>
        /// SurfaseIDをリセットする
        /// </summary>
        SurfaseIDをリセットする = 18,

        /// <summary>
        /// 内壁を条件に従って出力する
        /// </summary>
        内壁を条件に従って出力する = 19,

        /// <summary>
        /// ドアを条件に従って出力する
        /// </summary>
        ドアを条件に従って出力する = 20,
    }

}
