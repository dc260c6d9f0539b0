using Belnedex.Seacd.Model;
using AlriDex.Revit.Model;
using System.Collections.Generic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 機器の仕様と台数、対応するファミリインスタンスの組
    /// </summary>
    /// <remarks>
    /// 仕様が無い組 (削除・なし・復元など) は表示名だけを持つ。
    /// </remarks>
    public class ApplianceSpecSet
    {
        /// <summary>
        /// 仕様と台数で初期化する
        /// </summary>
        public ApplianceSpecSet(ApplianceSpec spec, int count)
        {
            Spec = spec;
            Count = count;
            Model = spec?.GetStringValue(ApplianceSpecItemKeys.ModelNumber);
            Capacity = GetCapacity(spec);
        }

        /// <summary>
        /// 仕様の無い組を表示名で初期化する
        /// </summary>
        public ApplianceSpecSet(string model)
            : this(model, 0)
        {
        }

        /// <summary>
        /// 仕様の無い組を表示名と台数で初期化する
        /// </summary>
        public ApplianceSpecSet(string model, int count)
        {
            Model = model;
            Count = count;
        }

        /// <summary>
        /// 機器の仕様
        /// </summary>
        public ApplianceSpec Spec { get; }

        /// <summary>
        /// 台数
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// 型番 (表示名)
        /// </summary>
        public string Model { get; }

        /// <summary>
        /// 能力 (冷房/暖房)
        /// </summary>
        public string Capacity { get; }

        /// <summary>
        /// 対応するファミリインスタンスのキー
        /// </summary>
        public IList<ElementKeySet> InstanceKeys { get; } = new List<ElementKeySet>();

        private static string GetCapacity(ApplianceSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            var cooling = spec.GetStringValue(ApplianceSpecItemKeys.定格冷房能力);
            var heating = spec.GetStringValue(ApplianceSpecItemKeys.定格暖房能力);
            if (string.IsNullOrWhiteSpace(heating))
            {
                return cooling;
            }

            return cooling + "/" + heating;
        }

        public override string ToString() => Model ?? string.Empty;
    }
}
