using System;
using System.IO;
using AlriDex.Revit.Model;
using Belnedex.Seacd.Revit.Document.Model;
using Belnedex.Seacd.Revit.Plugin.Core;
using Belnedex.Seacd.Revit.Plugin.Core.Model;
using Xunit;

namespace Belnedex.Seacd.Revit.Tests
{
    /// <summary>オプション設定 (既定値、Revit のバージョン別の項目) とオプション設定ファイルの保存・読み込み</summary>
    public class AppConfigTests : IDisposable
    {
        private const string mutexHeader = "Belnedex.SeacdForRevit.Tests.";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "SefrAppConfigTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LoadFile_WithoutAFileGivesTheDefaultOptions()
        {
            OptionSettingCollection.Initialize("2021");

            var config = SefrAppConfig.LoadFile(mutexHeader, 1000, Path.Combine(dir, "Env.config"));

            Assert.Equal(RevitParams.VInitialKabekakeOffset, config.VKabekakeOffset);
            Assert.Equal(RevitParams.AcInitialInpeiOffset, config.AcInpeiOffset);
            Assert.Equal(RevitParams.CeilingHeightParameter, config.CeilingHeightParameter);
            Assert.True(config.StartingUpdateChecked);
            Assert.Equal("", config.RugGenericFamilyDirectoryPath);
        }

        [Fact]
        public void SaveFile_KeepsTheRugFolderForTheRevitVersionOnly()
        {
            var path = Path.Combine(dir, "Config", "Env.config");
            OptionSettingCollection.Initialize("2021");
            var config = SefrAppConfig.LoadFile(mutexHeader, 1000, path);
            config.SetValue(RevitParams.RugFamilyDirectoryPath_TXT, @"C:\RUG\4_機械設備\機械設備");
            config.SetValue(RevitParams.AcInitialKabekakeOffset_TXT, -250m);
            config.StartingUpdateChecked = false;

            config.SaveFile();

            Assert.True(config.HasSaved);
            var reloaded = SefrAppConfig.LoadFile(mutexHeader, 1000, path);
            Assert.Equal(@"C:\RUG\4_機械設備\機械設備", reloaded.RugGenericFamilyDirectoryPath);
            Assert.Equal(-250m, reloaded.AcKabekakeOffset);
            Assert.False(reloaded.StartingUpdateChecked);

            OptionSettingCollection.Initialize("2022");
            var otherVersion = SefrAppConfig.LoadFile(mutexHeader, 1000, path);
            Assert.Equal("", otherVersion.RugGenericFamilyDirectoryPath);
            Assert.Equal(-250m, otherVersion.AcKabekakeOffset);
        }

        [Theory]
        [InlineData(null, null)]
        [InlineData("-10000", "-9999")]
        [InlineData("10000", "9999")]
        [InlineData("-123.456", "-123.45")]
        [InlineData("300.999", "300.99")]
        public void ConvertSetValue_ClampsToTheOffsetRangeAndTruncatesToTwoDecimals(string value, string expected)
        {
            var result = SefrAppConfig.ConvertSetValue(value == null ? (decimal?)null : decimal.Parse(value), SefrConstants.MaxOffset, SefrConstants.MinOffset);

            Assert.Equal(expected == null ? (decimal?)null : decimal.Parse(expected), result);
        }
    }
}
