/*
 * Removes license information during uninstall by handing control to a license tool and running
 * the base uninstall only if that tool does not report a cancel. DeleteLicenseInfo reads the
 * install folder from the local-machine registry through GetRegValue, starts the tool in uninstall
 * mode, waits for it to exit and turns its exit code into continue or stop. Any failure along that
 * path is swallowed and treated as continue.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

[System.ComponentModel.RunInstallerAttribute(true)]
public class CustomInstaller : System.Configuration.Install.Installer
{

    /// <summary>
    /// Argument that starts the license tool in uninstall mode.
    /// </summary>
    private const string UninstallModeCommand = "/u";

    // Uninstall-End Process-Mode State EXIT-CODE
    private const int ExitCode_Uninstall = 2; // Complete-Normally
    private const int ExitCode_NotDeleteLisence_Uninstall = 3;  // Complete-NotDeleteLisence
    private const int ExitCode_CancelUninstall =  4;  // Cancel

    private class Constants
    {
        // composite
        public static readonly string LicenseRegKeyRoot = @"SOFTWARE\Belnedex System Planning\Seacd\2";
        public static readonly string SetupRegKeyPath = LicenseRegKeyRoot + @"\Setup";
        public static readonly string LicenseSettingExeName = "LicenseSetting.exe";
        public static readonly string InstallFolderRegValueName = "InstallFolder";
     }

    public CustomInstaller()
    {
    }

    [System.Security.Permissions.SecurityPermissionAttribute(
      System.Security.Permissions.SecurityAction.Demand)]
    public override void Uninstall(System.Collections.IDictionary savedState)
    {
        // ライセンス情報の削除
        if (DeleteLicenseInfo())
        {
            // Reached only after the tool has exited, so the base uninstall never overlaps it.
            base.Uninstall(savedState);
        }
        else
        {
            // 削除中止
            throw new System.Configuration.Install.InstallException("\n\nアンインストールを中止します。");
        }
    }

    private bool DeleteLicenseInfo()
    {
        // To-Delete State Determination
        bool isToContinueToDelete = true;

        try
        {
            // A missing key or value gives an empty folder, so Path.Combine yields the bare exe
            // name, resolved against the working directory.
            string setupKeyInstallFolderPath = GetRegValue<string>(Registry.LocalMachine, Constants.SetupRegKeyPath, Constants.InstallFolderRegValueName, "");

            Process p = Process.Start(Path.Combine(setupKeyInstallFolderPath, Constants.LicenseSettingExeName), UninstallModeCommand);
            p.WaitForExit();

            // Only exit code 4 stops the uninstall; 2, 3 or any other code continues.
            if (p.ExitCode == ExitCode_CancelUninstall)
            {
                // 回収中止が選択されたことを判定
                isToContinueToDelete = false;
            }

        }
        catch { }


        // To-Delete State Determination
        return isToContinueToDelete;
    }

	/// <summary>
	/// Returns default(T) when the key cannot be opened or any step throws, and defaultValue when
	/// the key exists but the value does not.
	/// </summary>
	private static T GetRegValue<T>(RegistryKey parentKey, string regKeyPath, string valueName, T defaultValue)
    {
        // value (default)
        T ret = default(T);

        RegistryKey valueKey = null;

        try
        {
            // 親のレジストリからキーを取得
            valueKey = parentKey.OpenSubKey(regKeyPath, false);

            // 取得できた場合は値の取得を続行
            if (valueKey != null)
            {
                // 対象の値を取得("値がnullの場合はデフォルト値を返すオーバーロードを使用")
                ret = (T)valueKey.GetValue(valueName, defaultValue);
            }
        }
        catch { }

        // 取得できた場合は閉じておく
        if (valueKey != null)
        {
            try
            {
                valueKey.Close();
            }
            catch { }
        }

        return ret;
    }
}
