/*
 * Pairs the output string Value with an arbitrary Key object; the constructor sets both, and both
 * stay settable afterwards.
 */
namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    public class CombItem
    {
        public CombItem(string value, object key)
        {
            this.Value = value;
            this.Key = key;
        }
        /// <summary>
        /// USER_TEXTなどに出力される確定した状態の文字列を返す
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 表示しているフィールドのタイプ
        /// </summary>
        public object Key { get; set; }

    }
}
