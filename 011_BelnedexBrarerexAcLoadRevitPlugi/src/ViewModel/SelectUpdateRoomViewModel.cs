using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlriDex.SurfaceModel;
using Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// 更新室一覧の1行(Space変更差分の反映指定)のViewModel
    /// </summary>
    public class SelectUpdateRoomViewModel : SpaceUpdateItem, INotifyPropertyChanged
    {
        #region メンバ変数

        private bool isNameUpdate;

        private bool isConditionUpdate;

        private bool isStructureAreaUpdate;

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// 室番号
        /// </summary>
        public string RoomNumber { get; set; }

        /// <summary>
        /// 室名(変更後)
        /// </summary>
        public string RoomName { get; set; }

        /// <summary>
        /// 室名(変更前)
        /// </summary>
        public string OldRoomName { get; set; }

        /// <summary>
        /// 室名を反映できるか(既存の室で室名が変わった場合)
        /// </summary>
        public bool CanApplyRoomNames { get; set; }

        /// <summary>
        /// 室内条件を反映できるか(既存の室で空調条件が変わった場合)
        /// </summary>
        public bool CanApplyIndoorCondition { get; set; }

        /// <summary>
        /// 構造体・面積を反映できるか(既存の室で境界面が変わった場合)
        /// </summary>
        public bool CanApplyStructure { get; set; }

        /// <summary>
        /// 室名を反映する
        /// </summary>
        public override bool IsNameUpdate
        {
            get => isNameUpdate;
            set { isNameUpdate = value; onPropertyChanged(); }
        }

        /// <summary>
        /// 室内条件を反映する
        /// </summary>
        public override bool IsConditionUpdate
        {
            get => isConditionUpdate;
            set { isConditionUpdate = value; onPropertyChanged(); }
        }

        /// <summary>
        /// 構造体・面積を反映する
        /// </summary>
        public override bool IsStructureAreaUpdate
        {
            get => isStructureAreaUpdate;
            set { isStructureAreaUpdate = value; onPropertyChanged(); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 新旧のサーフェスモデルの空間から差分を作成する。
        /// </summary>
        /// <param name="newSpace">新しいモデルの空間(削除された場合 null)</param>
        /// <param name="oldSpace">前回のモデルの空間(追加された場合 null)</param>
        /// <param name="isStructureChanged">境界面の構成が変わったか</param>
        public SelectUpdateRoomViewModel(Space newSpace, Space oldSpace, bool isStructureChanged)
            : base(newSpace ?? oldSpace)
        {
            var space = newSpace ?? oldSpace;
            this.RoomNumber = space.Number;
            this.RoomName = space.Name;
            this.OldRoomName = oldSpace?.Name;
            this.IsNew = oldSpace == null;
            this.IsDeleted = newSpace == null;

            var isExisting = !this.IsNew && !this.IsDeleted;
            this.CanApplyRoomNames = isExisting && newSpace.Name != oldSpace.Name;
            this.CanApplyIndoorCondition = isExisting && newSpace.ACConditionString != oldSpace.ACConditionString;
            this.CanApplyStructure = isExisting && isStructureChanged;

            // 変更のあった項目は反映する状態で開始する
            this.isNameUpdate = this.CanApplyRoomNames;
            this.isConditionUpdate = this.CanApplyIndoorCondition;
            this.isStructureAreaUpdate = this.CanApplyStructure;
        }

        #endregion

        #region メソッド

        private void onPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
