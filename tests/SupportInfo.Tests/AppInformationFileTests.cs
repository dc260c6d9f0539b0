using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using SupportInfo;
using SupportInfo.Tools;
using Xunit;

namespace SupportInfo.Tests
{
    /// <summary>
    /// Services.Start が書き、SupportInfoDesktop.exe が読むアプリ情報ファイルのテスト
    /// </summary>
    public class AppInformationFileTests
    {
        [Fact]
        public void InformationFileIsReadBack()
        {
            var info = new AppInformation
            {
                WindowHandle = new IntPtr(4660),
                Name = "SeACD for Revit",
                Version = new Version(2, 1, 3, 4),
                ProductKey = "ABCD-EFGH",
                IsProxyUse = true,
                RevitVersion = new Version(2024, 0),
                LogTextEncodingName = "shift_jis",
            };
            info.SetException(new InvalidOperationException("失敗"));
            var path = Path.GetTempFileName();
            try
            {
                // Services.Start と同じ書き方、SupportInfoDesktop の App.Main と同じ読み方
                File.WriteAllText(path, IOTools.ObjToJson(info), Encoding.UTF8);
                var json = File.ReadAllText(path, Encoding.UTF8);
                Assert.Contains("\"WindowHandle\":{\"value\":4660}", json);
                if (Type.GetType("Mono.Runtime") != null)
                {
                    // Mono の DataContractJsonSerializer は IntPtr を戻せない (TargetParameterCountException)。.NET Framework では戻る。
                    json = Regex.Replace(json, ",?\"WindowHandle\":\\{[^}]*\\}", "");
                }
                var back = IOTools.JsonToObj<AppInformation>(json);

                Assert.Equal(info.ToReport(), back.ToReport());
                Assert.Equal(info.ExceptionInfo.ToReport(), back.ExceptionInfo.ToReport());
                Assert.Equal("shift_jis", back.LogTextEncodingName);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
