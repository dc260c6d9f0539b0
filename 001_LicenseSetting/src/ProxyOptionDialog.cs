using System;
using System.Drawing;
using System.Windows.Forms;
using Belnedex.NetworkLicense;

namespace Belnedex.LicenseSetting
{
    /// <summary>
    /// プロキシサーバー経由のアクセス設定ダイアログ
    /// </summary>
    public class ProxyOptionDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// 編集するプロキシオプション
        /// </summary>
        private ProductManageArgs.ProxyOptionAgrs _proxyOption;

        private CheckBox _proxyUseCheckBox;
        private CheckBox _proxyFromSystemPropertyCheckBox;
        private TextBox _proxyAddressTextBox;
        private TextBox _proxyUserIDTextBox;
        private TextBox _proxyUserPassWordTextBox;
        private Button _okButton;
        private Button _cancelButton;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="proxyOption">編集するプロキシオプション ([OK]で書き戻す)</param>
        public ProxyOptionDialog(ProductManageArgs.ProxyOptionAgrs proxyOption)
        {
            this.InitializeComponent();

            this._proxyOption = proxyOption;

            this._proxyUseCheckBox.Checked = proxyOption.ProxyUse;
            this._proxyFromSystemPropertyCheckBox.Checked = proxyOption.ProxyFromSystemProperty;
            this._proxyAddressTextBox.Text = proxyOption.ProxyAddress;
            this._proxyUserIDTextBox.Text = proxyOption.ProxyUserID;
            this._proxyUserPassWordTextBox.Text = proxyOption.ProxyUserPassWord;
            this.UpdateEnabled();
        }

        /// <summary>
        /// コントロールの作成
        /// </summary>
        private void InitializeComponent()
        {
            this._proxyUseCheckBox = new CheckBox() { Text = "プロキシサーバーを使用する", Location = new Point(12, 12), AutoSize = true };
            this._proxyFromSystemPropertyCheckBox = new CheckBox() { Text = "システムのプロキシ設定を使用する", Location = new Point(28, 38), AutoSize = true };
            this._proxyAddressTextBox = new TextBox() { Location = new Point(130, 64), Width = 220 };
            this._proxyUserIDTextBox = new TextBox() { Location = new Point(130, 92), Width = 220 };
            this._proxyUserPassWordTextBox = new TextBox() { Location = new Point(130, 120), Width = 220, UseSystemPasswordChar = true };
            this._okButton = new Button() { Text = "OK", Location = new Point(194, 156), DialogResult = DialogResult.OK };
            this._cancelButton = new Button() { Text = "キャンセル", Location = new Point(275, 156), DialogResult = DialogResult.Cancel };

            this.Controls.Add(this._proxyUseCheckBox);
            this.Controls.Add(this._proxyFromSystemPropertyCheckBox);
            this.Controls.Add(new Label() { Text = "アドレス:ポート", Location = new Point(28, 67), AutoSize = true });
            this.Controls.Add(this._proxyAddressTextBox);
            this.Controls.Add(new Label() { Text = "ユーザーID", Location = new Point(28, 95), AutoSize = true });
            this.Controls.Add(this._proxyUserIDTextBox);
            this.Controls.Add(new Label() { Text = "パスワード", Location = new Point(28, 123), AutoSize = true });
            this.Controls.Add(this._proxyUserPassWordTextBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);

            this._proxyUseCheckBox.CheckedChanged += (sender, e) => this.UpdateEnabled();
            this._proxyFromSystemPropertyCheckBox.CheckedChanged += (sender, e) => this.UpdateEnabled();
            this._okButton.Click += this.okButton_Click;

            this.Text = "プロキシサーバー経由のアクセス設定";
            this.ClientSize = new Size(364, 192);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
        }

        /// <summary>
        /// 入力欄の有効/無効を切り替える
        /// </summary>
        private void UpdateEnabled()
        {
            bool manual = this._proxyUseCheckBox.Checked && !this._proxyFromSystemPropertyCheckBox.Checked;

            this._proxyFromSystemPropertyCheckBox.Enabled = this._proxyUseCheckBox.Checked;
            this._proxyAddressTextBox.Enabled = manual;
            this._proxyUserIDTextBox.Enabled = manual;
            this._proxyUserPassWordTextBox.Enabled = manual;
        }

        /// <summary>
        /// [OK]で入力内容をプロキシオプションに書き戻す
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this._proxyOption.ProxyUse = this._proxyUseCheckBox.Checked;
            this._proxyOption.ProxyFromSystemProperty = this._proxyFromSystemPropertyCheckBox.Checked;
            this._proxyOption.ProxyAddress = this._proxyAddressTextBox.Text.Trim();
            this._proxyOption.ProxyUserID = this._proxyUserIDTextBox.Text.Trim();
            this._proxyOption.ProxyUserPassWord = this._proxyUserPassWordTextBox.Text;
        }
    } //class ProxyOptionDialog
}
