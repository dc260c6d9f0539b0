using AlriDex.Common;
using System.Collections.Generic;

namespace Belnedex.Seacd.Revit.Plugin.Core.Model
{
    /// <summary>
    /// 型番のメーカーファミリの対応 (周波数別)
    /// </summary>
    public class MakerFamilyMap : IEntityKey<string>
    {
        public MakerFamilyMap(string modelNumber)
        {
            Key = modelNumber;
        }

        /// <summary>型番</summary>
        public string Key { get; }

        /// <summary>周波数別のファミリ</summary>
        public IList<ModelNumberFamilyMap> ModelNumberFamilyMapCollection { get; } = new List<ModelNumberFamilyMap>();

        public override string ToString() => Key;
    }

    /// <summary>
    /// 型番・周波数とメーカーファミリの対応
    /// </summary>
    public class ModelNumberFamilyMap
    {
        public ModelNumberFamilyMap(string modelNumber, int frequensy, string makerKey, string familyFile)
        {
            ModelNumber = modelNumber;
            Frequensy = frequensy;
            MakerKey = makerKey;
            FamilyFile = familyFile;
        }

        /// <summary>型番</summary>
        public string ModelNumber { get; }

        /// <summary>電源周波数 (Hz)</summary>
        public int Frequensy { get; }

        /// <summary>メーカーキー</summary>
        public string MakerKey { get; }

        /// <summary>ファミリ名 (ファイル名)</summary>
        public string FamilyFile { get; }

        public override string ToString() => FamilyFile ?? string.Empty;
    }
}
