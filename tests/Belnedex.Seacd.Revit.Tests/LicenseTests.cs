using System;
using Belnedex.Seacd.Revit.Plugin.Core;
using Microsoft.Win32;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>ライセンス: レジストリの設定の読み込みと認証 (USB キーも認証サーバーも無いので、どの種類でも認証されない)</summary>
    public class LicenseTests : IDisposable
    {
        private readonly string company = "SeacdLicenseTests" + Guid.NewGuid().ToString("N");

        private const string program = "SeACD for Revit";

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\" + company, false);
        }

        private LicenseManager load(string licenseType, string productKey)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\" + company + @"\" + program + @"\1.1\SEFR\License"))
            {
                key.SetValue("LicenseType", licenseType);
                key.SetValue("CompanyName", "Northwind");
                key.SetValue("UserName", "User");
                key.SetValue("ProductKey", productKey);
            }

            var manager = new LicenseManager("https://license.example.test/", LicenseManager.ContractTypes.サブスクリプション契約,
                company, program, "1.1", "SEFR", "InstallFolder", 255, 242, "SEFR");
            manager.LoadData();
            return manager;
        }

        [Theory]
        [InlineData("USB", LicenseManager.LicenseTypes.USB, true)]
        [InlineData("LicenseID", LicenseManager.LicenseTypes.LicenseID, true)]
        [InlineData("Online", LicenseManager.LicenseTypes.Online, false)]
        public void TryActivate_IsRefusedWithoutAUsbKeyOrALicenceServer(string registryType, LicenseManager.LicenseTypes expectedType, bool expectedProductKey)
        {
            var manager = load(registryType, "SEFR-1234-5678-9ABC-DEF0");

            manager.TryActivate(LicenseManager.ActivatePointTypes.ReadOnly);

            Assert.Equal(expectedType, manager.LicenseType);
            Assert.Equal("Northwind", manager.CompanyName);
            Assert.Equal(expectedProductKey, manager.IsProductKey);
            Assert.False(manager.IsLicense);
            Assert.Equal(-1, manager.ContractRemainderDays);
        }

        [Fact]
        public void LoadData_WithoutRegistrySettingsLeavesTheLicenceUnknownAndUnlicensed()
        {
            var manager = new LicenseManager("https://license.example.test/", LicenseManager.ContractTypes.サブスクリプション契約,
                company, program, "1.1", "SEFR", "InstallFolder", 255, 242, "SEFR");

            manager.LoadData();
            manager.TryActivate(LicenseManager.ActivatePointTypes.起動時);

            Assert.Equal(LicenseManager.LicenseTypes.None, manager.LicenseType);
            Assert.False(manager.IsProductKey);
            Assert.False(manager.IsLicense);
        }
    }
}
