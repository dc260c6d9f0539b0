using Autodesk.Revit.Attributes;

namespace Belnedex.Brarerex.AcLoad.Revit.Addon.Core.Command
{
    /// <summary>
    /// BRAREREX を開く(保存済みのデータを更新せずに開く)
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class BrarerexOpenNoUpdateCommand : BrarerexOpenCommand
    {
        /// <summary>
        /// モデルを解析せず、保存済みのデータで開く
        /// </summary>
        protected override bool DoReAnalyze
        {
            get { return false; }
        }
    }
}
