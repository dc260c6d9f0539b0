/*
 * Hosts the ribbon window that shows one glass/structure page for editing user-defined glass and
 * structures, and merges the edits back into user data when the window closes. Both constructors
 * go through init, which loads master, user and document data via the BindManager, seeds the
 * document from copies of the user's structures and materials, wires the AppWindowManager to this
 * window, and then calls SetPage to build, trim, restyle and show the page. On Closing, glass
 * entries are merged first, then the seven structure kinds, and only after both merges is
 * SaveUserData called. Entries are matched by name: matches keep their ID, new ones get the
 * highest ID plus one, and stored entries whose names left the page are removed with their
 * materials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using log4net;

using C1.WPF.FlexGrid;

using AlriDex.Common;

using Belnedex.CommonEntity;
using Belnedex.CommonEntity.Building;

using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad.Presentation.Content.GlassStructure;
using Belnedex.Brarerex.AcLoad6.Model.Entity;


namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Main
{
  /// <summary>
  /// Ribbonウインドウクラス
  /// </summary>
  public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
  {
    #region member
    /// <summary>
    /// One logger per type, named after MainWindow through reflection.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Shared with the page. init fills in its window, frame, app, binder and status bar before
    /// SetPage constructs the page with it.
    /// </summary>
    public AppWindowManager WM { get; set; } = new AppWindowManager("");
    /// <summary>
    /// Holds master, user, document and page data. The merge steps on close read PageData and write
    /// UserData through it.
    /// </summary>
    public BindManager BM { get; set; } = new BindManager("");
    /// <summary>
    /// Set by init. The parameterless constructor passes Application.Current cast with as, which is
    /// null when the running application is not an App.
    /// </summary>
    protected App app;
    /// <summary>
    /// ページインデックス
    /// </summary>
    enum GlassStructurePageIndex
    {
      /// <summary>窓・天窓</summary>
      WindowRoofPage = 0,
      /// <summary>ガラス</summary>
      GlassPage = 1,
      /// <summary>外壁</summary>
      OuterStructurePage = 2,
      /// <summary>屋根</summary>
      RoofStructurePage = 3,
      /// <summary>ピロティ</summary>
      PilotiStructurePage = 4,
      /// <summary>内壁</summary>
      InnerStructurePage = 5,
      /// <summary>天井・床</summary>
      CeilingOrFloorStructurePage = 6,
      /// <summary>地下外壁</summary>
      GroundWallStructurePage = 7,
      /// <summary>地下床</summary>
      GroundFloorStructurePage = 8,
    };
    #endregion

    /// <summary>
    /// コンストラクタ処理
    /// </summary>
    public MainWindow()
    {
      logger.Info(LogUtility.GetStartLog(""));
      this.InitializeComponent();
      App app = System.Windows.Application.Current as App;
      init(this, app);
      logger.Info(LogUtility.GetEndLog(""));
    }

    /// <summary>
    /// コンストラクタ処理(入力チェックからの呼出)
    /// </summary>
    /// <param name="app">app</param>
    public MainWindow(App app)
    {
      // Unlike the parameterless constructor, this one does not log or call InitializeComponent
      // directly; init does the latter.
      init(this, app);
    }

    /// <summary>
    /// OnCloseExecuted
    /// </summary>
    /// <param name="target">target</param>
    /// <param name="e">e</param>
    private void closeExecuted(object target, ExecutedRoutedEventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// CanClosekExecuted
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">CanExecuteRoutedEventArgs</param>
    private void closeCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Close is always allowed, so the close command is never disabled.
      e.CanExecute = true;
    }

    /// <summary>
    /// init
    /// </summary>
    /// <param name="mw">MainWindow</param>
    /// <param name="app">app</param>
    private MainWindow init(MainWindow mw, App app)
    {
      // A null window returns null and nothing is loaded or wired.
      if (mw == null) { return null; }
      logger.Info(LogUtility.GetStartLog("mw:{0}", mw));
      this.app = app;
      mw.InitializeComponent();
      // User data must be loaded before the next lines, which copy BM.UserData into the document
      // data.
      mw.BM.LoadMasterData();
      mw.BM.LoadUserData();
      mw.BM.LoadDocumentData("");
      // The document starts from copies of the user's structures and materials made through
      // CopyInstance, taken before SetPageData builds the page data.
      mw.BM.DocData.Structures = BM.UserData.Structures.CopyInstance<List<StructureInfo>>(true);
      mw.BM.DocData.StructureMaterials = BM.UserData.StructureMaterials.CopyInstance<List<StructureMaterial>>(true);
      mw.BM.SetPageData();
      // WM must be complete before SetPage, because the page is created with WM and shows through
      // its MainFrame.
      mw.WM.MainWindow = this;
      mw.WM.MainFrame = this.mainFrame;
      mw.WM.App = app;
      mw.WM.BM = this.BM;
      mw.WM.Notificator = this.statusBar;
      // Clears the status bar with a single-space message and hidden progress.
      mw.WM.Notificator.Notify(new Notification() { Message = " ", Progress = new ProgressSettings { IsHidden = true } });
      // Without this handler, page edits would never be merged into user data or saved.
      this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
      mw.SetPage();
      // This is a static assignment, so it sets the exception action for every AppWindowManager,
      // not just this window's.
      AppWindowManager.ProcessExceptionAction = AppWindowManager.ProcessExceptionDefault;
      logger.Info(LogUtility.GetEndLog("mw:{0}", mw));
      return mw;
    }

    public void SetPage()
    {
      logger.Info(LogUtility.GetStartLog(""));
      //
      //Pageの取得
      this.WM.Pages = new List<ContentPage>() { new GlassStructurePage(this.WM) };
      //
      //ページデータのコンテキスト設定
      this.WM.Pages.ForEach((ContentPage page) =>
      {
        // The page binds to the same BindManager whose PageData is read back on close.
        page.SetDataContext(this.BM);
        //未使用機能の非表示
        FrameworkElement glassStructurePage = (GlassStructurePage)page;
        Button btnAddGlass = (Button)glassStructurePage.FindName("btnAddGlass");
        Button btnAddMaterial = (Button)glassStructurePage.FindName("btnAddMaterial");
        btnAddGlass.IsEnabled = false;
        btnAddMaterial.IsEnabled = false;
        TabControl tabItem = (TabControl)glassStructurePage.FindName("tabItem");
        if (tabItem != null)
        {
          // Drops the first tab, then selects index 0, which is now the tab that used to be
          // second.
          tabItem.Items.Remove(tabItem.Items.GetItemAt(0));
          tabItem.SelectedIndex = 0;
        }
      });
      //明細スタイルの設定
      SetC1FlexGridStyle();
      //
      //ガラス・構造ページを表示する
      GlassStructurePage page1 = this.WM.Pages.OfType<GlassStructurePage>().First();
      // Shows the page created above, found by type as the first GlassStructurePage in the list.
      this.WM.ViewPage(page1);
      logger.Info(LogUtility.GetEndLog(""));
    }

    /// <summary>
    /// 各グリッドのスタイル設定
    /// </summary>
    public void SetC1FlexGridStyle()
    {
      // All colours below come from the settings held by BindManager.Get.
      SettingInfo si = BindManager.Get("").Settings.SettingInfo;
      Style template = this.Resources[Constant.C1FlexGridAppStyle] as Style;
      // A new Style is built because a WPF Style that is already in use is sealed and cannot take
      // new setters. The template's setters and triggers are copied, colour setters are layered on
      // top, and the result replaces the resource under the same key.
      Style newStyle = new Style(typeof(C1FlexGrid));
      template.Setters.ToList().ForEach((SetterBase s) => { newStyle.Setters.Add(s); });
      template.Triggers.ToList().ForEach((TriggerBase s) => { newStyle.Triggers.Add(s); });
      newStyle.SetSetter(C1FlexGrid.TopLeftCellBackgroundProperty, PresentationUtility.GetBrush(si.GridHeaderBackground));
      newStyle.SetSetter(C1FlexGrid.RowHeaderBackgroundProperty, PresentationUtility.GetBrush(si.GridHeaderBackground));
      newStyle.SetSetter(C1FlexGrid.ColumnHeaderBackgroundProperty, PresentationUtility.GetBrush(si.GridHeaderBackground));
      newStyle.SetSetter(C1FlexGrid.RowHeaderForegroundProperty, PresentationUtility.GetBrush(si.GridHeaderForeground));
      newStyle.SetSetter(C1FlexGrid.ColumnHeaderForegroundProperty, PresentationUtility.GetBrush(si.GridHeaderForeground));
      newStyle.SetSetter(C1FlexGrid.HeaderGridLinesBrushProperty, PresentationUtility.GetBrush(si.GridHeaderLineColor));
      newStyle.SetSetter(C1FlexGrid.RowHeaderSelectedBackgroundProperty, PresentationUtility.GetBrush(si.GridActiveBackground));
      newStyle.SetSetter(C1FlexGrid.GridLinesBrushProperty, PresentationUtility.GetBrush(si.GridLineColor));
      this.Resources[Constant.C1FlexGridAppStyle] = newStyle;
      //
      Style template2 = this.Resources[Constant.StackPanelHeaderAppStyle] as Style;
      // Same copy-and-override pattern for header panels, changing only the background.
      Style newStyle2 = new Style(typeof(StackPanel));
      template2.Setters.ToList().ForEach((SetterBase s) => { newStyle2.Setters.Add(s); });
      template2.Triggers.ToList().ForEach((TriggerBase s) => { newStyle2.Triggers.Add(s); });
      newStyle2.SetSetter(StackPanel.BackgroundProperty, PresentationUtility.GetBrush(si.GridHeaderBackground));
      this.Resources[Constant.StackPanelHeaderAppStyle] = newStyle2;
      //
      Style template3 = this.Resources[Constant.TextBlockHeaderAppStyle] as Style;
      // Same pattern for header text, changing only the foreground.
      Style newStyle3 = new Style(typeof(TextBlock));
      template3.Setters.ToList().ForEach((SetterBase s) => { newStyle3.Setters.Add(s); });
      template3.Triggers.ToList().ForEach((TriggerBase s) => { newStyle3.Triggers.Add(s); });
      newStyle3.SetSetter(TextBlock.ForegroundProperty, PresentationUtility.GetBrush(si.GridHeaderForeground));
      this.Resources[Constant.TextBlockHeaderAppStyle] = newStyle3;
      //
      Style template4 = this.Resources[Constant.BorderHeaderAppStyle] as Style;
      // Same pattern for header borders, changing only the border brush.
      Style newStyle4 = new Style(typeof(Border));
      template4.Setters.ToList().ForEach((SetterBase s) => { newStyle4.Setters.Add(s); });
      template4.Triggers.ToList().ForEach((TriggerBase s) => { newStyle4.Triggers.Add(s); });
      newStyle4.SetSetter(Border.BorderBrushProperty, PresentationUtility.GetBrush(si.GridHeaderLineColor));
      this.Resources[Constant.BorderHeaderAppStyle] = newStyle4;
      //
      this.Resources[Constant.ReadOnlyBackground] = PresentationUtility.GetBrush(si.GridReadOnlyBackground); //読み取り専用の背景色
      //
      Style textBlockErrorStyle = new Style(typeof(TextBlock));
      // Built from scratch rather than from a template. Only the error foreground is set.
      textBlockErrorStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, PresentationUtility.GetBrush(si.ErrorCellForeground)));
      this.Resources[Constant.TextBlockErrorStyle] = textBlockErrorStyle;
    }

    /// <summary>
    /// ウィンドウ閉じるイベント
    /// </summary>
    /// <param name="sender">イベントの発生元</param>
    /// <param name="e">CancelEventArgs</param>
    public void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      logger.Info(LogUtility.GetStartLog("sender:{0} - CancelEventArgs:{1}", sender, e));
      // Glass is merged before structures, and both finish before SaveUserData writes UserData.
      saveGlassUserData();
      saveStructureUserData();
      this.BM.SaveUserData();
      logger.Info(LogUtility.GetEndLog("sender:{0} - CancelEventArgs:{1}", sender, e));
    }

    private void saveGlassUserData()
    {
      // Used only when Structures is empty; otherwise each new ID is computed from the current
      // maximum.
      int newId = 1;
      //変更後で帳票入力のガラスがあれば
      this.BM.PageData.GlassStructure.Glass.NameListItemSource.FindAll(x => string.IsNullOrEmpty(x.Name) == false).ForEach(nameItemsSource =>
      {
        //まだあればUpdate(IDの振り直し不要)
        int ix = this.BM.UserData.Structures.FindIndex(x => x.Name == nameItemsSource.Name);
        // Entries are matched by name, so renaming an entry on the page makes it a new entry with
        // a new ID.
        if (ix >= 0)
        {
          // Keeps the stored ID, since the copy may carry another. For example, an entry named X
          // stored with ID 4 stays ID 4 after replacement.
          newId = this.BM.UserData.Structures[ix].ID;
          this.BM.UserData.Structures[ix] = nameItemsSource.CopyInstance<StructureInfo>(true);
          this.BM.UserData.Structures[ix].ID = newId;
          this.BM.UserData.Structures[ix].Name = nameItemsSource.Name; //正確には関係ないけど
        }
        else
        {
          //なければAdd
          if (this.BM.UserData.Structures.Count > 0) { newId = this.BM.UserData.Structures.Select(x => x.ID).Max() + 1; }

          // The new ID is the highest existing ID plus one. With IDs 2, 5 and 9 the new entry gets
          // 10; with an empty list it keeps newId, which is 1 the first time.
          this.BM.UserData.Structures.Add(nameItemsSource.CopyInstance<StructureInfo>(true));
          this.BM.UserData.Structures[this.BM.UserData.Structures.Count - 1].ID = newId;
          this.BM.UserData.Structures[this.BM.UserData.Structures.Count - 1].Name = nameItemsSource.Name; //正確には関係ないけど
        }
      });

      //変更後で帳票入力の罫線ガラスがなければ(変更後帳票で削除されていたら)
      this.BM.UserData.Structures.FindAll(x => x.StructureKind == ComponentTypes.Glass).ForEach(userData =>
      {
        // FindAll returns a separate list, so removing from Structures inside this loop does not
        // change what is being walked. A stored glass whose name is gone from the page is dropped,
        // along with each material whose WallID equals its ID.
        GlassSymbolNameDc gs = this.BM.PageData.GlassStructure.Glass.NameListItemSource.FirstOrDefault(x => x.Name == userData.Name);
        if (gs == null)
        {
          //UserData.Structuresから削除して
          this.BM.UserData.Structures.Remove(userData);

          //UserData.StructureMaterialsから削除する
          this.BM.UserData.StructureMaterials.RemoveAll(x => x.WallID == userData.ID);
        }
      });
    }

    private void saveStructureUserData()
    {
      // Passed by ref into insertAndUpdateStructure, so one counter carries across every kind and
      // entry.
      int newId = 1;
      // Only the seven structure kinds from Outer to GroundFloor pass the check below. Every other
      // ComponentTypes value, including Glass, is skipped.
      foreach (ComponentTypes enumValue in Enum.GetValues(typeof(ComponentTypes)))
      {
        //窓・天窓、ガラス以外の帳票入力データのとき登録する
        if (enumValue != ComponentTypes.OuterStructure && enumValue != ComponentTypes.RoofStructure &&
              enumValue != ComponentTypes.PilotiStructure && enumValue != ComponentTypes.InnerStructure && enumValue != ComponentTypes.CeilingOrFloorStructure &&
              enumValue != ComponentTypes.GroundWallStructure && enumValue != ComponentTypes.GroundFloorStructure) { continue; }

        //変更後で帳票入力のデータがあれば
        this.BM.PageData.GlassStructure.GetNameListItemSource(enumValue).FindAll(x => string.IsNullOrEmpty(x.Name) == false).ForEach(nameItemsSource =>
        {
          //insert and update処理
          insertAndUpdateStructure(nameItemsSource, ref newId);
        });

        //変更後で帳票入力の罫線ガラスがなければ(変更後帳票で削除されていたら)
        deleteStructureMaterials(enumValue);
      }
    }

    /// <summary>
    /// Glass/Structureのinsert/update処理を行う
    /// </summary>
    /// <param name="nameItemsSource">nameItemsSource</param>
    /// <param name="newId">newId</param>
    private void insertAndUpdateStructure(SymbolNameDc nameItemsSource, ref int newId)
    {
      // Matched by name within all stored structures, whatever their kind.
      int ix = this.BM.UserData.Structures.FindIndex(x => x.Name == nameItemsSource.Name);
      if (ix >= 0)
      {
        // The caller's newId is overwritten with the matched ID, so the materials added below link
        // to it.
        newId = this.BM.UserData.Structures[ix].ID;
        this.BM.UserData.Structures[ix] = nameItemsSource.CopyInstance<StructureInfo>(true);
        this.BM.UserData.Structures[ix].ID = newId;
        this.BM.UserData.Structures[ix].Name = nameItemsSource.Name;

        //付随する資材IDも削除する
        int removeId = newId; //removeIdはMainWindow.BM.UserData.StructureMaterials.RemoveAllで外部参照できないらしい
        // A ref parameter cannot be used inside a lambda, so the ID is copied to a local first.
        // Old materials are cleared so the re-add below does not duplicate them.
        this.BM.UserData.StructureMaterials.RemoveAll(x => x.WallID == removeId);
      }
      else
      {
        //なければAdd
        if (this.BM.UserData.Structures.Count > 0) { newId = this.BM.UserData.Structures.Select(x => x.ID).Max() + 1; }

        // The new entry gets newId, computed as the highest existing ID plus one when the list is
        // not empty.
        this.BM.UserData.Structures.Add(nameItemsSource.CopyInstance<StructureInfo>(true));
        this.BM.UserData.Structures[this.BM.UserData.Structures.Count - 1].ID = newId;
        this.BM.UserData.Structures[this.BM.UserData.Structures.Count - 1].Name = nameItemsSource.Name;
      }

      //Glass/Structure材質(WallMaterialDc)はStructureMaterial(初期の窓情報の要素)にAddする
      foreach (WallMaterialDc w in nameItemsSource.WallMaterialItemsSource.Where(x => x.ID.HasValue))
      {
        // Only materials whose ID has a value are stored. Each copy's WallID is set to the
        // structure's ID; for example, three rows with two IDs set add two StructureMaterials.
        this.BM.UserData.StructureMaterials.Add(w.CopyInstance<StructureMaterial>(true));
        this.BM.UserData.StructureMaterials[this.BM.UserData.StructureMaterials.Count - 1].WallID = newId;
      }
    }

    /// <summary>
    /// 資材情報の削除を行う
    /// </summary>
    /// <param name="enumValue">enumValue</param>
    private void deleteStructureMaterials(ComponentTypes enumValue)
    {
      // Works on a FindAll copy like the glass cleanup. Stored structures of this kind whose names
      // are gone from the page are removed, together with their materials.
      this.BM.UserData.Structures.FindAll(x => x.StructureKind == enumValue).ForEach(userData =>
      {
        SymbolNameDc gs = this.BM.PageData.GlassStructure.GetNameListItemSource(enumValue).FirstOrDefault(x => x.Name == userData.Name);
        if (gs == null)
        {
          //UserData.Structuresから削除して
          this.BM.UserData.Structures.Remove(userData);

          //UserData.StructureMaterialsから削除する
          this.BM.UserData.StructureMaterials.RemoveAll(x => x.WallID == userData.ID);
        }
      });
    }
  }
}
