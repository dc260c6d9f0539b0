// 代替 (stand-in): SEACD デスクトップ本体のダイアログの ViewModel (建物概要・設計条件・階の編集)。
using Belnedex.Seacd.Model;

namespace Belnedex.Seacd.ViewModel
{
    /// <summary>
    /// 建物概要画面の ViewModel
    /// </summary>
    public class BuildingInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="isCreate">新規作成時か否か</param>
        public BuildingInfoViewModel(Project project, bool isCreate)
        {
            BuildingInfo = project.BuildingInfo;
            IsCreate = isCreate;
        }

        /// <summary>建物概要</summary>
        public BuildingInfo BuildingInfo { get; }

        /// <summary>新規作成時か否か</summary>
        public bool IsCreate { get; }

        /// <summary>他のプログラムから開いたか否か</summary>
        public bool IsOther { get; set; }
    }

    /// <summary>
    /// 設計条件画面の ViewModel
    /// </summary>
    public class DesignStandardViewModel : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト</param>
        /// <param name="isCreate">新規作成時か否か</param>
        public DesignStandardViewModel(Project project, bool isCreate)
        {
            BuildingInfo = project.BuildingInfo;
            IsCreate = isCreate;
        }

        /// <summary>建物概要</summary>
        public BuildingInfo BuildingInfo { get; }

        /// <summary>新規作成時か否か</summary>
        public bool IsCreate { get; }
    }

    /// <summary>
    /// 階の編集画面の ViewModel
    /// </summary>
    public class FloorEditViewModel : ViewModelBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FloorEditViewModel(Project project)
        {
            Floors = project.FloorContainer.Items;
        }

        /// <summary>階</summary>
        public EntityCollection<Floor> Floors { get; }
    }
}
