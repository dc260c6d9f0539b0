/*
 * Starts a WPF window app whose first command-line argument is the user data folder. The
 * constructor copies the shared Constant settings into the Base* fields, then replaces them with
 * this assembly's pack URI, folder, the given user data path and the mapping master file name. It
 * then sets up log4net unless it is already configured, registers the app with PresentationUtility
 * and hooks the dispatcher exception handler. Main then loads the XAML and runs the app, and
 * OnStartup opens the main window.
 */
using AlriDex.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

using log4net;
using log4net.Appender;

using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using System.Windows.Controls.Ribbon;
using System.Resources;
using System.Security.Cryptography;
using Belnedex.Brarerex.AcLoad.Model;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping
{
  public partial class App : Application
  {
    /// <summary>
    /// Holds the value Constant had before init replaced it.
    /// </summary>
    public static string BaseAppPath;
    public static string BaseAppUserDataPath;
    public static string BaseUserMasterFileName;
    public static string AppUserDataPath;
    public static string AppUserDataSubFolder { get; private set; } = @"Belnedex System Planning\BRAREREX R3 for Revit\2.0";                       // ユーザデータのサブフォルダ名
    public static string UserMappingFileName { get; private set; } = "AlmMappingData.json";      //結合ファイル名
    public static string UserMasterFileName { get; private set; } = "SfrVariableData.json";            //SFRとの連携変数ファイル名

    public static string LogsDirPath => System.IO.Path.Combine(Common.Constant.AppUserDataPath, "log");




    /// <summary>
    /// initializeLogger replaces this with the logger named "SFR.log".
    /// </summary>
    private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    public List<string> filePath = new List<string>();
    public App(string appUserDataPath)
    {
      logger.Debug("アプリケーションを起動しました。");
      AppUserDataPath = appUserDataPath;

      init();
    }

    private void init()
    {
      // These copies must come before the assignments below, or the earlier values are lost.
      BaseAppPath = Belnedex.Brarerex.AcLoad.Common.Constant.AppPath;
      BaseAppUserDataPath = Belnedex.Brarerex.AcLoad.Common.Constant.AppUserDataPath;
      BaseUserMasterFileName = Belnedex.Brarerex.AcLoad.Common.Constant.UserMasterFileName;
      Belnedex.Brarerex.AcLoad.Common.Constant.AppUri = new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().FullName.Split(",".ToCharArray()).First() + ";component", UriKind.Absolute);
      Belnedex.Brarerex.AcLoad.Common.Constant.AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      Belnedex.Brarerex.AcLoad.Common.Constant.AppUserDataPath = AppUserDataPath;
      Belnedex.Brarerex.AcLoad.Common.Constant.UserMasterFileName = UserMappingConst.UserMasterFileName;

      // Skips setup when log4net was configured earlier in this process, so an existing
      // configuration is left alone.
      if (!logger.Logger.Repository.Configured)
      {
        initializeLogger();
      }


      PresentationUtility.App = this;
      DispatcherUnhandledException += App_DispatcherUnhandledException;
    }

    private void initializeLogger()
    {
      log4net.Config.XmlConfigurator.Configure(new FileStream(Path.Combine(Common.Constant.AppPath, AlriDex.Common.CommonParams.DirectoryResources, AlriDex.Common.CommonParams.ファイル_Log4NetConfig_ファイル名), FileMode.Open, FileAccess.Read));
      logger = log4net.LogManager.GetLogger("SFR.log");
      // Redirects the size-rolling appender to LocalApplicationData\<UserMappingConst
      // subfolder>\SFR.log, whatever path the config file names.
      var appender = (logger.Logger.Repository as log4net.Repository.Hierarchy.Hierarchy).Root.GetAppender("RollingFileAppender_Size") as FileAppender;
      appender.File = Path.Combine(
        Path.Combine(
          Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData), 
            UserMappingConst.AppUserDataSubFolder), 
          "SFR.log");
      // Without this call the new File value is not applied.
      appender.ActivateOptions();
    }

    [STAThread]
    public static void Main(string[] args)
    {
      // With no arguments, First throws before any window exists.
      var app = new App(args.First());
      app.InitializeComponent();

     ExceptionUtility.Try(() =>
     {
      app.Run();
     });




    }

    public void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      // This HResult is treated as a clipboard failure: it gets its own message box, and every
      // other error goes to the shared error dialog.
      if(e.Exception.HResult == -2147221040)
      {
        var message = "クリップボードの操作に失敗しました";
        var oButton = MessageBoxButton.OK;
        var iIcon = MessageBoxImage.Error;

        MessageBox.Show(
            message,
            Common.Constant.AppTitle,
            oButton,
            iIcon);

        logger.Error(message, e.Exception);
      }
      else
      {
        logger.Error(e.Exception.Message, e.Exception);
        AppWindowManager.ShowErrorMessage(e.Exception, "申し訳ございません。エラーが発生しました。");
      }
      // Marking it handled keeps the dispatcher running, so the app continues after any UI-thread
      // error.
      e.Handled = true;
    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      AppWindowManager.ShowErrorMessage(e.ExceptionObject as Exception, "申し訳ございません。エラーが発生しました。");
    }






    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);

      // Set after base.OnStartup; the path is relative to this application's resources.
      StartupUri = new Uri("main/MainWindow.xaml", UriKind.Relative);
    }
  }
}
