/*
 * Carries the analysis options entered in the boundary-calculation wizard's input window as a data
 * contract, and the constructor supplies every default so a new instance is usable before the user
 * edits anything. Most members are plain auto-properties marked as data members;
 * NotLinkingStructureNames and the nested SoilMaterialDataItem are not marked.
 * SoilMaterialDataItem is an immutable row holding a number, a name and a conductivity, and its
 * text form is its name.
 */
using System;
using System.Collections.Generic;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    /// <summary>
    /// 境界計算ウィザード - 入力情報ウィンドウで入力された値（解析オプション情報）
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class AnalyzeArgs
    {
        /// <summary>
        /// 境界計算の条件のうちフェーズを実験用に読み替えたテキスト保持する
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PhaseText { get; set; }
        /// <summary>
        /// フェーズリスト（実験時の指示により実験用の読み替えを行える）
        /// 1つ目の要素を「新築・改修フェーズ1」とする
        /// 2つ目の要素を「新築・改修フェーズ2」とする
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<string> PhaseList { get; set; }

        /// <summary>
        /// 開口部より大きいと判定するしきい値
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double IgnoreAreaLimit { get; set; }

        /// <summary>
        /// 地中壁のピロティ扱いの高さ基準
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double PilotiHeight { get; set; }

        /// <summary>
        /// 天井高のパラメータ名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string CeilingParameterName { get; set; }

        /// <summary>
        /// 天井判断のAs1部材解析時に指定する初期値を取得するフラグ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsUseCeilingDefaultMaterial { get; set; }

        /// <summary>
        /// 天井判断のAs1部材の材料名
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string CeilingMaterialText { get; set; }
        /// <summary>
        /// 天井判断のAs1部材の材料の厚さ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double? CeilingMaterialThickness { get; set; }

        /// <summary>
        ///  天井判断のAs1部材の材料の熱伝導率
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double? CeilingMaterialLamda { get; set; }

        /// <summary>
        /// プレナム判定に使用するレベル名のキーワード判定する文字列
        /// プログラム側で部分一致検索を行うので、キーワードの文字と別の文字が含まれていると検索にかかります
        /// 検索オプションのオプションモードにて切り替えが可能
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PlenumLevelKeywords { get; set; }

        /// <summary>
        /// 室間情報を出力するフラグ true:出力、false:非出力
        /// </summary>
        [System.Runtime.Serialization.DataMember]
	    public bool OutputInner { get; set; }

        /// <summary>
        /// 無視室名称のチェック false:非チェック、true:チェック
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IgnoreInner { get; set; }

        /// <summary>
        /// 空調有り室同志は内壁として扱わない
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IgnoreBothSideACed { get; set; }
        /// <summary>
        /// 建具情報を出力するフラグ true:出力、false:非出力
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool OutputDoor { get; set; }
        /// <summary>
        /// 無視建具名称のチェック false:非チェック、true:チェック
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IgnoreDoor { get; set; }
        /// <summary>
        /// プロジェクトパラメータ「解析条件_設計地域」
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int DesignDistrictId { get; set; }
        /// <summary>
        /// 設計地域リスト
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<DesignDistrict> DesignDistrictList { get; set; }
        /// <summary>
        /// 表面熱伝達率（対外気 冷房時）単位[W/（㎡k)]
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public decimal? SummerAlphaO { get; set; }
        /// <summary>
        /// 表面熱伝達率（対外気 暖房時）単位[W/（㎡k)]
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public decimal? WinterAlphaO { get; set; }
        /// <summary>
        /// 表面熱伝達率（内壁 冷房時）単位[W/（㎡k)]
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public decimal? SummerAlphaI { get; set; }
        /// <summary>
        /// 表面熱伝達率（内壁 暖房時）単位[W/（㎡k)]
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public decimal? WinterAlphaI { get; set; }

        /// <summary>
        /// 外装仕上げ表
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ETDWallType ETDWallType { get; set; }

        /// <summary>
        /// 土質熱伝導率設定表
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int? SoilMaterialId { get; set; }

        /// <summary>
        /// 各種オプションリスト
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public List<ModelAnalyzeOption> AnalyzeOptions { get; set; }

        /// <summary>
        /// 土質熱伝導率設定表 - 重複用クラス
        /// </summary>
        public class SoilMaterialDataItem
        {
            /// <summary>
            /// These are get-only, so only the three-argument constructor can set them; the
            /// parameterless one leaves 0, null and 0.0.
            /// </summary>
            public int MaterialNo { get; }
            public string Name { get; }
            public double Conductivity { get; }

            public SoilMaterialDataItem()
            {
            }

            public SoilMaterialDataItem(int no, string name, double conductivity)
            {
                this.MaterialNo = no;
                this.Name = name;
                this.Conductivity = conductivity;
            }

            /// <summary>
            /// Returning Name means anything that displays the item through ToString shows the
            /// material name.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Not a data member and not set by the constructor, so it starts null.
        /// </summary>
        public List<String> NotLinkingStructureNames { get; set; }

        /// <summary>
        /// 新規生成時の初期値のセット
        /// </summary>
        public AnalyzeArgs()
        {
            // 表面熱伝達率の初期値（対外気:23、内壁:9）
            const Decimal DEFAULT_IN_ALPHA_O = 23;
            // Example: both the summer and winter outside values start at 23, and both inside
            // values start at 9.
            const Decimal DEFAULT_IN_ALPHA_I = 9;

            // PhaseText starts equal to the first PhaseList entry, and the list has two entries.
            this.PhaseText = SfRConst.フェーズ_フェーズ１;
            this.PhaseList = new List<String> {
                SfRConst.フェーズ_フェーズ１,
                SfRConst.フェーズ_選択_解体
            };
            // The area threshold starts at 0.1 and PilotiHeight at 0 before any user input.
            this.IgnoreAreaLimit = 0.1;
            this.PilotiHeight = 0;
            this.CeilingParameterName = SfRConst.天井高_パラメータ名;
            // 天井判断のAs1部材
            this.IsUseCeilingDefaultMaterial = false;
            // The ceiling material starts with an empty name and no thickness or conductivity,
            // while IsUseCeilingDefaultMaterial is false.
            this.CeilingMaterialText = "";
            this.CeilingMaterialThickness = null;
            this.CeilingMaterialLamda = null;

            // プレナム階に該当するレベル名
            this.PlenumLevelKeywords = SfRConst.プレナム階_キーワード;
            // 室間重複項目
            this.SummerAlphaO = DEFAULT_IN_ALPHA_O;
            this.WinterAlphaO = DEFAULT_IN_ALPHA_O;
            this.SummerAlphaI = DEFAULT_IN_ALPHA_I;
            this.WinterAlphaI = DEFAULT_IN_ALPHA_I;
            // The exterior finish type starts as ETDWallType.タイル張り.
            this.ETDWallType = ETDWallType.タイル張り;
            // The district list is fetched from SfRUtils on each construction. DesignDistrictId is
            // then set to the fixed value 25, and the constructor does not look that id up in the
            // list.
            this.DesignDistrictList = SfRUtils.GetDesignDistrictList();
            this.DesignDistrictId = 25;
            // 土質熱伝導率設定表
            this.SoilMaterialId = 0;

            // 解析オプション
            OutputInner = false;
            IgnoreInner = false;
            // Of the five option flags, only IgnoreBothSideACed and OutputDoor start true.
            IgnoreBothSideACed = true;
            OutputDoor = true;
            IgnoreDoor = false;
            // An empty list rather than null, so callers can add options without a null check.
            AnalyzeOptions = new List<ModelAnalyzeOption>();
        }
    }
}
