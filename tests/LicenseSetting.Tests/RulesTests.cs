using System;
using System.IO;
using Belnedex.LicenseSetting;
using Belnedex.LicenseSetting.Utilitys;
using Microsoft.Win32;
using Xunit;

namespace LicenseSetting.Tests
{
    /// <summary>
    /// 設定ファイルとレジストリの読み書き
    /// </summary>
    public class RulesTests
    {
        private static string TempConfig(string xml)
        {
            string path = Path.GetTempFileName();
            if (xml != null) {
                File.WriteAllText(path, xml);
            } else {
                File.Delete(path);
            }
            return path;
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<configuration><LicenseSetting><Product LicenseType=\"None\" TagName=\"P\"/></LicenseSetting><P/></configuration>")]
        [InlineData("<configuration><LicenseSetting><Product LicenseType=\"Floating\" TagName=\"P\"/></LicenseSetting><P/></configuration>")]
        [InlineData("<configuration><LicenseSetting><Product LicenseType=\"USB\" TagName=\"Q\"/></LicenseSetting><P/></configuration>")]
        public void ConfigEntryRefusesMissingFileUnknownLicenseTypeAndMissingProduct(string xml)
        {
            Assert.False(new ConfigEntry(TempConfig(xml)).Load());
        }

        [Fact]
        public void ShippedConfigGivesTheProductAndItsLicenseKey()
        {
            ConfigEntry configEntry = FormDriver.LoadConfig("LicenseID");
            ProductInfo productInfo = configEntry.ProductInfos[0];

            Assert.Equal(ConfigEntry.LicenseTypes.LicenseID, configEntry.LicenseType);
            Assert.Equal(242, productInfo.AppNumber);
            Assert.Equal(new Version(1, 1), productInfo.AppVersion);
            Assert.Equal(FormDriver.LicenseKey, productInfo.LicenseTypeReg.KeyName);
        }

        [Fact]
        public void ConfigFileKeepsAttributesAndValuesAcrossSave()
        {
            string path = TempConfig(null);
            using (ConfigFile configFile = new ConfigFile(path)) {
                Assert.Equal("既定", configFile.GetAttr("Key", "Value", "Name", "既定"));
                configFile.SetAttr("Key", "Value", "Name", "設定値");
                configFile.SetAttr("Key", "Value", "Count", 12);
                configFile.SetValue("Key", "Flag", true);
                configFile.Save();
            }
            using (ConfigFile configFile = new ConfigFile(path)) {
                Assert.Equal("設定値", configFile.GetAttr("Key", "Value", "Name", ""));
                Assert.Equal(12, configFile.GetAttr("Key", "Value", "Count", 0));
                Assert.True(configFile.GetValue("Key", "Flag", false));
                Assert.Equal(0, configFile.GetAttr("Key", "Value", "Name", 0));
                Assert.False(configFile.ContainValueName("Other", "Value"));
            }
        }

        [Theory]
        [InlineData(@"HKEY_LOCAL_MACHINE\SOFTWARE\Belnedex System Planning\Test\RegistryIO")]
        [InlineData(@"HKEY_CURRENT_USER\SOFTWARE\Belnedex System Planning\Test\RegistryIO")]
        public void RegistryIOWritesReadsAndRemoves(string keyName)
        {
            new StringRegistryIO(keyName, "Name", "値").Write();
            new IntRegistryIO(keyName, "Number", 7).Write();

            Assert.Equal("値", new StringRegistryIO(keyName, "Name").Value);
            Assert.Equal(7, new IntRegistryIO(keyName, "Number").Value);

            new StringRegistryIO(keyName, "Name").Remove();
            Assert.Equal("", new StringRegistryIO(keyName, "Name").Value);
            Assert.Equal(7, new IntRegistryIO(keyName, "Number").Value);

            new StringRegistryIO(keyName, "").Remove();
            Assert.Equal(0, new IntRegistryIO(keyName, "Number").Value);
        }
    }
}
