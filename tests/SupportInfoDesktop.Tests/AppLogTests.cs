using System;
using System.IO;
using SupportInfo;
using Xunit;

namespace SupportInfoDesktop.Tests
{
    /// <summary>
    /// レポートのアプリログ。AcLoad (024) はログのフォルダを渡すので、その中の最も新しいログを読む。
    /// </summary>
    public class AppLogTests
    {
        private static string ReadAppLog(string logFilePath) =>
            (string)Type.GetType("SupportInfoDesktop.EnvTools, SupportInfoDesktop").GetMethod("ReadAppLog").Invoke(null, new object[] { new AppInformation { LogFilePath = logFilePath } });

        [Fact]
        public void TheNewestLogOfAFolderIsRead()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "AcLoad.log.1"), "古いログ");
            File.SetLastWriteTimeUtc(Path.Combine(dir, "AcLoad.log.1"), DateTime.UtcNow.AddDays(-1));
            File.WriteAllText(Path.Combine(dir, "AcLoad.log"), "1行目\r\n新しいログ");

            Assert.Equal("1行目\n新しいログ\n", ReadAppLog(dir));
            Assert.Equal("古いログ\n", ReadAppLog(Path.Combine(dir, "AcLoad.log.1")));
            Array.ForEach(Directory.GetFiles(dir), File.Delete);
            Assert.Equal(Constans.NoneText + "\n", ReadAppLog(dir));
            Directory.Delete(dir);
        }
    }
}
