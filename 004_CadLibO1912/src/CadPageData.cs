/*
 * Wraps a Teigha drawing Database for the application. It loads DWG or DXF files through a
 * temporary copy, writes pending layer, text-style and layout edits back before saving, and
 * converts the application's Sdo shapes into CAD entities. The layout, layer and text-style
 * selectors are built around the current Database, and they must be reloaded whenever LoadFile
 * swaps it. Hit testing and snapping share an R-tree over model-space extents; it is built on
 * first use and dropped on reload. Further helpers remove, recolour or explode entities inside
 * caller-supplied or self-made transactions, and copy the drawing through bytes or a deep clone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.IO;
using System.Drawing.Imaging;

using Teigha.Runtime;
using Teigha.Geometry;
using Teigha.Colors;
using Teigha.GraphicsInterface;
using Teigha.DatabaseServices;

using Belnedex.CadRuntime;
using Belnedex.DrawingObjects;
using Belnedex.DrawingObjects.BaseCollections;
using Belnedex.Utilities;

using Exception = System.Exception;
using OpenMode = Teigha.DatabaseServices.OpenMode;

namespace Belnedex.CadDrawing
{
    /// <summary>
    /// Cad用データ（ワークレベルのもの）
    /// ＜機能＞
    /// (1) DWG,DXFファイルからデータを読込、保存する
    /// (2) 図形、レイヤ、テキストスタイルのデータを基に、データを生成する
    /// (3) 元のファイルから情報を取得する
    /// 図形(座標系)、レイヤ、テキストスタイルの、各選択肢、取得する、実装を行う
    /// 上位側では、各選択肢、取得するインスタンスのみ操作し、Teigha.NETに依存しないようにする
    /// 
    /// 以降は互換性の為の余波だが、一応実装しておく
    /// ＜機能＞
    /// (4) シェイプ作成
    /// (5) 特定範囲のEntityをファイルから削除し、Databaseを生成、図面面積減少に伴うMemory不足状態の解消
    /// </summary>
    [Serializable()]
    public class CadPageData : IDisposable
    {
        #region プロパティ

        /// <summary>
        /// The drawing being wrapped; every query, save and conversion goes through it. LoadFile
        /// replaces it and DisposeResource sets it to null, which is why ExtMin and ExtMax check
        /// for null.
        /// </summary>
        [NonSerialized()]
        private Database _database;                 //DWGデータ本体(シリアライズの際は処理する)
        /// <summary>
        /// True only when this instance created the Database itself, either in the constructor or
        /// in LoadFile. DisposeResource disposes the Database only then. A Database passed into the
        /// internal constructor, such as the one shared with the restore snapshot, therefore
        /// survives this object's disposal.
        /// </summary>
        [NonSerialized()]
        private bool _isDatabaseDispose;            //DWGデータ本体削除可能

        /// <summary>
        /// The selectors are built in the constructor with a reference back to this object. They
        /// are reloaded after every successful LoadFile, because they read from whichever Database
        /// is current.
        /// </summary>
        [NonSerialized()]
        private CadPageLayoutSelecter _layoutSelecter;  //図面名称リスト

        [NonSerialized()]
        private CadPageLayerSelecter _layerSelecter;    //レイヤーリスト（編集したらDatabaseに対しての書き込み）

        [NonSerialized()]
        private CadPageTextStyleSelecter _textStyleSelecter;    //テキストスタイルリスト

        /// <summary>
        /// Chosen from the file extension by LoadFile(string) and translated to a Teigha SaveType
        /// by ToSaveType when saving.
        /// </summary>
        public enum FileFormats
        {
            DWG,
            DXF
        }
        [NonSerialized()]
        private FileFormats _fileFormat;                //ファイル形式

        [NonSerialized()]
        private string _filePath;                       //ファイルパス

        /// <summary>
        /// Path of the temporary copy the current Database was read from. It is kept only when
        /// LoadFile could not delete the copy right after reading, and DisposeResource tries the
        /// delete again when the Database is released.
        /// </summary>
        [NonSerialized()]
        private string _tempFilePath;                   //ファイルDB作成用一時ファイルのパス

        public enum FileVersions
        {
            /// <summary>
            /// Each member is translated to one DwgVersion in ToFileVersion. Latest is an alias of
            /// AC2018, so it shares that mapping.
            /// </summary>
            AC12, AC13, AC14, AC2000, AC2004, AC2007, AC2010, AC2013,
            AC2018,
            Latest = AC2018
        }

        public enum SnapPointTypes : byte
        {
            /// <summary>
            /// Selects the search mode of SearchSnapPoint: line end points, or intersections
            /// between pairs of lines.
            /// </summary>
            TipPoint = 0,           //先端
            IntersectPoint = 1      //交点
        }

        /// <summary>
        /// Spatial index of model-space entity extents. SearchHitBoundEntity builds it on first
        /// use, and LoadFile and Dispose set it back to null, so the next search rebuilds it from
        /// the current contents.
        /// </summary>
        [NonSerialized()]
        private RTree<CadEntityInfo> _cadEntityRTree;   //円形Entity選択Tree

        /// <summary>
        /// Snapshot made by RecordRestorePoint. It wraps the same Database object without owning
        /// it, and Restore copies only its layer list back.
        /// </summary>
        [NonSerialized()]
        private CadPageData _restorePageData;           //Undo用

        /// <summary>
        /// Serialises LoadFile calls on one instance, so two loads cannot swap the Database and the
        /// temporary-file record at the same time.
        /// </summary>
        [NonSerialized()]
        private readonly object _loadCadPageDataNoLockObj;  //ファイルアクセス用

        [NonSerialized()]
        private static List<LineWeightData> _lineWeightDataList = null;     //線の太さによってDblineWeightを求める用のTbl
        private struct LineWeightData
        {
            public LineWeight LineWeight;   //DB
            public float Value;             //Belnedex.Draw

            public LineWeightData(LineWeight lineWeight, float value)
            {
                this.LineWeight = lineWeight;
                this.Value = value;
            }
        }

        /// <summary>
        /// Set once the release has run, so later Dispose calls do nothing.
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region System系

        /// <summary>
        /// Layer名にレイヤー除外文言が適合するか
        /// </summary>
        /// <param name="layerName">Layer名</param>
        /// <returns>
        /// 適合しない :False
        /// 適合する   :True
        /// </returns>
        /// <remarks>
        /// ＜仕様＞
        /// 大文字・小文字を区別しない
        /// </remarks>
        private static bool IsLayerOffRule(string layerName)
        {
            var ret = false;
            var regexObjStr = "\\$0\\$|\\$\\d+\\$";
            var regexObj = new System.Text.RegularExpressions.Regex(regexObjStr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var m = regexObj.Match(layerName);
            ret = m.Success || Conversions.ToBoolean(Strings.InStr(layerName.ToUpper(), "$FREEZE_"));
            return ret;
        }
        /// <summary>コンストラクタ</summary>
        public CadPageData() : this(null)
        {
        }

        /// <summary>コンストラクタ（Private用）</summary>
        /// <param name="database">Dwgデータ(Null可)</param>
        /// <remarks>
        /// Null時、内部生成を行い、Dispose時は削除する
        /// </remarks>
        internal CadPageData(Database database)
        {
            // Every field is reset first. A supplied database is adopted without taking ownership,
            // while a null argument makes the object create and own a fresh Database.
            _database = null;
            _isDatabaseDispose = false;
            _layoutSelecter = null;
            _layerSelecter = null;
            _textStyleSelecter = null;
            _fileFormat = FileFormats.DWG;
            _filePath = null;
            _tempFilePath = null;
            _cadEntityRTree = null;
            _restorePageData = null;
            _loadCadPageDataNoLockObj = new object();
            _isDisposed = false;
            // Databaseセット
            _database = database;
            // null時は、新規生成
            if (_database is null)
            {
                _database = new Database(true, true);
                _isDatabaseDispose = true;
            }
            // 親クラス用(全プロパティ)
            _layoutSelecter = new CadPageLayoutSelecter(this);
            _layerSelecter = new CadPageLayerSelecter(this);
            _textStyleSelecter = new CadPageTextStyleSelecter(this);

            // 全プロパティのLoad(LoadCadPageDataのロック回避の為using)
            _layoutSelecter.Load();
            _layerSelecter.Load();
            _textStyleSelecter.Load();
        }
        /// <summary>
        /// Dispose時のリソース開放
        /// </summary>
        /// <param name="disposing">アンマネージ</param>
        /// <seealso cref="Dispose()"/>
        /// <seealso cref="DisposeResource()"/>
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is not consulted: the whole release runs once, guarded by
            // _isDisposed. The selectors and the restore snapshot are disposed first.
            // DisposeResource then frees an owned Database and any leftover temporary file. The
            // snapshot never owns the shared Database, so disposing it does not free the live
            // drawing.
            if (!_isDisposed)
            {
                // 全プロパティ
                if (_layoutSelecter != null)
                {
                    _layoutSelecter.Dispose();
                    _layoutSelecter = null;
                }
                if (_layerSelecter != null)
                {
                    _layerSelecter.Dispose();
                    _layerSelecter = null;
                }
                if (_textStyleSelecter != null)
                {
                    _textStyleSelecter.Dispose();
                    _textStyleSelecter = null;
                }
                if (_restorePageData != null)
                {
                    _restorePageData.Dispose();
                    _restorePageData = null;
                }
                DisposeResource();
                _cadEntityRTree = null;
                _isDisposed = true;
            }
        }
        /// <summary>リソースの開放</summary>
        /// <seealso cref="DisposeResource()"/>
        public void Dispose()
        {
            Dispose(true);
            //Dispose(bool disposing)
            //は MicrosoftがDispose Patternで実装することを
            //推奨しているメソッドの形です
            GC.SuppressFinalize(this);
        }

        /// <summary>ロールバック開始位置の記憶</summary>
        public void RecordRestorePoint()
        {
            // An earlier snapshot is disposed before it is replaced. The new snapshot is built by
            // the internal constructor on the same Database, so its selectors load from the live
            // drawing, and disposing it later leaves that drawing intact.
            if (_restorePageData != null)
            {
                _restorePageData.Dispose();
            }
            _restorePageData = new CadPageData(this._database);
        }
        /// <summary>ロールバック開始位置への復元(UnDoOnly)</summary>
        public void Restore()
        {
            // Only layer data is rolled back: the snapshot's layer list is imported and then
            // written with Update(null). Layouts, text styles and entities are untouched. Nothing
            // happens if RecordRestorePoint was never called.
            if (_restorePageData != null)
            {
                _layerSelecter.Import(_restorePageData.LayerSelecter);
                _layerSelecter.Update(null);
            }
        }
        #endregion

        #region プロパティ

        /// <summary>Database(実体)の取得</summary>
        internal Database Database
        {
            get
            {
                return _database;
            }
        }
        /// <summary>Databaseに記録されている最小座標X取得</summary>
        public SdoPoint ExtMin
        {
            get
            {
                // Returns the origin once the Database has been released. Otherwise it returns the
                // stored extents, which LoadFile and AddShapes refresh with UpdateExt; the Z
                // coordinate is dropped.
                if (_database is null)
                {
                    return new SdoPoint(0, 0);
                }
                return ToSdoPoint(_database.Extmin);
            }
        }
        /// <summary>Databaseに記録されている最大座標取得</summary>
        public SdoPoint ExtMax
        {
            get
            {
                // Same rule as ExtMin: the origin without a Database, otherwise the stored maximum
                // extents without Z.
                if (_database is null)
                {
                    return new SdoPoint(0, 0);
                }
                return ToSdoPoint(_database.Extmax);
            }
        }

        /// <summary>図面名称リスト</summary>
        public CadPageLayoutSelecter LayoutSelecter
        {
            get
            {
                return _layoutSelecter;
            }
        }

        /// <summary>レイヤーリスト</summary>
        public CadPageLayerSelecter LayerSelecter
        {
            get
            {
                return _layerSelecter;
            }
        }

        /// <summary>テキストスタイルリスト</summary>
        public CadPageTextStyleSelecter TextStyleSelecter
        {
            get
            {
                return _textStyleSelecter;
            }
        }
        /// <summary>ファイルパス取得</summary>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
        }
        /// <summary>ファイル形式取得</summary>
        public FileFormats FileFormat
        {
            get
            {
                return _fileFormat;
            }
        }
        #endregion

        #region ヒットしたEntityの情報を取得する関数
        /// <summary>四角形領域の位置にヒットしているEntityを取得(circle系が適合＋allowanceLength＋レイヤーOFF除く)</summary>
        /// <param name="hitRect">判定を行う四角形領域</param>
        /// <returns>条件適合したEntity</returns>
        public CadEntityInfoSelecter SearchHitBoundEntity(SdoRectRegion hitRect)
        {
            // The R-tree is built from the model layout on the first search after a load, and
            // building it can take a while. The active form, if there is one, shows a wait cursor
            // meanwhile and then gets its previous cursor back.
            if (_cadEntityRTree is null)
            {
                var parentForm = Form.ActiveForm;
                Cursor parentCursor = null;
                if (parentForm != null)
                {
                    parentCursor = parentForm.Cursor;
                    parentForm.Cursor = Cursors.WaitCursor;
                }
                _cadEntityRTree = CreateCadEntityRTree(_layoutSelecter.ModelLayout);
                if (parentForm != null)
                {
                    parentForm.Cursor = parentCursor;
                }
            }

            var resultListItems = new List<CadEntityInfo>();
            // The query rectangle uses hitRect's two corners as given. From the entries the R-tree
            // query returns, those whose layer reports off are dropped, and the rest keep the
            // R-tree's order.
            var bounds = new RTreeBounds(hitRect.X1, hitRect.Y1, hitRect.X2, hitRect.Y2);
            foreach (var cadEntityInfo in _cadEntityRTree.Query(bounds))
            {
                if (!cadEntityInfo.IsLayerOff())
                {
                    resultListItems.Add(cadEntityInfo);
                }
            }
            return new CadEntityInfoSelecter(resultListItems);
        }
        /// <summary>指定点・指定領域によるスナップ点の取得</summary>
        /// <param name="hitPoint">基準座標</param>
        /// <param name="hitRect">探索領域</param>
        /// <param name="snapPointType"></param>
        /// <param name="resultPoint"></param>
        /// <returns></returns>
        /// <remarks>
        /// ＜仕様＞
        /// TipPoint:基準座標から探索領域の中で最も近い端点を取得
        /// IntersectPoint:基準座標から探索領域の中で最も近い交点を取得
        /// </remarks>
        public bool SearchSnapPoint(SdoPoint hitPoint, SdoRectRegion hitRect, SnapPointTypes snapPointType, ref SdoPoint resultPoint)
        {
            // Candidates come from SearchHitBoundEntity, so only indexed entities on layers that
            // are on are examined. Only entries for which GetEntity<Line>() yields a line take
            // part in the search.
            var resultList = SearchHitBoundEntity(hitRect);
            // ret also serves as a 'found' flag. While it is false, the first candidate is
            // accepted regardless of minDistance, which starts at 0.
            var ret = false;
            resultPoint = new SdoPoint();
            if (snapPointType == SnapPointTypes.TipPoint)
            {
                double minDistance = 0;
                for (var n = 0; n <= resultList.Items.Count - 1; n++)
                {
                    using (var line = resultList.Items[n].GetEntity<Line>())
                    {
                        if (line != null)
                        {
                            // ft 0 is the start point and ft 1 the end point. Example: hitPoint
                            // (0,0), with end points (3,4) and (1,1) both inside hitRect, gives
                            // distances 5 and about 1.41, so (1,1) is returned.
                            for (var ft = 0; ft <= 1; ft++)
                            {
                                var tipPoint = ft == 0 ? ToSdoPoint(line.StartPoint) : ToSdoPoint(line.EndPoint);
                                if (hitRect.InPoint(tipPoint))
                                {
                                    var tipDistance = SdoTools.GetPointDistance(ref hitPoint, ref tipPoint);
                                    if (!ret || tipDistance < minDistance)
                                    {
                                        resultPoint = tipPoint;
                                        minDistance = tipDistance;
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                double minDistance = 0;
                for (var n = 0; n <= resultList.Items.Count - 1; n++)
                {
                    using (var line1 = resultList.Items[n].GetEntity<Line>())
                    {
                        if (line1 != null)
                        {
                            var intersectionPoint = new SdoPoint();
                            // Starting f after n tests each unordered pair of lines once. An
                            // intersection counts only when GetLineIntersectPoint reports one and
                            // it lies inside hitRect. As in the end-point case, the one nearest
                            // hitPoint wins.
                            for (var f = n + 1; f <= resultList.Items.Count - 1; f++)
                            {
                                using (var line2 = resultList.Items[f].GetEntity<Line>())
                                {
                                    if (line2 != null)
                                    {
                                        var line1StartPoint = ToSdoPoint(line1.StartPoint);
                                        var line1EndPoint = ToSdoPoint(line1.EndPoint);
                                        var line2StartPoint = ToSdoPoint(line2.StartPoint);
                                        var line2EndPoint = ToSdoPoint(line2.EndPoint);
                                        if (SdoTools.GetLineIntersectPoint(ref line1StartPoint, ref line1EndPoint, ref line2StartPoint, ref line2EndPoint, ref intersectionPoint))
                                        {
                                            if (hitRect.InPoint(intersectionPoint))
                                            {
                                                var intersectionDistance = SdoTools.GetPointDistance(ref hitPoint, ref intersectionPoint);
                                                if (!ret || intersectionDistance < minDistance)
                                                {
                                                    resultPoint = intersectionPoint;
                                                    minDistance = intersectionDistance;
                                                    ret = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // resultPoint is reset to a default SdoPoint at the start, so it holds that value
            // whenever false is returned.
            return ret;
        }
        /// <summary>CADPageLayout配下のSpaceRecordに入っているEntityをR-Treeに入れたものを作成</summary>
        /// <param name="cadPageLayout"></param>
        /// <returns></returns>
        private static RTree<CadEntityInfo> CreateCadEntityRTree(CadPageLayout cadPageLayout)
        {
            // Opens the layout, then its block table record, and stores the extents of each entity
            // whose Bounds has a value, keyed only by ObjectId. Entities without extents are never
            // indexed, so searches never find them. Each opened object is disposed at once, so a
            // CadEntityInfo has only the ObjectId to reach its entity later.
            var ret = new RTree<CadEntityInfo>();
            using (var dbObj = cadPageLayout.ObjectId.GetObject(OpenMode.ForRead))
            {
                var layout = dbObj as Layout;
                if (layout != null)
                {
                    using (var bobj = layout.BlockTableRecordId.GetObject(OpenMode.ForRead))
                    {
                        var btr = bobj as BlockTableRecord;
                        if (btr != null)
                        {
                            foreach (var aid in btr)
                            {
                                using (var dbObj2 = aid.GetObject(OpenMode.ForRead))
                                {
                                    if (dbObj2 != null)
                                    {
                                        using (var entity = dbObj2 as Entity)
                                        {
                                            if (entity != null)
                                            {
                                                if (dbObj2.Bounds.HasValue)
                                                {
                                                    Point3d min = dbObj2.Bounds.Value.MinPoint;
                                                    Point3d max = dbObj2.Bounds.Value.MaxPoint;
                                                    // Only X and Y of the 3D extents are used, so the
                                                    // index is planar.
                                                    var bounds = new RTreeBounds(min.X, min.Y, max.X, max.Y);
                                                    var cadEntityInfo = new CadEntityInfo(entity.ObjectId);
                                                    ret.Add(bounds, cadEntityInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }
        #endregion

        #region Load、Save関数
        /// <summary>CADファイルの読み込み</summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>Exceptionが発生した場合は<see cref="Exception"/>を、無い場合はNullを返す</returns>
        public Exception LoadFile(string filePath)
        {
            // Any extension other than .dxf, compared case-insensitively, means DWG. Example:
            // 'plan.DXF' loads as DXF, while 'plan.dwg' or an extensionless 'plan' loads as DWG.
            // This public entry always reads through a temporary copy.
            var fileFormat = FileFormats.DWG;
            if (Operators.CompareString(Path.GetExtension(filePath).ToLower(), ".dxf", false) == 0)
            {
                fileFormat = FileFormats.DXF;
            }
            return LoadFile(filePath, fileFormat, true);
        }
        /// <summary>CADファイルの読み込み(内部呼出)</summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="fileFormat"></param>
        /// <param name="isTempFileCopy"></param>
        /// <returns>Exceptionが発生した場合は<see cref="Exception"/>を、無い場合はNullを返す</returns>
        internal Exception LoadFile(string filePath, FileFormats fileFormat, bool isTempFileCopy)
        {
            // Failures are returned, not thrown. Each stage runs only while ret is still null, so
            // the first error skips the rest and the currently loaded drawing stays in use.
            Exception ret = null;

            lock (_loadCadPageDataNoLockObj)
            {
                string usingFilePath = null; ;
                // With isTempFileCopy, the file is first copied to a fresh temporary file and the
                // Database reads that copy instead of the original. Without it, filePath is read
                // directly.
                if (isTempFileCopy)
                {
                    // テンポラリファイル取得
                    if (ret is null)
                    {
                        try
                        {
                            usingFilePath = Path.GetTempFileName();
                        }
                        catch (Exception ex)
                        {
                            ret = ex;
                        }
                    }
                    // ファイルコピー
                    if (ret is null)
                    {
                        try
                        {
                            System.IO.File.Copy(filePath, usingFilePath, true);
                        }
                        catch (Exception ex)
                        {
                            ret = ex;
                        }
                    }
                }
                else
                {
                    usingFilePath = filePath;
                }
                //
                // DB生成
                Database newDatabase = null;
                if (ret is null)
                {
                    // The file is read into a separate Database, so a failed read leaves the
                    // loaded drawing untouched.
                    newDatabase = new Database(false, true);
                    // During the read, the host's find-file directory points at the original
                    // file's folder, not at the temporary copy's. It is restored afterwards, and
                    // since the catch takes every exception, the restore also runs after a failed
                    // read.
                    string precFindPath = CadRuntimeServices.HostAppServices.FileFindCurrectDirPath;
                    CadRuntimeServices.HostAppServices.FileFindCurrectDirPath = Path.GetDirectoryName(filePath);
                    // ファイル読み込み
                    try
                    {
                        if (fileFormat == FileFormats.DWG)
                        {
                            newDatabase.ReadDwgFile(usingFilePath, FileShare.Read, false, null, false);
                        }
                        else
                        {
                            newDatabase.DxfIn(usingFilePath, null);
                        }
                        // UpdateExt(true) recomputes the extents, so ExtMin and ExtMax reflect the
                        // loaded content.
                        newDatabase.UpdateExt(true);
                    }
                    catch (Exception ex)
                    {
                        ret = ex;
                    }
                    CadRuntimeServices.HostAppServices.FileFindCurrectDirPath = precFindPath;
                }
                //
                if (ret is null)
                {
                    // Commit step. The old Database and its leftover temporary file are released
                    // only now, after the new file read without error. The selectors then reload
                    // from the new drawing, every layer is unlocked, and the R-tree is dropped so
                    // the next search reindexes.
                    DisposeResource();
                    _database = newDatabase;
                    _isDatabaseDispose = true;
                    _layoutSelecter.Load();
                    _layerSelecter.Load();
                    _textStyleSelecter.Load();
                    _layerSelecter.UnlockAllLayer();
                    _filePath = filePath;
                    _fileFormat = fileFormat;
                    if (isTempFileCopy)
                    {
                        // Recorded so the copy can still be deleted later if the delete attempt
                        // below fails.
                        _tempFilePath = usingFilePath;
                    }
                    _cadEntityRTree = null;
                }
                else
                {
                    // A failed read disposes the partly filled Database, leaving only the current
                    // drawing alive.
                    if (newDatabase != null)
                    {
                        newDatabase.Dispose();
                    }
                }
                //一時ファイルの削除に失敗、ファイルは使えるので、一時変数からも開放してしまおう
                if (isTempFileCopy)
                {
                    // The temporary copy is deleted right away when possible, and _tempFilePath is
                    // cleared only when that succeeds. After a failed load, usingFilePath differs
                    // from _tempFilePath, so the previous drawing's record is kept.
                    if (usingFilePath != null && TryDeleteFile(usingFilePath))
                    {
                        if (usingFilePath == _tempFilePath)
                        {
                            _tempFilePath = null;
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>ファイルの保存</summary>
        /// <param name="filePath">保存先ファイルパス名</param>
        /// <param name="fileFormat"></param>
        /// <param name="fileVersion"></param>
        /// <param name="isThumbnailImage"></param>
        /// <returns></returns>
        /// <remarks>
        /// ＜機能＞
        /// Transactionを利用して保存する
        /// </remarks>
        public Exception SaveFile(string filePath, FileFormats fileFormat, FileVersions fileVersion, bool isThumbnailImage)
        {
            // Pending edits in the three selectors are written into the Database in one
            // transaction (text styles, then layers, then layouts) and committed before SaveAs, so
            // the file reflects them. Any exception, from the updates or from the save, is
            // returned instead of thrown.
            Exception ret = null;
            try
            {
                // 全体に対するTransaction開始
                var cadTa = CreateTransaction();
                // スタイル、レイヤ、図面属性の置き換え
                _textStyleSelecter.Update(cadTa);
                _layerSelecter.Update(cadTa);
                _layoutSelecter.Update(cadTa);
                // 全体に対するTransaction終了
                CommitTransaction(cadTa);
                // 保存
                SaveType saveType = ToSaveType(fileFormat);
                DwgVersion dwgVersion = ToFileVersion(fileVersion);
                // Format and version are translated by ToSaveType and ToFileVersion, and
                // isThumbnailImage is passed straight to SaveAs.
                _database.SaveAs(filePath, saveType, dwgVersion, isThumbnailImage, 16);
            }
            catch (Exception ex)
            {
                ret = ex;
            }
            return ret;
        }

        /// <summary>CadData.FileFormatからTeigha.SaveTypeへの変換</summary>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        private static SaveType ToSaveType(FileFormats fileFormat)
        {
            // Values outside the two members fall back to SaveType.Dwg.
            var ret = SaveType.Dwg;
            switch (fileFormat)
            {
                case FileFormats.DWG:
                    ret = SaveType.Dwg;
                    break;
                case FileFormats.DXF:
                    ret = SaveType.Dxf;
                    break;
            }
            return ret;
        }
        /// <summary>CadData.FileFileVersionからTeigha.FileFileVersionへの変換</summary>
        /// <param name="fileVersion"></param>
        /// <returns></returns>
        private static DwgVersion ToFileVersion(FileVersions fileVersion)
        {
            // Each FileVersions member maps to one DwgVersion. A value outside the enum leaves
            // DwgVersion.Current.
            var ret = DwgVersion.Current;
            switch (fileVersion)
            {
                case FileVersions.AC12:
                    ret = DwgVersion.AC1009; break;
                case FileVersions.AC13:
                    ret = DwgVersion.AC1012; break;
                case FileVersions.AC14:
                    ret = DwgVersion.AC1014; break;
                case FileVersions.AC2000:
                    ret = DwgVersion.AC1015; break;
                case FileVersions.AC2004:
                    ret = DwgVersion.AC1800; break;
                case FileVersions.AC2007:
                    ret = DwgVersion.AC1021; break;
                case FileVersions.AC2010:
                    ret = DwgVersion.AC1024; break;
                case FileVersions.AC2013:
                    ret = DwgVersion.AC1027; break;
                case FileVersions.AC2018:
                    ret = DwgVersion.AC1032; break;
            }
            return ret;
        }
        #endregion

        #region Transaction関連の関数
        /// <summary>CadPageTransactionを生成する</summary>
        /// <returns></returns>
        public virtual CadPageTransaction CreateTransaction()
        {
            // Each call starts a new Teigha transaction on the current Database and wraps it. The
            // caller must pass the result to CommitTransaction or AbortTransaction. All three
            // methods are virtual, so a derived class can override them.
            return new CadPageTransaction(_database.TransactionManager.StartTransaction());
        }
        /// <summary>CadPageTransactionを確定する</summary>
        /// <param name="ta"></param>
        public virtual void CommitTransaction(CadPageTransaction ta)
        {
            ta.Commit();
        }
        /// <summary>CadPageTransactionを中止する</summary>
        /// <param name="ta"></param>
        public virtual void AbortTransaction(CadPageTransaction ta)
        {
            ta.Abort();
        }
        #endregion

        #region 削除可能な一時ファイル開放
        /// <summary>一時ファイル・対象Dbを削除可能な場合は削除</summary>
        private void DisposeResource()
        {
            // Disposes the Database only when this object owns it, but always drops the reference.
            // The temporary file is deleted only while a Database is present, and _filePath is
            // cleared in every case. LoadFile calls this just before installing a new drawing, and
            // Dispose calls it at the end.
            if (_database != null)
            {
                if (_isDatabaseDispose)
                {
                    _database.Dispose();
                }
                _database = null;
                if (_tempFilePath != null)
                {
                    TryDeleteFile(_tempFilePath);
                    _tempFilePath = null;
                }
            }
            _filePath = null;
        }
        #endregion

        #region 図面Byteデータ変換
        /// <summary>バイト配列データに変換する</summary>
        /// <returns></returns>
        public byte[] ToBytes()
        {
            // Saves the Database in the current DWG version to a temporary file and returns that
            // file's bytes; any failure yields null. The temporary file is removed either way, and
            // TryDeleteFile accepts the null path left when GetTempFileName itself failed.
            byte[] ret = null;
            string filePath = null;
            try
            {
                filePath = Path.GetTempFileName();
                _database.SaveAs(filePath, DwgVersion.Current);
                ret = System.IO.File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
            }
            TryDeleteFile(filePath);
            return ret;
        }
        #endregion

        #region Shapeファイル生成
        /// <summary>SdoPageの図面図形を生成する</summary>
        /// <param name="page">SdoPage</param>
        /// <param name="imageSaveSubFolderPath">イメージファイルの保存フォルダ</param>
        /// <remarks>
        /// ＜仕様＞
        /// ラスタ画像を外部データ(png形式)として保存する都合上、Teigha側でRasterImageのSetImageは使わない
        /// </remarks>
        public void AddShapes(SdoPage page, string imageSaveSubFolderPath)
        {
            // Targets the model layout.
            AddShapes(page, imageSaveSubFolderPath, LayoutSelecter.ModelLayout);
        }

        /// <summary>SdoPageの図面図形を生成する</summary>
        /// <param name="page">SdoPage</param>
        /// <param name="imageSaveSubFolderPath">イメージファイルの保存フォルダ</param>
        /// <param name="targetPageLayout">生成先図面レイアウト</param>
        /// <remarks>
        /// ＜仕様＞
        /// ラスタ画像を外部データ(png形式)として保存する都合上、Teigha側でRasterImageのSetImageは使わない
        /// </remarks>
        public void AddShapes(SdoPage page, string imageSaveSubFolderPath, CadPageLayout targetPageLayout)
        {
            // The first transaction creates one layer record for each page layer that is both
            // visible and used by shapes, with its colour index and colour. It also creates a text
            // style for each text font not yet present. CreateEntitys later builds nothing for a
            // shape whose layer lookup returns null.
            var cadTa = CreateTransaction();
            // レイヤの作成
            foreach (var sdoLayer in page.Layers)
            {
                if (sdoLayer.IsShapeUse && sdoLayer.Visible)
                {
                    var cadPageLayer = _layerSelecter.CreateItem(sdoLayer.Text, cadTa);
                    cadPageLayer.ColorIndex = CadColor.GetColorIndex(sdoLayer.DrawColor);
                    cadPageLayer.Color = sdoLayer.DrawColor;
                    cadPageLayer.Update(cadTa);
                    _layerSelecter.Items.Add(cadPageLayer);
                }
            }
            // 文字の書式のロード
            foreach (var x in page.Shapes)
            {
                if (x is SdoTextShape textShape)
                {
                    // A new style is added to Items immediately, so later text shapes with the
                    // same font name find it through NameOf and no second style is created. The
                    // Font is built at 9 points with the shape's style and disposed once
                    // CreateItem returns.
                    var textStyle = _textStyleSelecter.NameOf(textShape.TextFontName);
                    if (textStyle is null)
                    {
                        using (var font = new Font(textShape.TextFontName, 9.0f, textShape.TextFontStyle))
                        {

                            textStyle = _textStyleSelecter.CreateItem(cadTa, textShape.TextFontName, font);
                            _textStyleSelecter.Items.Add(textStyle);
                        }
                    }
                }
            }
            // Layers and styles are committed before any entity is built, and the entity step
            // looks them up by name through the selectors.
            cadTa.Commit();
            // 一時ファイルフォルダの削除
            TryDeleteDirectry(imageSaveSubFolderPath);
            // ラスタ化イメージのディクショナリを作成
            var shapeImageInfoDic = CreateShapeImageInfoDic(page);
            // ブロック作成
            foreach (var x in page.Shapes)
            {
                // Each embedded CadPageShape has its own Database inserted into this one, shifted
                // by v = −CadPageViewOffset − ExtMin + RectRegion.Point1. Example: offset (10,5),
                // ExtMin (100,200) and Point1 (50,60) give v = (−60,−145), so the embedded point
                // ExtMin + offset, (110,205), lands on (50,60).
                if (x is CadPageShape cadPageShape)
                {
                    // CadPageShape、丸裸Teigha.Databaseを図形としてTeigha.Databaseに創造する
                    var v = new SdoPoint(0, 0);             // CadPageShape.Leftはxの最小値そのものなので、図形の領域分ではベースページからの移動量となる
                    v.Subtract(cadPageShape.CadPageViewOffset);
                    v.Subtract(cadPageShape.PageData.ExtMin);
                    v.Offset(cadPageShape.RectRegion.ToPoint1());
                    var mtx = Matrix3d.Displacement(new Vector3d(v.X, v.Y, 0));
                    // With true as the last argument, Insert preserves the source Database, so the
                    // embedded page's own data stays usable.
                    _database.Insert(mtx, cadPageShape.PageData.Database, true);
                }
            }

            // ModelLayoutをターゲットに、メソッドに任せて、ブロックライン生成
            using (var dbObj = targetPageLayout.ObjectId.GetObject(OpenMode.ForRead))
            {
                // グループ
                var layout = dbObj as Layout;
                if (layout != null)
                {
                    // The block table record of the target layout is opened for write so each
                    // shape's entities can be appended to it.
                    using (var btrDbObj = layout.BlockTableRecordId.GetObject(OpenMode.ForWrite))
                    {
                        var btr = btrDbObj as BlockTableRecord;
                        if (btr != null)
                        {
                            foreach (var shape in page.Shapes)
                            {
                                // プロパティにLayerないので置き換え
                                var cadPageLayer = _layerSelecter.NameOf(shape.Layer.Text);
                                CadPageTextStyle cadPageTextStyle = null;
                                if (shape is SdoTextShape textShape)
                                {
                                    cadPageTextStyle = _textStyleSelecter.NameOf(textShape.TextFontName);
                                }

                                var entitys = CreateEntitys(shape, cadPageLayer, cadPageTextStyle, shapeImageInfoDic, layout.Database, imageSaveSubFolderPath);
                                if (entitys != null)
                                {
                                    // AppendEntity adds each new entity to the block record, and
                                    // the managed wrapper is disposed right after.
                                    for (var n = 0; n <= entitys.Length - 1; n++)
                                    {
                                        btr.AppendEntity(entitys[n]);
                                        entitys[n].Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Extents are recomputed so ExtMin and ExtMax include the inserted pages and the new
            // entities.
            _database.UpdateExt(true);
        }

        /// <summary>ラスタ化イメージのディクショナリを作成する</summary>
        /// <param name="page"></param>
        /// <returns></returns>
        /// <remarks>画像ソース(キー)が、ハッシュテーブルに一致するIdが存在しないとき、ハッシュテーブル記録する</remarks>
        private Dictionary<object, ShapeImageInfo> CreateShapeImageInfoDic(SdoPage page)
        {
            // An image shape uses Image, or DivideImage when Image is null. Each distinct source
            // object, compared with the dictionary's default comparer, gets one entry named by
            // order of first use. Example: shapes using images X, X, Y give X→'Image1' and
            // Y→'Image2', so both X shapes later share one PNG and one image definition.
            var ret = new Dictionary<object, ShapeImageInfo>();
            foreach (var sdoShape in page.Shapes)
            {
                if (sdoShape is SdoImageShape shape)
                {
                    object img = shape.Image;
                    if (img is null)
                    {
                        img = shape.DivideImage;
                    }
                    if (img != null)
                    {
                        if (!ret.ContainsKey(img))
                        {
                            var imageInfo = new ShapeImageInfo("Image" + (ret.Count + 1));
                            ret.Add(img, imageInfo);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>Shape情報を、CADファイル特有の情報に変換して作成したEntity一覧を返す</summary>
        /// <param name="shape">Shape情報</param>
        /// <param name="layer">所属するレイヤ情報</param>
        /// <param name="textStyle">文字のスタイル</param>
        /// <param name="shapeImageInfoDic">ラスタ画像保存先情報</param>
        /// <param name="db"></param>
        /// <param name="imageSaveSubFolderPath">イメージファイルの保存フォルダ</param>
        /// <returns>作成したEntityの一覧を返す</returns>
        /// <remarks>
        /// ＜背景＞
        /// Shapeの図形タイプから、それぞれに適切な座標系Entityを生成して、配列で返す。
        /// 戻り値はレイヤによる表示有り・なしフラグが定義されていない可能性がある為、このままTeigha.Database.ModelSpaceに登録はしない
        /// 追加で、Entity(図面属性など一部除く)に対し、必須のプロパティの追加が必要
        /// ＜仕様＞
        /// 引数shapeが対象としている座標系は、左下を起点にした矩形(回転あり)、ベースは座標系Entity
        /// 座標系の方向を設置する値は、(-π/2,π/2]の範囲となるので、ブロック再置換等で設置角度が範囲外になった場合で
        /// あっても、(-π/2,π/2]の範囲へ正規化する
        /// </remarks>
        private Entity[] CreateEntitys(
                    SdoShape shape,
                    CadPageLayer layer,
                    CadPageTextStyle textStyle,
                    Dictionary<object, ShapeImageInfo> shapeImageInfoDic,
                    Database db,
                    string imageSaveSubFolderPath)
        {
            // Without a layer, nothing is produced and null is returned; AddShapes treats that as
            // no entities.
            Entity[] ret = null;
            // 図面に作られていない(非表示の)レイヤの図形は描かない
            if (layer is null)
            {
                return ret;
            }
            var flg = true;
            // Group, measure-group, embedded-page, single and unknown types produce nothing here
            // (flg false); embedded pages are inserted separately in AddShapes. Polyline,
            // triangle, rectangle, round-rect and chord-table fall through with ret null and
            // become a polyline of WorkDatas below.
            switch (shape.ShapeType)
            {
                case SdoShapeTypes.CLine:
                    ret = CreateLineEntity((SdoLineShape)shape);
                    break;
                case SdoShapeTypes.CArc:
                    ret = CreateArcEntity((SdoArcShape)shape);
                    break;
                case SdoShapeTypes.CCircle:
                    ret = CreateCircleEntity((SdoCircleShape)shape);
                    break;
                case SdoShapeTypes.CEllipse:
                    ret = CreateEllipseEntity((SdoEllipseShape)shape);
                    break;
                case SdoShapeTypes.CText:
                    ret = CreateTextEntity((SdoTextShape)shape, textStyle);
                    break;
                case SdoShapeTypes.CRasterImage:
                    ret = CreateImageEntity((SdoImageShape)shape, shapeImageInfoDic, db, imageSaveSubFolderPath);
                    break;
                case SdoShapeTypes.CDrawGroup:
                    flg = false;
                    break;
                case SdoShapeTypes.CMeasureGroup:
                    flg = false;
                    break;
                case SdoShapeTypes.CCadPage:
                    flg = false;
                    break;
                case SdoShapeTypes.CSingle:
                    flg = false;
                    break;
                case SdoShapeTypes.CPolyline:
                case SdoShapeTypes.CTriangle:
                case SdoShapeTypes.CRectangle:
                case SdoShapeTypes.CRoundRect:
                case SdoShapeTypes.CChordTable:
                    break;
                default:
                    flg = false;
                    break;
            }
            // The polyline fallback also applies when a dedicated builder returned null, as
            // CreateImageEntity does for an image shape with no image. Every produced entity is
            // then placed on the layer's record.
            if (flg)
            {
                if (ret == null)
                    ret = CreatePolylineEntity(shape);

                // 認知させる為に、レイヤ情報は値をセットしてしまう
                foreach (var x in ret)
                {
                    x.SetLayerId(layer.ObjectId, false);
                }
            }
            return ret;
        }

        /// <summary>ラスタ化イメージShape情報のシリアライズに必要なフィールドの情報を保持するクラス</summary>
        /// <remarks>
        /// ＜仕様＞
        /// 寸法線器具使用時、座標変換を行った図面を作成する可能性がある為、TimeStampで同一Imageを判定できない。
        /// 以前は、図面Shape系でラスタ化イメージの取扱いを落とす事も行っていたが、<br />
        /// OLE系の運用復活に伴い、別系統の図面Shape系生成機器の使用も有り得る為、stubデータとしてのイメージを<br />
        /// 作成する必要性が出てしまった。<br />
        /// 仕方がないので、ラスタ化イメージのstubデータ作成において、同一画像判定は、<br />
        /// Imageをキーにしたデータテーブルの参照で行うことにした。
        /// </remarks>
        private class ShapeImageInfo
        {
            /// <summary>ファイル作成ベース名取得("Image" + ShapeImageInfoのカウント数+1)</summary>
            public readonly string FileBaseName;
            /// <summary>ラスタ画像ファイルのオブジェクトID</summary>
            public ObjectId ImageDefId;
            /// <summary>コンストラクタ</summary>
            /// <param name="fileBaseName"></param>
            public ShapeImageInfo(string fileBaseName)
            {
                this.FileBaseName = null;
                // ImageDefId starts as a null ObjectId. CreateImageEntity checks IsNull to decide
                // whether the image definition still has to be created, then stores the new id
                // here so later shapes with the same image reuse it.
                this.ImageDefId = new ObjectId();
                this.FileBaseName = fileBaseName;
            }
        }

        /// <summary>Point2d →　SdoPoint の変換</summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static SdoPoint ToSdoPoint(Point2d p)
        {
            // Z is discarded; these conversions treat every drawing as planar.
            return new SdoPoint(p.X, p.Y);
        }
        /// <summary>Point3d →　SdoPoint の変換</summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static SdoPoint ToSdoPoint(Point3d p)
        {
            return new SdoPoint(p.X, p.Y);
        }

        /// <summary>SdoPoint →　Point2d の変換</summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static Point2d ToPoint2d(SdoPoint p)
        {
            return new Point2d(p.X, p.Y);
        }
        /// <summary>SdoPoint →　Point3d の変換</summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static Point3d ToPoint3d(SdoPoint p)
        {
            // Z is always 0 on the way into Teigha.
            return new Point3d(p.X, p.Y, 0);
        }

        /// <summary>SdoPoint →　Vertex2d の変換</summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static Vertex2d ToVertex2d(SdoPoint p)
        {
            // The vertex position is the point at Z 0; width and bulge keep their defaults.
            return new Vertex2d { Position = ToPoint3d(p) };
        }

        #endregion

        #region テキストの座標変換
        /// <summary>文字列を配置するときの座標の取得</summary>
        /// <param name="leftBottom">指定領域の左下座標</param>
        /// <param name="hAlignType">水平配置位置</param>
        /// <param name="vAlignType">垂直配置位置</param>
        /// <param name="isAutoSize">自動サイズ調整</param>
        /// <param name="width">図形の横幅</param>
        /// <param name="height">図形の縦幅(LineMarginを含む)</param>
        /// <param name="textWidth">文字列の総幅(AutoSize設定無効の場合、図形の横幅と同値であることが望ましい)</param>
        /// <param name="textHeight">文字列の行毎縦幅(AutoSize設定無効の場合、図形の縦幅と同値であることが望ましい)</param>
        /// <returns>配置する文字列のそれぞれの基準座標</returns>
        /// <remarks>壁の矩形生成時と異なり、Pinの位置でなくテキスト領域の左下を基準にしている為、座標系は統一。</remarks>
        internal static SdoPoint ToTextPosition(
                SdoPoint leftBottom,
                SdoTextHAlignTypes hAlignType,
                SdoTextVAlignTypes vAlignType,
                bool isAutoSize,
                double width, double height,
                double textWidth, double textHeight)
        {
            // X follows the horizontal alignment on every call, but Y does so only when isAutoSize
            // is false; otherwise Y stays at leftBottom.Y. Example: leftBottom (0,0), width 100
            // and textWidth 40 give X 30 for Center and X 60 for Right. With height 20 and
            // textHeight 10, Middle gives Y 5 and Top gives Y 20, the top edge itself.
            var ret = leftBottom;
            switch (hAlignType)
            {
                case SdoTextHAlignTypes.Left: ret.X = leftBottom.X; break;
                case SdoTextHAlignTypes.Center: ret.X = leftBottom.X + (width - textWidth) / 2.0; break;
                case SdoTextHAlignTypes.Right: ret.X = leftBottom.X + width - textWidth; break;
            }
            if (!isAutoSize)
            {
                switch (vAlignType)
                {
                    case SdoTextVAlignTypes.Top: ret.Y = leftBottom.Y + height; break;
                    case SdoTextVAlignTypes.Middle: ret.Y = leftBottom.Y + (height - textHeight) / 2.0; break;
                    case SdoTextVAlignTypes.Bottom: ret.Y = leftBottom.Y; break;
                }
            }
            return ret;
        }

        /// <summary>Teigha形式の文字配置情報の変換</summary>
        /// <param name="pinType">基点</param>
        /// <returns></returns>
        internal static AttachmentPoint ToAttachment(SdoShapePinTypes pinType)
        {
            // Pins without a vertical suffix (Left, Center, Right) map to Top attachments, the
            // '…Center' pins to Middle and the '…Bottom' pins to Base. Any other value keeps
            // BaseLeft.
            AttachmentPoint ret = AttachmentPoint.BaseLeft;
            switch (pinType)
            {
                case SdoShapePinTypes.Left: ret = AttachmentPoint.TopLeft; break;
                case SdoShapePinTypes.LeftCenter: ret = AttachmentPoint.MiddleLeft; break;
                case SdoShapePinTypes.LeftBottom: ret = AttachmentPoint.BaseLeft; break;
                case SdoShapePinTypes.Center: ret = AttachmentPoint.TopCenter; break;
                case SdoShapePinTypes.CenterCenter: ret = AttachmentPoint.MiddleCenter; break;
                case SdoShapePinTypes.CenterBottom: ret = AttachmentPoint.BaseCenter; break;
                case SdoShapePinTypes.Right: ret = AttachmentPoint.TopRight; break;
                case SdoShapePinTypes.RightCenter: ret = AttachmentPoint.MiddleRight; break;
                case SdoShapePinTypes.RightBottom: ret = AttachmentPoint.BaseRight; break;
            }
            return ret;
        }
        #endregion

        #region Entity生成
        /// <summary>Entityの色を変換する</summary>
        /// <param name="layerDrawColor">紐付くレイヤ</param>
        /// <param name="drawColor">Teigha側の表示色</param>
        /// <returns></returns>
        /// <remarks>
        /// ＜仕様＞
        /// レイヤ情報の定義があるのに、KnownColor.Emptとして設定された場合<br />
        /// レイヤ情報を初期色の取得に利用する様、もたらされた色を表す名前属性を<br />
        /// "ByLayer"として算出する
        /// </remarks>
        internal static Teigha.Colors.Color ToEntityColor(System.Drawing.Color layerDrawColor, System.Drawing.Color drawColor)
        {
            // The explicit colour is used only when the layer colour is empty. When the layer has
            // a colour, the entity follows it via ByLayer, index 256. Example: a Red layer with a
            // Blue line gives ByLayer; an Empty layer with a Blue line gives Blue.
            Teigha.Colors.Color ret = null;
            if (layerDrawColor.IsEmpty)
            {
                ret = Teigha.Colors.Color.FromColor(drawColor);
            }
            else
            {
                ret = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 256);
            }
            return ret;
        }
        /// <summary>線の太さの算出</summary>
        /// <param name="lineWidth">対象ファイルからから取得している線の太さ</param>
        /// <returns>対象ファイルに記録されている線の太さ</returns>
        internal static LineWeight ToLineWeight(float lineWidth)
        {
            if (_lineWeightDataList is null)
            {
                _lineWeightDataList = new List<LineWeightData>();
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight000, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight005, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight009, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight013, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight015, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight018, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight020, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight025, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight030, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight035, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight040, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight050, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight053, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight060, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight070, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight080, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight090, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight100, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight106, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight120, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight140, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight158, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight200, 0.0f));
                _lineWeightDataList.Add(new LineWeightData(LineWeight.LineWeight211, 0.0f));
            }
            return LineWeight.ByLayer;
        }

        /// <summary>Lineの算出</summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private static Entity[] CreateLineEntity(SdoLineShape shape)
        {
            // Only the first two vertices are read, so the shape must hold at least two.
            return CreateLineEntity(shape.Vertexes.Item[0], shape.Vertexes.Item[1], shape.Layer.DrawColor, shape.LineColor, shape.LineWidth);
        }
        /// <summary>Lineの算出(内部呼出用)</summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="layerDrawColor"></param>
        /// <param name="drawColor"></param>
        /// <param name="lineWidth"></param>
        /// <returns></returns>
        private static Entity[] CreateLineEntity(SdoPoint startPoint, SdoPoint endPoint, System.Drawing.Color layerDrawColor, System.Drawing.Color drawColor, float lineWidth)
        {
            // The colour follows ToEntityColor's layer rule. The entity is returned alone in an
            // array, so every builder shares one return form.
            var ret = new Line();
            ret.StartPoint = ToPoint3d(startPoint);
            ret.EndPoint = ToPoint3d(endPoint);
            ret.Color = ToEntityColor(layerDrawColor, drawColor);
            ret.LineWeight = ToLineWeight(lineWidth);
            return new Entity[] { ret };
        }

        /// <summary>Arcの算出</summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private static Entity[] CreateArcEntity(SdoArcShape shape)
        {
            // Centre, radius and both angles are copied unchanged. The arc runs counterclockwise
            // from StartAngle to EndAngle, as Teigha arcs do.
            var ret = new Arc();
            ret.Center = ToPoint3d(shape.Center);
            ret.Radius = shape.Radius;
            ret.StartAngle = shape.StartAngle;
            ret.EndAngle = shape.EndAngle;
            ret.Color = ToEntityColor(shape.Layer.DrawColor, shape.LineColor);
            ret.LineWeight = ToLineWeight(shape.LineWidth);
            return new Entity[] { ret };
        }
        /// <summary>Circleの算出</summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private static Entity[] CreateCircleEntity(SdoCircleShape shape)
        {
            // Only centre and radius define the shape; colour and weight follow the same helpers
            // as the line.
            var ret = new Circle();
            ret.Center = ToPoint3d(shape.Center);
            ret.Radius = shape.Radius;
            ret.Color = ToEntityColor(shape.Layer.DrawColor, shape.LineColor);
            ret.LineWeight = ToLineWeight(shape.LineWidth);
            return new Entity[] { ret };
        }
        /// <summary>Ellipseの算出</summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        /// <remarks>回転時のClassBaseの[Width*Height]を[RadiusRatio*MajorAxis]に上から置くことで楕円を表現する</remarks>
        private static Entity[] CreateEllipseEntity(SdoEllipseShape shape)
        {
            // The major axis lies along the longer side at half its length, and RadiusRatio is
            // short side over long side, so it stays at most 1. Example: width 10 and height 4
            // give axis (5,0,0) and ratio 0.4; width 2 and height 8 give (0,4,0) and 0.25; equal
            // sides give ratio 1.
            var ret = new Ellipse();
            Vector3d majorAxis = default;
            var radiusRatio = 1.0;
            if (shape.Width >= shape.Height)
            {
                majorAxis = new Vector3d(shape.Width / 2.0, 0, 0);
                radiusRatio = shape.Height / shape.Width;
            }
            else
            {
                majorAxis = new Vector3d(0, shape.Height / 2.0, 0);
                radiusRatio = shape.Width / shape.Height;
            }
            // A non-zero angle turns the major axis about Z by AngleRadians. The centre is the
            // region centre, and the parameter span 0 to 2π draws the full ellipse.
            if (shape.Angle != 0.0)
            {
                majorAxis = majorAxis.RotateBy(shape.AngleRadians, Vector3d.ZAxis);

            }
            ret.Set(ToPoint3d(shape.RectRegion.Center), Vector3d.ZAxis, majorAxis, radiusRatio, 0, Math.PI * 2);
            ret.Color = ToEntityColor(shape.Layer.DrawColor, shape.LineColor);
            ret.LineWeight = ToLineWeight(shape.LineWidth);
            return new Entity[] { ret };
        }
        /// <summary>Polylineの算出</summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private static Entity[] CreatePolylineEntity(SdoShape shape)
        {
            // The shape's WorkDatas become the vertices, its Closed flag closes the outline, and
            // its line settings become colour and weight.
            return CreatePolylineEntity(shape.WorkDatas, shape.Closed, shape.Layer.DrawColor, shape.LineColor, shape.LineWidth, shape.ConstantWidth, shape.FillDraw, shape.FillColor);
        }
        /// <summary>文字線・ドロワー線のPolylineの算出</summary>
        /// <param name="points"></param>
        /// <param name="isClosed"></param>
        /// <param name="layerDrawColor"></param>
        /// <param name="lineColor"></param>
        /// <param name="lineWidth"></param>
        /// <param name="constantWidth"></param>
        /// <param name="isFill"></param>
        /// <param name="fillColor"></param>
        /// <returns></returns>
        /// <remarks>この機能を使った処理においては、isFillの処理は隠している</remarks>
        private static Entity[] CreatePolylineEntity(SdoPointCollection points, bool isClosed, System.Drawing.Color layerDrawColor, System.Drawing.Color lineColor, float lineWidth, double constantWidth, bool isFill, System.Drawing.Color fillColor)
        {
            // Vertices are appended in order at Z 0. When constantWidth is non-zero, each vertex
            // gets that start and end width; 0 leaves the default width.
            var ret = new List<Entity>();

            var polyline = new Polyline2d();
            for (var n = 0; n <= points.Count - 1; n++)
            {
                var vertex = ToVertex2d(points.Item[n]);

                // 線の太さの限定配置
                if (constantWidth != 0)
                {
                    vertex.StartWidth = constantWidth;
                    vertex.EndWidth = constantWidth;
                }
                polyline.AppendVertex(vertex);
                // Each vertex wrapper is disposed once it has been appended.
                vertex.Dispose();
            }

            // A closed polyline also draws the segment from the last vertex back to the first.
            polyline.Closed = isClosed;
            polyline.Color = ToEntityColor(layerDrawColor, lineColor);
            polyline.LineWeight = ToLineWeight(lineWidth);
            ret.Add(polyline);
            return ret.ToArray();
        }
        /// <summary>Multiline文字列の算出</summary>
        /// <param name="shape"></param>
        /// <param name="textStyle"></param>
        /// <returns></returns>
        /// <remarks>
        /// ＜仕様＞
        /// Dbフィールドの厚み(Thickness)に反応するのは、DBTextではなく、Polylineを利用しているのか？<br />
        /// 押し出し状態に反応しない。<br />
        /// 高さが描画領域より大きい場合、縮小して表示するのはTeigha側の責務か、<br />
        /// くだらない処理を勝手に行ってくれるので、上限で縮小する処理を行う
        /// </remarks>
        private static Entity[] CreateTextEntity(SdoTextShape shape, CadPageTextStyle textStyle)
        {
            // Null or empty text gives an empty array, not null, so CreateEntitys does not fall
            // back to a polyline for it.
            var ret = new List<Entity>();

            if (shape.Text != null && shape.Text.Length != 0)
            {
                // Lines are split on CR LF only; a lone LF stays inside one DBText.
                var texts = shape.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                // The writable area is the shape rectangle minus its four margins. Example:
                // left-bottom (0,0), size 100 × 30, margins 2 left and right and 1 top and bottom
                // give collectPosition (2,1), collectRightTop (98,29) and a 96 × 28 area.
                var label_Left = shape.GetLeftBottomPoint();
                var collectPosition = new SdoPoint(label_Left.X + shape.TextMarginLeft, label_Left.Y + shape.TextMarginBottom);
                var collectRightTop = new SdoPoint(label_Left.X + shape.Width - shape.TextMarginRight, label_Left.Y + shape.Height - shape.TextMarginTop);
                var collectSize = new SdoSize(collectRightTop.X - collectPosition.X, collectRightTop.Y - collectPosition.Y);
                // 縦・横比が変化しなくなった
                if (collectSize.Width <= 0)
                {
                    collectSize.Width = 1;
                }
                if (collectSize.Height <= 0)
                {
                    collectSize.Height = 1;
                }

                // 1行目を定義付けされた範囲に入れる
                var collectHeightByLine = collectSize.Height / texts.Length;
                var textHeight = shape.TextFontHeight;
                if (textHeight > collectHeightByLine)
                {
                    textHeight = collectHeightByLine;
                }
                // Without auto size, shrink-to-fit measures the whole text against the area width
                // and the capped total height, then divides back per line. Otherwise, without
                // shrink-to-fit, the line pitch becomes the font height itself and the glyph
                // height 0.925 of it.
                if (shape.TextNonAutoSize)
                {
                    if (shape.TextShrinkToFit)
                    {
                        textHeight = GetTextSizeForShrinkToFit(shape.Text, shape.TextFontName, collectSize.Width, textHeight * texts.Length).Height / texts.Length;
                    }
                    else
                    {
                        //Sdoの寸法で描画範囲より大きい場合の縦幅取得
                        collectHeightByLine = shape.TextFontHeight;
                        //DB縦幅論理変更上で発生する、縦幅調整
                        textHeight = (shape.TextFontHeight * 0.925);
                    }
                }
                // SdoRectanable.TextSize(Width、Height)は1行目のサイズ
                //テキスト高さを、1.0scale値から、DB値への補正
                textHeight = (textHeight * 0.75);

                // The final 0.75 factor applies on every path; with auto size, font 12 in 14-high
                // slots becomes 9. centerBestPosition is half the block height and is used by
                // Middle alignment; 2 lines at pitch 14 give 14.
                var centerBestPosition = collectHeightByLine * ((double)texts.Length / 2.0);            //SdoRectanbleの位置が中央振り分けで影響を受ける
                for (var n = 0; n <= texts.Length - 1; n++)
                {
                    var dbText = new DBText();
                    dbText.TextString = texts[n];
                    dbText.Height = textHeight;

                    var newText_Left = new SdoPoint();

                    newText_Left.X = collectPosition.X;
                    if (shape.TextNonAutoSize == false)
                        newText_Left.Y = collectRightTop.Y - (collectHeightByLine * (n + 1));
                    else
                    {
                        // 与えられた情報を加味した配置情報の算出

                        switch (shape.TextVAligin)
                        {
                            case SdoTextVAlignTypes.Top: newText_Left.Y = collectRightTop.Y - collectHeightByLine * (n + 1); break;
                            case SdoTextVAlignTypes.Middle: newText_Left.Y = shape.RectRegion.Center.Y - centerBestPosition - (collectHeightByLine * n); break;
                            case SdoTextVAlignTypes.Bottom: newText_Left.Y = collectPosition.Y + (collectHeightByLine * (texts.Length - n - 1)); break;
                        }
                    }

                    // newText_Center is the line's left-bottom raised by half the spare pitch,
                    // which centres the glyph box in its slot; with pitch 14 and height 9 it moves
                    // up 2.5. It becomes the DBText Position.
                    var newText_Center = newText_Left;
                    newText_Center.Offset(0, ((collectHeightByLine - textHeight) / 2));
                    var newText_AlignmentPoint = new SdoPoint();
                    // For single-line text, the justification starts from the pin type and the
                    // alignment point from the pin. The branches below replace them depending on
                    // auto size and on whether the shape has a positive size.
                    if (shape.IsMultiLineText == false)
                    {
                        dbText.Justify = ToAttachment(shape.PinType);
                        newText_AlignmentPoint = shape.Pin;     //テキストを描くだけなら　DB.TextStringの仕様でTeighaが勝手にやってくれる

                        if (shape.TextNonAutoSize)
                        {
                            //領域に対するテキスト位置取得の為に、追加で処理する

                            if (shape.Width > 0 && shape.Height > 0)
                            {
                                switch (shape.TextVAligin)
                                {
                                    case SdoTextVAlignTypes.Top:
                                        newText_AlignmentPoint.Y = newText_Left.Y + (collectHeightByLine + textHeight) / 2.0;
                                        dbText.VerticalMode = TextVerticalMode.TextTop;
                                        break;
                                    case SdoTextVAlignTypes.Middle:
                                        newText_AlignmentPoint.Y = newText_Left.Y + (collectHeightByLine) / 2.0;
                                        dbText.VerticalMode = TextVerticalMode.TextVerticalMid;
                                        break;
                                    case SdoTextVAlignTypes.Bottom:
                                        newText_AlignmentPoint.Y = newText_Left.Y;
                                        dbText.VerticalMode = TextVerticalMode.TextBottom;
                                        break;
                                }
                                switch (shape.TextHAligin)
                                {
                                    case SdoTextHAlignTypes.Left:
                                        newText_AlignmentPoint.X = newText_Left.X;
                                        switch (shape.TextVAligin)
                                        {
                                            case SdoTextVAlignTypes.Top: dbText.Justify = AttachmentPoint.TopLeft; break;
                                            case SdoTextVAlignTypes.Middle: dbText.Justify = AttachmentPoint.MiddleLeft; break;
                                            // With BaseLeft, a DBText is placed by Position rather
                                            // than AlignmentPoint, so Position is set to the
                                            // alignment point as well.
                                            case SdoTextVAlignTypes.Bottom: dbText.Justify = AttachmentPoint.BaseLeft; newText_Center = newText_AlignmentPoint; break;
                                        }
                                        break;
                                    case SdoTextHAlignTypes.Center:
                                        newText_AlignmentPoint.X = label_Left.X + shape.Width / 2.0;
                                        switch (shape.TextVAligin)
                                        {
                                            case SdoTextVAlignTypes.Top: dbText.Justify = AttachmentPoint.TopCenter; break;
                                            case SdoTextVAlignTypes.Middle: dbText.Justify = AttachmentPoint.MiddleCenter; break;
                                            case SdoTextVAlignTypes.Bottom: dbText.Justify = AttachmentPoint.BaseCenter; break;
                                        }
                                        break;
                                    case SdoTextHAlignTypes.Right:
                                        newText_AlignmentPoint.X = collectRightTop.X;
                                        switch (shape.TextVAligin)
                                        {
                                            case SdoTextVAlignTypes.Top: dbText.Justify = AttachmentPoint.TopRight; break;
                                            case SdoTextVAlignTypes.Middle: dbText.Justify = AttachmentPoint.MiddleRight; break;
                                            case SdoTextVAlignTypes.Bottom: dbText.Justify = AttachmentPoint.BaseRight; break;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                //Sdoで取得している左下接続点を、DBのText.AlignmentPointと同定して、計算する
                                newText_AlignmentPoint.Y = GetAlignmentPointYForPinType(shape.PinType, newText_Left, collectHeightByLine, textHeight);
                                // Zero-size shapes are placed by pin type instead. The pin's
                                // vertical part gives Y through GetAlignmentPointYForPinType and
                                // picks Top, Middle or Base justification, while the text
                                // alignment picks X.
                                switch (shape.TextHAligin)
                                {
                                    case SdoTextHAlignTypes.Left:
                                        newText_AlignmentPoint.X = newText_Left.X;
                                        switch (shape.PinType)
                                        {
                                            case SdoShapePinTypes.Left:
                                            case SdoShapePinTypes.Center:
                                            case SdoShapePinTypes.Right:
                                                dbText.Justify = AttachmentPoint.TopLeft; break;
                                            case SdoShapePinTypes.LeftCenter:
                                            case SdoShapePinTypes.CenterCenter:
                                            case SdoShapePinTypes.RightCenter:
                                                dbText.Justify = AttachmentPoint.MiddleLeft; break;
                                            case SdoShapePinTypes.LeftBottom:
                                            case SdoShapePinTypes.CenterBottom:
                                            case SdoShapePinTypes.RightBottom:
                                                dbText.Justify = AttachmentPoint.BaseLeft; newText_Center = newText_AlignmentPoint; break;
                                        }
                                        break;
                                    case SdoTextHAlignTypes.Center:
                                        newText_AlignmentPoint.X = label_Left.X + shape.Width / 2.0;
                                        switch (shape.PinType)
                                        {
                                            case SdoShapePinTypes.Left:
                                            case SdoShapePinTypes.Center:
                                            case SdoShapePinTypes.Right:
                                                dbText.Justify = AttachmentPoint.TopCenter; break;
                                            case SdoShapePinTypes.LeftCenter:
                                            case SdoShapePinTypes.CenterCenter:
                                            case SdoShapePinTypes.RightCenter:
                                                dbText.Justify = AttachmentPoint.MiddleCenter; break;
                                            case SdoShapePinTypes.LeftBottom:
                                            case SdoShapePinTypes.CenterBottom:
                                            case SdoShapePinTypes.RightBottom:
                                                dbText.Justify = AttachmentPoint.BaseCenter; break;
                                        }
                                        break;
                                    case SdoTextHAlignTypes.Right:
                                        newText_AlignmentPoint.X = collectRightTop.X;
                                        switch (shape.PinType)
                                        {
                                            case SdoShapePinTypes.Left:
                                            case SdoShapePinTypes.Center:
                                            case SdoShapePinTypes.Right:
                                                dbText.Justify = AttachmentPoint.TopRight; break;
                                            case SdoShapePinTypes.LeftCenter:
                                            case SdoShapePinTypes.CenterCenter:
                                            case SdoShapePinTypes.RightCenter:
                                                dbText.Justify = AttachmentPoint.MiddleRight; break;
                                            case SdoShapePinTypes.LeftBottom:
                                            case SdoShapePinTypes.CenterBottom:
                                            case SdoShapePinTypes.RightBottom:
                                                dbText.Justify = AttachmentPoint.BaseRight; break;
                                        }
                                        break;

                                    // An unrecognised text alignment takes X from the pin type and
                                    // keeps the pin-based justification set earlier.
                                    default:
                                        newText_AlignmentPoint.X = GetAlignmentPointXForPinType(shape.PinType, newText_Left, collectRightTop, label_Left, shape.Width);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            //Sdoで取得している左下接続点を、DBのText.AlignmentPointと同定して、計算する
                            newText_AlignmentPoint.X = GetAlignmentPointXForPinType(shape.PinType, newText_Left, collectRightTop, label_Left, shape.Width);
                            // With auto size, both coordinates come from the pin type and Justify
                            // stays as ToAttachment set it, so the pin's side fixes where the text
                            // hangs.
                            newText_AlignmentPoint.Y = GetAlignmentPointYForPinType(shape.PinType, newText_Left, collectHeightByLine, textHeight);
                        }
                    }
                    else
                    {
                        //Label(1行)で使いまわす
                        newText_AlignmentPoint = newText_Left;
                        // Multi-line text is baseline-justified. Each line's point is its centred
                        // slot position, with X moved to the area left, the shape centre or the
                        // area right by the horizontal alignment.
                        newText_AlignmentPoint.Offset(0, ((collectHeightByLine - textHeight) / 2));
                        switch (shape.TextHAligin)
                        {
                            case SdoTextHAlignTypes.Left:
                                dbText.Justify = AttachmentPoint.BaseLeft;
                                newText_AlignmentPoint.X = newText_Left.X;
                                break;
                            case SdoTextHAlignTypes.Center:
                                dbText.Justify = AttachmentPoint.BaseCenter;
                                newText_AlignmentPoint.X = label_Left.X + shape.Width / 2.0;
                                break;
                            case SdoTextHAlignTypes.Right:
                                dbText.Justify = AttachmentPoint.BaseRight;
                                newText_AlignmentPoint.X = collectRightTop.X;
                                break;
                        }
                    }
                    // Both points turn about the pin, so the whole block rotates rigidly, and the
                    // DBText's own rotation is set to the same angle.
                    if (shape.Angle != 0.0)
                    {
                        newText_AlignmentPoint.Rotation(shape.Pin, shape.AngleRadians);
                        newText_Center.Rotation(shape.Pin, shape.AngleRadians);

                    }

                    dbText.AlignmentPoint = ToPoint3d(newText_AlignmentPoint);
                    dbText.Position = ToPoint3d(newText_Center);
                    dbText.Rotation = shape.AngleRadians;

                    // The style is applied only when one was found for the font name.
                    if (textStyle != null)
                    {
                        dbText.TextStyleId = textStyle.ObjectId;
                    }
                    ret.Add(dbText);
                }
                // The frame and the drawer line are appended after the text as extra polylines in
                // the same array, both with zero constant width. The drawer line is always open
                // and unfilled.
                if (shape.LineDraw)
                {
                    ret.AddRange(CreatePolylineEntity(shape.WorkDatas, shape.Closed, shape.Layer.DrawColor, shape.LineColor, shape.LineWidth, 0, shape.FillDraw, shape.FillColor));
                }
                if (shape.TextDrawerLineDraw)
                {
                    ret.AddRange(CreatePolylineEntity(shape.TextDrawerLinePoints, false, shape.Layer.DrawColor, shape.TextDrawerLineColor, shape.TextDrawerLineWidth, 0, false, System.Drawing.Color.Empty));
                }
            }
            return ret.ToArray();
        }

        /// <summary>指定基点位置におけるAlignmentPointのX座標</summary>
        /// <param name="pinType">基点位置</param>
        /// <param name="lineLeftBottom">該当行位置での左下座標。1行の場合は、直線の左下の座標、注釈線の場合、注釈線寸法で、文字のSizeではない。</param>
        /// <param name="allTextAreaRightTop">ラベルの中の文字の書き込みの領域の右上座標</param>
        /// <param name="allLeftBottom">文字が含まれる領域の左下座標(回転はLeftPointを基準に判定する為、点は矩形の左下とは限らない)。1行の場合は、文字の左下の座標、注釈線の場合、直線の左下の座標。</param>
        /// <param name="shapeWidth">描画図形の横幅</param>
        /// <returns>AlignmentPointのX座標。但し、回転不足分の微調整、Y座標が、(私のオリジナルで恒久的に決め打ちしている)LineMarginを含んでいる。<br />
        /// その為、DBの厳定なAlignmentPointではない。</returns>
        private static double GetAlignmentPointXForPinType(SdoShapePinTypes pinType, SdoPoint lineLeftBottom, SdoPoint allTextAreaRightTop, SdoPoint allLeftBottom, double shapeWidth)
        {
            // Left pins take the line's left X, centre pins the shape's horizontal centre, and
            // right pins the area's right edge; other values return 0. Example: left X 0, width
            // 100 and area right 98 give 0, 50 and 98.
            double ret = default;
            switch (pinType)
            {
                case SdoShapePinTypes.Left:
                case SdoShapePinTypes.LeftCenter:
                case SdoShapePinTypes.LeftBottom:
                    ret = lineLeftBottom.X; break;
                case SdoShapePinTypes.Center:
                case SdoShapePinTypes.CenterCenter:
                case SdoShapePinTypes.CenterBottom:
                    ret = allLeftBottom.X + shapeWidth / 2.0; break;
                case SdoShapePinTypes.Right:
                case SdoShapePinTypes.RightCenter:
                case SdoShapePinTypes.RightBottom:
                    ret = allTextAreaRightTop.X; break;
            }
            return ret;
        }
        /// <summary>
        /// Top pins (Left, Center, Right) take the line bottom plus the average of pitch and text
        /// height. Centre pins take the slot middle, and bottom pins the line bottom itself; other
        /// values give 0. Example: bottom 15, pitch 14 and height 9 give 26.5, 22 and 15.
        /// </summary>
        private static double GetAlignmentPointYForPinType(SdoShapePinTypes pinType, SdoPoint lineLeftBottom, double textLineHeight, double textAreaHeight)
        {
            double ret = default;
            switch (pinType)
            {
                case SdoShapePinTypes.Left:
                case SdoShapePinTypes.Center:
                case SdoShapePinTypes.Right:
                    ret = lineLeftBottom.Y + (textLineHeight + textAreaHeight) / 2.0;
                    break;
                case SdoShapePinTypes.LeftCenter:
                case SdoShapePinTypes.CenterCenter:
                case SdoShapePinTypes.RightCenter:
                    ret = lineLeftBottom.Y + (textLineHeight) / 2.0;
                    break;
                case SdoShapePinTypes.LeftBottom:
                case SdoShapePinTypes.CenterBottom:
                case SdoShapePinTypes.RightBottom:
                    ret = lineLeftBottom.Y;
                    break;
            }
            return ret;
        }

        private static Entity[] CreateTextEntityOLD(SdoTextShape shape, CadPageTextStyle textStyle)
        {
            var ret = new List<Entity>();

            if (shape.Text != null && shape.Text.Length != 0)
            {
                string[] texts = shape.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                SdoPoint label_Left = shape.GetLeftBottomPoint();
                var collectPosition = new SdoPoint(label_Left.X + shape.TextMarginLeft, label_Left.Y + shape.TextMarginBottom);
                var collectRightTop = new SdoPoint(label_Left.X + shape.Width + shape.TextMarginRight, label_Left.Y + shape.Height - shape.TextMarginTop);
                var collectSize = new SdoSize(collectRightTop.X - collectPosition.X, collectRightTop.Y - collectPosition.Y);
                // 1行目を定義付けされた範囲に入れる
                if (collectSize.Width <= 0)
                {
                    collectSize.Width = 1;
                }
                if (collectSize.Height <= 0)
                {
                    collectSize.Height = 1;
                }

                // 1行目を定義付けされた範囲に入れる
                double collectHeightByLine = collectSize.Height / texts.Length;
                double textHeight = shape.TextFontHeight;
                if (textHeight > collectHeightByLine)
                {
                    textHeight = collectHeightByLine;
                }
                if (shape.TextNonAutoSize)
                {
                    if (shape.TextShrinkToFit)
                    {
                        textHeight = GetTextSizeForShrinkToFit(shape.Text, shape.TextFontName, collectSize.Width, textHeight * texts.Length).Height / texts.Length;
                    }
                    else
                    {
                        //Sdoの寸法で描画範囲より大きい場合の縦幅取得
                        collectHeightByLine = shape.TextFontHeight;
                        //DB縦幅論理変更上で発生する、縦幅調整
                        textHeight = (shape.TextFontHeight * 0.925);
                    }
                }
                // SdoRectanable.TextSize(Width、Height)は1行目のサイズ
                //テキスト高さを、1.0scale値から、DB値への補正
                textHeight = (textHeight * 0.75);

                for (int n = 0; n <= texts.Length - 1; n++)
                {
                    var dbText = new DBText();
                    dbText.TextString = texts[n];
                    dbText.Height = textHeight;
                    var baseLeftPosition = new SdoPoint();

                    baseLeftPosition.X = collectPosition.X;

                    if (!shape.TextNonAutoSize)
                        baseLeftPosition.Y = collectRightTop.Y - (collectHeightByLine * (n + 1));
                    else
                    {
                        switch (shape.TextVAligin)
                        {
                            case SdoTextVAlignTypes.Top: baseLeftPosition.Y = collectRightTop.Y - (collectHeightByLine * (n + 1)); break;
                            case SdoTextVAlignTypes.Middle: baseLeftPosition.Y = collectRightTop.Y - (collectHeightByLine * (n + 1)); break;
                            case SdoTextVAlignTypes.Bottom: baseLeftPosition.Y = collectPosition.Y + (collectHeightByLine * (texts.Length - n - 1)); break;
                        }
                    }

                    SdoPoint baseCenterPosition = baseLeftPosition;
                    baseCenterPosition.Offset(0, ((collectHeightByLine - textHeight) / 2));
                    SdoPoint alignmentPoint = new SdoPoint();
                    if (shape.IsMultiLineText == false)
                    {
                        dbText.Justify = ToAttachment(shape.PinType);
                        alignmentPoint = shape.Pin;

                        switch (shape.PinType)
                        {
                            case SdoShapePinTypes.Left:
                            case SdoShapePinTypes.Center:
                            case SdoShapePinTypes.Right:
                                alignmentPoint.Y = baseLeftPosition.Y + (collectHeightByLine + textHeight) / 2.0;
                                break;
                            case SdoShapePinTypes.LeftCenter:
                            case SdoShapePinTypes.CenterCenter:
                            case SdoShapePinTypes.RightCenter:
                                alignmentPoint.Y = baseLeftPosition.Y + (collectHeightByLine) / 2.0;
                                break;
                            case SdoShapePinTypes.LeftBottom:
                            case SdoShapePinTypes.CenterBottom:
                            case SdoShapePinTypes.RightBottom:
                                alignmentPoint.Y = baseLeftPosition.Y;
                                break;
                        }
                        if (shape.TextNonAutoSize)
                        {
                            switch (shape.TextHAligin)
                            {
                                case SdoTextHAlignTypes.Left:
                                    alignmentPoint.X = baseLeftPosition.X;
                                    switch (shape.PinType)
                                    {
                                        case SdoShapePinTypes.Left:
                                        case SdoShapePinTypes.Center:
                                        case SdoShapePinTypes.Right:
                                            dbText.Justify = AttachmentPoint.TopLeft; break;
                                        case SdoShapePinTypes.LeftCenter:
                                        case SdoShapePinTypes.CenterCenter:
                                        case SdoShapePinTypes.RightCenter:
                                            dbText.Justify = AttachmentPoint.MiddleLeft; break;
                                        case SdoShapePinTypes.LeftBottom:
                                        case SdoShapePinTypes.CenterBottom:
                                        case SdoShapePinTypes.RightBottom:
                                            dbText.Justify = AttachmentPoint.BaseLeft; break;
                                    }
                                    break;
                                case SdoTextHAlignTypes.Center:
                                    alignmentPoint.X = label_Left.X + shape.Width / 2.0;
                                    switch (shape.PinType)
                                    {
                                        case SdoShapePinTypes.Left:
                                        case SdoShapePinTypes.Center:
                                        case SdoShapePinTypes.Right:
                                            dbText.Justify = AttachmentPoint.TopMid; break;
                                        case SdoShapePinTypes.LeftCenter:
                                        case SdoShapePinTypes.CenterCenter:
                                        case SdoShapePinTypes.RightCenter:
                                            dbText.Justify = AttachmentPoint.MiddleMid; break;
                                        case SdoShapePinTypes.LeftBottom:
                                        case SdoShapePinTypes.CenterBottom:
                                        case SdoShapePinTypes.RightBottom:
                                            dbText.Justify = AttachmentPoint.BaseMid; break;
                                    }
                                    break;
                                case SdoTextHAlignTypes.Right:
                                    alignmentPoint.X = collectRightTop.X;
                                    switch (shape.PinType)
                                    {
                                        case SdoShapePinTypes.Left:
                                        case SdoShapePinTypes.Center:
                                        case SdoShapePinTypes.Right:
                                            dbText.Justify = AttachmentPoint.TopRight; break;
                                        case SdoShapePinTypes.LeftCenter:
                                        case SdoShapePinTypes.CenterCenter:
                                        case SdoShapePinTypes.RightCenter:
                                            dbText.Justify = AttachmentPoint.MiddleRight; break;
                                        case SdoShapePinTypes.LeftBottom:
                                        case SdoShapePinTypes.CenterBottom:
                                        case SdoShapePinTypes.RightBottom:
                                            dbText.Justify = AttachmentPoint.BaseRight; break;
                                    }
                                    break;

                            }
                        }
                    }
                    else
                    {
                        alignmentPoint = baseCenterPosition;
                        switch (shape.TextHAligin)
                        {
                            case SdoTextHAlignTypes.Left: dbText.Justify = AttachmentPoint.BaseLeft; alignmentPoint.X = baseLeftPosition.X; break;
                            case SdoTextHAlignTypes.Center: dbText.Justify = AttachmentPoint.BaseCenter; alignmentPoint.X = label_Left.X + shape.Width / 2.0; break;
                            case SdoTextHAlignTypes.Right: dbText.Justify = AttachmentPoint.BaseRight; alignmentPoint.X = collectRightTop.X; break;
                        }
                    }
                    if (shape.Angle != 0.0)
                    {
                        alignmentPoint.Rotation(shape.Pin, shape.AngleRadians);
                        baseCenterPosition.Rotation(shape.Pin, shape.AngleRadians);

                    }
                    dbText.AlignmentPoint = ToPoint3d(alignmentPoint);
                    dbText.Position = ToPoint3d(baseCenterPosition);
                    dbText.Rotation = shape.AngleRadians;

                    if (textStyle != null)
                    {
                        dbText.TextStyleId = textStyle.ObjectId;
                    }

                    ret.Add(dbText);
                }
                if (shape.LineDraw)
                {
                    ret.AddRange(CreatePolylineEntity(shape.WorkDatas, shape.Closed, shape.Layer.DrawColor, shape.LineColor, shape.LineWidth, 0, shape.FillDraw, shape.FillColor));
                }
                if (shape.TextDrawerLineDraw)
                {
                    ret.AddRange(CreatePolylineEntity(shape.TextDrawerLinePoints, false, shape.Layer.DrawColor, shape.TextDrawerLineColor, shape.TextDrawerLineWidth, 0, false, System.Drawing.Color.Empty));
                }
            }
            return ret.ToArray();
        }

        /// <summary>該当する縦幅・横幅の中に収まる文字列の大きさを算出する</summary>
        /// <param name="text">行文字列</param>
        /// <param name="fontName"></param>
        /// <param name="width">指定図形の横幅</param>
        /// <param name="height">指定図形の縦幅</param>
        /// <returns>算出できた場合は合致する文字列の大きさ、該当する文字列の大きさが無い場合はwidth、height(Single)</returns>
        /// <remarks>
        /// ＜Teigha＞
        /// 基準となる文字サイズ
        /// </remarks>
        private static SdoSize GetTextSizeForShrinkToFit(string text, string fontName, double width, double height)
        {
            //出力用のサイズ変数を用意
            var resultSize = new SdoSize(width, height);

            //グラフィックスオブジェクトを取得してフォントサイズを測定する
            var bitmap = new Bitmap(1, 1);
            // A 1 × 1 bitmap at 1200 DPI supplies a Graphics whose page unit is millimetres.
            // Measured sizes are therefore in the same unit as the millimetre font sizes tried
            // below.
            bitmap.SetResolution(1200, 1200);
            var formGraphics = Graphics.FromImage(bitmap);
            formGraphics.PageUnit = GraphicsUnit.Millimeter;
            // Only 90% of the box may be used. Example: a 50 × 10 box allows 45 × 9.
            var maxSize = new SizeF((float)(width * 0.9), (float)(height * 0.9));        //測定サイズが図形からはみ出たくないので、縦横10%縮小

            // 適したサイズに収まるフォントサイズを探る
            SizeF meteredSize = default;                                                //測定用
            // The font size steps down from the full height by 0.1 until the measured text fits
            // the allowance; a 10-high box tries 10, 9.9, 9.8 and so on. If nothing fits, the loop
            // simply ends and the last, smallest measurement is kept.
            for (var f = (float)height; f >= 0.1f; f -= 0.1f)
            {
                var tmpFont = new Font(fontName, f, GraphicsUnit.Millimeter) ;
                meteredSize = formGraphics.MeasureString(text, tmpFont);
                tmpFont.Dispose();
                if (meteredSize.Width <= maxSize.Width && meteredSize.Height <= maxSize.Height)
                {
                    break;      //f:描画サイズ
                }
            }

            // The result is 92.5% of the measured size. Width and height come back unchanged only
            // when no measurement was taken, as with a height below 0.1.
            if (!meteredSize.IsEmpty)
            {
                resultSize.Width = meteredSize.Width * 0.925f;
                resultSize.Height = meteredSize.Height * 0.925f;
            }
            formGraphics.Dispose();
            bitmap.Dispose();

            return resultSize;	//返却
        }

        /// <summary>該当する縦幅・横幅の中に収まる文字列の大きさを算出する</summary>
        /// <param name="text">行文字列</param>
        /// <param name="fontName"></param>
        /// <param name="width">指定図形の横幅</param>
        /// <param name="height">指定図形の縦幅</param>
        /// <returns>算出できた場合は合致する文字列の大きさ、該当する文字列の大きさが無い場合はwidth、height(Single)</returns>
        /// <remarks>
        /// ＜Teigha＞
        /// 基準となる文字サイズ
        /// </remarks>
        private static SdoSize GetTextSizeForShrinkToFitOLD(string text, string fontName, double width, double height)
        {
            // 出力用のサイズ変数を用意
            var resultSize = new SdoSize(width, height);

            // グラフィックスオブジェクトを取得してフォントサイズを測定する
            // 同じImageのDpiをもって測定を行う
            var bitmap = new Bitmap(1, 1);
            var formGraphics = Graphics.FromImage(bitmap);
            var size = new System.Drawing.Size((int)Math.Round(width), (int)Math.Round(height));
            var maxSize = RoundFontSize(Math.Min((float)(width / formGraphics.DpiX * 72), (float)(height / formGraphics.DpiX * 72)));
            var minSize = 0.75f;
            var measuredSize = new SizeF();

            // 適したサイズに収まるフォントサイズを探る
            while (maxSize > minSize)
            {
                var middle = RoundFontSize((maxSize + minSize) / 2.0f);
                var testFont = new Font(fontName, middle);
                var testSize = formGraphics.MeasureString(text, testFont, size.Width, StringFormat.GenericTypographic);
                testFont.Dispose();
                if (testSize.Width <= size.Width && testSize.Height <= size.Height)
                {
                    measuredSize = testSize;
                    minSize = middle + 0.75f;
                }
                else
                    maxSize = middle - 0.75f;
            }

            if (!measuredSize.IsEmpty)
            {
                resultSize.Width = measuredSize.Width * 0.92;
                resultSize.Height = measuredSize.Height * 0.92;
            }
            formGraphics.Dispose();
            bitmap.Dispose();

            return resultSize;	//返却
        }

        /// <summary>フォントサイズを0.75刻みに切り下げる</summary>
        private static float RoundFontSize(float fontSize)
        {
            return (float)(Math.Floor(fontSize * 100 / 75) * 75 / 100);
        }

        /// <summary>ラスタイメージの算出</summary>
        private static Entity[] CreateImageEntity(SdoImageShape shape, Dictionary<object, ShapeImageInfo> shapeImageInfoDic, Database db, string imageSaveSubFolderPath)
        {
            // The image key is read with the indexer, so the dictionary must come from
            // CreateShapeImageInfoDic for the same page, or the lookup throws. An image shape with
            // neither Image nor DivideImage returns null.
            Entity[] ret = null;
            object img = shape.Image;
            if (img is null)
                img = shape.DivideImage;
            if (img != null)
            {
                var imageInfo = shapeImageInfoDic[img];

                // The definition is created once per distinct image. The image dictionary is
                // obtained, a raster description of ImageWidth × ImageHeight in inches is
                // prepared, the picture is written as '<FileBaseName>.png' in the folder, and the
                // definition is stored in the dictionary under that base name.
                if (imageInfo.ImageDefId.IsNull)
                {
                    var dictId = RasterImageDef.CreateImageDictionary(db);
                    var dict = (DBDictionary)dictId.GetObject(OpenMode.ForWrite);
                    var imd = new RasterImageDef();
                    var size = new GIRasterImageDesc((uint)shape.ImageWidth, (uint)shape.ImageHeight, Units.Inches);

                    var filePath = Path.Combine(imageSaveSubFolderPath, imageInfo.FileBaseName + ".png");
                    System.Drawing.Image usingImage = null;
                    // A DivideImage source is merged into one Image by ToOneImage before saving.
                    if (img == (object)shape.DivideImage)
                        usingImage = shape.DivideImage.ToOneImage();
                    else
                        usingImage = shape.Image;

                    //一時ファイルへの保存
                    try
                    {
                        // The folder is created on demand. A failed write is swallowed, and the
                        // definition is then registered without a SourceFileName.
                        if (!Directory.Exists(imageSaveSubFolderPath))
                        {
                            Directory.CreateDirectory(imageSaveSubFolderPath);
                        }
                        usingImage.Save(filePath, ImageFormat.Png);
                        imd.SourceFileName = filePath;
                    }
                    catch (Exception ex)
                    {
                    }

                    imd.SetImage(size.UnmanagedObject, IntPtr.Zero, true);

                    // The returned id is cached in imageInfo, so later shapes with the same image
                    // skip this block and share the definition. The wrappers are disposed after
                    // SetAt.
                    imageInfo.ImageDefId = dict.SetAt(Path.GetFileNameWithoutExtension(filePath), imd);

                    size.Dispose();
                    imd.Dispose();
                    dict.Dispose();
                }
                var raster = new RasterImage();
                raster.SetDatabaseDefaults(db);                 // Imageが追加されているDBを示す変数を与えて、初期値を追記

                raster.ImageDefId = imageInfo.ImageDefId;
                var start_Right = new SdoPoint();
                // The image origin is its bottom-left corner. That is the pin itself for a
                // LeftBottom pin, the region's first corner when unrotated, and otherwise the pin
                // plus its offset to the LeftBottom pin.
                if (shape.PinType == SdoShapePinTypes.LeftBottom)
                    start_Right = shape.Pin;
                else if (shape.Angle == 0.0)
                    start_Right = shape.RectRegion.ToPoint1();
                else
                {
                    start_Right = shape.GetPinOffset(SdoShapePinTypes.LeftBottom);
                    start_Right.Offset(shape.Pin);
                }
                // U and V span the unrotated width and height, and the angle is applied afterwards
                // through Rotation. The ShowUnaligned flag keeps the image visible when it is not
                // aligned with the axes.
                raster.Orientation = new CoordinateSystem3d(ToPoint3d(start_Right), new Vector3d(shape.Width, 0, 0), new Vector3d(0, shape.Height, 0));
                raster.DisplayOptions = ImageDisplayOptions.Show | ImageDisplayOptions.ShowUnaligned;
                raster.Rotation = shape.AngleRadians;
                ret = new Entity[] { raster };
            }

            return ret;
        }
        #endregion

        #region ラスタ画像用Entity図面ファイル保存
        /// <summary>全体をMemory上から落として、図面ファイルを作成して、図面ファイルが構成するヒミツのテクニック的なやつ</summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="destFilePath"></param>
        /// <returns></returns>
        private static Exception UpdateFile(string sourceFilePath, string destFilePath)
        {
            Exception ret = null;
            FileStream sourceFile = null;
            FileStream destFile = null;
            try
            {
                sourceFile = System.IO.File.OpenRead(sourceFilePath);
                destFile = System.IO.File.OpenWrite(destFilePath);
                if (sourceFile != null)
                {

                    int readSize;
                    byte[] buf = new byte[4096 + 1];
                    while (true)
                    {
                        readSize = sourceFile.Read(buf, 0, 4096);
                        if (readSize == 0)
                        {
                            break;
                        }
                        destFile.Write(buf, 0, readSize);
                        if (readSize < 4096)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ret = ex;
            }
            try
            {
                if (sourceFile != null)
                {
                    sourceFile.Close();
                }
                if (destFile != null)
                {
                    destFile.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return ret;
        }
        #endregion

        #region 削除系
        /// <summary>一時ファイル削除</summary>
        /// <param name="filePath">削除するファイルのパス</param>
        /// <returns>削除したら True を、失敗したら False を返す</returns>
        private static bool TryDeleteFile(string filePath)
        {
            // Returns true for a null path and for a missing file, and false only when the delete
            // throws; callers never see the cause. Example: deleting an already removed path gives
            // true.
            bool ret = true;
            if (filePath != null)
            {
                try
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }
                catch (Exception ex)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>一時ディレクトリ削除</summary>
        /// <param name="dirPath">削除するディレクトリのパス</param>
        /// <returns>削除したら True を、失敗したら False を返す</returns>
        private static bool TryDeleteDirectry(string dirPath)
        {
            // Deletes the directory recursively. A null or missing directory counts as success,
            // and any exception gives false.
            var ret = true;
            if (dirPath != null)
            {
                try
                {
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath, true);
                    }
                }
                catch (Exception ex)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>Byte配列データからCadPageDataを復元する</summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static CadPageData FromBytes(byte[] bytes)
        {
            // The bytes are written to a temporary file and loaded through the public LoadFile,
            // which copies them again to its own temporary file, so this one can be deleted at the
            // end. Any failure disposes the half-built object and returns null instead of
            // throwing.
            CadPageData ret = null;
            Exception error = null;
            string filePath = null;
            try
            {
                filePath = Path.GetTempFileName();
                System.IO.File.WriteAllBytes(filePath, bytes);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error is null)
            {
                // The parameterless constructor gives the new object its own Database, which
                // LoadFile replaces on success.
                ret = new CadPageData();
                error = ret.LoadFile(filePath);
            }
            if (error != null)
            {
                if (ret != null)
                {
                    ret.Dispose();
                    ret = null;
                }
            }
            TryDeleteFile(filePath);
            return ret;
        }
        #endregion

        #region 領域内Entity削除
        /// <summary>指定した図形、TeighaEntityType種類を削除する</summary>
        /// <param name="rect">対象図形(四角のみ)</param>
        /// <param name="isOverlap">
        /// 対象図形　含有：True
        /// 対象図形　重複：False
        /// </param>
        /// <param name="entityTypes">TeighaEntityType一覧</param>
        public void RemoveEntitys(SdoRectRegion rect, bool isOverlap, IEnumerable<CadPageConverter.TeighaEntityTypes> entityTypes)
        {
            // Runs the rectangle overload in a transaction of its own and commits it.
            var ta = new CadPageTransaction(_database.TransactionManager.StartTransaction());
            RemoveEntitys(rect, isOverlap, entityTypes, ta);
            ta.Commit();
        }

        /// <summary>指定した図形、TeighaEntityType種類を削除する</summary>
        /// <param name="rect">対象図形(四角のみ)</param>
        /// <param name="isOverlap">
        /// 対象図形　含有：True
        /// 対象図形　重複：False
        /// </param>
        /// <param name="entityTypes">TeighaEntityType一覧</param>
        /// <param name="cadTa"></param>
        public void RemoveEntitys(SdoRectRegion rect, bool isOverlap, IEnumerable<CadPageConverter.TeighaEntityTypes> entityTypes, CadPageTransaction cadTa)
        {
            // CadPageConverter fills a dictionary of entity lists keyed by string. The lists are
            // flattened and removed together, so the grouping has no effect on what is removed.
            var entityDic = new Dictionary<string, IList<CadEntityInfo>>();
            CadPageConverter.GetAllEntityInfoDictionary(this, rect, isOverlap, entityTypes, ref entityDic);

            var entityList = new List<CadEntityInfo>();
            foreach (var x in entityDic.Keys)
                entityList.AddRange(entityDic[x]);
            RemoveEntitys(entityList, cadTa);
        }
        /// <summary>該当する Entity を削除する</summary>
        /// <param name="entityDic">該当する Entity</param>
        public void RemoveEntitys(List<CadEntityInfo> entityDic)
        {
            //Transaction生成
            var ta = new CadPageTransaction(_database.TransactionManager.StartTransaction());

            //エンティティの削除
            RemoveEntitys(entityDic, ta);

            //Transactionを保存終了
            ta.Commit();
        }

        /// <summary>該当する Entity を削除する</summary>
        /// <param name="entityDic">該当する Entity</param>
        public void RemoveEntitys(List<CadEntityInfo> entityDic, CadPageTransaction cadTa)
        {
            //Transactionクラス取得
            var ta = cadTa.Ta;

            //DBオブジェクトの削除
            using (var purgeIds = new ObjectIdCollection())
            {
                // Each listed id is opened through the caller's transaction. A live entity with an
                // owning block is erased, and every entity found erased afterwards, including one
                // erased earlier, is collected.
                foreach(var entityInfo in entityDic)
                {
                    var id = entityInfo.ObjectId;
                    using (var entity =(Entity)ta.GetObject(id,OpenMode.ForRead))
                    {
                        if(!entity.IsErased)
                        {
                            //Blockの属性情報からblockのIDを取得し,削除フラグをオンにする
                            if(!entity.BlockId.IsNull)
                            {
                                // The entity was opened for read, so it is upgraded to write
                                // before Erase.
                                entity.UpgradeOpen();
                                entity.Erase();
                            }
                        }
                        if(entity.IsErased)
                        {
                            purgeIds.Add(id);
                        }
                    }
                }
                // The collected ids go to Database.Purge while the caller's transaction is still
                // open.
                _database.Purge(purgeIds);
            }
        }
        #endregion

        #region Teigha色をEntityと同色に変える（BYBLOCKとBYLAYERのみ対応）
        /// <summary>色情報をBYLATERに合わせる</summary>
        public void ChangeEntityColorToIsByLayers()
        {
            //Transaction生成
            var ta = new CadPageTransaction(_database.TransactionManager.StartTransaction());

            ChangeEntityColorToIsByLayers(ta);

            //Transactionを保存終了
            ta.Commit();
        }

        /// <summary>色情報をBYLATERに合わせる</summary>
        public void ChangeEntityColorToIsByLayers(CadPageTransaction cadTa)
        {
            //Transactionクラス取得
            Transaction ta;

            // Does nothing once the Database is gone. Otherwise every object in model space is
            // opened for write as an Entity and its colour set to ByLayer, index 256. Paper-space
            // and block-definition contents keep their colours.
            if (_database != null)
            {
                ta = cadTa.Ta;

                //Database からBlockTableを取得
                using (var blkTbl = (BlockTable)ta.GetObject(_database.BlockTableId, OpenMode.ForWrite))
                {
                    //BlockTable からBlockTableRecordを取得
                    var blkTblRecId = blkTbl[BlockTableRecord.ModelSpace];
                    using (var blkTblRec = (BlockTableRecord)ta.GetObject(blkTblRecId, OpenMode.ForWrite))
                    {
                        //BlockTableRecord 内のオブジェクトを検証
                        foreach (var objId in blkTblRec)
                        {
                            using (var ent = (Entity)ta.GetObject(objId, OpenMode.ForWrite))
                            {
                                ent.Color = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 256);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 登録されている図形を分解する

        /// <summary>登録されている図形を分解する(BlockReferenceのみ)</summary>
        /// <remarks>
        /// 分解対象の図形は、BlockReferenceのみ対象である。
        /// DWGファイルで作成されていたプロパティを継承して、基の図形に持たせている。
        /// 属性情報は、決められた属性だけ持っているBlockReferenceにしか登録できない。
        /// </remarks>
        public void Explode()
        {
            //Transaction生成
            var ta = new CadPageTransaction(_database.TransactionManager.StartTransaction());

            //図形の分解
            Explode(ta);

            //Transactionを保存終了
            ta.Commit();
        }

        /// <summary>登録されている図形を分解する(BlockReferenceのみ)</summary>
        /// <remarks>
        /// 分解対象の図形は、BlockReferenceのみ対象である。
        /// DWGファイルで作成されていたプロパティを継承して、基の図形に持たせている。
        /// 属性情報は、決められた属性だけ持っているBlockReferenceにしか登録できない。
        /// </remarks>
        public void Explode(CadPageTransaction cadTa)
        {
            //Transactionクラス取得
            var ta = cadTa.Ta;

            //図形の分解
            using (var blkTabl = (BlockTable)ta.GetObject(_database.BlockTableId, OpenMode.ForWrite))
            {
                // BlockTable 内の全ての BlockTableRecord を検証
                var allExploded = false;
                // Exploding can bring nested block references into model space, so the scan
                // repeats until a pass finds no live reference with extents. References without
                // Bounds are never exploded and do not keep the loop going.
                while (allExploded == false)
                {
                    //BlockTable 内の ModelSpace に存在する全てのオブジェクトを検証
                    using (var blkTablRec = (BlockTableRecord)ta.GetObject(blkTabl[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                    {
                        var aIds = new ObjectIdCollection();
                        foreach (var objId in blkTablRec)
                        {
                            //図形情報取得
                            using (var ent = (Entity)ta.GetObject(objId, OpenMode.ForRead))
                            {
                                if (ent is BlockReference blkRef && !blkRef.IsErased)
                                {
                                    if (blkRef.Bounds.HasValue)
                                    {
                                        //BlockReference クラスの場合、
                                        //ModelSpace の ObjectIDを記録用テーブルへ登録
                                        aIds.Add(blkRef.Id);
                                    }
                                }
                            }
                        }
                        //登録Id_0件:図形を全て処理した
                        if (aIds.Count == 0)
                        {
                            allExploded = true;
                            return;
                        }

                        //登録Id_処理:図形の分解・削除等
                        foreach (ObjectId id in aIds)
                        {
                            // Before exploding, the definition's entities receive the reference's
                            // resolved colour, linetype, line weight and layer through
                            // ChangeEntityPropertyByEntity. Because the definition is shared, the
                            // first reference processed settles those properties for later
                            // references of the same block.
                            using (Entity ent1 = (Entity)ta.GetObject(id, OpenMode.ForWrite))
                            {
                                var blkRef = (BlockReference)ent1;

                                //プロパティを継承
                                ChangeEntityPropertyByEntity(ta, blkRef);
                                var blkDefId = blkRef.BlockTableRecord;
                                // ネストしてるので、子供ブロックの図形を分解 OwnerSpaceへ
                                using (var blkDef = (BlockTableRecord)blkDefId.GetObject(OpenMode.ForRead))
                                {
                                    // A reference whose external file was not found is not
                                    // exploded, but it is still erased below, so its contents
                                    // never reach model space.
                                    if (blkDef.XrefStatus != XrefStatus.FileNotFound)
                                    {
                                        blkRef.ExplodeToOwnerSpace();
                                    }
                                }
                                //分解済のブロックを削除
                                if (!blkRef.IsErased)
                                {
                                    // ExplodeToOwnerSpace leaves the reference itself in place, so
                                    // it is erased explicitly; the IsErased check avoids a second
                                    // erase.
                                    blkRef.Erase();
                                }
                            }
                        }
                        //登録Id_パージ
                        _database.Purge(aIds);
                        aIds.Dispose();
                    }
                }
            }
        }
        #endregion

        #region DeepCopy

        /// <summary>Database抜きの、状態のDeepCopy</summary>
        /// <returns></returns>
        public CadPageData DeepClone()
        {
            // The copy is made by saving to a temporary DWG in 2018 format and loading it into a
            // new CadPageData with its own Database. SaveFile first writes pending selector edits
            // into this drawing as well. Save or load errors are rethrown after the half-built
            // copy is disposed, and the temporary file is always deleted.
            CadPageData ret = null;
            string tempPath = Path.GetTempFileName();
            try
            {
                var saveError = this.SaveFile(tempPath, FileFormats.DWG, FileVersions.AC2018, false);
                if (saveError != null)
                {
                    throw saveError;
                }
                ret = new CadPageData();
                var loadError = ret.LoadFile(tempPath);
                if (loadError != null)
                {
                    throw loadError;
                }
            }
            catch (Exception ex)
            {
                if (ret != null)
                {
                    ret.Dispose();
                }
                ret = null;
                throw;
            }
            finally
            {
                if (System.IO.File.Exists(tempPath))
                {
                    System.IO.File.Delete(tempPath);
                }
            }
            return ret;
        }
        #endregion

        #region Blockレイヤーを確定する為の処理
        /// <summary>BlockReference配下のEntityに、BlockReferenceの色・線種・線の太さ・レイヤを継承させる</summary>
        /// <param name="ta"></param>
        /// <param name="blockRef"></param>
        private void ChangeEntityPropertyByEntity(Transaction ta, BlockReference blockRef)
        {
            // Edits the block definition's entities in place, and only for a live reference with
            // extents.
            if (blockRef != null && !blockRef.IsErased)
            {
                if (blockRef.Bounds.HasValue)
                {
                    using (var blkDef = (BlockTableRecord)blockRef.BlockTableRecord.GetObject(OpenMode.ForRead))
                    {
                        foreach (var itId in blkDef)
                        {
                            using (var ent = (Entity)ta.GetObject(itId, OpenMode.ForWrite))
                            {
                                // Colour: ByBlock takes the reference's colour, or its layer's
                                // colour when the reference is ByLayer. ByLayer takes the colour
                                // of the reference's layer when the entity is on layer '0', and of
                                // its own layer otherwise. Either way the result is an explicit
                                // colour index.
                                if (ent.Color.ColorMethod == ColorMethod.ByBlock)
                                {
                                    if (blockRef.Color.ColorMethod == ColorMethod.ByLayer)
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            ent.Color = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByColor, ltr.Color.ColorIndex);
                                        }
                                    }
                                    else
                                    {
                                        ent.Color = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByColor, blockRef.Color.ColorIndex);
                                    }
                                }
                                else if (ent.Color.ColorMethod == ColorMethod.ByLayer)
                                {
                                    if (Operators.CompareString(ent.Layer, "0", false) == 0)
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            ent.Color = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByColor, ltr.Color.ColorIndex);
                                        }
                                    }
                                    else
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(ent.LayerId, OpenMode.ForRead))
                                        {
                                            ent.Color = Teigha.Colors.Color.FromColorIndex(ColorMethod.ByColor, ltr.Color.ColorIndex);
                                        }
                                    }
                                }
                                // Linetype follows the same rules, by name. BYBLOCK uses the
                                // reference's linetype, or its layer's when the reference is
                                // BYLAYER. BYLAYER uses the reference's layer for entities on '0'
                                // and their own layer otherwise.
                                if (Operators.CompareString(ent.Linetype, "BYBLOCK", false) == 0)
                                {
                                    if (Operators.CompareString(blockRef.Linetype, "BYLAYER", false) == 0)
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            using (var ltyTblRec = (LinetypeTableRecord)ltr.LinetypeObjectId.GetObject(OpenMode.ForRead))
                                            {
                                                ent.Linetype = ltyTblRec.Name;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (var ltyTblRec = (LinetypeTableRecord)blockRef.LinetypeId.GetObject(OpenMode.ForRead))
                                        {
                                            ent.Linetype = ltyTblRec.Name;
                                        }
                                    }
                                }
                                else if (Operators.CompareString(ent.Linetype, "BYLAYER", false) == 0)
                                {
                                    if (Operators.CompareString(ent.Layer, "0", false) == 0)
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            using (var ltyTblRec = (LinetypeTableRecord)ltr.LinetypeObjectId.GetObject(OpenMode.ForRead))
                                            {
                                                ent.Linetype = ltyTblRec.Name;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(ent.LayerId, OpenMode.ForRead))
                                        {
                                            using (var ltyTblRec = (LinetypeTableRecord)ltr.LinetypeObjectId.GetObject(OpenMode.ForRead))
                                            {
                                                ent.Linetype = ltyTblRec.Name;
                                            }
                                        }
                                    }
                                }
                                // Line weight follows the same pattern. A layer's default weight
                                // is turned into LineWeight025, and an entity's own default weight
                                // becomes 025 too.
                                if (ent.LineWeight == LineWeight.ByBlock)
                                {
                                    if (blockRef.LineWeight == LineWeight.ByLayer)
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            if (ltr.LineWeight == LineWeight.ByLineWeightDefault)
                                            {
                                                ent.LineWeight = LineWeight.LineWeight025;
                                            }
                                            else
                                            {
                                                ent.LineWeight = ltr.LineWeight;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ent.LineWeight = blockRef.LineWeight;
                                    }
                                }
                                else if (ent.LineWeight == LineWeight.ByLayer)
                                {
                                    if (Operators.CompareString(ent.Layer, "0", false) == 0)
                                    {
                                        using (LayerTableRecord ltr = (LayerTableRecord)ta.GetObject(blockRef.LayerId, OpenMode.ForRead))
                                        {
                                            if (ltr.LineWeight == LineWeight.ByLineWeightDefault)
                                            {
                                                ent.LineWeight = LineWeight.LineWeight025;
                                            }
                                            else
                                            {
                                                ent.LineWeight = ltr.LineWeight;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        using (var ltr = (LayerTableRecord)ta.GetObject(ent.LayerId, OpenMode.ForRead))
                                        {
                                            if (ltr.LineWeight == LineWeight.ByLineWeightDefault)
                                            {
                                                ent.LineWeight = LineWeight.LineWeight025;
                                            }
                                            else
                                            {
                                                ent.LineWeight = ltr.LineWeight;
                                            }
                                        }
                                    }
                                }
                                else if (ent.LineWeight == LineWeight.ByLineWeightDefault)
                                {
                                    ent.LineWeight = LineWeight.LineWeight025;
                                }
                                // Every weight at or below LineWeight000 becomes 025. The ByLayer,
                                // ByBlock and default values are negative, so any left over are
                                // caught, and a zero weight also becomes 025.
                                if (ent.LineWeight <= LineWeight.LineWeight000)
                                {
                                    ent.LineWeight = LineWeight.LineWeight025;      //ByLayer、Infinity マイナスも含める
                                }
                                //Layerを移すことで、ファイル保存時に、必要最小限の定義を作るようにしている
                                if (Operators.CompareString(ent.Layer, "0", false) == 0)
                                {
                                    // Once moved off '0', the entity no longer matches the '0'
                                    // checks above on a later call for another reference of the
                                    // same block.
                                    ent.SetLayerId(blockRef.LayerId, false);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Debug
        private void DebugDataWatch(CadPageLayout pageLayout)
        {

            if (pageLayout != null)
            {
                using (var dbObj = pageLayout.ObjectId.GetObject(OpenMode.ForRead))
                {
                    var layout = dbObj as Layout;
                    if (layout != null)
                    {
                        using (var bobj = layout.BlockTableRecordId.GetObject(OpenMode.ForRead))
                        {
                            var btr = bobj as BlockTableRecord;
                            if (btr != null)
                            {
                                foreach (ObjectId aid in btr)
                                {
                                    DBObject dbObj2 = null;
                                    try
                                    {
                                        dbObj2 = aid.GetObject(OpenMode.ForRead);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                    var ent = dbObj2 as Entity;

                                    // コード位置保存
                                    if (ent != null)
                                    {
                                        ent = ent;
                                    }
                                    if (dbObj2 != null)
                                    {
                                        dbObj2.Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
