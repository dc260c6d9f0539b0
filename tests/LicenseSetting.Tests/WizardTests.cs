using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Belnedex.LicenseSetting;
using Belnedex.NetworkLicense;
using Microsoft.Win32;
using Xunit;

namespace LicenseSetting.Tests
{
    /// <summary>
    /// ライセンス設定ウィザードの操作
    /// </summary>
    public class WizardTests
    {
        [Theory]
        [InlineData("USB")]
        [InlineData("LicenseID")]
        public void ClassicKeyIsRegisteredUnderTheConfigLicenseKey(string licenseType)
        {
            using (FormDriver driver = new FormDriver(licenseType)) {
                driver.EnterUser("山田 太郎", "ベルネデックス");
                Assert.Equal(2, driver.Page);

                string serial = "11A2B3";
                driver.Type("_classicProductKey1TextBox", "SEAC");
                driver.Type("_classicProductKey2TextBox", serial);
                driver.Type("_classicProductKey3TextBox", driver.Crc("SEAC" + serial));
                driver.Next();
                Assert.Equal(3, driver.Page);
                driver.Next();

                Assert.Equal(DialogResult.OK, driver.Form.DialogResult);
                Assert.Empty(driver.Messages);
                Assert.Equal(licenseType, FormDriver.ReadLicense("LicenseType"));
                Assert.Equal("山田 太郎", FormDriver.ReadLicense("UserName"));
                Assert.Equal("ベルネデックス", FormDriver.ReadLicense("CompanyName"));
                Assert.Equal("SEAC-" + serial + "-" + driver.Crc("SEAC" + serial), FormDriver.ReadLicense("ProductKey"));
                Assert.Equal(serial, FormDriver.ReadLicense("ProductSerialNum"));
                Assert.Null(FormDriver.ReadLicense("InstallCode"));
            }
        }

        [Fact]
        public void OnlineKeyCheckAndRegistrationAreRefusedByTheServer()
        {
            using (FormDriver driver = new FormDriver("Online")) {
                driver.EnterUser("山田 太郎", "");
                driver.Type("_cloudProductKeyTextBox", "ABCD-EFGH-IJKL-MNOP");
                driver.Next();
                Assert.Equal(2, driver.Page);
                Assert.Equal("プロダクトキーを正しく入力してください。", driver.Messages[0]);

                //サーバーへの登録 (確認ページの[次へ]と同じ処理)
                var productUIs = driver.Field<System.Collections.IList>("_productUIs");
                productUIs[0].GetType().GetMethod("KeyTextBoxsToKeys").Invoke(productUIs[0], null);
                Assert.False((bool)driver.Call("TryServerRegist", productUIs));

                Assert.Contains(ProductManage.GetErrorMessage(ProductManage.JustCauseTypes.LicenseMismatching), driver.Messages[1]);
                Assert.Contains("http://localhost/", driver.Messages[1]);
                Assert.Null(FormDriver.ReadLicense("LicenseType"));
            }
        }

        [Fact]
        public void ProxyDialogEditsTheOptionsTheFormKeeps()
        {
            using (FormDriver driver = new FormDriver("Online")) {
                driver.OnDialog = dialog => {
                    Assert.IsType<ProxyOptionDialog>(dialog);
                    FormDriver.Field<CheckBox>(dialog, "_proxyUseCheckBox").Checked = true;
                    FormDriver.Field<TextBox>(dialog, "_proxyAddressTextBox").Text = " proxy.local:8080 ";
                    FormDriver.Field<TextBox>(dialog, "_proxyUserIDTextBox").Text = "user";
                    FormDriver.Field<Button>(dialog, "_okButton").PerformClick();
                };
                driver.Call("_proxyAccessSettingbutton_Click", driver.Form, EventArgs.Empty);
                Assert.Null(driver.OnDialog);

                var options = driver.Field<ProductManageArgs.ProxyOptionAgrs>("_proxyOptionAgrs");
                Assert.True(options.ProxyUse);
                Assert.False(options.ProxyFromSystemProperty);
                Assert.Equal("proxy.local:8080", options.ProxyAddress);
                Assert.Equal("user", options.ProxyUserID);
            }
        }

        [Theory]
        [InlineData("Online", "", "ユーザー名は必ず入力してください。", 0)]
        [InlineData("USB", "SEAC-12A2B3", "プロダクトキーを正しく入力してください。", 2)]
        [InlineData("USB", "SEAX-11A2B3", "プロダクトキーを正しく入力してください。", 2)]
        [InlineData("USB", "SEAC-11A2B", "プロダクトキーを正しく入力してください。", 2)]
        [InlineData("USB", "SEAC-11A2B3-0000", "プロダクトキーを正しく入力してください。", 2)]
        public void FormRefusesEmptyNameAndMalformedKeys(string licenseType, string key, string message, int page)
        {
            using (FormDriver driver = new FormDriver(licenseType)) {
                if (licenseType == "Online") {
                    driver.EnterUser(key, "");
                } else {
                    driver.EnterUser("山田 太郎", "");
                    string[] parts = key.Split('-');
                    driver.Type("_classicProductKey1TextBox", parts[0]);
                    driver.Type("_classicProductKey2TextBox", parts[1]);
                    driver.Type("_classicProductKey3TextBox", parts.Length > 2 ? parts[2] : driver.Crc(parts[0] + parts[1]));
                    driver.Next();
                }
                Assert.Equal(page, driver.Page);
                Assert.Equal(new[] { message }, driver.Messages);
            }
        }
    }

    /// <summary>
    /// アンインストール時の登録解除 (LicenseSetting.exe /u)
    /// </summary>
    public class UnregistTests
    {
        [Fact]
        public void ExeWithUEndsWithUninstallCodeWithoutWindowWhenNothingIsRegistered()
        {
            FormDriver.ClearLicense();
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseSetting.exe") + "\" /u");
            info.UseShellExecute = false;
            using (Process process = Process.Start(info)) {
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(2, process.ExitCode);
            }
        }

        [Theory]
        [InlineData(DialogResult.Abort, 4)]
        [InlineData(DialogResult.Ignore, 3)]
        public void RefusedReleaseAsksAndEndsWithTheAnsweredCode(DialogResult answer, int exitCode)
        {
            using (FormDriver driver = new FormDriver("Online")) {
                Registry.SetValue(FormDriver.LicenseKey, "ProductKey", "ABCD-EFGH-IJKL-MNOP");
                Registry.SetValue(FormDriver.LicenseKey, "InstallCode", "1234");
                driver.Answers.Enqueue(DialogResult.Retry);
                driver.Answers.Enqueue(answer);

                driver.Form.TryServerUnregist();

                Assert.Equal(2, driver.Messages.Count);
                Assert.Contains("認証サーバーからインストール情報を削除できません。", driver.Messages[0]);
                Assert.Equal(exitCode, (int)typeof(MainForm).GetProperty("ReturnExitCode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(driver.Form));
                Assert.Equal("1234", FormDriver.ReadLicense("InstallCode"));
            }
        }
    }
}
