// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation.Content) の ContentPage (メインウィンドウに表示するページの基底) の代わり。
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlriDex.WPF;
using C1.WPF.FlexGrid;

namespace Belnedex.Brarerex.AcLoad.Presentation.Content
{
    /// <summary>メインウィンドウのページ</summary>
    public abstract partial class ContentPage : Page
    {
        protected ContentPage(AppWindowManager wm)
        {
            WM = wm;
            NameScope.SetNameScope(this, new NameScope());
        }

        /// <summary>ウィンドウ管理</summary>
        public AppWindowManager WM { get; }

        /// <summary>画面用データを表示します。</summary>
        public virtual void SetDataContext(BindManager bm)
        {
            DataContext = bm.PageData;
        }

        /// <summary>名前の子要素を返します (無ければ null)。</summary>
        public T FindChild<T>(string name)
        {
            return WPFUtility.FindChild<T>(this, name);
        }

        /// <summary>名前の子要素をすべて返します。</summary>
        public List<T> FindChildren<T>(string name)
        {
            return WPFUtility.FindChildren<T>(this, name);
        }

        /// <summary>要素に名前を付けてページの名前に登録します。</summary>
        protected T Named<T>(string name, T element) where T : FrameworkElement
        {
            element.Name = name;
            RegisterName(name, element);
            return element;
        }

        /// <summary>一覧を表示するグリッドを作ります。</summary>
        protected C1FlexGrid NamedGrid(string name, string itemsSourcePath)
        {
            var grid = Named(name, new C1FlexGrid());
            grid.SetBinding(C1FlexGrid.ItemsSourceProperty, new Binding(itemsSourcePath));
            return grid;
        }
    }
}
