using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

namespace SupportInfo.Tests
{
    /// <summary>
    /// CustomInstaller.Uninstall のテスト。
    /// レジストリの InstallFolder が指すフォルダに、決まった終了コードで終わる代わりの LicenseSetting.exe を置いて動かす。
    /// </summary>
    public class CustomInstallerTests : IDisposable
    {
        private const string SetupKeyPath = @"SOFTWARE\Belnedex System Planning\Seacd\2\Setup";
        private const string InstallFolderName = "InstallFolder";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "SeacdInstallerTest_" + Guid.NewGuid().ToString("N"));
        private readonly object savedInstallFolder;

        public CustomInstallerTests()
        {
            Directory.CreateDirectory(folder);
            using (var key = Registry.LocalMachine.CreateSubKey(SetupKeyPath))
            {
                savedInstallFolder = key.GetValue(InstallFolderName);
                key.SetValue(InstallFolderName, folder);
            }
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SetupKeyPath))
            {
                if (savedInstallFolder != null) key.SetValue(InstallFolderName, savedInstallFolder);
                else key.DeleteValue(InstallFolderName, false);
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// 引数をファイルに書いて exitCode で終わる LicenseSetting.exe を作る
        /// </summary>
        private string CreateLicenseSetting(int exitCode)
        {
            var exePath = Path.Combine(folder, "LicenseSetting.exe");
            var source = "class P { static int Main(string[] a) { System.IO.File.WriteAllLines(@\"" + exePath + ".args\", a); return " + exitCode + "; } }";
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exePath }, source);
            Assert.False(results.Errors.HasErrors);
            return exePath;
        }

        // LicenseSetting の Program.ExitCode: Uninstall=2, NotDeleteLisence_Uninstall=3, CancelUninstall=4
        [Theory]
        [InlineData(2, true)]
        [InlineData(3, true)]
        [InlineData(4, false)]
        public void UninstallRunsLicenseSettingAndFollowsItsExitCode(int exitCode, bool goesOn)
        {
            var exePath = CreateLicenseSetting(exitCode);

            var ex = Record.Exception(() => new CustomInstaller().Uninstall(new Hashtable()));

            Assert.Equal(new[] { "/u" }, File.ReadAllLines(exePath + ".args"));
            if (goesOn) Assert.Null(ex);
            else Assert.IsType<InstallException>(ex);
        }

        [Fact]
        public void UninstallGoesOnWithoutLicenseSetting()
        {
            new CustomInstaller().Uninstall(new Hashtable());
        }
    }
}
