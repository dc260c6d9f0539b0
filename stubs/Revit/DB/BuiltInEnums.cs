// スタブ: Revit API (RevitAPI.dll) の列挙 BuiltInCategory, BuiltInParameter, BuiltInParameterGroup の代わり (値は Revit と同じ)。
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_MechanicalEquipment = -2001140,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Ceilings = -2000038,
        OST_Levels = -2000240,
        OST_BuildingPad = -2001320,
        OST_MEPSpaces = -2003600,
        OST_ProjectBasePoint = -2001271,
        OST_ProjectInformation = -2003101,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        DOOR_HEIGHT = -1001300,
        DOOR_WIDTH = -1001301,
        BASEPOINT_EASTWEST_PARAM = -1001406,
        BASEPOINT_NORTHSOUTH_PARAM = -1001407,
        ROOM_NUMBER = -1006900,
        ROOM_NAME = -1006901,
        ROOM_PHASE = -1006902,
        PROJECT_ADDRESS = -1006903,
        PROJECT_NAME = -1006904,
        CLIENT_NAME = -1006905,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_GEOMETRY = -5000107,
        PG_ANALYSIS_RESULTS = -5000171,
    }
}
