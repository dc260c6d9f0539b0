// 代替 (stand-in): Belnedex.LicenseObjects のライセンスID登録ウィザード LicenseWizard (WinForms)。
// 登録先が無いため、ライセンスの状態を示すだけで、ライセンスを有効にすることはない。
using System.Windows.Forms;

namespace Belnedex.LicenseObjects
{
    /// <summary>
    /// ライセンス登録ウィザード
    /// </summary>
    public class LicenseWizard : Form
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="license">ライセンス</param>
        public LicenseWizard(License license)
        {
            Text = "ライセンス登録";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(360, 120);
            var label = new Label { Text = license.GetLicenseMessage(), Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            var button = new Button { Text = "閉じる", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(label);
            Controls.Add(button);
            CancelButton = button;
        }
    }
}
