namespace AlriDex.Common
{
    /// <summary>
    /// Values follow declaration order (OneWay 0, OneTime 1, TowWay 2); reordering changes them.
    /// </summary>
    public enum RelationMode
    {
        /// <summary>
        /// 片道。
        /// </summary>
        OneWay,
        /// <summary>
        /// 1回。
        /// </summary>
        OneTime,
        /// <summary>
        /// 双方向。
        /// </summary>
        TowWay,
    }
}
