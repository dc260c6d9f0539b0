namespace Belnedex.DrawingObjects
{

    using System;
    using System.Runtime.InteropServices;


    /// <summary>GDI の API。</summary>
    public static class Gdi32
    {
        /// <summary>互換メモリデバイスコンテキストを作成する。</summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>デバイスコンテキストにオブジェクトを選択し、それまでのオブジェクトを返す。</summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        /// <summary>デバイスコンテキストを削除する。</summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);

        /// <summary>GDI オブジェクトを削除する。</summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }

}
