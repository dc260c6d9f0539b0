/*
 * Holds an in-memory copy of one drawing layer's name, on/off state and color. When constructed
 * with a non-null id, these are read from a Teigha layer table record. They are edited through the
 * properties and written back by Update inside a caller-supplied transaction. Setting Color
 * recomputes ColorIndex, but setting ColorIndex leaves Color unchanged, and Update prefers a
 * non-negative index over the RGB color. Update records whether it actually toggled the record's
 * visibility, which callers read afterwards from IsOffChanged. Import copies another layer's
 * snapshot, including its object id, so a blank template instance can take the place of a database
 * layer.
 */
namespace Belnedex.CadDrawing
{

    using System;
    using Belnedex.DrawingObjects;
    using DB = Teigha.DatabaseServices;
    using Colors = Teigha.Colors;


    /// <summary>ページ内のレイヤ。</summary>
    [Serializable]
    public class CadPageLayer : CadPageObjectBase
    {
        /// <summary>内部名称を取得する。</summary>
        private string _name;

        /// <summary>表示フラグを取得する。</summary>
        private bool _isOff;

        /// <summary>色インデックスを取得する。</summary>
        /// <remarks>色インデックスは色と連動する。</remarks>
        private CadColor.ColorIndexes _colorIndex;

        /// <summary>色を取得する。</summary>
        /// <remarks>色インデックスは色と連動する。</remarks>
        private System.Drawing.Color _color;

        /// <summary>On/Offしたかどうかを返す。</summary>
        private bool _isOffChanged;

        /// <summary>リソースは開放済みかどうかのフラグ。</summary>
        private bool _isDisposed;

        /// <summary>内部作成コンストラクタ。</summary>
        /// <remarks>レイヤ雛型を作成する。通常は使用しないこと。</remarks>
        internal CadPageLayer() : base(DB.ObjectId.Null)
        {
            // With a null id nothing is read, so the instance stays a blank template until Import
            // or the property setters fill it.
            _name = null;
            _isOff = false;
            _colorIndex = CadColor.ColorIndexes.Unspecified;
            _color = new System.Drawing.Color();
            _isOffChanged = false;
            _isDisposed = false;
        }

        /// <summary>内部作成コンストラクタ。</summary>
        /// <remarks>レイヤ雛型を作成する。通常は使用しないこと。</remarks>
        /// <param name="objectId">オブジェクトID。</param>
        internal CadPageLayer(DB.ObjectId objectId) : base(objectId)
        {
            _name = null;
            _isOff = false;
            _colorIndex = CadColor.ColorIndexes.Unspecified;
            _color = new System.Drawing.Color();
            _isOffChanged = false;
            _isDisposed = false;
            // A null id skips the database read and keeps the defaults set above; an id whose
            // object is not a layer table record keeps them too.
            if (!objectId.IsNull)
            {
                using (DB.DBObject dbo = objectId.GetObject(DB.OpenMode.ForRead))
                {
                    if (dbo is DB.LayerTableRecord ltr)
                    {
                        _name = ltr.Name;
                        _isOff = ltr.IsOff;
                        // The index is derived from the record's RGB value rather than taken from
                        // the record's color method, so both fields describe the same color.
                        _colorIndex = CadColor.GetColorIndex(ltr.Color.ColorValue);
                        _color = ltr.Color.ColorValue;
                    }
                }
            }
        }

        /// <summary>リソースの開放を行う。</summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The guard turns repeated Dispose calls into no-ops, so the base reset of the object
            // id runs once.
            if (!_isDisposed)
            {
                base.Dispose(disposing);
                _isDisposed = true;
            }
        }

        /// <summary>インポートする。</summary>
        /// <param name="sourceBase">コピー元。</param>
        public void Import(CadPageObjectBase sourceBase)
        {
            if (sourceBase is CadPageLayer source)
            {
                // The object id is copied too, so after Import this instance's Update writes to
                // the same layer record as the source; the IsOffChanged flag is carried over as
                // well.
                _objectId = source._objectId;
                _name = source._name;
                _isOff = source._isOff;
                _colorIndex = source._colorIndex;
                _color = source._color;
                _isOffChanged = source._isOffChanged;
            }
        }

        /// <summary>レイヤ名を取得及び設定する。</summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>表示非表示フラグを取得および設定する。</summary>
        public bool IsOff
        {
            get { return _isOff; }
            set { _isOff = value; }
        }

        /// <summary>色インデックスを取得する。</summary>
        public CadColor.ColorIndexes ColorIndex
        {
            get { return _colorIndex; }
            set { _colorIndex = value; }
        }

        /// <summary>色を設定及び取得設定する。</summary>
        public System.Drawing.Color Color
        {
            get { return _color; }
            // Only this setter keeps the two fields in step; assigning ColorIndex afterwards
            // changes which value Update writes without touching Color.
            set { _color = value; _colorIndex = CadColor.GetColorIndex(value); }
        }

        /// <summary>On/Offしたかどうかを返す。</summary>
        public bool IsOffChanged
        {
            get { return _isOffChanged; }
        }

        /// <summary>更新を行う。</summary>
        /// <param name="ta">トランザクション。</param>
        public override void Update(CadPageTransaction ta)
        {
            base.Update(ta);

            // Reset before writing so the flag reflects only this call; it stays false when the id
            // is null or the object is not a layer record.
            _isOffChanged = false;
            if (!_objectId.IsNull)
            {
                using (DB.DBObject dbo = ta.Ta.GetObject(_objectId, DB.OpenMode.ForWrite))
                {
                    if (dbo is DB.LayerTableRecord ltr)
                    {
                        // Null and empty names compare equal, so a null Name never overwrites an
                        // empty record name; the record is renamed only when the text really
                        // differs.
                        if ((ltr.Name ?? "") != (Name ?? ""))
                        {
                            ltr.Name = Name;
                        }
                        if (ltr.IsOff != IsOff)
                        {
                            ltr.IsOff = IsOff;
                            _isOffChanged = true;
                        }
                        // A non-negative index wins and is written as a palette (ACI) color;
                        // otherwise the RGB Color decides what is written.
                        if (ColorIndex >= 0)     // 色インデックスが設定されている場合はこちらを登録
                        {
                            ltr.Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, (short)ColorIndex);
                        }
                        else                    // 色インデックスが設定されていない場合は、色直接設定
                        {
                            // An empty Color, the default struct set in the constructors, means no
                            // color was chosen, so palette index 7 is written instead.
                            if (Color.IsEmpty)      // カラーが未設定
                            {
                                ltr.Color = Colors.Color.FromColorIndex(Colors.ColorMethod.ByAci, 7);
                            }
                            else
                            {
                                ltr.Color = Colors.Color.FromColor(Color);
                            }
                        }
                    }
                }
            }
        }
    }

}
