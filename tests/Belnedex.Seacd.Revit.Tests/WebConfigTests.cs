using System;
using System.IO;
using Belnedex.Seacd.Revit.Plugin.Core.WebConfig;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>Web 設定ファイル (インストール時の既定値と作業ファイル) の読み込みと更新</summary>
    public class WebConfigTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "SefrWebConfigTests_" + Guid.NewGuid().ToString("N"));

        public WebConfigTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string write(string name, string version, string licenseServerDir)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path,
                "<SefrWebConfig><DataInformation><Version>" + version + "</Version></DataInformation>"
                + "<ServerConfig><LicenseServerDir>" + licenseServerDir + "</LicenseServerDir><RevitResourceDir>https://example.test/revit</RevitResourceDir></ServerConfig>"
                + "<UpdateInfo><UpdateHistoryUrlFormat>https://example.test/history/{0}</UpdateHistoryUrlFormat></UpdateInfo></SefrWebConfig>");
            return path;
        }

        [Fact]
        public void LoadAndUpdateFile_CopiesTheSetupFileWhenThereIsNoWorkingFile()
        {
            var setup = write("setup.xml", "2021/04/01 00:00:00", "https://example.test/license");
            var working = Path.Combine(dir, "Config", "SefrWebConfig.xml");

            var config = SefrWebConfig.LoadAndUpdateFile(setup, working);

            Assert.True(File.Exists(working));
            Assert.Equal("https://example.test/license", config.LicenseServerDir);
            Assert.Equal("https://example.test/revit", config.RevitResourceDir);
            Assert.Equal("https://example.test/history/{0}", config.UpdateHistoryUrlFormat);
            Assert.Equal("", config.PrimaryUpdateFile);
        }

        [Theory]
        [InlineData("2021/04/01 00:00:00", "2020/04/01 00:00:00", "setup")]
        [InlineData("2020/04/01 00:00:00", "2021/04/01 00:00:00", "working")]
        [InlineData("2021/04/01 00:00:00", "2021/04/01 00:00:00", "working")]
        public void LoadAndUpdateFile_ReplacesTheWorkingFileOnlyWithNewerSetupData(string setupVersion, string workingVersion, string expectedSource)
        {
            var setup = write("setup.xml", setupVersion, "setup");
            var working = write("working.xml", workingVersion, "working");

            var config = SefrWebConfig.LoadAndUpdateFile(setup, working);

            Assert.Equal(expectedSource, config.LicenseServerDir);
            Assert.Contains("<LicenseServerDir>" + expectedSource + "</LicenseServerDir>", File.ReadAllText(working));
        }

        [Fact]
        public void LoadAndUpdateFile_ReadsTheValuesPastComments()
        {
            var setup = write("setup.xml", "2021/04/01 00:00:00", "https://example.test/license");
            File.WriteAllText(setup, File.ReadAllText(setup).Replace("<ServerConfig>", "<!-- ライセンス認証 --><ServerConfig><!-- このマシン -->"));

            var config = SefrWebConfig.LoadAndUpdateFile(setup, Path.Combine(dir, "Config", "SefrWebConfig.xml"));

            Assert.Equal("https://example.test/license", config.LicenseServerDir);
            Assert.Equal("https://example.test/revit", config.RevitResourceDir);
        }

        [Fact]
        public void TheShippedSetupFileGivesEveryAddressAndTheLicenceServerOnThisMachine()
        {
            var config = SefrWebConfig.LoadAndUpdateFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultConfig", "SefrWebConfig.xml"), Path.Combine(dir, "SefrWebConfig.xml"));

            Assert.Equal("http://localhost/activation/type3/", config.LicenseServerDir);
            Assert.All(new[] { config.PrimaryUpdateFile, config.SecondaryUpdateFile, config.PrimaryInformationFile, config.SecondaryInformationFile,
                config.RevitResourceDir, config.UpdateInfoFileUrl, config.UpdateHistoryUrlFormat }, url => Assert.StartsWith("https://", url));
        }
    }
}
