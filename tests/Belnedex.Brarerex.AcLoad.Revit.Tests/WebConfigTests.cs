using System;
using System.IO;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.WebFileUpdater;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// Web 設定ファイル: セットアップフォルダの既定値を作業ファイルに写す規則
    /// </summary>
    public class WebConfigTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "WebConfigTests-" + Guid.NewGuid().ToString("N"));

        public WebConfigTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        private static string configXml(string version, string licenseServerDir)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><WebConfig>"
                + "<DataInformation><Version>" + version + "</Version></DataInformation>"
                + "<ServerConfig><LicenseServerDir>" + licenseServerDir + "</LicenseServerDir></ServerConfig>"
                + "<UpdateInfo><UpdateHistoryUrlFormat>history/{0}.{1}.{2}</UpdateHistoryUrlFormat></UpdateInfo>"
                + "</WebConfig>";
        }

        [Theory]
        [InlineData(null, "setup")]
        [InlineData("2019/01/01 00:00:00", "setup")]
        [InlineData("2021/01/01 00:00:00", "local")]
        public void NewerSetupFileReplacesTheWorkingFile(string localVersion, string expectedServerDir)
        {
            var setupPath = Path.Combine(directory, "DefaultConfig", WebConfig.ConfigFileName);
            var accessPath = Path.Combine(directory, "Config", WebConfig.ConfigFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(setupPath));
            File.WriteAllText(setupPath, configXml("2020/01/01 00:00:00", "setup"));
            if (localVersion != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(accessPath));
                File.WriteAllText(accessPath, configXml(localVersion, "local"));
            }

            var config = WebConfig.LoadAndUpdateFile("Belnedex.BrarerexForRevit.Tests.", 1000, setupPath, accessPath);

            Assert.Equal(expectedServerDir, config.LicenseServerDir);
            Assert.Equal("history/{0}.{1}.{2}", config.UpdateHistoryUrlFormat);
            Assert.Contains("<LicenseServerDir>" + expectedServerDir + "</LicenseServerDir>", File.ReadAllText(accessPath));
        }

        [Fact]
        public void CommentsInTheSetupFileDoNotHideItsValues()
        {
            var setupPath = Path.Combine(directory, "DefaultConfig", WebConfig.ConfigFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(setupPath));
            File.WriteAllText(setupPath, configXml("2020/01/01 00:00:00", "setup").Replace("<ServerConfig>", "<!-- ライセンス認証 --><ServerConfig><!-- このマシン -->"));

            var config = WebConfig.LoadAndUpdateFile("Belnedex.BrarerexForRevit.Tests.", 1000, setupPath, Path.Combine(directory, "Config", WebConfig.ConfigFileName));

            Assert.Equal("setup", config.LicenseServerDir);
            Assert.Equal("history/{0}.{1}.{2}", config.UpdateHistoryUrlFormat);
        }

        [Fact]
        public void TheShippedSetupFileGivesEveryAddressAndTheLicenceServerOnThisMachine()
        {
            var config = WebConfig.LoadAndUpdateFile("Belnedex.BrarerexForRevit.Tests.", 1000,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultConfig", WebConfig.ConfigFileName), Path.Combine(directory, WebConfig.ConfigFileName));

            Assert.Equal("http://localhost/activation/type3/", config.LicenseServerDir);
            Assert.All(new[] { config.PrimaryUpdateFile, config.SecondaryUpdateFile, config.PrimaryInformationFile, config.SecondaryInformationFile,
                config.RevitResourceDir, config.UpdateInfoFileUrl, config.UpdateHistoryUrlFormat }, url => Assert.StartsWith("https://", url));
        }
    }
}
