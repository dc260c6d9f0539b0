/*
 * Defines Win32 window style and extended window style bits as uint-based flag enums, so several
 * of them can be combined with bitwise OR.
 */
using System;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.View.Behavior
{
    /// <summary>
    /// ウィンドウ拡張スタイル
    /// </summary>
    [Flags]
    public enum WindowEXStyleFlags : uint
    {
        WS_EX_DLGMODALFRAME = 0x00000001,
    }

    /// <summary>
    /// ウィンドウスタイル
    /// </summary>
    [Flags]
    public enum WindowStyleFlags : uint
    {
        /// <summary>
        /// WS_NONE is zero, so it means no style bits and adds nothing when combined.
        /// </summary>
        WS_NONE = 0x00000000,
        WS_SYSMENU = 0x00080000,
        WS_MINIMIZEBOX = 0x00020000,
        WS_MAXIMIZEBOX = 0x00010000,
    }
}
