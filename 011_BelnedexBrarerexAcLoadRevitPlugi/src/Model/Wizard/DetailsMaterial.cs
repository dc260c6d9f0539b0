/*
 * Wraps either a surface-model Material or a StructureMaterial as an editable name and thickness
 * pair, copying both values in on construction and writing them back only when UpdateDate is
 * called. The constructor that ran decides the target: structureMaterial is null exactly when a
 * Material is wrapped, and the other field is null otherwise.
 */
using System;
using Belnedex.CommonEntity;
using Belnedex.Brarerex.AcLoad6.Model.Entity;
using AlriDex.SurfaceModel;
using Material = AlriDex.SurfaceModel.Material;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Model.Wizard
{
    /// <summary>
    /// 全体集計の編集用データクラス
    /// </summary>
    public class DetailsMaterial
    {
        private StructureMaterial structureMaterial { get; set; }
        private Material material { get; set; }

        public String Name { get; set; }
        public decimal? Thickness { get; set; }

        /// <summary>
        /// Materialのデータクラスのコンストラクタ
        /// </summary>
        /// <param name="material"></param>
        public DetailsMaterial(Material material)
        {
            this.structureMaterial = null;
            this.material = material;
            this.Name = this.material.Name;
            // The Material thickness is a double, scaled by SfRConst.DigitAdjustmentThickness into
            // the decimal shown for editing; UpdateDate divides by the same factor to restore it.
            this.Thickness = (decimal)(this.material.Thickness * SfRConst.DigitAdjustmentThickness);
        }

        /// <summary>
        /// StructureMaterialのデータクラスのコンストラクタ
        /// </summary>
        /// <param name="structureMaterial"></param>
        public DetailsMaterial(StructureMaterial structureMaterial)
        {
            this.structureMaterial = structureMaterial;
            this.material = null;
            // The cast requires the StructureMaterial to be a WallStructureEntity; any other
            // subtype throws InvalidCastException here and again in UpdateDate.
            this.Name = ((WallStructureEntity)this.structureMaterial).Name;
            this.Thickness = this.structureMaterial.Thickness;
        }

        /// <summary>
        /// 編集した値を反映するメソッド
        /// </summary>
        public void UpdateDate()
        {
            if (this.structureMaterial == null)
            {
                this.material.Name = this.Name;
                // Thickness must be non-null here, because casting a null decimal? to decimal
                // throws InvalidOperationException.
                this.material.Thickness = (double)((decimal)this.Thickness / (decimal)SfRConst.DigitAdjustmentThickness);
            }
            else
            {
                ((WallStructureEntity)this.structureMaterial).Name = this.Name;
                this.structureMaterial.Thickness = this.Thickness;
            }
        }
    }
}
