// 代替 (stand-in): SEACD デスクトップ本体の作図ペインの ViewModel (空調系統図・換気系統図) と作図ページ・図形。
using System;
using System.Collections.Generic;
using System.Linq;
using Belnedex.Seacd.Logic;
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// 作図の図形
    /// </summary>
    public class DrawingShape
    {
        /// <summary>図形が表すもの</summary>
        public object Tag { get; set; }
    }

    /// <summary>
    /// 作図ページ
    /// </summary>
    public class DrawingPage
    {
        /// <summary>図形</summary>
        public IList<DrawingShape> Shapes { get; } = new List<DrawingShape>();

        /// <summary>表示倍率</summary>
        public double Zoom { get; set; } = 1.0;

        /// <summary>
        /// 全体を表示する (倍率を戻す)
        /// </summary>
        public void ZoomAll()
        {
            Zoom = 1.0;
        }
    }

    /// <summary>
    /// 開いている作図ページの情報
    /// </summary>
    public class DrawingPageInfo
    {
        /// <summary>ページ</summary>
        public DrawingPage Page { get; } = new DrawingPage();

        /// <summary>選択している図形</summary>
        public IList<DrawingShape> SelectedShapes { get; } = new List<DrawingShape>();
    }

    /// <summary>
    /// 作図ペインの ViewModel の基底クラス
    /// </summary>
    public abstract class DrawingViewModelBase : WorkViewModelBase
    {
        /// <summary>図形を選択したとき</summary>
        public event EventHandler ObjectSelected;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected DrawingViewModelBase(Project project) : base(project)
        {
            foreach (var tag in CreateTags()) ActivePageInfo.Page.Shapes.Add(new DrawingShape { Tag = tag });
        }

        /// <summary>開いているページ</summary>
        public DrawingPageInfo ActivePageInfo { get; } = new DrawingPageInfo();

        /// <summary>
        /// ページに描く図形の Tag を作る
        /// </summary>
        protected abstract IEnumerable<object> CreateTags();

        /// <summary>
        /// 図形を選択したことを通知する
        /// </summary>
        public void ExecuteOnObjectSelected()
        {
            ObjectSelected?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 換気系統図の ViewModel (換気の室を描く)
    /// </summary>
    public class VSelectionDrawingViewModel : DrawingViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VSelectionDrawingViewModel(Project project) : base(project)
        {
        }

        /// <inheritdoc/>
        protected override IEnumerable<object> CreateTags()
        {
            return Project.VContainer.Rooms.Cast<object>().ToList();
        }
    }

    /// <summary>
    /// 空調系統図の ViewModel (選んでいる空調系統の室を描く)
    /// </summary>
    public class AcSelectionDrawingViewModel : DrawingViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AcSelectionDrawingViewModel(Project project) : base(project)
        {
        }

        /// <inheritdoc/>
        protected override IEnumerable<object> CreateTags()
        {
            var system = Project.AcContainer.ActiveSystem;
            return Project.AcContainer.Rooms
                .Where(acRoom => system != null && acRoom.SystemUid == system.Uid && acRoom.Room != null)
                .Select(acRoom => (object)new AcDiagramDrawing.AcShapeTag(acRoom.Room))
                .ToList();
        }

        /// <summary>
        /// 室を系統図に加えて選択する
        /// </summary>
        /// <param name="index">加える位置 (負の数は末尾)</param>
        /// <param name="rooms">室</param>
        public void SelectAddedObjects(int index, IList<object> rooms)
        {
            ActivePageInfo.SelectedShapes.Clear();
            foreach (var room in rooms.OfType<Room>())
            {
                var shape = ActivePageInfo.Page.Shapes.FirstOrDefault(item => (item.Tag as AcDiagramDrawing.AcShapeTag)?.Room == room);
                if (shape == null)
                {
                    shape = new DrawingShape { Tag = new AcDiagramDrawing.AcShapeTag(room) };
                    if (index < 0 || index > ActivePageInfo.Page.Shapes.Count) ActivePageInfo.Page.Shapes.Add(shape);
                    else ActivePageInfo.Page.Shapes.Insert(index++, shape);
                }
                ActivePageInfo.SelectedShapes.Add(shape);
            }
        }

        /// <summary>
        /// 系統図を描き直す
        /// </summary>
        /// <returns>描く図形があれば真</returns>
        public bool DrawingView()
        {
            OnBindReset();
            return ActivePageInfo.Page.Shapes.Any();
        }
    }
}
