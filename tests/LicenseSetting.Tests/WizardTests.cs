using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Belnedex.LicenseSetting;
using Belnedex.NetworkLicense;
using Belnedex.Seacd.Revit.Plugin.Core;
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
        [InlineData("USB", LicenseManager.LicenseTypes.USB)]
        [InlineData("LicenseID", LicenseManager.LicenseTypes.LicenseID)]
        public void ClassicKeyIsRegisteredWhereTheSeacdPluginReadsIt(string licenseType, LicenseManager.LicenseTypes pluginLicenseType)
        {
            using (FormDriver driver = new FormDriver(licenseType)) {
                driver.EnterUser("山田 太郎", "ベルネデックス");
                Assert.Equal(2, driver.Page);

                driver.Type("_classicProductKey1TextBox", "SEFR");
                driver.Type("_classicProductKey2TextBox", "11A2B3");
                driver.Type("_classicProductKey3TextBox", "0000");
                Assert.True(driver.Regist());

                Assert.Empty(driver.Messages);
                Assert.Equal(licenseType, FormDriver.ReadLicense("LicenseType"));
                Assert.Equal("山田 太郎", FormDriver.ReadLicense("UserName"));
                Assert.Equal("SEFR-11A2B3-0000", FormDriver.ReadLicense("ProductKey"));
                Assert.Equal("11A2B3", FormDriver.ReadLicense("ProductSerialNum"));
                Assert.Null(FormDriver.ReadLicense("InstallCode"));

                //SEACD プラグインが同じキーから読む。USB キーが無いので認証はされない
                LicenseManager manager = Belnedex.Seacd.Revit.Plugin.Core.Application.LoadLicenseManager();
                Assert.Equal(pluginLicenseType, manager.LicenseType);
                Assert.Equal("山田 太郎", manager.UserName);
                Assert.Equal("ベルネデックス", manager.CompanyName);
                Assert.True(manager.IsProductKey);
                manager.TryActivate(LicenseManager.ActivatePointTypes.ReadOnly);
                Assert.False(manager.IsLicense);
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

                //サーバーへの登録
                Assert.False(driver.Regist());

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
        [InlineData("USB", "SEAX-11A2B3-0000", "プロダクトキーを正しく入力してください。", 2)]
        [InlineData("USB", "SEFR-11A2B3-0000", "プロダクトキーを正しく入力してください。", 2)]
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
                    driver.Type("_classicProductKey3TextBox", parts[2]);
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
