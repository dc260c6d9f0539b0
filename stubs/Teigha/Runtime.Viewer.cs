// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.Runtime.Services (エンジンの開始と終了)。
// この代替には開始するネイティブのエンジンが無いので、作成と開放だけを行う。
namespace Teigha.Runtime
{
    /// <summary>Teigha のサービス (作成で開始、開放で終了)。</summary>
    public class Services : RXObject
    {
    }
}
