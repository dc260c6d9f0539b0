// 代替 (stand-in): SEACD デスクトップ本体が使う操作記録ライブラリ Belnedex.DoRecord の DoRecorder。
namespace Belnedex.DoRecord
{
    /// <summary>
    /// 一つの操作の記録
    /// </summary>
    public class DoRecorder
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">操作の名前</param>
        public DoRecorder(string name)
        {
            Name = name;
        }

        /// <summary>操作の名前</summary>
        public string Name { get; }
    }
}
