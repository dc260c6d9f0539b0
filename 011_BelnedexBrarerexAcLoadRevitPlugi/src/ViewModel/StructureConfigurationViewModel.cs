using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlriDex.SurfaceModel;
using Belnedex.CommonEntity.Building;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.ViewModel
{
    /// <summary>
    /// 窓ガラス・構造体設定画面の1構造体(Revitのファミリタイプ)のViewModel
    /// </summary>
    public class StructureConfigurationViewModel : INotifyPropertyChanged
    {
        #region メンバ変数

        private object selectedUserStructure;

        private object selectedUserMaterials;

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// 構造体(解析結果の詳細構造体)
        /// </summary>
        public StructureDetailItem Structure { get; }

        /// <summary>
        /// 解析結果の構成種別
        /// </summary>
        public ComponentTypes OrgComponentType => Structure.OrgComponentType;

        /// <summary>
        /// 変換先として選択した構成種別
        /// </summary>
        public ComponentTypes SelectComponentType
        {
            get => Structure.ComponentType;
            set { Structure.ComponentType = value; onPropertyChanged(); }
        }

        /// <summary>
        /// 表示名(BRAREREXの記号名)
        /// </summary>
        public string BrarerexName
        {
            get => Structure.BrarerexName;
            set { Structure.BrarerexName = value; onPropertyChanged(); }
        }

        /// <summary>
        /// 選択したユーザー定義構造体
        /// </summary>
        public object SelectedUserStructure
        {
            get => selectedUserStructure;
            set { selectedUserStructure = value; onPropertyChanged(); }
        }

        /// <summary>
        /// 選択したユーザー定義構造体の材料
        /// </summary>
        public object SelectedUserMaterials
        {
            get => selectedUserMaterials;
            set { selectedUserMaterials = value; onPropertyChanged(); }
        }

        /// <summary>
        /// ユーザー定義構造体のID(設定するとユーザー定義構造体に変換する)
        /// </summary>
        public string UserStructureId
        {
            get => Structure.UserStructureId;
            set
            {
                Structure.UserStructureId = value;
                Structure.UserDifinition = StructureDetailItem.UserDifinitionType.UserDifiniton;
                onPropertyChanged();
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 構造体から生成する。
        /// </summary>
        /// <param name="structure">解析結果の詳細構造体</param>
        public StructureConfigurationViewModel(StructureDetailItem structure)
        {
            this.Structure = structure;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 変換先の構造体(LinkingName)の変更を表示名に反映し、画面に通知する。
        /// </summary>
        public void BindingStructureDetail()
        {
            if (Structure.UserDifinition == StructureDetailItem.UserDifinitionType.Other && Structure.LinkingName != null)
            {
                Structure.BrarerexName = Structure.LinkingName;
            }

            onPropertyChanged(string.Empty);
        }

        private void onPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
