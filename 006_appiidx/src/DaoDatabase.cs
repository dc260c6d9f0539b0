/*
 * Loads a Jet database file into an in-memory model of tables, fields and rows. Load clears the
 * table collection, opens an OLE DB connection, lists the user tables from the schema, and copies
 * each table into a DataSet with a full SELECT. It then builds a DaoTable from each DataTable,
 * mapping column types to DaoDataTypes and copying every row value by value. The collection is
 * cleared before the connection is tried, so a failed load leaves it empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Belnedex.AlmFileAccess;

/// <summary>
/// データベースを操作するクラス
/// </summary>
public class DaoDatabase
{

    //テーブルのコレクション
    private DaoTableCollection _tables;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DaoDatabase()
    {
        _tables = new DaoTableCollection();
    }

    /// <summary>
    /// テーブルのコレクション
    /// </summary>
    public DaoTableCollection Tables
    {
        get
        {
            return _tables;
        }
    }


    /// <summary>
    /// MDBデータベースファイルからデータベース構造とデータを読み込みます
    /// </summary>
    /// <param name="filePath">ファイルパス</param>
    /// <returns>true=成功 false=失敗</returns>
    public bool Load(string filePath)
    {
        bool b;
        // The file path is joined into the connection string as given.
        var Conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + filePath);

        b = true;

        // Clearing happens before the open attempt, so the previous contents are lost even when
        // Load returns false.
        _tables.Clear();


        try
        {
            Conn.Open();
        }

        catch ( System.Exception e )
        {
            // Any exception from Open turns into a false result, and none of the loading below
            // runs.
            b = false;
        }

        if (b)
        {
            var TableList = new List<String>();


            DataTable SchemaTable = null;


            // The fourth restriction limits the schema rows to the type "TABLE", which leaves
            // system tables and views out.
            SchemaTable = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });



            foreach (DataRow Row in SchemaTable.Rows)
            {
                // Index 2 of an OLE DB tables schema row is TABLE_NAME.
                TableList.Add(Row.ItemArray[2].ToString());
            }

            SchemaTable.Dispose();


            var ds = new DataSet();

            foreach (var TableName in TableList)
            {
                // Doubling "]" keeps a name inside brackets: a table named a]b becomes [a]]b].
                var Adp = new OleDbDataAdapter("SELECT * FROM [" + TableName.Replace("]", "]]") + "]", Conn);
                // The DataTable is given the table's name, so it can be found again in ds.Tables
                // below.
                Adp.Fill(ds, TableName);
                Adp.Dispose();


                Tables.Add(new DaoTable(TableName));

                var TempTable = Tables[TableName];
                var semDataTable = ds.Tables[TableName];

                foreach (DataColumn column in semDataTable.Columns)
                {
                    DaoDataTypes ColumnDataType = DaoDataTypes.none;
                    int ColumnLength = 0;

                    // For example, a string column with MaxLength 300 becomes dbMemo with no size,
                    // and one with 50 becomes dbText with Size 50.
                    if ((object)column.DataType == (object)Type.GetType("System.String"))
                    {
                        if (column.MaxLength > 255)
                        {
                            ColumnDataType = DaoDataTypes.dbMemo;
                        }
                        else
                        {
                            ColumnDataType = DaoDataTypes.dbText;
                            ColumnLength = column.MaxLength;
                        }
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Int16"))
                    {
                        ColumnDataType = DaoDataTypes.dbInteger;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Int32"))
                    {
                        ColumnDataType = DaoDataTypes.dbLong;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Int64"))
                    {
                        ColumnDataType = DaoDataTypes.dbLong;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Boolean"))
                    {
                        ColumnDataType = DaoDataTypes.dbBoolean;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Single"))
                    {
                        ColumnDataType = DaoDataTypes.dbSingle;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Double"))
                    {
                        ColumnDataType = DaoDataTypes.dbDouble;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.DateTime"))
                    {
                        ColumnDataType = DaoDataTypes.dbDate;
                    }
                    else if ((object)column.DataType == (object)Type.GetType("System.Byte"))
                    {
                        ColumnDataType = DaoDataTypes.dbByte;
                    }

                    TempTable.Fields.Add(new DaoField(column.ColumnName));
                    var TempField = TempTable.Fields[column.ColumnName];
                    TempField.DataType = ColumnDataType;
                    // Only dbText sets a length, so other fields keep whatever Size DaoField
                    // starts with.
                    if (ColumnLength > 0)
                    {
                        TempField.Size = ColumnLength;
                    }
                }

                foreach (DataRow row in semDataTable.Rows)
                {
                    TempTable.Rows.Add(new DaoRow());
                    // The row just added is the last one, at Count - 1.
                    var TempDaoRow = TempTable.Rows[TempTable.Rows.Count - 1];

                    foreach (DaoField field in TempTable.Fields)
                    {
                        // The source column is read at field.IndexOf(), so this position must
                        // match the DataTable's column order that the fields were added in.
                        if (row.IsNull(field.IndexOf()))
                        {
                            TempDaoRow.SetValueNothing(field);
                        }
                        else
                        {
                            // SetValue is called late-bound, so the runtime type of the cell value
                            // picks the overload.
                            NewLateBinding.LateCall(TempDaoRow, null, "SetValue", new object[] { field, row[field.IndexOf()] }, null, null, null, true);
                        }
                    }
                }
            }

            ds.Dispose();
            Conn.Close();
            Conn.Dispose();
        }


        return b;
    }
}
