namespace Belnedex.CommonEntity.Building
{
    /// <summary>
    /// 面の方位（3以降は北から時計回りに16方位）
    /// </summary>
    public enum DirectionTypes
    {
        /// <summary>使用しない</summary>
        DontUse = 0,
        /// <summary>上面</summary>
        Upper = 1,
        /// <summary>下面</summary>
        Lower = 2,
        /// <summary>北</summary>
        N = 3,
        /// <summary>北北東</summary>
        NNE = 4,
        /// <summary>北東</summary>
        NE = 5,
        /// <summary>東北東</summary>
        ENE = 6,
        /// <summary>東</summary>
        E = 7,
        /// <summary>東南東</summary>
        ESE = 8,
        /// <summary>南東</summary>
        SE = 9,
        /// <summary>南南東</summary>
        SSE = 10,
        /// <summary>南</summary>
        S = 11,
        /// <summary>南南西</summary>
        SSW = 12,
        /// <summary>南西</summary>
        SW = 13,
        /// <summary>西南西</summary>
        WSW = 14,
        /// <summary>西</summary>
        W = 15,
        /// <summary>西北西</summary>
        WNW = 16,
        /// <summary>北西</summary>
        NW = 17,
        /// <summary>北北西</summary>
        NNW = 18,
    }
}
