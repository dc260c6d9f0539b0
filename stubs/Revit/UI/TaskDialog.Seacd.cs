// スタブ: Revit API (RevitAPIUI.dll) の Autodesk.Revit.UI.TaskDialog と TaskDialogResult の代わり。
// 画面を出す Revit 本体が無いため、表示せずに閉じたことを返します。
namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Close = 8,
    }

    public class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            return TaskDialogResult.Close;
        }
    }
}
