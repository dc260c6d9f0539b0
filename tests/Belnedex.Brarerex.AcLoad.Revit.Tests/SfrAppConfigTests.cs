using System;
using System.IO;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model;
using Belnedex.CommonEntity.Building;
using Xunit;

namespace Belnedex.Brarerex.AcLoad.Revit.Tests
{
    /// <summary>
    /// オプション設定ファイル (構造体の記号など)
    /// </summary>
    public class SfrAppConfigTests : IDisposable
    {
        private const string MutexHeader = "Belnedex.BrarerexForRevit.Tests.";

        private readonly string directory = Path.Combine(Path.GetTempPath(), "SfrAppConfigTests-" + Guid.NewGuid().ToString("N"));

        private string filePath => Path.Combine(directory, "SfrAppConfig.json");

        public void Dispose()
        {
            Application.SfrConfig = null;
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void SavedSymbolIsLoadedAgainAndUsedAsStructurePrefix()
        {
            var config = new SfrAppConfig(MutexHeader, 1000, filePath);
            config.SymbolTypeNameOuterWall = "EW-";
            config.SaveFile();
            Assert.True(File.Exists(filePath));

            Application.SfrConfig = new SfrAppConfig(MutexHeader, 1000, filePath);
            Assert.Equal(SfRConst.SymbolTypeName_外壁, SfrAppConfig.GetStructurePlefix(ComponentTypes.外壁));

            SfrAppConfig.LoadFile(MutexHeader, 1000, filePath);

            Assert.Equal("EW-", Application.SfrConfig.SymbolTypeNameOuterWall);
            Assert.Equal("EW-", SfrAppConfig.GetStructurePlefix(ComponentTypes.外壁));
            Assert.Equal(SfRConst.SymbolTypeName_内壁, SfrAppConfig.GetStructurePlefix(ComponentTypes.内壁));
        }

        [Fact]
        public void MissingFileGivesSystemDefaultsAndUnknownTypesGetTheFallbackPrefix()
        {
            Application.SfrConfig = new SfrAppConfig(MutexHeader, 1000, filePath);

            SfrAppConfig.LoadFile(MutexHeader, 1000, filePath);

            Assert.Equal(SfRConst.SymbolTypeName_窓ガラス, SfrAppConfig.GetStructurePlefix(ComponentTypes.窓ガラス));
            Assert.Equal("NN-", SfrAppConfig.GetStructurePlefix(ComponentTypes.開口));
            Assert.Equal(Application.AppDataRootDirPath, Application.SfrConfig.UserStructureDataFilePath);
        }

        [Fact]
        public void AnAlreadySavedConfigIsNotWrittenAgain()
        {
            var config = new SfrAppConfig(MutexHeader, 1000, filePath);
            config.SaveFile();
            File.WriteAllText(filePath, "{}");

            config.SymbolTypeNameRoof = "RF-";
            config.SaveFile();

            Assert.Equal("{}", File.ReadAllText(filePath));
        }
    }
}
