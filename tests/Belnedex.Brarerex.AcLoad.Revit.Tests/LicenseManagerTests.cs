using System;
using Microsoft.Win32;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    // 024 のデスクトップ版の LicenseManager (グローバル名前空間) と区別する
    using LicenseManager = Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.LicenseManager;

    /// <summary>
    /// ライセンス管理: レジストリのインストール情報と認証 (ライセンスサーバー・USBキーの代わりは常に拒否する)
    /// </summary>
    public class LicenseManagerTests : IDisposable
    {
        private readonly string company = "BelnedexTests" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree("Software\\" + company, false);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\" + company, false);
        }

        private LicenseManager createManager()
        {
            return new LicenseManager("", LicenseManager.ContractTypes.サブスクリプション契約, company, "TelneLin for Revit", "1.0", "", "InstallFolder", 255, 243, "SFR");
        }

        private void install(string licenseType, string productKey)
        {
            using (var key = Registry.LocalMachine.CreateSubKey("Software\\" + company + "\\TelneLin for Revit\\1.0\\License"))
            {
                key.SetValue("LicenseType", licenseType);
                key.SetValue("ProductKey", productKey);
                key.SetValue("CompanyName", "Northwind");
            }
        }

        [Fact]
        public void WithoutInstallationThereIsNoProductKeyAndNoLicence()
        {
            var manager = createManager();
            manager.LoadData();
            manager.TryActivate(LicenseManager.ActivatePointTypes.起動時);

            Assert.False(manager.IsProductKey);
            Assert.False(manager.IsLicense);
            Assert.Equal(-1, manager.ContractRemainderDays);
        }

        [Theory]
        [InlineData("USB", true)]
        [InlineData("LicenseID", true)]
        [InlineData("Online", false)]
        public void InstalledProductKeyIsNotEnoughForALicence(string licenseType, bool hasProductKey)
        {
            install(licenseType, "SFR-1234-5678-9012");
            var manager = createManager();
            manager.LoadData();

            // 保存後の再認証 (起動時のライセンスID登録画面は出さない)
            manager.TryActivate(LicenseManager.ActivatePointTypes.保存後);

            Assert.Equal((LicenseManager.LicenseTypes)Enum.Parse(typeof(LicenseManager.LicenseTypes), licenseType), manager.LicenseType);
            Assert.Equal("Northwind", manager.CompanyName);
            Assert.Equal(hasProductKey, manager.IsProductKey);
            Assert.False(manager.IsLicense);
        }

        [Fact]
        public void ServerDisorderGraceEndsAtTheEndTime()
        {
            var now = DateTime.Now;

            Assert.Equal(0, LicenseManager.GetServerConnectionDisorderUpMinutes(now.AddHours(-2), now.AddMinutes(-1)));
            Assert.Equal(0, LicenseManager.GetServerConnectionDisorderUpMinutes(now.AddHours(1), now.AddHours(2)));
            Assert.InRange(LicenseManager.GetServerConnectionDisorderUpMinutes(now.AddHours(-1), now.AddMinutes(30)), 29, 30);
            Assert.Equal(12 * 60, LicenseManager.GetServerConnectionDisorderUpMinutes(now.AddHours(-1), now.AddHours(20)));
        }
    }
}
