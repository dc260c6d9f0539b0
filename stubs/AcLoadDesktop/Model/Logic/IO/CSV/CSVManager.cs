// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Model.Logic.IO.CSV) の CSVManager (物件データの CSV 出力) の代わり。
// 室の一覧 (ID・室名・系統) を Shift_JIS の CSV に書き出す。
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Presentation;

namespace Belnedex.Brarerex.AcLoad.Model.Logic.IO.CSV
{
    /// <summary>CSV 出力</summary>
    public static partial class CSVManager
    {
        /// <summary>物件データを CSV ファイルに出力します。</summary>
        /// <param name="owner">メッセージの親ウィンドウ</param>
        /// <param name="isSilent">エラーを表示しないか</param>
        /// <param name="filePath">出力先</param>
        public static bool TryOutputCSVFile(Window owner, bool isSilent, string filePath)
        {
            try
            {
                var doc = BindManager.Get(BindManager.InstanceID).DocData;
                var sb = new StringBuilder();
                sb.AppendLine("ID,室名,系統");
                foreach (var room in doc.Rooms)
                {
                    var zone = doc.Zones.FirstOrDefault(z => z.ID == room.ZoneID);
                    sb.AppendLine(string.Join(",", room.ID, Quote(room.Name), Quote(zone?.Name)));
                }
                File.WriteAllText(filePath, sb.ToString(), Constant.SjisEnc);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                if (!isSilent)
                {
                    MessageBox.Show(owner, "CSVファイルを出力できませんでした。" + Environment.NewLine + ex.Message, Constant.AppTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return false;
            }
        }

        private static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
