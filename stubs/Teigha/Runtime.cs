// 代替 (stand-in): ODA Teigha (Drawings .NET) の Teigha.Runtime 名前空間。
// 呼び出されているメンバーのみ。ネイティブモジュール (GS モジュール等) は読み込めないため、LoadModule は NotSupportedException を送出する。
using System;
using System.Collections.Generic;

namespace Teigha.Runtime
{
    /// <summary>ランタイムオブジェクトの基底。</summary>
    public class RXObject : IDisposable
    {
        /// <summary>リソースの開放を行う。</summary>
        /// <remarks>マネージドのみで保持しているので、開放するネイティブ資源はない。</remarks>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>ランタイムモジュール。</summary>
    public class RXModule : RXObject
    {
    }

    /// <summary>モジュールの動的読み込みを行う。</summary>
    public sealed class DynamicLinker
    {
        internal DynamicLinker()
        {
        }

        /// <summary>モジュールを読み込む。</summary>
        public RXModule LoadModule(string moduleName, bool silent, bool forceReload)
        {
            throw new NotSupportedException("Teigha のネイティブモジュール '" + moduleName + "' は、この代替では読み込めない。");
        }
    }

    /// <summary>システムオブジェクト。</summary>
    public static class SystemObjects
    {
        private static readonly DynamicLinker _dynamicLinker = new DynamicLinker();

        /// <summary>動的リンカを取得する。</summary>
        public static DynamicLinker DynamicLinker
        {
            get { return _dynamicLinker; }
        }
    }

    /// <summary>プロパティ値。</summary>
    public class RxVariant : RXObject
    {
        /// <summary>コンストラクタ。</summary>
        public RxVariant(IntPtr value)
        {
            Value = value;
        }

        /// <summary>コンストラクタ。</summary>
        public RxVariant(bool value)
        {
            Value = value;
        }

        /// <summary>値を取得する。</summary>
        public object Value { get; private set; }
    }

    /// <summary>名前付きプロパティの辞書。</summary>
    public class Dictionary : RXObject
    {
        private readonly Dictionary<string, RxVariant> _items = new Dictionary<string, RxVariant>();

        /// <summary>名前が含まれているかどうか。</summary>
        public bool Contains(string key)
        {
            return _items.ContainsKey(key);
        }

        /// <summary>値を設定する。</summary>
        public void AtPut(string key, RxVariant value)
        {
            _items[key] = value;
        }
    }
}
