using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Belnedex.AlmFileAccess;

/// <summary>
/// Access データベース中のレコード
/// </summary>
public class DaoRow
{
    //レコードの所属コレクション
    private DaoRowCollection _ownerCollection;

    // レコード内のフィールドデータ
    private System.Collections.Generic.List<Object> _values;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DaoRow()
    {
        _ownerCollection = null;
        // Values are held by field position, not by name; the list may be shorter than the field
        // count, and missing positions read as null.
        _values = new System.Collections.Generic.List<Object>();
    }

    /// <summary>
    /// レコードの所属コレクション
    /// </summary>
    public DaoRowCollection OwnerCollection
    {
        get
        {
            return _ownerCollection;
        }

        set
        {
            _ownerCollection = value;
        }
    }


    /// <summary>
    /// レコード内のフィールドデータ
    /// </summary>
    public System.Collections.Generic.List<Object> Values
    {
        get
        {
            return _values;
        }
    }



    /// <summary>
    /// フィールド名からフィールドのインデックスを取得する
    /// </summary>
    /// <param name="fieldName">フィールド名 </param>
    /// <returns></returns>
    private int GetFieldIndex(string fieldName)
    {
        int fi;

        fi = -1;

        // A row not yet added to a DaoRowCollection, or an unknown field name, gives -1, which
        // GetValue turns into null.
        if (_ownerCollection is not null)
        {
            var f = _ownerCollection.Table.Fields.TryItem(fieldName);
            if (f is not null)
            {
                fi = f.IndexOf();
            }
        }

        return fi;
    }




    /// <summary>
    /// フィールドのインデックスから値を取得する
    /// </summary>
    /// <param name="index">フィールドのインデックス</param>
    /// <returns></returns>
    public Object GetValue(int index)
    {
        Object g;

        g = null;

        // Any out-of-range index, including -1, returns null instead of throwing.
        if (index >= 0 & index <= _values.Count - 1)
        {
            g = _values[index];
        }

        return g;
    }

    /// <summary>
    /// フィールドの名前から値を取得する
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public Object GetValue(string fieldName)
    {
        return GetValue(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を取得する
    /// </summary>
    /// <param name="field">フィールドオブジェクト</param>
    /// <returns></returns>
    public Object GetValue(DaoField field)
    {
        return GetValue(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を文字列型に変換した値を取得します
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public string GetValueString(int index)
    {
        string g;
        // A null value becomes an empty string, so this never returns null.
        if ((object?)GetValue(index) == null)
        {
            g = "";
        }
        else
        {
            g = GetValue(index).ToString();
        }

        return g;
    }

    /// <summary>
    /// フィールド名から値を文字列型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public string GetValueString(string fieldName)
    {
        return GetValueString(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を取得します
    /// </summary>
    /// <param name="field"></param>
    /// <returns></returns>
    public string GetValueString(DaoField field)
    {
        return GetValueString(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を Byte 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public byte GetValueByte(int index)
    {
        // Conversions.ToByte turns null into 0, so an unknown field name or missing value reads as
        // 0, while a value outside 0..255 or a non-numeric string throws. The Short, Integer,
        // Single, Double and Boolean readers below behave the same way, with false for Boolean.
        return Conversions.ToByte(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Byte 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public byte GetValueByte(string fieldName)
    {
        return GetValueByte(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Byte 型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public byte GetValueByte(DaoField field)
    {
        return GetValueByte(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を Short 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public short GetValueShort(int index)
    {
        return Conversions.ToShort(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Short 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public short GetValueShort(string fieldName)
    {
        return GetValueShort(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Short型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public short GetValueShort(DaoField field)
    {
        return GetValueShort(field.IndexOf());
    }


    /// <summary>
    /// フィールドのインデックスから値を Integer 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public int GetValueInteger(int index)
    {
        return Conversions.ToInteger(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Integer 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public int GetValueInteger(string fieldName)
    {
        return GetValueInteger(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Integer 型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public int GetValueInteger(DaoField field)
    {
        return GetValueInteger(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を Single 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public float GetValueSingle(int index)
    {
        return Conversions.ToSingle(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Single 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public float GetValueSingle(string fieldName)
    {
        return GetValueSingle(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Single 型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public float GetValueSingle(DaoField field)
    {
        return GetValueSingle(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を Double 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public double GetValueDouble(int index)
    {
        return Conversions.ToDouble(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Double 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public double GetValueDouble(string fieldName)
    {
        return GetValueDouble(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Double 型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public double GetValueDouble(DaoField field)
    {
        return GetValueDouble(field.IndexOf());
    }

    /// <summary>
    /// フィールドのインデックスから値を Boolean 型に変換した値を取得する
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns></returns>
    public bool GetValueBoolean(int index)
    {
        return Conversions.ToBoolean(GetValue(index));
    }

    /// <summary>
    /// フィールドの名前から値を Boolean 型に変換した値を取得します
    /// </summary>
    /// <param name="fieldName">フィールド名</param>
    /// <returns></returns>
    public bool GetValueBoolean(string fieldName)
    {
        return GetValueBoolean(GetFieldIndex(fieldName));
    }

    /// <summary>
    /// フィールドオブジェクトから値を Boolean 型に変換した値を取得します
    /// </summary>
    /// <param name="field">DAOフィールドオブジェクト</param>
    /// <returns></returns>
    public bool GetValueBoolean(DaoField field)
    {
        return GetValueBoolean(field.IndexOf());
    }


    /// <summary>
    /// データ型の初期値を設定する
    /// </summary>
    public void InitializeFields()
    {
        // The row must already be in a collection; with OwnerCollection null this throws
        // NullReferenceException.
        foreach (var field in _ownerCollection.Table.Fields)
        {
            // dbDate and none fields are left untouched, so they stay null or absent.
            switch (field.DataType)
            {
                case DaoDataTypes.dbText:
                case DaoDataTypes.dbMemo:
                    {
                        SetValue(field, "");
                        break;
                    }

                case DaoDataTypes.dbBoolean:
                    {
                        SetValue(field, false);
                        break;
                    }

                case DaoDataTypes.dbByte:
                case DaoDataTypes.dbInteger:
                case DaoDataTypes.dbLong:
                case DaoDataTypes.dbSingle:
                case DaoDataTypes.dbDouble:
                    {
                        // Zero is stored as a boxed int for every numeric type, including Single
                        // and Double.
                        SetValue(field, 0);
                        break;
                    }
            }
        }
    }


    /// <summary>
    /// フィールドの値を設定する
    /// </summary>
    /// <param name="field">フィールドオブジェクト</param>
    /// <param name="value">値</param>
    public void SetValueObject(DaoField field, Object value)
    {
        int fi;

        fi = field.IndexOf();

        // Pads with nulls so that fi becomes a valid index. For example, with 2 values and fi = 4,
        // nulls are added at 2, 3 and 4, then index 4 is overwritten. A negative fi skips the
        // padding and the list indexer throws.
        if (fi >= _values.Count)
        {
            var loopTo = _values.Count;
            for (int n = loopTo; n <= fi; n++)
                _values.Add(null);
        }

        _values[fi] = value;
    }

    public void SetValueNothing(DaoField field)
    {
        int fi;

        fi = field.IndexOf();

        if (fi >= _values.Count)
        {
            var loopTo = _values.Count;
            for (int n = loopTo; n <= fi; n++)
                _values.Add(null);
        }

        _values[fi] = null;
    }

    /// <summary>
    /// Each overload stores the value boxed as its own type; short and byte arguments bind to this
    /// int overload.
    /// </summary>
    public void SetValue(DaoField field, int value)
    {
        SetValueObject(field, value);
    }

    public void SetValue(DaoField field, long value)
    {
        SetValueObject(field, value);
    }

    public void SetValue(DaoField field, string value)
    {
        SetValueObject(field, value);
    }

    public void SetValue(DaoField field, float value)
    {
        SetValueObject(field, value);
    }

    public void SetValue(DaoField field, double value)
    {
        SetValueObject(field, value);
    }

    public void SetValue(DaoField field, bool value)
    {
        SetValueObject(field, value);
    }
}
