using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using SupportInfo;
using Xunit;

namespace SupportInfo.Tests
{
    /// <summary>
    /// Services.Start のテスト。
    /// SupportInfo.dll の隣に、渡された情報ファイルを写し取るだけの SupportInfoDesktop.exe を置いて動かす。
    /// Mono には WPF がないため、Start の本体が参照する MessageBox だけを持つ PresentationFramework.dll を同じ場所に作る。
    /// </summary>
    public class ServicesTests
    {
        private static readonly string BaseFolder = Path.GetDirectoryName(typeof(Services).Assembly.Location);

        private static void Compile(string fileName, bool executable, string source)
        {
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = executable, OutputAssembly = Path.Combine(BaseFolder, fileName) }, source);
            Assert.False(results.Errors.HasErrors);
        }

        [Fact]
        public void StartWritesTheInformationAndStartsTheProgramWithIt()
        {
            if (Type.GetType("Mono.Runtime") != null && !File.Exists(Path.Combine(BaseFolder, "PresentationFramework.dll")))
            {
                Compile("PresentationFramework.dll", false,
                    "namespace System.Windows { public enum MessageBoxButton { OK } public enum MessageBoxImage { None, Warning = 48 } public enum MessageBoxResult { None, OK } " +
                    "public static class MessageBox { public static MessageBoxResult Show(string t, string c, MessageBoxButton b, MessageBoxImage i) { return MessageBoxResult.OK; } } }");
            }
            var copyPath = Path.Combine(BaseFolder, "AppInformation.copy.json");
            Compile("SupportInfoDesktop.exe", true,
                "class P { static void Main(string[] a) { System.IO.File.Copy(a[0], @\"" + copyPath + "\", true); } }");
            File.Delete(copyPath);

            Services.Start(new AppInformation { Name = "SeACD for Revit", ProductKey = "ABCD-EFGH" });

            var json = File.ReadAllText(copyPath);
            Assert.Contains("\"Name\":\"SeACD for Revit\"", json);
            Assert.Contains("\"ProductKey\":\"ABCD-EFGH\"", json);
        }
    }
}
