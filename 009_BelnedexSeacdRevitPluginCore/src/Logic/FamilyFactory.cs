/*
 * Abstract base that holds a SEACD project, a Revit document and one appliance, and decides at
 * construction where that appliance is installed and which height calculator applies. Subclasses
 * supply the family generator, family symbol generator, parameter delegater and installation type.
 * The constructor calls the abstract GetInstallationTypes through SetApplianceInstallation, so
 * overrides run before any subclass constructor body and may rely only on state the base has
 * already set. CalcHeight joins the chosen installation and calculator to give the appliance's top
 * height. If the selection group is not outdoor, indoor or V-appliance, Installation and
 * HeightCalculator stay null.
 */
namespace Belnedex.Seacd.Revit.Plugin.Core.Logic
{
    using System.Linq;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using static AlriDex.Revit.Model.RevitParams;
    using Belnedex.Seacd.Model;
    using Belnedex.Seacd.Revit.Plugin.Core.Model;

    /// <summary>
    /// 機器ファミリの作成に必要な、様々な処理のファクトリクラス
    /// </summary>
    public abstract class FamilyFactory
    {
        /// <summary>
        /// オブジェクトを初期化
        /// </summary>
        public FamilyFactory(Project seacdDocument, Document revitDocument, ApplianceInfo applianceInfo, FamilyOffset offset)
        {
            this.SeacdDocument = seacdDocument;
            this.RevitDocument = revitDocument;
            this.ApplianceInfo = applianceInfo;
            // Must be set before SetApplianceInstallation runs, because that method branches on
            // this selection's Group.
            this.SelectionInfo = seacdDocument.ApplianceContainer.SelectionInfos.TryItem(applianceInfo.SelectionInfoUid);

            // Called last because it reads every property assigned above.
            this.SetApplianceInstallation(offset);
        }

        /// <summary>
        /// SEFRファイルに関する情報を取得出来ます。
        /// セフィアードドキュメント。
        /// </summary>
        protected Project SeacdDocument { get; }

        /// <summary>
        /// Revitファイルに関する情報を取得出来ます。
        /// Revitドキュメント。
        /// </summary>
        protected Document RevitDocument { get; }

        /// <summary>
        /// 機器の詳細情報を取得出来ます。
        /// </summary>
        protected ApplianceInfo ApplianceInfo { get; }

        /// <summary>
        /// 機器の選択情報を取得出来ます。
        /// </summary>
        protected ApplianceSelectionInfo SelectionInfo { get; }

        /// <summary>
        /// 機器の設置情報を取得出来ます。
        /// </summary>
        public IInstallationPosition Installation { get; private set; }

        /// <summary>
        /// 機器の出代計算クラスを取得出来ます。
        /// </summary>
        protected IHeightCalculator HeightCalculator { get; private set; }

        /// <summary>
        /// 有効か確認
        /// </summary>
        public abstract bool IsValid();

        /// <summary>
        /// ファミリを生成するクラスを取得出来ます。
        /// </summary>
        public abstract FamilyGenerator GetFamilyGenerator();

        /// <summary>
        /// ファミリタイプを生成するクラスを取得出来ます。
        /// </summary>
        public abstract FamilySymbolGenerator GetFamilySymbolGenerator();

        /// <summary>
        /// 機器の設定（変化する事が無い設定）を行うクラスを取得出来ます。
        /// </summary>
        public abstract FamilyParameterDelegater GetFamilyParameterDelegater();

        /// <summary>
        /// 機器の接続位置情報タイプを取得出来ます。
        /// </summary>
        public abstract InstallationTypes GetInstallationTypes(ApplianceSelectionInfo selectionInfo);

        /// <summary>
        /// Picks the installation adapter and height calculator from the appliance's group, testing
        /// outdoor, then indoor, then V-appliance, and stops at the first group that matches.
        /// </summary>
        private void SetApplianceInstallation(FamilyOffset offset)
        {
            // 機器の外表面算出ロジックを切り替え
            if (this.SelectionInfo.Group.IsAcOutdoorAppliance)
            {
                // 室外機の場合の処理
                var ac = this.SeacdDocument.AcContainer.Systems.FirstOrDefault(item => item.OutdoorApplianceInfoUids.Contains(this.ApplianceInfo.Uid));

                // Virtual call made during base construction; the subclass constructor has not run
                // yet.
                InstallationTypes type = this.GetInstallationTypes(this.SelectionInfo);
                this.Installation = new FloorAdapter(this.SeacdDocument, this.RevitDocument, ac.OutdoorFloorUid, type);

                // 設置系はすべてコレ（ロジックはコレの中で接続先で間で変えてる。）
                this.HeightCalculator = new AcApplianceHeightCalculator(offset);
            }
            else if (this.SelectionInfo.Group.IsAcIndoorAppliance)
            {
                // roomApplianceUid取得
                var uid = SefrUtilities.GetRoomApplianceFromAppliance(this.SeacdDocument, this.ApplianceInfo.Uid).Uid;

                InstallationTypes type = this.GetInstallationTypes(this.SelectionInfo);
                this.Installation = new RoomAdapter(this.SeacdDocument, this.RevitDocument, uid, type);
                this.HeightCalculator = new AcApplianceHeightCalculator(offset);
            }
            else if (this.SelectionInfo.Group.IsVAppliance)
            {
                // 空調機器に置いたかどうか
                var vSpacePlace = this.ApplianceInfo.Spec.GetStringValue(ApplianceSpecItemKeys.VSpacePlace) ?? string.Empty;
                var installType = VApplianceHeightCalculator.GetInstallationTypes(vSpacePlace);

                System.Guid floorUid = System.Guid.Empty;
                // The floor adapter is used only when VSpaceFloor parses as a Guid and that floor
                // exists in the project; otherwise Installation stays as it was.
                if (System.Guid.TryParse(this.ApplianceInfo.Spec.GetStringValue(ApplianceSpecItemKeys.VSpaceFloor), out floorUid))
                {
                    var floor = this.SeacdDocument.FloorContainer.Items.TryItem(floorUid);
                    if (floor != null)
                    {
                        this.Installation = new FloorAdapter(this.SeacdDocument, this.RevitDocument, floor.Uid, installType);
                    }
                }

                System.Guid wallUid = System.Guid.Empty;
                // A wall value that parses as a Guid overrides any floor adapter set above. The
                // Guid itself is not used; the room appliance is looked up from the appliance
                // instead.
                if (System.Guid.TryParse(this.ApplianceInfo.Spec.GetStringValue(ApplianceSpecItemKeys.VSpaceWall), out wallUid))
                {
                    var roomAppliance = SefrUtilities.GetRoomApplianceFromAppliance(this.SeacdDocument, this.ApplianceInfo.Uid);
                    this.Installation = new RoomAdapter(this.SeacdDocument, this.RevitDocument, roomAppliance.Uid, installType);
                }

                // Fallback when neither a floor nor a wall applied, so a V-appliance always ends
                // with a room-based installation.
                if (this.Installation == null)
                {
                    var roomAppliance = SefrUtilities.GetRoomApplianceFromAppliance(this.SeacdDocument, this.ApplianceInfo.Uid);
                    this.Installation = new RoomAdapter(this.SeacdDocument, this.RevitDocument, roomAppliance.Uid, installType);
                }

                this.HeightCalculator = new VApplianceHeightCalculator(offset);
            }
        }

        /// <summary>
        /// 機器の上端高さを計算する処理。
        /// </summary>
        public decimal CalcHeight()
        {
            // Depends on the constructor having matched one of the groups; otherwise both operands
            // are null.
            return this.HeightCalculator.CalcHeight(this.Installation);
        }
    }
}
