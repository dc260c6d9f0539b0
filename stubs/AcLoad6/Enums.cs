// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad6.Model) の列挙型の代わり。
namespace Belnedex.Brarerex.AcLoad6.Model
{
    /// <summary>構造体の絵の向き</summary>
    public enum OrientationType
    {
        None,
        HORIZONTAL,
        VERTICAL,
        Method1,
    }
}
