/*
 * Holds shared constants and adjustable settings for reading and writing the document data:
 * table-name strings, two small record classes, and enums whose numeric values serve as indices
 * and ranges. An AlmConstants instance carries one set of option values; the constructor fills
 * each with a default, and callers then read or change them through paired private fields and
 * public properties. The direction coefficients live in one comma-separated string.
 * getDirCoefficient and setDirCoefficient turn a DirectionEnum value into a position in that
 * string, so the string and the enum layout must stay in step. Two private helpers scan a DaoTable
 * column for its largest numeric value.
 */
using System;
using System.Collections.Generic;

namespace Belnedex.AlmFileAccess
{
    public class AlmConstants
    {
        #region サブクラス
        // <summary>
        // テーブル名の定義
        // </summary>
        public class Alm_TableNames
        {
            /// <summary>
            /// Each field holds the name string used for one table. The fields are static and not
            /// readonly, so assigning one changes that name for every user in the process. Most
            /// identifiers equal their string, but PropertyTable maps to "Property", and
            /// 設計用屋外条件_時刻別 maps to a string with parentheses, which an identifier cannot contain.
            /// </summary>
            public static string Information = "Information";
            public static string PropertyTable = "Property";
            public static string 無次元化日変動率 = "無次元化日変動率";
            public static string 設計地区 = "設計地区";
            public static string 設計用屋外条件 = "設計用屋外条件";
            public static string 設計用屋外条件_時刻別 = "設計用屋外条件(時刻別)";
            public static string 実効温度差ETD地区 = "実効温度差ETD地区";
            public static string 実効温度差ETD = "実効温度差ETD";
            public static string ガラス面標準日射熱取得地区 = "ガラス面標準日射熱取得地区";
            public static string ガラス面標準日射熱取得 = "ガラス面標準日射熱取得";
            public static string 太陽角度地区 = "太陽角度地区";
            public static string 太陽角度 = "太陽角度";
            public static string 見掛けの太陽角度地区 = "見掛けの太陽角度地区";
            public static string 見掛けの太陽角度 = "見掛けの太陽角度";
            public static string 暖房設計用地中温度 = "暖房設計用地中温度";
            public static string 設計用屋内条件 = "設計用屋内条件";
            public static string 天井高温度補正係数 = "天井高温度補正係数";
            public static string 方位係数 = "方位係数";
            public static string 照明器具の消費電力 = "照明器具の消費電力";
            public static string 事務機器の消費電力 = "事務機器の消費電力";
            public static string アルミサッシ種類 = "アルミサッシ種類";
            public static string アルミサッシすきま風量 = "アルミサッシすきま風量";
            public static string 人体発熱量 = "人体発熱量";
            public static string 非空調隣室温度 = "非空調隣室温度";
            public static string ガラス種類 = "ガラス種類";
            public static string 構造体材料 = "構造体材料";
            public static string 構造体 = "構造体";
            public static string 構造体構成材料 = "構造体構成材料";
            public static string ひさし = "ひさし";
            public static string ひさしエラー = "ひさしエラー";
            public static string 室 = "室";
            public static string 室構造体 = "室構造体";
            public static string 系統 = "系統";
            public static string 計算結果 = "計算結果";
        }

        /// <summary>
        /// Record of one set of load-calculation totals keyed by CadObjectID. It has public fields
        /// and no validation, and the decimal type keeps exact decimal digits in the stored values.
        /// </summary>
        public class LoadCalcResult
        {
            public string CadObjectID;
            public decimal SummerTHMax;
            public decimal WinterTHMax;
            public decimal LightPower;
            public decimal HumanDensity;
            public decimal HumanCount;
            public decimal HumanValue1;
            public decimal HumanValue2;
            public decimal OtherInnerHeatAppPower;
            public decimal SummerSum;
            public decimal WinterSum;
            public decimal SummerSHMax;
            public decimal SummerLHMax;
            public decimal WinterSHMax;
            public decimal WinterLHMax;
            public decimal SummerFreshAirLoadMax;
            public decimal WinterFreshAirLoadMax;

            /// <summary>
            /// The decimal fields would already be zero without these assignments, but CadObjectID
            /// would be null; giving it a non-null string lets callers compare or concatenate it
            /// without a null check.
            /// </summary>
            public LoadCalcResult()
            {
                CadObjectID = "";
                SummerTHMax = 0;
                WinterTHMax = 0;
                LightPower = 0;
                HumanDensity = 0;
                HumanCount = 0;
                HumanValue1 = 0;
                HumanValue2 = 0;
                OtherInnerHeatAppPower = 0;
                SummerSum = 0;
                WinterSum = 0;
                SummerSHMax = 0;
                SummerLHMax = 0;
                WinterSHMax = 0;
                WinterLHMax = 0;
                SummerFreshAirLoadMax = 0;
                WinterFreshAirLoadMax = 0;
            }
        }

        /// <summary>
        /// 室更新情報クラス
        /// </summary>
        public class UpdateSpaceInfo
        {
            /// <summary>
            /// The three flags are independent of each other, so any combination, including all
            /// false, can be stored.
            /// </summary>
            public string CadObjectId;
            public bool IsNameUpdate;
            public bool IsStructUpdate;
            public bool IsConditionUpdate;

            /// <summary>
            /// Starts with every flag false and a non-null id.
            /// </summary>
            public UpdateSpaceInfo()
            {
                CadObjectId = "";
                IsNameUpdate = false;
                IsStructUpdate = false;
                IsConditionUpdate = false;
            }
        }

        /// <summary>
        /// 字句外情報列挙体
        /// </summary>
        public enum Alm_PropertyEntryEnum
        {
            /// <summary>
            /// Values come in numbered blocks: building-summary entries run from 1 to 11 by
            /// auto-increment, two single entries sit at 100 and 200, and print settings start at
            /// 1000. Inserting a member inside a block shifts the numeric value of every later
            /// member in that block.
            /// </summary>
            None = 0,
            建物概要_件名 = 1,
            建物概要_建物名称,
            建物概要_所在地,
            建物概要_建物用途,
            建物概要_建物構造,
            建物概要_延べ床面積,
            建物概要_階数_地上,
            建物概要_階数_地下,
            建物概要_帳票作成者,
            建物概要_備考,
            モデリングID,
            設計地区_組合せ地区ID = 100,
            建物方位_角度 = 200,
            /// <summary>
            /// Auto-increment continues from here, so 印刷_編集日付_年 is 1001 and the run ends with
            /// 印刷_温湿度条件_室内の室ID at 1011.
            /// </summary>
            印刷_日付種類 = 1000,
            印刷_編集日付_年,
            印刷_編集日付_月,
            印刷_編集日付_日,
            印刷_余白_上,
            印刷_余白_下,
            印刷_余白_左,
            印刷_余白_右,
            印刷_余白_ヘッダー,
            印刷_余白_フッター,
            印刷_件名印刷フラグ,
            印刷_温湿度条件_室内の室ID,
        }

        /// <summary>
        /// 印刷日付特別列挙体
        /// </summary>
        public enum Alm_PrintDateTypeEnum
        {
            /// <summary>
            /// Explicit values keep each member's number fixed even if the members are reordered.
            /// </summary>
            システム日付 = 0,
            直接入力 = 1,
            印刷しない = 2,
        }

        /// <summary>
        /// 負荷計算書の出力上書きモード列挙体
        /// </summary>
        public enum Alm_OverWriteModeEnum
        {
            All = 0,
            Specified = 1,
        }

        /// <summary>
        /// 方位の種類
        /// </summary>
        public enum DirectionEnum : int
        {
            /// <summary>
            /// First and 日影 share 1 and 水平 is 2, so SideStart and N are 3 and the sixteen compass
            /// members run from N = 3 to NNW = 18.
            /// </summary>
            None = 0,

            First = 0x1,
            日影 = 0x1,
            水平,

            SideStart,
            N = SideStart, NNE, NE, ENE,
            E, ESE, SE, SSE,
            S, SSW, SW, WSW,
            W, WNW, NW, NNW,
            SideEnd = NNW,

            /// <summary>
            /// SideCount = 18 - 3 + 1 = 16, the number of compass members from N to NNW.
            /// </summary>
            SideCount = (SideEnd - SideStart + 1),
            /// <summary>
            /// Last is 18, so First..Last spans 18 values, one for each entry of the default
            /// direction-coefficient string.
            /// </summary>
            Last = SideEnd,

            /// <summary>
            /// count also equals 18, which is the number of distinct values from First (1) to Last
            /// (18), because 日影 shares its value with First.
            /// </summary>
            count = SideEnd,
        }

        /// <summary>
        /// 分解能種類
        /// </summary>
        public enum DirectionLevelEnum
        {
            /// <summary>
            /// The constructor selects gcdirl10方位 (1) as the default level.
            /// </summary>
            gcdirl6方位 = 0,
            gcdirl10方位 = 1,
            gcdirl18方位 = 2,
        }

        /// <summary>
        /// 構造体のタイプ(闇雲な設定のような気がする)
        /// </summary>
        public enum Alm_WallTypeEnum
        {
            None = 0,


            /// <summary>
            /// Start and 窓ガラス share the value 1.
            /// </summary>
            Start = 1,
            窓ガラス = 1,
            外壁 = 2,
            屋根 = 3,
            ピロティ床 = 4,
            内壁 = 5,
            天井_床 = 6,
            地中壁 = 7,
            土間床 = 8,
            ドア = 9,

            /// <summary>
            /// Last is 土間床 (8), so Count = 8 - 1 + 1 = 8, and a loop from Start to Last covers 窓ガラス
            /// through 土間床; ドア at 9 lies outside that range.
            /// </summary>
            Last = 土間床,
            Count = Last - Start + 1,
        }

        public enum Alm_GroupEnum
        {
            /// <summary>
            /// NoSetting is 0, which is also the value of an enum field that was never assigned.
            /// </summary>
            NoSetting = 0,


            /// <summary>
            /// Start and Root share the value 1.
            /// </summary>
            Start = 1,
            Root = 1
        }

        #endregion

        #region コンストラクタ
        // <summary>
        // コンストラクタ
        // </summary>
        public AlmConstants()
        {
            // Sets a default for most options. Fields not assigned here (_windowK1, _windowK2, the
            // four alpha values, _ETDWallType, the two auto-matching members and both
            // material-name dictionaries) keep the language defaults of 0, false or null until a
            // caller sets them.
            this._readVirtual = false;
            this._toOriginalBrarerexFile = false;
            this._minArea = 0.2;
            this._minWidth = 100.0;
            this._minHeight = 100.0;
            this._phaseText = "フェイズ1";
            // Starts as an empty list rather than null, so PhaseTextList can be enumerated before
            // anything is added.
            this._phaseTextList = new List<string>();
            this._ignoreAirControlledInteriorWall = true;
            this._ignoreAllInteriorWall = false;
            this._plenumLevelKeyword = "Plenum";
            this._upperCeilingHeightExtend = false;
            this._ceilingHeightBySharedParameter = false;
            this._ceilingHeightByVolume = false;
            this._ceilingHeightSharedParamName = "天井高";
            this._ignoreInteriorDoor = true;
            this._sumInternalWalls = true;
            this._sumCurtainWallGrasses = false;
            this._sumSequenceExternalWalls = true;
            this._sumDirectiveExternalWalls = false;
            this._sumFloors = true;
            this._sumFloorIgnoreHeight = false;
            this._originalRegionText = "";
            this._regionText = "";
            this._upperCeilingWallExtend = true;
            this._displayPlenumSpaceOn3D = false;
            this._displayNoCalcSpaceOn3D = false;
            this.virtualOWStructureId = -1;
            this.virtualRWStructureId = -1;
            this.virtualIWStructureId = -1;
            this.virtualGWStructureId = -1;
            this.virtualCFStructureId = -1;
            this.virtualPLStructureId = -1;

            this._soilMaterialId = 12;

            this._useIndoorConditionConfig = true;
            this._IndoorConditionRoom = 0;
            // Each indoor-condition set is written here as four related values. Each property
            // stores only its own value, so changing one does not recompute the other three in its
            // set.
            this._indoorConditionTempDB1 = 26.0;
            this._indoorConditionTempRH1 = 50;
            this._indoorConditionTempH1 = 52.9;
            this._indoorConditionTempX1 = 0.0105;
            this._indoorConditionTempDB2 = 22;
            this._indoorConditionTempRH2 = 40;
            this._indoorConditionTempH2 = 38.9;
            this._indoorConditionTempX2 = 0.0066;

            this._otherInnerHeatAppLoadRate = 0.6;
            this._useConfigFreshAirVolume = true;
            this._freshAirVolume = 30.0;
            this._LoadReviseMarginRate1 = 1.1;
            this._LoadReviseIntermittentRunRate1 = 1.1;
            this._LoadReviseFunLoadRate = 1.05;
            this._LoadReviseMarginRate2 = 1.1;
            this._LoadReviseIntermittentRunRate2 = 1.1;
            // Eighteen entries, one per DirectionEnum value from 日影 (1) to NNW (18), at position
            // value - 1. So 日影 reads 1.20, N (3) reads 1.10, S (11) reads 1.00 and NNW (18) reads
            // 1.10.
            this._dirCoefficients = "1.20,1.20,1.10,1.10,1.10,1.10,1.10,1.10,1.05,1.05,1.00,1.05,1.05,1.10,1.10,1.10,1.10,1.10";
            this._directionLevel = DirectionLevelEnum.gcdirl10方位;

            this._arrayGroundDepth = new int[] { 1, 2, 3, 4, 5, 6, 8, 10 };

            // MaterialThicknessLimit is a public field, not a property, so callers can change it
            // directly after this default.
            this.MaterialThicknessLimit = 0;

            // Ceiling defaults: the user-set material is off, the name is empty, and thickness,
            // Lamda and base floor height are zero.
            this._useUsersetCeilingMaterial = false;
            this._ceilingMaterialName = "";
            this._ceilingMaterialThickness = 0;
            this._ceilingMaterialLamda = 0;
            this._baseFloorHeight = 0;

            // Each of these six private name strings is assigned only in this constructor.
            this._AirVerticalName = "仮想外壁";
            this._AirUnderGroundVerticalName = "仮想地中壁";
            this._AirInteriorVerticalName = "仮想壁";
            this._AirHorizontalName = "仮想屋根";
            this._AirInteriorHorizontalName = "仮想天井・床";
            this._AirPilotiHorizontalName = "仮想外床";
        }
        #endregion

        #region プライベートフィールド定義

        // ALMテンプレートの名前
        private const string _alm_TemplateFileName = "AlmDocument.belsara";
        /// <summary>
        /// Because this is a public const, its value is copied into every assembly that references
        /// it at compile time, so a change here takes effect there only after those assemblies are
        /// rebuilt.
        /// </summary>
        public const string _org_alm_TemplateFileName = "AlmDocument412.belsara";

        // 定数の定義が存在するＡＬＭファイルの名前
        private const string _alm_ConstantDataFileName = "AlmConstantData.belsara";

        // 変数の定義が存在するＡＬＭファイルの名前
        private const string _alm_VariableDataFileName = "AlmVariableData.belsara";

        private const string PRODUCT_MODE = "";

        private const int MAX_ROOM_STRUCTURES = 999;
        private const int MAX_STRUCTURES = 500;

        #endregion

        #region プライベートメンバ
        // <summary>
        // 枝集計時の室ＩＤMax値を求める
        // </summary>
        // <param name="dt">室情報</param>
        // <param name="sField">フィールド名</param>
        private int GetMaxNumber(DaoTable dt, string sField)
        {
            // Returns 0 for an empty table. Otherwise it compares every row as long and narrows to
            // int once at the end.
            int iMax;
            if (dt.Rows.Count == 0)
                iMax = 0;
            else
            {
                long lMax;
                long l = 0;
                // Seeding with the first row instead of 0 keeps an all-negative column correct:
                // rows -5 and -2 give -2.
                lMax = Convert.ToInt64(dt.Rows[0].GetValue(sField));
                foreach (DaoRow row in dt.Rows)
                {
                    l = Convert.ToInt64(row.GetValue(sField));
                    if (lMax < l)
                        lMax = l;
                }
                // checked makes a maximum above int.MaxValue throw OverflowException instead of
                // wrapping; for example, 3000000000 throws here.
                checked { iMax = (int)lMax; }
            }

            return iMax;
        }

        // <summary>
        // 枝集計時の室ＩＤMax値を求める
        // </summary>
        private long GetMaxNumberString(DaoTable dt, string sField)
        {
            // Unlike GetMaxNumber there is no empty-table branch, so the table must hold at least
            // one row. Each value goes through its string form and Int64.Parse, which throws
            // FormatException for text that is not an integer.
            long lMax = Int64.Parse(Convert.ToString(dt.Rows[0].GetValue(sField)));
            long l = 0;
            foreach (DaoRow row in dt.Rows)
            {
                l = Int64.Parse(Convert.ToString(row.GetValue(sField)));
                // Values are compared as numbers after parsing, so "10" beats "9", although "9"
                // would sort after "10" as text.
                if (lMax < l)
                    lMax = l;
            }

            // The result stays long, with no narrowing to int, so values beyond int's range come
            // back intact.
            return lMax;
        }

        #endregion


        #region パブリック関数

        /// <summary>
        /// Backing field for IsReadVirtual, which is declared further down.
        /// </summary>
        private bool _readVirtual;
        private bool _toOriginalBrarerexFile;
        public bool ToOriginalBrarerexFile
        {
            get { return _toOriginalBrarerexFile; }
            set { _toOriginalBrarerexFile = value; }
        }

        /// <summary>
        /// The constructor defaults these to 0.2, 100.0 and 100.0. The properties below accept any
        /// value, including zero or negative, without checks.
        /// </summary>
        private double _minArea;
        private double _minWidth;
        private double _minHeight;
        private string _phaseText;
        private List<string> _phaseTextList;
        private bool _ignoreAirControlledInteriorWall;
        private bool _ignoreAllInteriorWall;
        private string _plenumLevelKeyword;
        private bool _upperCeilingHeightExtend;
        private bool _ceilingHeightBySharedParameter;
        private bool _ceilingHeightByVolume;
        private string _ceilingHeightSharedParamName;
        private bool _ignoreInteriorDoor; // ドア
        private bool _sumInternalWalls; // 集計室にする(内壁)
        private bool _sumCurtainWallGrasses;
        private bool _sumSequenceExternalWalls; // 集計室にする(外壁)
        private bool _sumDirectiveExternalWalls;
        private bool _sumFloors;
        private bool _sumFloorIgnoreHeight;
        private string _originalRegionText; // 元の地区
        private string _regionText; // 地区
        private bool _upperCeilingWallExtend;
        private bool _displayPlenumSpaceOn3D;
        private bool _displayNoCalcSpaceOn3D;
        private int virtualOWStructureId;
        private int virtualRWStructureId;
        private int virtualIWStructureId;
        private int virtualGWStructureId;
        private int virtualCFStructureId;
        private int virtualPLStructureId;

        /// <summary>
        /// These window and alpha values have no constructor default and read 0 until set.
        /// </summary>
        private double _windowK1;
        private double _windowK2;

        private double _alpha11;
        private double _alpha21;
        private double _alpha12;
        private double _alpha22;

        private int _ETDWallType;

        private bool _AutoMaterialMutching;
        private string _AutoMaterialMutchingFileName;

        public decimal MaterialThicknessLimit;
        /// <summary>
        /// Both dictionaries stay null until a caller assigns them, because the constructor does
        /// not create them.
        /// </summary>
        public Dictionary<int, string> IgnoreMaterialNames;
        public Dictionary<int, string> OriginalMaterialNames;

        /// <summary>
        /// These public fields also back the properties below, so they can be changed either
        /// through a property or directly.
        /// </summary>
        public bool _useUsersetCeilingMaterial;
        public string _ceilingMaterialName;
        public decimal _ceilingMaterialThickness;
        public decimal _ceilingMaterialLamda;
        public decimal _baseFloorHeight;

        private string _AirVerticalName;
        private string _AirUnderGroundVerticalName;
        private string _AirInteriorVerticalName;
        private string _AirHorizontalName;
        private string _AirInteriorHorizontalName;
        private string _AirPilotiHorizontalName;

        public bool AutoMaterialMutching
        {
            get { return _AutoMaterialMutching; }
            set { _AutoMaterialMutching = value; }
        }
        public string AutoMaterialMutchingFileName
        {
            get { return _AutoMaterialMutchingFileName; }
            set { _AutoMaterialMutchingFileName = value; }
        }

        public bool UseUsersetCeilingMaterial
        {
            get { return _useUsersetCeilingMaterial; }
            set { _useUsersetCeilingMaterial = value; }
        }
        public string CeilingMaterialName
        {
            get { return _ceilingMaterialName; }
            set { _ceilingMaterialName = value; }
        }
        /// <summary>
        /// Converts between the double property and the decimal field. The cast to decimal throws
        /// OverflowException for NaN, infinities or magnitudes beyond decimal's range.
        /// </summary>
        public double CeilingMaterialThickness
        {
            get { return Convert.ToDouble(_ceilingMaterialThickness); }
            set { _ceilingMaterialThickness = (decimal)value; }
        }
        /// <summary>
        /// Same double-to-decimal conversion and overflow rule as CeilingMaterialThickness.
        /// </summary>
        public double CeilingMaterialLamda
        {
            get { return Convert.ToDouble(_ceilingMaterialLamda); }
            set { _ceilingMaterialLamda = (decimal)value; }
        }

        /// <summary>
        /// Same double-to-decimal conversion and overflow rule as CeilingMaterialThickness.
        /// </summary>
        public double BaseFloorHeight
        {
            get { return Convert.ToDouble(_baseFloorHeight); }
            set { _baseFloorHeight = (decimal)value; }
        }

        private DirectionLevelEnum _directionLevel;

        public DirectionLevelEnum DirectionLevel
        {
            get { return _directionLevel; }
            set { _directionLevel = value; }
        }


        public double MinArea
        {
            get { return _minArea; }
            set { _minArea = value; }
        }
        public double MinWidth
        {
            get { return _minWidth; }
            set { _minWidth = value; }
        }
        public double MinHeight
        {
            get { return _minHeight; }
            set { _minHeight = value; }
        }
        public string PhaseText
        {
            get { return _phaseText; }
            set { _phaseText = value; }
        }
        /// <summary>
        /// The getter returns the stored list itself, not a copy, so changes made through it are
        /// seen by every holder of this instance.
        /// </summary>
        public List<string> PhaseTextList
        {
            get { return _phaseTextList; }
            set { _phaseTextList = value; }
        }
        public bool IgnoreAirControlledInteriorWall
        {
            get { return _ignoreAirControlledInteriorWall; }
            set { _ignoreAirControlledInteriorWall = value; }
        }
        public bool IgnoreAllInteriorWall
        {
            get { return _ignoreAllInteriorWall; }
            set { _ignoreAllInteriorWall = value; }
        }
        public string PlenumLevelKeyword
        {
            get { return _plenumLevelKeyword; }
            set { _plenumLevelKeyword = value; }
        }
        public bool UpperCeilingHeightExtend
        {
            get { return _upperCeilingHeightExtend; }
            set { _upperCeilingHeightExtend = value; }
        }
        public bool CeilingHeightBySharedParameter
        {
            get { return _ceilingHeightBySharedParameter; }
            set { _ceilingHeightBySharedParameter = value; }
        }
        public bool CeilingHeightByVolume
        {
            get { return _ceilingHeightByVolume; }
            set { _ceilingHeightByVolume = value; }
        }
        public string CeilingHeightSharedParamName
        {
            get { return _ceilingHeightSharedParamName; }
            set { _ceilingHeightSharedParamName = value; }
        }

        public bool IsReadVirtual
        {
            get { return _readVirtual; }
            set { _readVirtual = value; }
        }

        public bool IgnoreInteriorDoor
        {
            get { return _ignoreInteriorDoor; }
            set { _ignoreInteriorDoor = value; }
        }
        public bool SumInternalWalls
        {
            get { return _sumInternalWalls; }
            set { _sumInternalWalls = value; }
        }
        public bool SumCurtainWallGrasses
        {
            get { return _sumCurtainWallGrasses; }
            set { _sumCurtainWallGrasses = value; }
        }
        public bool SumSequenceExternalWalls
        {
            get { return _sumSequenceExternalWalls; }
            set { _sumSequenceExternalWalls = value; }
        }
        public bool SumDirectiveExternalWalls
        {
            get { return _sumDirectiveExternalWalls; }
            set { _sumDirectiveExternalWalls = value; }
        }
        public bool SumFloors
        {
            get { return _sumFloors; }
            set { _sumFloors = value; }
        }
        public bool SumFloorIgnoreHeight
        {
            get { return _sumFloorIgnoreHeight; }
            set { _sumFloorIgnoreHeight = value; }
        }
        public string OriginalRegionText
        {
            get { return _originalRegionText; }
            set { _originalRegionText = value; }
        }
        public string RegionText
        {
            get { return _regionText; }
            set { _regionText = value; }
        }
        public bool UpperCeilingWallExtend
        {
            get { return _upperCeilingWallExtend; }
            set { _upperCeilingWallExtend = value; }
        }
        public bool DisplayPlenumSpaceOn3D
        {
            get { return _displayPlenumSpaceOn3D; }
            set { _displayPlenumSpaceOn3D = value; }
        }
        public bool DisplayNoCalcSpaceOn3D
        {
            get { return _displayNoCalcSpaceOn3D; }
            set { _displayNoCalcSpaceOn3D = value; }
        }

        public double WindowK1
        {
            get { return _windowK1; }
            set { _windowK1 = value; }
        }
        public double WindowK2
        {
            get { return _windowK2; }
            set { _windowK2 = value; }
        }

        public double Alpha11
        {
            get { return _alpha11; }
            set { _alpha11 = value; }
        }
        public double Alpha21
        {
            get { return _alpha21; }
            set { _alpha21 = value; }
        }

        public double Alpha12
        {
            get { return _alpha12; }
            set { _alpha12 = value; }
        }
        public double Alpha22
        {
            get { return _alpha22; }
            set { _alpha22 = value; }
        }

        public int ETDWallType
        {
            get { return _ETDWallType; }
            set { _ETDWallType = value; }
        }

        /// <summary>
        /// Public const next to the per-instance _soilMaterialId: the const is fixed at compile
        /// time, while the id can differ per instance.
        /// </summary>
        public const int SOIL_MATERIAL_ID_BASE = 10;
        private int _soilMaterialId;
        public int SoilMaterialId
        {
            get { return _soilMaterialId; }
            set { _soilMaterialId = value; }
        }

        private bool _useIndoorConditionConfig;
        public bool UseIndoorConditionConfig
        {
            get { return _useIndoorConditionConfig; }
            set { _useIndoorConditionConfig = value; }
        }

        private int _IndoorConditionRoom;
        public int IndoorConditionRoom
        {
            get { return _IndoorConditionRoom; }
            set { _IndoorConditionRoom = value; }
        }

        private double _indoorConditionTempDB1;
        private double _indoorConditionTempRH1;
        private double _indoorConditionTempH1;
        private double _indoorConditionTempX1;

        private double _indoorConditionTempDB2;
        private double _indoorConditionTempRH2;
        private double _indoorConditionTempH2;
        private double _indoorConditionTempX2;

        /// <summary>
        /// Plain stores without range checks, for example for RH values outside 0 to 100.
        /// </summary>
        public double IndoorConditionTempDB1 { get { return _indoorConditionTempDB1; } set { _indoorConditionTempDB1 = value; } }
        public double IndoorConditionTempRH1 { get { return _indoorConditionTempRH1; } set { _indoorConditionTempRH1 = value; } }
        public double IndoorConditionTempH1 { get { return _indoorConditionTempH1; } set { _indoorConditionTempH1 = value; } }
        public double IndoorConditionTempX1 { get { return _indoorConditionTempX1; } set { _indoorConditionTempX1 = value; } }

        public double IndoorConditionTempDB2 { get { return _indoorConditionTempDB2; } set { _indoorConditionTempDB2 = value; } }
        public double IndoorConditionTempRH2 { get { return _indoorConditionTempRH2; } set { _indoorConditionTempRH2 = value; } }
        public double IndoorConditionTempH2 { get { return _indoorConditionTempH2; } set { _indoorConditionTempH2 = value; } }
        public double IndoorConditionTempX2 { get { return _indoorConditionTempX2; } set { _indoorConditionTempX2 = value; } }

        private double _otherInnerHeatAppLoadRate;
        public double OtherInnerHeatAppLoadRate
        {
            get { return _otherInnerHeatAppLoadRate; }
            set { _otherInnerHeatAppLoadRate = value; }
        }

        private bool _useConfigFreshAirVolume;
        public bool UseConfigFreshAirVolume
        {
            get { return _useConfigFreshAirVolume; }
            set { _useConfigFreshAirVolume = value; }
        }

        private double _freshAirVolume;
        public double FreshAirVolume
        {
            get { return _freshAirVolume; }
            set { _freshAirVolume = value; }
        }
        /// <summary>
        /// The revise rates default to 1.1, 1.1, 1.05, 1.1 and 1.1 in the constructor, and their
        /// setters store any value without checks.
        /// </summary>
        private double _LoadReviseMarginRate1;
        public double LoadReviseMarginRate1
        {
            get { return _LoadReviseMarginRate1; }
            set { _LoadReviseMarginRate1 = value; }
        }
        private double _LoadReviseIntermittentRunRate1;
        public double LoadReviseIntermittentRunRate1
        {
            get { return _LoadReviseIntermittentRunRate1; }
            set { _LoadReviseIntermittentRunRate1 = value; }
        }
        private double _LoadReviseFunLoadRate;
        public double LoadReviseFunLoadRate
        {
            get { return _LoadReviseFunLoadRate; }
            set { _LoadReviseFunLoadRate = value; }
        }
        private double _LoadReviseMarginRate2;
        public double LoadReviseMarginRate2
        {
            get { return _LoadReviseMarginRate2; }
            set { _LoadReviseMarginRate2 = value; }
        }
        private double _LoadReviseIntermittentRunRate2;
        public double LoadReviseIntermittentRunRate2
        {
            get { return _LoadReviseIntermittentRunRate2; }
            set { _LoadReviseIntermittentRunRate2 = value; }
        }


        private string _dirCoefficients; // ","区切り18個
        /// <summary>
        /// The setter takes the string as given. getDirCoefficient and setDirCoefficient need at
        /// least as many comma-separated entries as the highest direction index they use.
        /// </summary>
        public string DirCoefficients
        {
            get { return _dirCoefficients; }
            set { _dirCoefficients = value; }
        }
        /// <summary>
        /// Splits on commas and picks index direction - First: S (11) gives index 10, which is
        /// "1.00" by default. None (0) gives index -1 and throws IndexOutOfRangeException, so only
        /// 日影 through NNW are valid, and the result is text for the caller to parse.
        /// </summary>
        public string getDirCoefficient(DirectionEnum direction) { char[] cc = { ',' }; return _dirCoefficients.Split(cc)[(int)direction - (int)DirectionEnum.First]; }
        /// <summary>
        /// Replaces one entry and rejoins with commas, keeping the other entries and their order. A
        /// value that contains a comma would add entries and shift every later direction.
        /// </summary>
        public void setDirCoefficient(DirectionEnum direction, string value)
        {
            char[] cc = { ',' };
            string[] s = _dirCoefficients.Split(cc);

            s[(int)direction - (int)DirectionEnum.First] = value;
            _dirCoefficients = string.Join(",", s);
        }

        private int[] _arrayGroundDepth;

        #endregion
    }
}
