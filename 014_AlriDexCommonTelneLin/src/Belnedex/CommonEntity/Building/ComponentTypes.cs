namespace Belnedex.CommonEntity.Building
{
    /// <summary>
    /// 部位の種類（同じ部位を表す名前は同じ値を持つ）
    /// </summary>
    public enum ComponentTypes
    {
        #region 部位（サーフェスモデル）
        /// <summary>なし</summary>
        None = 0,
        /// <summary>未定義</summary>
        Undefined = 1,
        /// <summary>使用しない</summary>
        DontUse = 2,
        /// <summary>不明</summary>
        Unknown = 3,
        /// <summary>その他</summary>
        Other = 4,
        /// <summary>未設定</summary>
        Null = 5,
        /// <summary>屋根</summary>
        Roof = 6,
        /// <summary>小屋裏のある屋根</summary>
        RoofWithAttic = 7,
        /// <summary>屋根（内側）</summary>
        InsideRoofY01 = 8,
        /// <summary>屋根（外側）</summary>
        OutsideRoofY01 = 9,
        /// <summary>壁</summary>
        Wall = 10,
        /// <summary>外壁</summary>
        ExteriorWall = 11,
        /// <summary>外壁</summary>
        OuterWall = ExteriorWall,
        /// <summary>透明な外壁</summary>
        TransparentExteriorWall = 13,
        /// <summary>内壁</summary>
        InteriorWall = 14,
        /// <summary>間仕切り</summary>
        Partition = InteriorWall,
        /// <summary>間仕切り壁</summary>
        PartitionWall = 16,
        /// <summary>地中壁</summary>
        UndergroundWall = 17,
        /// <summary>地中壁</summary>
        GroundWall = UndergroundWall,
        /// <summary>床</summary>
        Floor = 19,
        /// <summary>内部床</summary>
        InteriorFloor = 20,
        /// <summary>上げ床</summary>
        RaisedFloor = 21,
        /// <summary>土間床</summary>
        GroundFloor = UndergroundSlab,
        /// <summary>ピロティ床</summary>
        GroundContactFloor = 23,
        /// <summary>土間スラブ</summary>
        SlabOnGrade = 24,
        /// <summary>地下スラブ</summary>
        UndergroundSlab = 25,
        /// <summary>地下床</summary>
        UndergroundFloor = UndergroundSlab,
        /// <summary>天井</summary>
        Ceiling = 27,
        /// <summary>窓</summary>
        Window = 28,
        /// <summary>ドア</summary>
        Door = 29,
        /// <summary>引き戸</summary>
        SlidingDoor = 30,
        /// <summary>天窓</summary>
        Skylight = 31,
        /// <summary>開口部</summary>
        Fenestration = 32,
        /// <summary>ガラス</summary>
        Glass = Window,
        /// <summary>日除け</summary>
        Shade = 34,
        /// <summary>日除け面</summary>
        ShadeSurface = 35,
        #endregion

        #region 構造体の種別
        /// <summary>外壁構造体</summary>
        OuterStructure = ExteriorWall,
        /// <summary>屋根構造体</summary>
        RoofStructure = Roof,
        /// <summary>ピロティ構造体</summary>
        PilotiStructure = GroundContactFloor,
        /// <summary>内壁構造体</summary>
        InnerStructure = InteriorWall,
        /// <summary>天井・床構造体</summary>
        CeilingOrFloorStructure = InteriorFloor,
        /// <summary>地中壁構造体</summary>
        GroundWallStructure = UndergroundWall,
        /// <summary>土間床構造体</summary>
        GroundFloorStructure = UndergroundSlab,
        #endregion

        #region CADレイヤーの部位コード
        /// <summary>日除け</summary>
        SHD = 43,
        /// <summary>外壁</summary>
        EWL = 44,
        /// <summary>地中壁</summary>
        BFW = 45,
        /// <summary>基礎</summary>
        FDN = 46,
        #endregion

        #region 部位（計算モデル）
        /// <summary>なし</summary>
        NONE = None,
        /// <summary>未設定</summary>
        NULL = Null,
        /// <summary>外壁</summary>
        WALL = ExteriorWall,
        /// <summary>内壁</summary>
        WALLINSIDE = InteriorWall,
        /// <summary>屋根</summary>
        ROOF = Roof,
        /// <summary>天井・床</summary>
        GROUND = InteriorFloor,
        /// <summary>土間床</summary>
        UNDERGROUND = UndergroundSlab,
        /// <summary>単板ガラス</summary>
        SINGLE_GLASS = Glass,
        /// <summary>サッシ</summary>
        SASH = 55,
        /// <summary>ドア</summary>
        Open = Door,
        /// <summary>日射のみ</summary>
        SOLAR_ONLY = 57,
        /// <summary>ピロティ</summary>
        SINGLE_PILOTI = GroundContactFloor,
        /// <summary>単層スラブ天井</summary>
        SingleSlabCeiling = 59,
        /// <summary>地中壁</summary>
        SoilWall = UndergroundWall,
        /// <summary>仮想面</summary>
        VirtualEnergy = 61,
        /// <summary>日除け</summary>
        SHADE = 62,
        #endregion

        #region 部材（図形）
        /// <summary>壁（仕上げ線）</summary>
        WALL_FINE = 63,
        /// <summary>壁（中心線）</summary>
        WALL_CENTERLINE = 64,
        /// <summary>柱</summary>
        COLUMN = 65,
        /// <summary>梁</summary>
        BEAM = 66,
        /// <summary>布基礎</summary>
        FOOTING_LONG = 67,
        /// <summary>べた基礎</summary>
        FOOTING_MAT = 68,
        #endregion

        #region 部位（オプション設定）
        /// <summary>窓ガラス</summary>
        窓ガラス = Glass,
        /// <summary>ドア</summary>
        ドア = Door,
        /// <summary>外壁</summary>
        外壁 = ExteriorWall,
        /// <summary>屋根</summary>
        屋根 = Roof,
        /// <summary>屋上</summary>
        屋上 = 73,
        /// <summary>ピロティ</summary>
        ピロティ = GroundContactFloor,
        /// <summary>内壁</summary>
        内壁 = InteriorWall,
        /// <summary>天井</summary>
        天井 = 76,
        /// <summary>床</summary>
        床 = 77,
        /// <summary>天井・床</summary>
        天井_床 = InteriorFloor,
        /// <summary>地中壁</summary>
        地中壁 = UndergroundWall,
        /// <summary>土間</summary>
        土間 = 80,
        /// <summary>土間床</summary>
        土間床 = UndergroundSlab,
        /// <summary>開口</summary>
        開口 = Door,
        #endregion
    }
}
