// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Common) の Constant のうち、室・グリッドの入力に使う定数と表示名。
using System.Diagnostics;
using System.Reflection;
using Belnedex.CommonEntity.Building;
using Belnedex.Brarerex.AcLoad6.Model;

namespace Belnedex.Brarerex.AcLoad.Common
{
    public static partial class Constant
    {
        /// <summary>プログラムのバージョン情報 (Revit から開くときは差し替える)</summary>
        public static FileVersionInfo AppVersion { get; set; } = FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);

        /// <summary>グリッドの選択枠の内側への余白</summary>
        public static readonly double GridMarqueeOffset = 1;

        /// <summary>参照室の選択肢: 直接入力</summary>
        public static readonly string DirectInput = "直接入力";

        /// <summary>参照室の選択肢: 消費電力入力</summary>
        public static readonly string PowerConsumptionInput = "消費電力入力";

        /// <summary>照明の参照室 ID: 消費電力入力 (室の ID と重ならない値)</summary>
        public static readonly int RoomLightShohi = -1;

        /// <summary>照明器具の形式の表示名</summary>
        public static string LightFormTypeName(LightingLoadType type)
        {
            switch (type)
            {
                case LightingLoadType.FLUORESCENT_ACRYLIC_COVER: return "蛍光灯 アクリルカバー付";
                case LightingLoadType.FLUORESCENT_LOUVER: return "蛍光灯 ルーバー付";
                case LightingLoadType.FLUORESCENT_UNDER_OPEN: return "蛍光灯 下面開放";
                case LightingLoadType.LED_LOUVER: return "LED ルーバー付";
                case LightingLoadType.LED_UNDER_OPEN: return "LED 下面開放";
                default: return type.ToString().Replace('_', ' ');
            }
        }

        /// <summary>方位の表示名</summary>
        public static string DirectionTypeName(DirectionTypes type)
        {
            return type.ToString();
        }

        /// <summary>負荷がマイナスのときの扱いの表示名</summary>
        public static string LoadValueMinusTypeName(LoadValueMinusType type)
        {
            return type.ToString();
        }

        /// <summary>天井温度補正の条件の表示名</summary>
        public static string CeilingTempCorrectionConditionTypeName(CeilingTempCorrectionConditionType type)
        {
            return type == CeilingTempCorrectionConditionType.NoCorrection ? "補正しない" : type.ToString();
        }

        /// <summary>空調運転時のブラインドの開閉の表示名</summary>
        public static string AirconCalcTypeName(BlindOpenType type)
        {
            return type.ToString();
        }

        /// <summary>外気量の計算の表示名</summary>
        public static string OutdoorAirCalcTypeName(CalcType type)
        {
            return type.ToString();
        }
    }
}
