namespace Belnedex.AlmFileAccess
{
    /// <summary>
    /// Members are sorted by name, not value, so the codes jump around; keep each existing number.
    /// </summary>
    public enum DaoDataTypes: short
    {
        /// <summary>
        /// Zero is what an unassigned field of this type holds.
        /// </summary>
        none = 0,
        dbBigInt = 16,  //明確化のため
        dbBinary = 9,   //明確化のため
        dbBoolean = 1,
        dbByte = 2,     //明確化のため
        dbChar = 18,    //明確化のため
        dbCurrency = 5, //明確化のため
        dbDate = 8,
        dbDecimal = 20, //明確化のため
        dbDouble = 7,
        dbFloat = 21,   //明確化のため
        dbGUID = 15,    //明確化のため
        dbInteger = 3,
        dbLong = 4,
        dbLongBinary = 11,  //明確化のため
        dbMemo = 12,
        dbNumeric = 19, //明確化のため
        dbSingle = 6,
        dbText = 10,
        dbTime = 22,    //明確化のため
        dbTimeStamp = 23,   //明確化のため
        dbVarBinary = 17,   //明確化のため
    }
}
