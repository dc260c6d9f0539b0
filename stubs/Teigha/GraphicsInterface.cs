// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.GraphicsInterface 名前空間 (フォント指定・ラスタ画像の記述)。
// 呼び出されているメンバーのみ。
using System;

namespace Teigha.GraphicsInterface
{
    /// <summary>単位。</summary>
    public enum Units
    {
        None = 0,
        Inches = 5,
    }

    /// <summary>フォントの指定。</summary>
    public struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace;
            Bold = bold;
            Italic = italic;
            CharacterSet = characterSet;
            PitchAndFamily = pitchAndFamily;
        }

        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }

    /// <summary>ラスタ画像の記述 (画素数と単位)。</summary>
    public class GIRasterImageDesc : IDisposable
    {
        public GIRasterImageDesc(uint width, uint height, Units units)
        {
            Width = width;
            Height = height;
            Units = units;
        }

        public uint Width { get; }
        public uint Height { get; }
        public Units Units { get; }

        /// <summary>ネイティブオブジェクトのポインタ。</summary>
        /// <remarks>この代替はネイティブオブジェクトを持たないので、常に IntPtr.Zero。</remarks>
        public IntPtr UnmanagedObject
        {
            get { return IntPtr.Zero; }
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>開放するネイティブ資源はない。</remarks>
        public void Dispose()
        {
        }
    }
}
