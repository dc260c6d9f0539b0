/*
 * Holds one table's indexes, fields and rows, and gives its row collection a link back to the
 * table so that rows can find field positions by name. OverWrite appends a converted copy of every
 * row of another table, choosing each value's conversion by the data type of this table's field.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Belnedex.AlmFileAccess;

/// <summary>
/// Access データベース中のテーブル
/// </summary>
public class DaoTable : DaoNameItemBase<DaoTable>
{
    // インデックスコレクション
    private DaoDataIndexCollection _Indexes;

    // フィールドコレクション
    private DaoFieldCollection _fields;

    // レコードコレクション
    private DaoRowCollection _dataRows;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name">テーブルの名前</param>
    public DaoTable(string name) : base(name)
    {
        _Indexes = new DaoDataIndexCollection();
        _fields = new DaoFieldCollection();
        _dataRows = null;
        // The row collection is created with this table as its owner, so that rows added to it can
        // resolve field names through this table's Fields.
        _dataRows = new DaoRowCollection(this);
    }

    /// <summary>
    /// インデックスコレクション
    /// </summary>
    public DaoDataIndexCollection Indexes
    {
        get
        {
            return _Indexes;
        }
    }

    /// <summary>
    /// フィールドコレクション
    /// </summary>
    public DaoFieldCollection Fields
    {
        get
        {
            return _fields;
        }
    }

    /// <summary>
    /// レコードコレクション
    /// </summary>
    public DaoRowCollection Rows
    {
        get
        {
            return _dataRows;
        }
    }

    /// <summary>
    /// 構造が同じテーブルを別のテーブルからコピーする
    /// </summary>
    /// <param name="srcTable">コピー元のテーブル</param>
    public void OverWrite(DaoTable srcTable)
    {
        int maxRow;

        maxRow = srcTable.Rows.Count;

        // The loop counts from 1, so the row is read at rowIndex - 1: for 3 source rows it reads
        // 0, 1 and 2. An empty source adds nothing.
        for (int rowIndex = 1; rowIndex <= maxRow; rowIndex++)
        {
            var srcRow = srcTable.Rows[rowIndex - 1];
            var newRow = new DaoRow();

            // Values are looked up in the source row by name. If the source has no field of that
            // name, the getter reads null and the conversion gives 0, false or an empty string.
            // Field types not listed below are given no value.
            foreach (var field in Fields)
            {
                switch (field.DataType)
                {
                    case DaoDataTypes.dbLong:
                    {
                        // newRow has no owner yet, but SetValue places values by field.IndexOf()
                        // and pads the list with nulls, so it needs none.
                        int v = srcRow.GetValueInteger(field.Name);
                        newRow.SetValue(field, v);
                        break;
                    }

                    case DaoDataTypes.dbDouble:
                    {
                        double v = srcRow.GetValueDouble(field.Name);
                        newRow.SetValue(field, v);
                        break;
                    }

                    case DaoDataTypes.dbBoolean:
                    {
                        bool v = srcRow.GetValueBoolean(field.Name);
                        newRow.SetValue(field, v);
                        break;
                    }

                    case DaoDataTypes.dbInteger:
                    {
                        // The checked cast throws OverflowException outside the short range, for
                        // example for 40000. The value is then stored as Int32.
                        short v = checked((short)srcRow.GetValueInteger(field.Name));
                        newRow.SetValue(field, Convert.ToInt32(v));
                        break;
                    }

                    case DaoDataTypes.dbSingle:
                    {
                        float v = srcRow.GetValueSingle(field.Name);
                        newRow.SetValue(field, v);
                        break;
                    }

                    case DaoDataTypes.dbByte:
                    {
                        byte v = srcRow.GetValueByte(field.Name);
                        newRow.SetValue(field, Convert.ToInt32(v));
                        break;
                    }

                    case DaoDataTypes.dbDate:
                    {
                        string v = srcRow.GetValueString(field.Name);
                        // Dates are stored as text. Input that is not a date, including an empty
                        // string, becomes the text of the OLE Automation zero date.
                        if (Information.IsDate(v))
                        {
                            newRow.SetValue(field, Conversions.ToDate(v).ToString());
                        }
                        else
                        {
                            newRow.SetValue(field, DateTime.FromOADate(0.0).ToString());
                        }

                        break;
                    }

                    case DaoDataTypes.dbText:
                    case DaoDataTypes.dbMemo:
                    {
                        string v = srcRow.GetValueString(field.Name);
                        newRow.SetValue(field, v);
                        break;
                    }
                }
            }

            // Adding the row sets its owner. Rows already in this table are kept, and the copies
            // follow them.
            Rows.Add(newRow);
        }
    }
}
