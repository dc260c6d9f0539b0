/*
 * A wizard form that collects a user name and affiliation, lets the user choose between entering a
 * product key and requesting a trial key by e-mail, checks the input, registers the licence with
 * the licence server when the licence type is Online, and writes the result to the registry
 * through ProductInfo. _activePageIndex drives the flow: nextButton_Click validates the current
 * page and advances, backButton_Click steps back, and ShowPage shows the panel for the new index.
 * Each product's name label, key text boxes, entered keys and server registration arguments travel
 * together in a ProductUI, which InitializePages builds once from the ConfigEntry. A separate
 * path, TryServerUnregist, reads the stored key and install code from HKLM, removes the
 * installation record from the server during uninstall and sets ReturnExitCode for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net.Mail;
using Belnedex.LicenseSetting.Properties;
using Belnedex.NetworkLicense;

namespace Belnedex.LicenseSetting
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Exit code for the caller; only TryServerUnregist assigns it, so it keeps its default
        /// value until that method runs.
        /// </summary>
        internal Program.ExitCode ReturnExitCode
        {
            get;
            set;
        }
        /// <summary>
        /// Fixed names, registry paths and the application number used by the uninstall path
        /// (DeleteLicenseInfoOnline); the wizard pages take their product settings from ConfigEntry
        /// instead.
        /// </summary>
        public class Constants
        {
            public static readonly string InstallerProductName = "SeACD for Revit";
            public static readonly int AppNumber = 242;
            public static readonly string LicenseRegKeyDir1 = @"SOFTWARE\Belnedex System Planning";
            public static readonly string LicenseRegKeyDir2 = @"SOFTWARE\Belnedex System Planning\SeACD for Revit";
            public static readonly string LicenseRegKeyRoot = @"SOFTWARE\Belnedex System Planning\SeACD for Revit\1.1";
            /// <summary>
            /// Both key paths are built by appending to LicenseRegKeyRoot, so changing the version
            /// folder in the root moves the License key (read during uninstall for ProductKey,
            /// InstallCode and the proxy values) and the Setup key together.
            /// </summary>
            public static readonly string LicenseRegKeyPath = LicenseRegKeyRoot + @"\License";
            public static readonly string SetupRegKeyPath = LicenseRegKeyRoot + @"\Setup";
            public static readonly string AppDataFolderPath = @"Belnedex System Planning\SeACD for Revit\1.1";
            public static readonly string CompanyName = "Belnedex System Planning";
            public static readonly string MovementDivisionName = "SeACD for Revit";
            public static readonly string ProgramExtraVersionNumber = "";
            public static readonly string LicenseServerDir = "https://www.license-server.example/activation/type3/";
            public enum LicenseTypes
            {
                None = 0,
                Online = 1,
                USB = 2,
                LicenseID = 3,
                不明 = 4,
            }
        }

        /// <summary>
        /// Default server base address; the constructor replaces it with
        /// ConfigEntry.LicenseServerDir, and every ProductManageArgs built in this class, for
        /// registration, trial key and uninstall, is given this field.
        /// </summary>
        protected string LicenseServerDir = "https://www.license-server.example/activation/type3/";

        #region テンプレート
        /// <summary>
        /// Page shown: 0 user info, 1 product choice, 2 key input, 3 confirmation, 4 trial e-mail
        /// input, 5 trial confirmation. Only the button handlers change it, and ShowPage renders
        /// it.
        /// </summary>
        private int _activePageIndex = 0;
        /// <summary>
        /// Configuration passed to the constructor; it supplies the licence type, product name,
        /// server address and the ProductInfos list whose first entry seeds the pages.
        /// </summary>
        private ConfigEntry _configEntry;
        /// <summary>
        /// Built by InitializePages and passed to every page, check and registration method; it
        /// holds one ProductUI per product set up on the key page.
        /// </summary>
        private List<ProductUI> _productUIs;
        /// <summary>
        /// Proxy settings seeded from the stored product values by InitializeProxyOption, edited
        /// through ProxyOptionDialog and attached to every registration and trial request.
        /// </summary>
        private ProductManageArgs.ProxyOptionAgrs _proxyOptionAgrs;

        /// <summary>
        /// フォームの初期化
        /// </summary>
        public MainForm(ConfigEntry configEntry)
        {
            // Must run first, because every later step reads or changes the designer controls it
            // creates.
            this.InitializeComponent();

            _configEntry = configEntry;
            // The configured server address replaces the default before any server call can be
            // made.
            LicenseServerDir = _configEntry.LicenseServerDir;

            this.Icon = Resources.Setup_Install;
            // The title, for example "X" plus application name "Setup" giving "X Setup", is also
            // the caption of every message box and the start of the close prompt, since those use
            // this.Text.
            this.Text = _configEntry.ProductName + " " + Application.ProductName;
            this.InitializeBannerBitmap();
            // InitializePages must run before InitializeProxyOption, which reads the _productUIs
            // list it builds.
            this.InitializePages();
            this.InitializeProxyOption(_productUIs);
        }

        /// <summary>
        /// バナー画像の初期化
        /// </summary>
        private void InitializeBannerBitmap()
        {
            // The banner is optional: BannerBitmap.bmp from the startup folder is loaded when
            // present, and a missing or unreadable file leaves the title panel without a
            // background image; the designer stretches the image to the panel.
            Image bitmap = null;

            string filePath = Path.Combine(Application.StartupPath, "BannerBitmap.bmp");
            try
            {
                if (File.Exists(filePath))
                {
                    bitmap = new Bitmap(filePath);
                }
            }
            catch
            {
                //何もしない
            }
            if (bitmap != null)
            {
                _pageTitlePanel.BackgroundImage = bitmap;
            }
        }

        /// <summary>
        /// ページを初期化する
        /// </summary>
        private void InitializePages()
        {
            //ユーザー名および所属名
            if (_configEntry.ProductInfos[0].UserNameReg.Value.Length > 0)
            {
                // Pre-fills the fields from values stored by an earlier run; an empty stored value
                // leaves the designer's empty text.
                _userNameTextBox.Text = _configEntry.ProductInfos[0].UserNameReg.Value;
            }
            if (_configEntry.ProductInfos[0].CompanyNameReg.Value.Length > 0)
            {
                _companyNameTextBox.Text = _configEntry.ProductInfos[0].CompanyNameReg.Value;
            }

            // Puts the trial application address in a tooltip on the link label, which the
            // designer creates hidden.
            _trialAppUriToolTip.SetToolTip(_trialAppUrlLinkLabel, _configEntry.ProductInfos[0].TrialApplicationUrl);

            //プロダクトキー入力ページ
            ProductUI firstProductUI = null;

            // Chooses the key controls by licence type: USB and LicenseID use the three-part
            // classic boxes and hide the proxy button, and every other type, Online included, uses
            // the single cloud key box with the proxy button visible.
            switch (_configEntry.LicenseType)
            {
                case ConfigEntry.LicenseTypes.USB:
                    firstProductUI = new ProductUI(
                        _configEntry.ProductInfos[0],
                        this._classicProductKeyTitleLabel,
                        new TextBox[] { this._classicProductKey1TextBox, this._classicProductKey2TextBox, this._classicProductKey3TextBox });
                    this._proxyAccessSettingbutton.Visible = false;
                    break;
                case ConfigEntry.LicenseTypes.LicenseID:
                    firstProductUI = new ProductUI(
                        _configEntry.ProductInfos[0],
                        this._classicProductKeyTitleLabel,
                        new TextBox[] { this._classicProductKey1TextBox, this._classicProductKey2TextBox, this._classicProductKey3TextBox });
                    this._proxyAccessSettingbutton.Visible = false;
                    break;
                default:
                    //認証サーバーの場合これ
                    firstProductUI = new ProductUI(
                        _configEntry.ProductInfos[0],
                        this._cloudProductKeyTitleLabel,
                        new TextBox[] { this._cloudProductKeyTextBox });
                    this._proxyAccessSettingbutton.Visible = true;
                    break;
            }

            int k = firstProductUI.KeyTextBoxs[firstProductUI.KeyTextBoxs.Count - 1].TabIndex + 1;

            //全てのプロダクトのUIコントロールを作成
            _productUIs = new List<ProductUI>();
            // Only ProductInfos entry 0 is turned into a ProductUI, so _productUIs ends with
            // exactly one element, the one built in the switch above.
            for (int i = 0; i < 1; ++i)
            {
                ProductInfo productInfo = _configEntry.ProductInfos[i];

                ProductUI productUI = null;

                if (i == 0)
                {
                    //一件目の場合はクロームからコントロールを作成
                    productUI = firstProductUI;
                }
                else
                {
                    //二件目以降はプロダクト名のラベルをコピー作成
                    Label nameLabel = new Label();
                    nameLabel.Parent = firstProductUI.NameLabel.Parent;
                    nameLabel.Font = firstProductUI.NameLabel.Font;
                    nameLabel.AutoSize = firstProductUI.NameLabel.AutoSize;
                    nameLabel.Visible = true; //一件目のパネルが不可視でも作成する
                    nameLabel.TabIndex = k;
                    k++;

                    //二件目以降はプロダクトキー入力欄のテキストボックスをコピー作成
                    List<TextBox> keyTextBoxs = new List<TextBox>();
                    foreach (TextBox firstKeyTextBox in firstProductUI.KeyTextBoxs)
                    {
                        TextBox keyTextBox = new TextBox();
                        keyTextBox.Parent = firstKeyTextBox.Parent;
                        keyTextBox.Font = firstKeyTextBox.Font;
                        keyTextBox.MaxLength = firstKeyTextBox.MaxLength;
                        keyTextBox.Location = new Point(firstKeyTextBox.Left, (firstKeyTextBox.Top + firstKeyTextBox.Height + 24));
                        keyTextBox.Size = new Size(firstKeyTextBox.Width, firstKeyTextBox.Height);
                        keyTextBox.Visible = true; //一件目のパネルが不可視でも作成する
                        keyTextBox.TabIndex = k;
                        k++;

                        keyTextBoxs.Add(keyTextBox);
                    }

                    nameLabel.Location = new Point(firstProductUI.NameLabel.Left, firstProductUI.NameLabel.Top + keyTextBoxs[0].Top - firstProductUI.KeyTextBoxs[0].Top);

                    productUI = new ProductUI(productInfo, nameLabel, keyTextBoxs.ToArray());
                }

                //プロダクト名
                productUI.NameLabel.Text = productInfo.LabelName + ":";

                //キー入力用テキストボックス
                foreach (TextBox keyTextBox in productUI.KeyTextBoxs)
                {
                    keyTextBox.Tag = productInfo;

                    // Online boxes get the cloud handlers, which select all on entry and reformat
                    // the key on leaving, and show a key stored by an earlier run; other types
                    // keep the classic handlers and start empty.
                    if (_configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
                    {
                        keyTextBox.Enter += this._cloudProductKeyTextBox_Enter;
                        keyTextBox.Validated += this._cloudProductKeyTextBox_Validated;

                        if (productInfo.ProductKeyReg.Value.Length > 0)
                        {
                            keyTextBox.Text = productInfo.ProductKeyReg.Value;
                        }
                    }
                    else
                    {
                        if (keyTextBox == productUI.KeyTextBoxs[0])
                        {
                            // The first classic box accepts exactly as many characters as
                            // ProductKeyFirstComp has, replacing the designer's 4; for example a
                            // five-character prefix gives MaxLength 5, so auto-advance fires once
                            // the prefix is complete.
                            keyTextBox.MaxLength = productUI.ProductInfo.ProductKeyFirstComp.Length;
                        }
                        keyTextBox.Enter += this._classicProductKeyTextBox_Enter;
                        keyTextBox.Validated += this._classicProductKeyTextBox_Validated;
                        // TextChanged moves focus on when a box is full, which depends on the
                        // MaxLength values set here and in the designer (6 for the middle box, 4
                        // for the last).
                        keyTextBox.TextChanged += this._classicProductKeyTextBox_TextChanged;
                    }
                }

                _productUIs.Add(productUI);

                firstProductUI = productUI;
            }
        }

        /// <summary>
        /// プロキシオプションの初期化
        /// </summary>
        /// <param name="productUIs"></param>
        private void InitializeProxyOption(IList<ProductUI> productUIs)
        {
            // A fresh option object; if no product has a stored Online licence type, it keeps its
            // default values.
            this._proxyOptionAgrs = new ProductManageArgs.ProxyOptionAgrs();

            foreach (ProductUI productUI in productUIs)
            {
                // Case-sensitive comparison with the enum name "Online"; the first matching
                // product wins because of the break, and stored integers become booleans, e.g.
                // ProxyUseReg 1 gives true and 0 gives false.
                if (productUI.ProductInfo.LicenseTypeReg.Value == ConfigEntry.LicenseTypes.Online.ToString())
                {
                    this._proxyOptionAgrs.ProxyUse = productUI.ProductInfo.ProxyUseReg.Value == 0 ? false : true;
                    this._proxyOptionAgrs.ProxyFromSystemProperty = productUI.ProductInfo.ProxyFromSystemPropertyReg.Value == 0 ? false : true;
                    this._proxyOptionAgrs.ProxyAddress = productUI.ProductInfo.ProxyAddressReg.Value;
                    this._proxyOptionAgrs.ProxyUserID = productUI.ProductInfo.ProxyUserIDReg.Value;
                    this._proxyOptionAgrs.ProxyUserPassWord = productUI.ProductInfo.ProxyUserPassWordReg.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// 現在のページを表示する
        /// </summary>
        private void ShowPage()
        {
            // Dispatches on _activePageIndex; an index outside 0 to 5 matches no case and leaves
            // the current page as it is.
            switch (_activePageIndex)
            {
                case 0:
                    this.ShowUserInfoInputPage();
                    break;
                case 1:
                    this.ShowProductChoosePage();
                    break;
                case 2:
                    this.ShowProductKeyInputPage(_productUIs);
                    break;
                case 3:
                    this.ShowConfirmationPage(_productUIs);
                    break;
                case 4:
                    this.ShowTrialInfoInputPage();
                    break;
                case 5:
                    this.ShowTrialConfirmationPage();
                    break;
            }
        }

        /// <summary>
        /// ユーザー情報入力ページを表示する
        /// </summary>
        private void ShowUserInfoInputPage()
        {
            //タイトル（ユーザー名および所属名の入力）
            _pageTitleLabel.Text = "ユーザー名および所属名の入力";
            //説明（ユーザー名および所属名を入力してください。）
            this._pageExplanationPictureBox.Visible = false;
            this._pageExplanationLabel.Text = "ユーザー名および所属名を入力してください。";
            // With the icon hidden the explanation label moves left onto the icon's position; only
            // the key input page shifts it right of the icon.
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left;

            //ユーザー情報入力ページを最前面に配置し表示する
            if (this._userInfoPagePanel.Parent != this.pagePanel)
            {
                // Page panels are designed inside the tabs of the hidden _pageTabControl; the
                // first visit moves the panel into pagePanel and docks it to fill, and later
                // visits find it already there.
                this._userInfoPagePanel.Parent = this.pagePanel;
                this._userInfoPagePanel.Dock = DockStyle.Fill;
            }
            this._userInfoPagePanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != this._userInfoPagePanel)
                {
                    // Every child of pagePanel is a page panel moved there by these Show methods,
                    // which is why the loop can cast each control to Panel; all but the current
                    // page are hidden.
                    panel.Visible = false;
                }
            }

            //自動で移動する
            if (_userNameTextBox.Text.Length == 0)
            {
                // Focus goes to the first empty field, otherwise to Next, so pressing Enter (the
                // form's AcceptButton) moves on.
                this._userNameTextBox.Select();
            }
            else if (_companyNameTextBox.Text.Length == 0)
            {
                this._companyNameTextBox.Select();
            }
            else
            {
                this._nextButton.Select();
            }
        }

        /// <summary>
        /// ユーザー情報に対する入力チェック
        /// </summary>
        private bool TryUserInfoCheck()
        {
            bool continual = true;

            // Only the Online licence type requires a user name; the affiliation is always
            // optional, and for USB or LicenseID both may stay empty.
            if (this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
            {
                if (this._userNameTextBox.Text.Length == 0)
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        this,
                    "ユーザー名は必ず入力してください。",
                        this.Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    // Focus returns to the name field, and the false result keeps nextButton_Click
                    // on page 0.
                    this._userNameTextBox.Select();

                    continual = false;
                }
            }
            return continual;
        }

        /// <summary>
        /// プロダクト選択ページを表示する
        /// </summary>
        private void ShowProductChoosePage()
        {
            //タイトル（プロダクトの選択）
            _pageTitleLabel.Text = "プロダクトの選択";
            //説明（インストールするプロダクトを選択してください。）
            this._pageExplanationPictureBox.Visible = false;
            this._pageExplanationLabel.Text = "インストールするプロダクトを選択してください。";
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left;

            //プロダクト選択ページを最前面に配置し表示する
            if (this._productChoosePanel.Parent != this.pagePanel)
            {
                this._productChoosePanel.Parent = this.pagePanel;
                this._productChoosePanel.Dock = DockStyle.Fill;
            }
            this._productChoosePanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != this._productChoosePanel)
                {
                    panel.Visible = false;
                }
            }

            //自動で移動する
            if (this._retailProductRadioButton.Checked)
            {
                // Focus goes to the checked radio button; the designer checks the retail option,
                // so the Next fallback applies only when neither is checked.
                this._retailProductRadioButton.Select();
            }
            else if (this._trialProductRadioButton.Checked)
            {
                this._trialProductRadioButton.Select();
            }
            else
            {
                this._nextButton.Select();
            }
        }

        /// <summary>
        /// プロダクトキーインプットページを表示する
        /// </summary>
        private void ShowProductKeyInputPage(IList<ProductUI> productUIs)
        {
            //タイトル（プロダクトキー）
            _pageTitleLabel.Text = "プロダクトキーの入力";
            //説明（製品に添付されているプロダクトキーを入力してください。）
            this._pageExplanationPictureBox.Image = Resources.Keys_32x32;
            this._pageExplanationPictureBox.Visible = true;
            this._pageExplanationLabel.Text = _configEntry.ProductName + " のプロダクトキーを入力してください。";
            // Places the label 15 pixels right of the icon: with the designer's Left 21 and the
            // 32-pixel auto-sized image, 21 + 32 + 15 = 68, the label's designer position.
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left + this._pageExplanationPictureBox.Width + 15;

            Panel productKeyPagePanel = null;

            // Online shows the single cloud key panel, every other type the three-box classic
            // panel, matching the boxes chosen for USB and LicenseID in InitializePages.
            if (this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
            {
                productKeyPagePanel = this._cloudProductKeyPagePanel;
            }
            else
            {
                productKeyPagePanel = this._classicProductKeyPagePanel;
            }

            //プロダクトキー入力ページを最前面に配置し表示する
            if (productKeyPagePanel.Parent != this.pagePanel)
            {
                productKeyPagePanel.Parent = this.pagePanel;
                productKeyPagePanel.Dock = DockStyle.Fill;
            }
            productKeyPagePanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != productKeyPagePanel)
                {
                    panel.Visible = false;
                }
            }

            //自動で移動する
            this._nextButton.Select();
            // Next is selected first as a fallback; the loops then move focus to the first empty
            // key box across all products, and the flag ends both loops at that box.
            foreach (ProductUI productUI in productUIs)
            {
                bool productKeyEnterFlag = false;

                foreach (TextBox textBox in productUI.KeyTextBoxs)
                {
                    if (textBox.Text.Length == 0)
                    {
                        textBox.Select();
                        productKeyEnterFlag = true;
                        break;
                    }
                }
                if (productKeyEnterFlag)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// プロダクトキーに対する入力チェック
        /// </summary>
        private bool TryProductKeyCheck(IList<ProductUI> productUIs)
        {
            bool continual = true;

            // Set to the box that receives focus after the warning; it ends non-null only when the
            // check fails.
            TextBox warningControl = null;

            bool productKeyEnteredFlag = false;
            foreach (ProductUI productUI in productUIs)
            {
                // Counts filled boxes per product, and records the first empty box seen across all
                // products as the place to send focus.
                int enableKeysCount = 0;
                foreach (TextBox keyTextBox in productUI.KeyTextBoxs)
                {
                    if (keyTextBox.Text.Length > 0)
                    {
                        enableKeysCount++;
                    }
                    else if (warningControl == null)
                    {
                        warningControl = keyTextBox;
                    }
                }

                // All boxes filled marks the key as entered; a partly filled key fails at once;
                // all empty leaves the flag unchanged. Example with classic boxes "P1", "", "":
                // count 1 of 3, so the warning focuses the second box.
                if (enableKeysCount == productUI.KeyTextBoxs.Count)
                {
                    productKeyEnteredFlag = true;
                }
                else if (enableKeysCount != 0)
                {
                    productKeyEnteredFlag = false;
                    break;
                }
            }

            if (productKeyEnteredFlag)
            {
                // All boxes are filled, so the empty-box target is discarded and only the content
                // checks below decide.
                warningControl = null;

                if (_configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
                {
                    foreach (ProductUI productUI in productUIs)
                    {
                        TextBox keyTextBox = productUI.KeyTextBoxs[0];
                        if (keyTextBox.Text.Length > 0)
                        {
                            bool valid = false;
                            try
                            {
                                // ProductManage judges the text of the single cloud key; an
                                // exception counts as invalid and focuses that box.
                                valid = ProductManage.IsProductKeyValid(keyTextBox.Text);
                            }
                            catch
                            {
                            }
                            if (!valid)
                            {
                                warningControl = keyTextBox;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (ProductUI productUI in productUIs)
                    {
                        // A classic key needs three parts: the first equal to ProductKeyFirstComp,
                        // a six-character second part whose first two characters equal
                        // ProductSerialNumFirstComp, and a four-character third part equal to
                        // GetCRC of the first two parts joined. The comparisons are
                        // case-sensitive.
                        if (productUI.KeyTextBoxs.Count == 3)
                        {
                            if (productUI.KeyTextBoxs[0].Text.Length > 0)
                            {
                                // The first box is flagged up front and cleared only when all
                                // three rules pass, so any failure sends focus to the first box.
                                warningControl = productUI.KeyTextBoxs[0];
                                if (productUI.KeyTextBoxs[0].Text == productUI.ProductInfo.ProductKeyFirstComp
                                    && productUI.KeyTextBoxs[1].Text.Length == 6
                                    && productUI.KeyTextBoxs[1].Text.Substring(0, 2) == productUI.ProductInfo.ProductSerialNumFirstComp)
                                {
                                    // Example: parts "P1" and "S20001" give baseString "P1S20001",
                                    // and the third box must equal GetCRC("P1S20001", 4).
                                    string baseString = productUI.KeyTextBoxs[0].Text + productUI.KeyTextBoxs[1].Text;
                                    if (productUI.KeyTextBoxs[2].Text.Length == 4 && productUI.KeyTextBoxs[2].Text == GetCRC(baseString, 4))
                                    {
                                        warningControl = null;
                                    }
                                }

                                // The first product that fails stops the loop and keeps its first
                                // box as the focus target.
                                if (warningControl != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (warningControl != null)
            {
                string exp = "プロダクトキーを正しく入力してください。";

                DialogResult result = System.Windows.Forms.MessageBox.Show(this,
                exp,
                    this.Text,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                warningControl.Select();

                // False keeps the wizard on the key page so the user can correct the entry.
                continual = false;
            }
            return continual;
        }

        /// <summary>
        /// CRC値を指定桁まで取得する
        /// </summary>
        /// <param name="source"></param>
        /// <param name="numCount"></param>
        /// <returns></returns>
        private string GetCRC(string source, int numCount)
        {
            // "D" plus the count pads with leading zeros, e.g. numCount 4 gives "D4" and a CRC of
            // 37 becomes "0037".
            string formatCode = "D" + numCount.ToString();
            string retValue = GetCRC(source).ToString(formatCode);
            // Keeps only the last numCount digits: a CRC of 51234 formats as "51234" and becomes
            // "1234". With "D4" the string has at least four characters, so the Substring start is
            // never negative.
            retValue = retValue.Substring(
                retValue.Length - numCount);

            return retValue;
        }

        /// <summary>
        /// ソースのCRC値の整数値を返す
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private int GetCRC(string source)
        {
            // The register starts at 0xFFFF and is XORed with 0xFFFF at the end, so an empty
            // source gives 0, which the formatting overload turns into "0000".
            const int cardinal = 0xFFFF;
            int retValue = cardinal;
            for (int i = 0; i < source.Length; ++i)
            {
                // Each UTF-16 character code is XORed into the register, then eight steps shift it
                // right one bit, XORing 0x8408 when the bit shifted out was 1. The register is
                // never negative, so dividing by 2 is a right shift, and every step stays within
                // 16 bits, giving a result from 0 to 65535.
                retValue ^= source.Substring(i, 1).ToCharArray()[0];
                for (int j = 0; j < 8; ++j)
                {
                    if ((retValue & 1) != 0)
                    {
                        retValue = (retValue / 2) ^ 0x8408;
                    }
                    else
                    {
                        retValue = retValue / 2;
                    }
                }
            }
            retValue ^= cardinal;

            return retValue;
        }

        /// <summary>
        /// 確認ページを表示する
        /// </summary>
        private void ShowConfirmationPage(IList<ProductUI> productUIs)
        {
            //タイトル（プロダクトキー情報の登録）
            _pageTitleLabel.Text = "プロダクトキー情報の登録";
            //説明（次の情報を登録します。よろしければ[次へ]を押してください。）
            this._pageExplanationPictureBox.Visible = false;
            this._pageExplanationLabel.Text = "次の情報を登録します。よろしければ[次へ]を押してください。";
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left;

            //前面に確認表示ページを配置し表示する（全プロダクト共通）
            if (this._confirmationPagePanel.Parent != this.pagePanel)
            {
                this._confirmationPagePanel.Parent = this.pagePanel;
                this._confirmationPagePanel.Dock = DockStyle.Fill;
            }

            //表示内容
            string exp = "";
            //ユーザー名/所属名（全プロダクト共通）
            exp += "【ユーザー名】 " + (_userNameTextBox.Text.Length > 0 ? _userNameTextBox.Text : "(なし)");
            // The label is AutoSize, so each "\n" starts a new line on the confirmation page.
            exp += "\n";
            // An empty name or affiliation is shown as "(なし)" rather than left blank.
            exp += "【所属名】 " + (_companyNameTextBox.Text.Length > 0 ? _companyNameTextBox.Text : "(なし)");
            //プロダクトキー（プロダクト別）
            foreach (ProductUI productUI in productUIs)
            {
                //組み上げ
                string productKey = "";
                // Joins the filled parts with hyphens and skips empty boxes, e.g. "P1", "S20001",
                // "1234" give "P1-S20001-1234"; the cloud box already holds the hyphenated form
                // and is shown as it is.
                foreach (TextBox keyTextBox in productUI.KeyTextBoxs)
                {
                    if (keyTextBox.Text.Length > 0)
                    {
                        if (productKey.Length > 0)
                        {
                            productKey += "-";
                        }
                        productKey += keyTextBox.Text;
                    }
                }

                //表示内容の加算
                //  2件以上の場合はプロダクトキーの前に製品名を追加する
                exp += "\n\n";
                // The product name is added to the heading only with two or more ProductUIs; the
                // single one built by InitializePages gets the generic heading.
                if (productUIs.Count >= 2)
                {
                    exp += "【" + productUI.ProductInfo.LabelName + " プロダクトキー】 \n" + productKey;
                }
                else
                {
                    exp += "【プロダクトキー】 \n" + productKey;
                }
            }

            //確認ページの表示内容を更新する
            this._confirmationLabel.Text = exp;

            //確認ページを最前面に配置し表示する
            this._confirmationPagePanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != this._confirmationPagePanel)
                {
                    panel.Visible = false;
                }
            }

            //自動で移動する
            this._nextButton.Select();
        }

        /// <summary>
        /// Shows the trial e-mail page in the same way as the other pages; the hint label and the
        /// link to the trial application form stay hidden as the designer left them.
        /// </summary>
        private void ShowTrialInfoInputPage()
        {
            //タイトル（体験版申請情報の入力）
            _pageTitleLabel.Text = "体験版申請情報の入力";
            //説明（体験版申請情報の入力）
            this._pageExplanationPictureBox.Visible = false;
            this._pageExplanationLabel.Text = "体験版申請時のメールアドレスを入力してください。";
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left;

            //体験版申請入力を最前面に配置し表示する
            if (this._trialInstallPanel.Parent != this.pagePanel)
            {
                this._trialInstallPanel.Parent = this.pagePanel;
                this._trialInstallPanel.Dock = DockStyle.Fill;
            }
            this._trialInstallPanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != this._trialInstallPanel)
                {
                    panel.Visible = false;
                }
            }

            //自動で移動する
            if (_trialMailAddressTextBox.Text.Length == 0)
            {
                this._trialMailAddressTextBox.Select();
            }
            else
            {
                this._nextButton.Select();
            }
        }

        /// <summary>
        /// 体験版申請情報に対する入力チェック
        /// </summary>
        private bool TryTrialInputCheck()
        {
            bool continual = true;

            // Accepted only when IsValidMailAddress succeeds; otherwise a warning appears, focus
            // returns to the mail box, and the false result keeps the page.
            if (!IsValidMailAddress(_trialMailAddressTextBox.Text))
            {
                string exp = "メールアドレスを正しく入力してください。";

                DialogResult result = System.Windows.Forms.MessageBox.Show(this,
                exp,
                    this.Text,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                _trialMailAddressTextBox.Select();

                continual = false;
            }
            return continual;
        }

        /// <summary>
        /// 確認ページを表示する
        /// </summary>
        private void ShowTrialConfirmationPage()
        {
            //タイトル（体験版のプロダクトキー発行と登録）
            _pageTitleLabel.Text = "体験版のプロダクトキー発行と登録";
            //説明
            this._pageExplanationPictureBox.Visible = false;
            this._pageExplanationLabel.Text = "体験版のプロダクトキー発行と登録を行います。\nよろしければ[次へ]を押してください。";
            this._pageExplanationLabel.Left = this._pageExplanationPictureBox.Left;


            //前面に確認表示ページを配置し表示する
            if (this._confirmationPagePanel.Parent != this.pagePanel)
            {
                this._confirmationPagePanel.Parent = this.pagePanel;
                this._confirmationPagePanel.Dock = DockStyle.Fill;
            }

            //表示内容
            string exp = "";
            // The confirmation panel is shared with ShowConfirmationPage, so its label is
            // overwritten here with just the trial mail address.
            exp += "【メールアドレス】 " + _trialMailAddressTextBox.Text;

            //確認ページの表示内容を更新する
            this._confirmationLabel.Text = exp;

            //確認ページを最前面に配置し表示する
            this._confirmationPagePanel.Visible = true;
            //他は全て不可視に
            foreach (Panel panel in this.pagePanel.Controls)
            {
                if (panel != this._confirmationPagePanel)
                {
                    panel.Visible = false;
                }
            }

            //自動で移動する
            this._nextButton.Select();
        }

        /// <summary>
        /// Returns true when the licence was stored: it unregisters installations recorded by an
        /// earlier run, makes a server registration for each product under the Online type with
        /// rollback on failure, writes the registry through TryLocalRegist, and for Online reports
        /// the outcome in a message box.
        /// </summary>
        private bool TryServerRegist(IList<ProductUI> productUIs)
        {
            bool registOk = true;

            Cursor orginalCursor = this.Cursor;
            // The wait cursor covers the network calls and is restored before any message box
            // appears.
            this.Cursor = Cursors.WaitCursor;

            ProductManage.JustCauseTypes errorType = 0;
            string errorMessage = null;
            ProductUI errorProductUI = null;

            //レジストリをクリアする
            foreach (ProductUI productUI in productUIs)
            {
                // A product whose stored type is Online (compared case-insensitively) and which
                // has both a stored key and install code is unregistered from the server with
                // those stored values before a new registration is made.
                if (productUI.ProductInfo.LicenseTypeReg.Value.ToLower() == ConfigEntry.LicenseTypes.Online.ToString().ToLower()
                    && productUI.ProductInfo.ProductKeyReg.Value.Length > 0
                    && productUI.ProductInfo.InstallCodeReg.Value.Length > 0)
                {
                    ProductManageArgs unregistArgs = new ProductManageArgs(
                        LicenseServerDir,
                        productUI.ProductInfo.ProductKeyReg.Value,
                        productUI.ProductInfo.AppNumber,
                        productUI.ProductInfo.AppVersion,
                        "",
                        "",
                        productUI.ProductInfo.InstallCodeReg.Value,
                        ""
                        );
                    //プロキシオプション
                    unregistArgs.ProxyOption = _proxyOptionAgrs;

                    new ProductManage().Unregister(unregistArgs);
                }
            }

            //「ユーザー数」が一致するかどうか
            bool userNumberEqual = true;

            // Only the Online type talks to the server; for other types registOk stays true and
            // the method goes straight to TryLocalRegist.
            if (this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
            {
                //全プロダクトの仮登録をサーバーで行う
                foreach (ProductUI productUI in productUIs)
                {
                    productUI.RegistArgs = null;

                    // Keys is filled by KeyTextBoxsToKeys on page 3 or by TrialGetProductKey on
                    // page 5; a product with an empty first key is skipped.
                    if (productUI.Keys[0].Length > 0)
                    {
                        ProductManageArgs registArgs = new ProductManageArgs(
                           LicenseServerDir,
                            productUI.Keys[0],
                            productUI.ProductInfo.AppNumber,
                            productUI.ProductInfo.AppVersion,
                            _companyNameTextBox.Text,
                            _userNameTextBox.Text,
                            "",
                            ""
                        );
                        //プロキシオプション
                        registArgs.ProxyOption = _proxyOptionAgrs;

                        ProductManage productManage = new ProductManage();
                        // One attempt with no retries and a one-second wait; IsRegistory then
                        // tells whether the server accepted the key.
                        productManage.TryRegistration(
                            registArgs
                                , 0 //再試行回数
                                , 1 //待ち時間（秒）
                        );
                        if (productManage.IsRegistory)
                        {
                            if (productManage.UserNumber == productManage.UserNumber)
                            {
                                // The accepted arguments are kept so a later failure can roll them
                                // back and TryLocalRegist can store the install code and proxy
                                // settings.
                                productUI.RegistArgs = registArgs;

                                userNumberEqual = true;
                                continue;
                            }
                            else
                            {
                                productUI.RegistArgs = registArgs;

                                userNumberEqual = false;
                                registOk = false;
                                break;
                            }
                        }
                        else
                        {
                            // The cause type and text are kept for the error message, and the loop
                            // stops at the first failing product.
                            errorType = productManage.JustCauseType;
                            errorMessage = productManage.JustCause;
                            errorProductUI = productUI;

                            registOk = false;
                            break;
                        }
                    }
                }
                // Rollback: every product with RegistArgs from this run is unregistered and
                // cleared, so no partial server registration remains when the method returns
                // false.
                if (!registOk)
                {
                    //仮登録したプロダクトキーを削除する
                    foreach (ProductUI productUI in productUIs)
                    {
                        if (productUI.RegistArgs != null)
                        {
                            ProductManage productManage = new ProductManage();
                            productManage.Unregister(productUI.RegistArgs);

                            productUI.RegistArgs = null;
                        }
                    }
                }
            }

            // The registry is written only after the server step succeeded or was skipped for a
            // non-Online type.
            if (registOk)
            {
                //登録実施
                TryLocalRegist(productUIs);
            }

            this.Cursor = orginalCursor;

            //サーバー登録の場合

            if (this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
            {
                // Only the Online type shows a result message; the other types return without one.
                if (registOk)
                {
                    string exp = "プロダクトキー情報の登録が完了しました。";

                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        this,
                        exp,
                        this.Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    string exp = "";

                    bool isServerValid = false;

                    // A connection or read timeout gets a fixed message about proxy caching and no
                    // offer of the proxy dialog.
                    if (errorType == ProductManage.JustCauseTypes.ConnectOrReadTimeout)
                    {
                        exp = "ライセンス認証サーバーへの接続でキャッシュによる問題が発生しました。プロキシサーバーをご利用の場合は、次のアドレスのキャッシュをOFFにしてください。\n詳しくはサーバー管理者にお問い合わせください。\n\nwww.license-server.example\n\nなお、キャッシュをOFFにできない場合は、本ソフトウェアをご利用できません。";
                    }
                    else
                    {
                        if (!userNumberEqual)
                        {
                            exp = ProductManage.GetErrorMessage(ProductManage.JustCauseTypes.NotEqualUsersum);
                            if (exp.Length == 0)
                            {
                                exp = "ユーザー番号が一致しませんでした。";
                            }
                        }
                        else
                        {
                            // These three causes append a question and offer the proxy settings
                            // dialog; any other cause shows a plain warning with the server's
                            // explanation.
                            switch (errorType)
                            {
                                case ProductManage.JustCauseTypes.CheckMAC:
                                case ProductManage.JustCauseTypes.UseLocation:
                                case ProductManage.JustCauseTypes.LimitUserNumber:
                                    //プロキシオプションを表示させて通信の許可を得るかどうか
                                    isServerValid = true;
                                    break;
                            }

                            exp = "プロダクトキー情報の登録ができませんでした。";
                            if (productUIs.Count >= 2)
                            {
                                exp += "\n\n◆プロダクト名\n" + errorProductUI.ProductInfo.LabelName;
                            }
                            if (errorMessage != null && errorMessage.Length > 0)
                            {
                                exp += "\n\n◆エラー内容\n" + errorMessage;
                            }
                        }
                    }
                    if (isServerValid == true)
                    {
                        exp += "\n\nプロキシサーバー経由のアクセス設定を行いますか?";

                        DialogResult result = System.Windows.Forms.MessageBox.Show(
                            this,
                            exp,
                            this.Text,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning);
                        switch (result)
                        {
                            case System.Windows.Forms.DialogResult.Yes:
                                // Yes opens the proxy dialog by clicking its button; registration
                                // is not repeated here, and the false result keeps the page so the
                                // next click on Next retries with the new settings.
                                this._proxyAccessSettingbutton.PerformClick();//accessSetting呼ぶ
                                break;
                            case System.Windows.Forms.DialogResult.No:
                                break;
                        }
                    }
                    else
                    {
                        DialogResult result = System.Windows.Forms.MessageBox.Show(
                            this,
                            exp,
                            this.Text,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }

            // True only when every step succeeded; nextButton_Click then closes the form with
            // DialogResult OK.
            return registOk;
        }

        /// <summary>
        /// オフラインのインストール情報を設定する
        /// 認証サーバーへのインストール情報の登録は済とする
        /// </summary>
        private void TryLocalRegist(IList<ProductUI> productUIs)
        {
            foreach (ProductUI productUI in productUIs)
            {
                ProductInfo productInfo = productUI.ProductInfo;

                // Values are cleared first so nothing from an earlier licence survives; a product
                // with an empty first key ends with cleared values written back.
                productInfo.ClearValues();

                if (productUI.Keys[0].Length > 0)
                {
                    // The type is stored as its enum name, for example "Online", the text that
                    // InitializeProxyOption and TryServerRegist compare against on the next run.
                    productInfo.LicenseTypeReg.Value = this._configEntry.LicenseType.ToString();
                    productInfo.UserNameReg.Value = _userNameTextBox.Text;
                    productInfo.CompanyNameReg.Value = _companyNameTextBox.Text;

                    if (this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
                    {
                        productInfo.ProductKeyReg.Value = productUI.Keys[0];
                        // The user number is derived from the stored key by ProductManage rather
                        // than taken from the server response.
                        productInfo.UserNumberReg.Value = ProductManage.GetUserNumber(productInfo.ProductKeyReg.Value);

                        // Install code and proxy settings exist only when the server registration
                        // in TryServerRegist succeeded.
                        if (productUI.RegistArgs != null)
                        {
                            productInfo.InstallCodeReg.Value = productUI.RegistArgs.InstallCode;

                            if (productUI.RegistArgs.ProxyOption != null)
                            {
                                // Booleans are stored as 1 or 0, which InitializeProxyOption reads
                                // back with non-zero meaning true.
                                productInfo.ProxyUseReg.Value = productUI.RegistArgs.ProxyOption.ProxyUse ? 1 : 0;
                                productInfo.ProxyFromSystemPropertyReg.Value = productUI.RegistArgs.ProxyOption.ProxyFromSystemProperty ? 1 : 0;
                                productInfo.ProxyAddressReg.Value = productUI.RegistArgs.ProxyOption.ProxyAddress;
                                productInfo.ProxyUserIDReg.Value = productUI.RegistArgs.ProxyOption.ProxyUserID;
                                productInfo.ProxyUserPassWordReg.Value = productUI.RegistArgs.ProxyOption.ProxyUserPassWord;
                            }
                        }
                    }
                    else
                    {
                        // Classic keys are stored joined, e.g. "P1-S20001-1234", with the middle
                        // part "S20001" as the serial number; a key with fewer than three parts
                        // stores neither value.
                        if (productUI.Keys.Count >= 3)
                        {
                            productInfo.ProductKeyReg.Value = productUI.Keys[0] + "-" + productUI.Keys[1] + "-" + productUI.Keys[2];
                            productInfo.ProductSerialNumReg.Value = productUI.Keys[1];
                        }
                    }
                }

                // Written for every product, including those whose values were only cleared.
                productInfo.WriteRegistrys();
            }
        }

        /// <summary>
        /// Asks the server to issue a trial key for the first product from this machine's MAC
        /// address and the entered mail address, stores it in Keys for the following
        /// TryServerRegist, and reports a failure the same way TryServerRegist does.
        /// </summary>
        private bool TrialGetProductKey(IList<ProductUI> productUIs)
        {
            bool ok = false;

            Cursor orginalCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            ProductManage.JustCauseTypes errorType = 0;
            string errorMessage = null;
            ProductUI errorProductUI = null;

            ProductUI productUI = productUIs[0];
            {
                productUI.RegistArgs = null;

                // The product key and install code are empty because the server issues the key;
                // the name and affiliation come from page 0.
                ProductManageArgs registArgs = new ProductManageArgs(
                                            this.LicenseServerDir,
                                            "",
                                            productUI.ProductInfo.AppNumber,
                                            productUI.ProductInfo.AppVersion,
                                            _companyNameTextBox.Text,
                                            _userNameTextBox.Text,
                                            "",
                                            ""
                                        );
                //プロキシオプション
                registArgs.ProxyOption = _proxyOptionAgrs;

                ProductManage productManage = new ProductManage();
                {
                    //ユーザー情報を取得
                    string macAddress = ProductManage.GetMacAddress();
                    // The MAC address and trial mail address are set on ProductManage itself, not
                    // on the arguments object.
                    productManage.MacAddress = macAddress;
                    productManage.MailAddress = this._trialMailAddressTextBox.Text;

                    productManage.GetTrialProdctkey(
                        registArgs
                            , 0 //再試行回数
                            , 1 //待ち時間（秒）
                            );

                    // A non-empty key replaces Keys with that single entry, which TryServerRegist
                    // then registers as Keys[0]; the key text boxes are left unchanged.
                    if (productManage.TrialProductkey.Length > 0)
                    {
                        productUI.Keys.Clear();
                        productUI.Keys.Add(productManage.TrialProductkey);

                        ok = true;
                    }
                    else
                    {
                        errorType = productManage.JustCauseType;
                        errorMessage = productManage.JustCause;
                        errorProductUI = productUI;

                        ok = false;
                    }
                }
            }

            this.Cursor = orginalCursor;

            // Error handling matches TryServerRegist: a fixed message for timeouts, a proxy offer
            // for the three listed causes, a plain warning otherwise.
            if (!ok)
            {
                string exp = "";

                bool isServerValid = false;

                if (errorType == ProductManage.JustCauseTypes.ConnectOrReadTimeout)
                {
                    exp = "ライセンス認証サーバーへの接続でキャッシュによる問題が発生しました。プロキシサーバーをご利用の場合は、次のアドレスのキャッシュをOFFにしてください。\n詳しくはサーバー管理者にお問い合わせください。\n\nwww.license-server.example\n\nなお、キャッシュをOFFにできない場合は、本ソフトウェアをご利用できません。";
                }
                else
                {
                    switch (errorType)
                    {
                        case ProductManage.JustCauseTypes.CheckMAC:
                        case ProductManage.JustCauseTypes.UseLocation:
                        case ProductManage.JustCauseTypes.LimitUserNumber:
                            //プロキシオプションを表示させて通信の許可を得るかどうか
                            isServerValid = true;
                            break;
                    }

                    exp = "体験版のプロダクトキー発行ができませんでした。";
                    if (productUIs.Count >= 2)
                    {
                        exp += "\n\n◆プロダクト名\n" + errorProductUI.ProductInfo.LabelName;
                    }
                    if (errorMessage != null && errorMessage.Length > 0)
                    {
                        exp += "\n\n◆エラー内容\n" + errorMessage;
                    }
                }
                if (isServerValid == true)
                {
                    exp += "\n\nプロキシサーバー経由のアクセス設定を行いますか?";

                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        this,
                        exp,
                        this.Text,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.Yes:
                            this._proxyAccessSettingbutton.PerformClick();//accessSetting呼ぶ
                            break;
                        case System.Windows.Forms.DialogResult.No:
                            break;
                    }
                }
                else
                {
                    DialogResult result = System.Windows.Forms.MessageBox.Show(
                        this,
                        exp,
                        this.Text,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }

            return ok;
        }

        /// <summary>
        /// 中断確認メッセージ
        /// </summary>
        private bool ShowCloseMessage()
        {
            bool isClose = false;
            // Uses the window title, e.g. "X Setup" followed by the not-finished text; only Yes
            // returns true and lets the form close.
            string exp = this.Text + "は完了していません。\n終了してもよろしいですか?";

            DialogResult result = System.Windows.Forms.MessageBox.Show(this,
                exp,
                this.Text,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);

            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                isClose = true;
            }
            return isClose;
        }

        #endregion テンプレート

        /// <summary>
        /// Normalises a cloud key: trims, removes hyphens, uppercases and regroups into
        /// hyphen-separated groups of four. Example "abcd-efgh-ij" becomes "ABCDEFGHIJ" (10
        /// characters), loop bound (10 - 1) / 4 = 2 gives three passes, result "ABCD-EFGH-IJ".
        /// </summary>
        private string ReformatCloudProductKey(string productKey)
        {
            string retValue = productKey;
            retValue = retValue.Trim();
            retValue = retValue.Replace("-", "");
            retValue = retValue.ToUpper();
            string productKeyFormat = "";
            // Integer division truncates toward zero, so an empty key gives (0 - 1) / 4 = 0, one
            // pass with a zero-length substring, and the result is "".
            for (int i = 0; i <= (retValue.Length - 1) / 4; i++)
            {
                int entryStrLen = retValue.Length - i * 4;
                if (entryStrLen > 4)
                {
                    entryStrLen = 4;
                }
                if (i != 0)
                {
                    productKeyFormat += "-";
                }
                productKeyFormat += retValue.Substring(i * 4, entryStrLen);
            }
            retValue = productKeyFormat;
            return retValue;
        }

        /// <summary>
        /// True when the text is non-empty and the MailAddress constructor accepts it, which also
        /// includes a display name followed by the address in angle brackets; any exception gives
        /// false.
        /// </summary>
        private static bool IsValidMailAddress(string address)
        {
            bool retValue = false;
            if (!string.IsNullOrEmpty(address))
            {
                try
                {
                    MailAddress mAddress = new MailAddress(address);
                    retValue = true;
                }
                catch
                {
                    //何もしない
                }
            }
            return retValue;
        }

        private void this_Shown(object sender, EventArgs e)
        {
            // The first page is shown once the form is on screen, so the Select calls in the Show
            // methods act on visible controls.
            this.ShowPage();
        }

        private void this_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when the user closes the form while DialogResult is Cancel, which the
            // cancel button sets through its designer DialogResult; the success paths set OK
            // before Close and skip the prompt. No sets e.Cancel and the form stays open.
            if (e.CloseReason == CloseReason.UserClosing && this.DialogResult == DialogResult.Cancel)
            {
                if (!this.ShowCloseMessage())
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which shows the confirmation prompt described there.
            this.Close();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            if (this._activePageIndex > 0)
            {
                // The switch pre-adjusts the index so the decrement lands on the right page: from
                // the trial mail page 4 it is set to 2 and decremented to 1, the product choice
                // page, instead of the key pages; pages 3, 5 and 1 simply step back by one.
                switch (_activePageIndex)
                {
                    case 2:
                        this._activePageIndex = 1;
                        break;
                    case 4:
                        this._activePageIndex = 2;
                        break;
                }

                this._activePageIndex--;

                this.ShowPage();

                // Back is disabled again on the first page; nextButton_Click enables it when
                // moving forward.
                if (this._activePageIndex == 0)
                {
                    this._backButton.Enabled = false;
                }
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            bool gotoNext = true;

            // Each case validates its page; gotoNext decides whether the shared code at the end
            // increments the index.
            int page = this._activePageIndex;
            switch (page)
            {
                case 0: //ユーザー名/所属名入力
                    gotoNext = this.TryUserInfoCheck();
                    if (gotoNext)
                    {
                        this._activePageIndex = 1;
                    }
                    break;

                case 1: //プロダクト選択

                    // Choosing the trial sets the index to 3 so the increment below lands on page
                    // 4; the retail choice leaves 1 and moves to page 2.
                    if (this._trialProductRadioButton.Checked)
                    {
                        //体験版申請情報の入力へ
                        this._activePageIndex = 3;
                    }
                    break;

                case 2: //プロダクトキー入力

                    // The key page advances to confirmation only when TryProductKeyCheck passes.
                    gotoNext = this.TryProductKeyCheck(_productUIs);
                    break;

                case 3: //確認

                    // Copies the box texts into Keys before registration; the server and registry
                    // steps read Keys, not the boxes.
                    foreach (ProductUI productUI in this._productUIs)
                    {
                        productUI.KeyTextBoxsToKeys();
                    }

                    if (this.TryServerRegist(_productUIs))//レジストリかサーバーに登録
                    {
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                    // The confirmation page never advances: success closes the form with OK,
                    // failure stays so the user can press Next again.
                    gotoNext = false;
                    break;

                case 4:

                    gotoNext = this.TryTrialInputCheck();
                    break;

                case 5:
                    // The trial key must be issued before it can be registered; the form closes
                    // only when both steps succeed.
                    if (this.TrialGetProductKey(_productUIs)) //体験版のプロダクトキーを発行
                    {
                        if (this.TryServerRegist(_productUIs))//レジストリかサーバーに登録
                        {
                            this.DialogResult = DialogResult.OK;
                            this.Close();
                        }
                    }

                    gotoNext = false;
                    break;
            }

            // Shows the next page and enables Back once past the first page.
            if (gotoNext)
            {
                this._activePageIndex++;

                this.ShowPage();

                if (this._activePageIndex > 0)
                {
                    this._backButton.Enabled = true;
                }
            }
        }

        #region ユーザー名および所属名

        private void _userNameTextBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Selecting all text on entry lets new typing replace the old value.
            textBox.SelectAll();
        }

        private void _userNameTextBox_Validated(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Trims on leaving, so a name of only spaces becomes empty and fails the Online name
            // check.
            textBox.Text = textBox.Text.Trim();
        }

        private void _companyNameTextBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        private void _companyNameTextBox_Validated(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.Text = textBox.Text.Trim();
        }

        #endregion ユーザー名および所属名

        #region 認証サーバープロダクトキー

        private void _cloudProductKeyTextBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        private void _cloudProductKeyTextBox_Validated(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Normalises the key whenever focus leaves the box, so the confirmation page and
            // server see the grouped uppercase form.
            textBox.Text = ReformatCloudProductKey(textBox.Text);
        }

        #endregion 認証サーバープロダクトキー

        #region クラシック式プロダクトキー

        private void _classicProductKeyTextBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        private void _classicProductKeyTextBox_Validated(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Uppercases the part when focus leaves; TryProductKeyCheck compares the parts
            // case-sensitively.
            textBox.Text = textBox.Text.ToUpper();
        }

        private void _classicProductKeyTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Auto-advance: when a box reaches its MaxLength, e.g. the sixth character in the
            // middle box, focus moves to the next control in tab order if that is a label or text
            // box, otherwise to Next.
            if (textBox.Text.Length == textBox.MaxLength)
            {
                System.Windows.Forms.Control nextControl = this.GetNextControl(textBox, true);
                if (nextControl is Label || nextControl is TextBox)
                {
                    this.SelectNextControl(textBox, true, true, true, true);
                }
                else
                {
                    this._nextButton.Select();
                }
            }
        }

        #endregion クラシック式プロダクトキー

        private void _proxyAccessSettingbutton_Click(object sender, EventArgs e)
        {
            // The dialog receives the shared option object used for later server requests; its
            // dialog result is not inspected.
            ProxyOptionDialog dialog = new ProxyOptionDialog(this._proxyOptionAgrs);
            dialog.ShowDialog();
        }

        private void _trialAppUrlLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the trial application address through the shell; any failure to start it
                // is ignored.
                Process.Start(_configEntry.ProductInfos[0].TrialApplicationUrl);
            }
            catch
            {
                //何もしない
            }
        }

        #region アンインストール時の登録解除

        /// <summary>
        /// 2.ソフト削除サーバー登録
        /// </summary>
        /// <returns>true:登録済にする（[0/1UnInstall or 2ARP]でレジストリを削除）</returns>
        public bool TryServerUnregist()
        {
            // Uninstall step: removes this installation's record from the server using the HKLM
            // licence values, sets ReturnExitCode, and returns true only for the Online type when
            // removal succeeded or nothing was stored.
            bool doIt = false;

            //3.1.ベースウェアのプロダクトキー
            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
            // ret starts as None, so the HKLM lookup and possible server call always run, whatever
            // the licence type.
            if (ret == System.Windows.Forms.DialogResult.None)
            {
                RegistryKey localMachinKey = Registry.LocalMachine;
                ret = DeleteLicenseInfoOnline(localMachinKey);
            }

            if (
                this._configEntry.LicenseType == ConfigEntry.LicenseTypes.Online)
            {
                // Abort from the retry dialog cancels the uninstall, Ignore uninstalls while
                // leaving the server record, and None (removed, or nothing stored) uninstalls and
                // returns true.
                if (ret == DialogResult.Abort)
                {
                    this.ReturnExitCode = Program.ExitCode.CancelUninstall;
                }
                else if (ret == DialogResult.Ignore)
                {
                    this.ReturnExitCode = Program.ExitCode.NotDeleteLisence_Uninstall;
                }
                else
                {
                    this.ReturnExitCode = Program.ExitCode.Uninstall;
                    doIt = true;
                }
            }
            else
            {
                // Non-Online types always report a plain uninstall and return false.
                this.ReturnExitCode = Program.ExitCode.Uninstall;
            }

            return doIt;
        }

        private System.Windows.Forms.DialogResult DeleteLicenseInfoOnline(RegistryKey localMachineKey)
        {
            // Both the stored key and the install code are needed; if either is missing, None is
            // returned without a server call.
            string productKey = GetRegStringValue(localMachineKey, Constants.LicenseRegKeyPath, "ProductKey");
            string installCode = GetRegStringValue(localMachineKey, Constants.LicenseRegKeyPath, "InstallCode");
            if (productKey.Length > 0 && installCode.Length > 0)
            {
                // The version comes from the configured first product, while the application
                // number comes from Constants.
                Version version = _configEntry.ProductInfos[0].AppVersion;
                ProductManageArgs unregistArgs = new ProductManageArgs(
                    LicenseServerDir,
                    productKey,
                    Constants.AppNumber,
                    version,
                    "",
                    "",
                    installCode,
                    "");
                //プロキシオプション
                unregistArgs.ProxyOption.ProxyUse = getRegIntValue(localMachineKey, Constants.LicenseRegKeyPath, "ProxyUse", 0) == 0 ? false : true;
                // Proxy settings come from the same registry key; a missing value gives 0 (false)
                // or an empty string.
                unregistArgs.ProxyOption.ProxyFromSystemProperty = getRegIntValue(localMachineKey, Constants.LicenseRegKeyPath, "ProxyFromSystemProperty", 0) == 0 ? false : true;
                unregistArgs.ProxyOption.ProxyAddress = GetRegStringValue(localMachineKey, Constants.LicenseRegKeyPath, "ProxyAddress");
                unregistArgs.ProxyOption.ProxyUserID = GetRegStringValue(localMachineKey, Constants.LicenseRegKeyPath, "ProxyUserID");
                unregistArgs.ProxyOption.ProxyUserPassWord = GetRegStringValue(localMachineKey, Constants.LicenseRegKeyPath, "ProxyUserPassWord");

                // The installer product name serves as both the product name in the message text
                // and the message box caption.
                return DeleteServerInstallInfo(Constants.InstallerProductName, Constants.InstallerProductName, unregistArgs);
            }

            return System.Windows.Forms.DialogResult.None;
        }

        /// <summary>
        /// サーバーからインストールしたコンピュータ情報を削除する
        /// </summary>
        /// <param name="unregistArgs">登録解除の為の引数</param>
        /// <returns></returns>
        private System.Windows.Forms.DialogResult DeleteServerInstallInfo(string appProductName, string installerProductName, ProductManageArgs unregistArgs)
        {
            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;

            ProductManage productManage = new ProductManage();

            // Repeats the unregister call until it succeeds or the user picks Abort or Ignore;
            // Retry runs the loop again.
            do
            {
                ProductManage.JustCauseTypes errorType = 0;
                string errorMessage = "";

                try
                {
                    productManage.Unregister(unregistArgs);
                    errorType = productManage.JustCauseType;
                    errorMessage = productManage.JustCause;
                }
                catch
                {
                }

                // Cause type 0 or NoRequestFile ends the loop with None; an exception from
                // Unregister leaves the type at 0 and ends it the same way.
                if (errorType == 0 || errorType == ProductManage.JustCauseTypes.NoRequestFile)
                {
                    ret = System.Windows.Forms.DialogResult.None;
                    break;
                }

                string exp = "認証サーバーからインストール情報を削除できません。";

                if (appProductName != null && appProductName.Length > 0)
                {
                    exp += "\n◆プロダクト名\n" + appProductName;
                }

                if (errorMessage != null && errorMessage.Length > 0)
                {
                    exp += "\n\n◆原因\n" + errorMessage;
                }

                // DefaultDesktopOnly shows the box without an owner window, and Button2 (Retry) is
                // the default choice.
                ret = System.Windows.Forms.MessageBox.Show(
                    exp,
                    installerProductName,
                    MessageBoxButtons.AbortRetryIgnore,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button2,
                    MessageBoxOptions.DefaultDesktopOnly);
            } while (ret != System.Windows.Forms.DialogResult.Abort
                && ret != System.Windows.Forms.DialogResult.Ignore);

            return ret;
        }

        /// <summary>
        /// レジストリから文字列値を取得する
        /// </summary>
        /// <param name="parentKey"></param>
        /// <param name="regKeyPath"></param>
        /// <param name="valueName"></param>
        /// <returns></returns>
        private static string GetRegStringValue(RegistryKey parentKey, string regKeyPath, string valueName)
        {
            // Returns "" when the key or value is missing or the value is not a string, since the
            // failing cast is caught; the opened key is always closed.
            string ret = "";
            RegistryKey regKey = null;
            try
            {
                regKey = parentKey.OpenSubKey(regKeyPath, false);
                if (regKey != null)
                {
                    ret = (string)regKey.GetValue(valueName, "");
                }
            }
            catch
            {
                //何もしない
            }
            if (regKey != null)
            {
                try
                {
                    regKey.Close();
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// レジストリから整数値を取得する
        /// </summary>
        /// <param name="parentKey"></param>
        /// <param name="regKeyPath"></param>
        /// <param name="valueName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int getRegIntValue(RegistryKey parentKey, string regKeyPath, string valueName, int defaultValue)
        {
            // Returns defaultValue for an empty value name, a missing key (the null from
            // OpenSubKey throws and is caught), a missing value or a value that is not an int.
            int ret = defaultValue;
            if (valueName != null && valueName.Length > 0)
            {
                try
                {
                    object value = parentKey.OpenSubKey(regKeyPath, false).GetValue(valueName, defaultValue);
                    if (value != null)
                    {
                        ret = (int)value;
                    }
                }
                catch
                {
                    //何もしない
                }
            }

            return ret;
        }

        #endregion アンインストール時の登録解除
        /// <summary>
        /// Ties one product's ProductInfo to its name label and key text boxes, plus the keys
        /// copied from the boxes and the arguments of a successful server registration.
        /// </summary>
        private class ProductUI
        {
            private ProductInfo _productInfo;
            private System.Windows.Forms.Label _nameLabel;
            private List<TextBox> _keyTextBoxs = new List<TextBox>();
            private List<string> _keys = new List<string>();
            /// <summary>
            /// Set by TryServerRegist when the server accepts the key and cleared on rollback;
            /// TryLocalRegist reads the install code and proxy settings from it.
            /// </summary>
            private ProductManageArgs _registArgs;

            public ProductUI(ProductInfo productInfo, System.Windows.Forms.Label nameLabel, TextBox[] keyTextBoxs)
            {
                _productInfo = productInfo;
                _nameLabel = nameLabel;
                _keyTextBoxs.AddRange(keyTextBoxs);
            }

            public ProductInfo ProductInfo
            {
                get { return _productInfo; }
            }

            public System.Windows.Forms.Label NameLabel
            {
                get { return _nameLabel; }
            }

            public List<TextBox> KeyTextBoxs
            {
                get { return _keyTextBoxs; }
            }

            public List<string> Keys
            {
                get { return _keys; }
            }

            /// <summary>
            /// Replaces Keys with one entry per key box in box order, empty boxes included, so
            /// Keys[0] is always the first box's text.
            /// </summary>
            public void KeyTextBoxsToKeys()
            {
                _keys.Clear();
                foreach (TextBox keyTextBox in _keyTextBoxs)
                {
                    _keys.Add(keyTextBox.Text);
                }
            }

            public ProductManageArgs RegistArgs
            {
                get { return _registArgs; }
                set { _registArgs = value; }
            }
        }
    }
}
