/*
 * Keeps a list of text-style wrappers for one page's drawing database. Load fills the list from
 * the database's text style table, Update pushes each wrapper's changes through one transaction,
 * CreateItem adds a new style record built from a System.Drawing.Font, and NameOf finds a wrapper
 * by name. Update and CreateItem share one rule: when the caller passes no transaction, they open
 * one from the page data and commit it themselves, and otherwise the caller commits.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using Teigha.DatabaseServices;

namespace Belnedex.CadDrawing
{
  public class CadPageTextStyleSelecter : CadPageObjectSelecterBase<CadPageTextStyle>
  {

    // メソッド
    public CadPageTextStyleSelecter(CadPageData pageData) : base(pageData)
    {
      //以上です。
    }

    public override void Load()
    {
      base.Load();
      if (this.PageData.Database != null)
      {
        // The table is opened read-only without a transaction, so it is disposed explicitly once
        // its ids have been read.
        DBObject tableObject = this.PageData.Database.TextStyleTableId.GetObject(OpenMode.ForRead);
        if (tableObject is TextStyleTable)
        {
          foreach (ObjectId id in (TextStyleTable) tableObject)
          {
            this.Items.Add(new CadPageTextStyle(id));
          }
        }
        if (tableObject != null)
        {
          tableObject.Dispose();
        }
      }
    }

    public override void Update(Belnedex.CadDrawing.CadPageTransaction taCreated)
    {
      // トランザクションの有無を確認し、必要ならば作成する
      Belnedex.CadDrawing.CadPageTransaction ta = taCreated;
      // With a null argument a transaction is opened here, and the matching commit happens only
      // when the argument was null.
      if (ta == null)
      {
        ta = this.PageData.CreateTransaction();
      }
      // 各テキストスタイルをトランザクション付きで更新する
      foreach (Belnedex.CadDrawing.CadPageTextStyle style in this.Items)
      {
        style.Update(ta);
      }
      // トランザクションが作成されたのならば、ここでトランザクションをコミットする
      if (taCreated == null)
      {
        this.PageData.CommitTransaction(ta);
      }
    }

    internal Belnedex.CadDrawing.CadPageTextStyle CreateItem(Belnedex.CadDrawing.CadPageTransaction taCreated, string styleName, System.Drawing.Font font)
    {
      Belnedex.CadDrawing.CadPageTextStyle item = null;
      // トランザクションの有無を確認し、必要ならば作成する
      Belnedex.CadDrawing.CadPageTransaction ta = taCreated;
      if (ta == null)
      {
        ta = this.PageData.CreateTransaction();
      }
      // CADテキストスタイルを作成
      DBObject tableObject = ta.Ta.GetObject(this.PageData.Database.TextStyleTableId, OpenMode.ForWrite, false);
      if (tableObject is TextStyleTable)
      {
        TextStyleTable table = (TextStyleTable) tableObject;
        TextStyleTableRecord record = new TextStyleTableRecord();
        // Only the font's name, bold flag and italic flag carry over; the font's size is not used.
        Teigha.GraphicsInterface.FontDescriptor descriptor = new Teigha.GraphicsInterface.FontDescriptor(font.Name, font.Bold, font.Italic, 0x80, 50);
        record.Name = styleName;
        record.Font = descriptor;
        // Adding the record gives it its ObjectId, and the record is disposed straight away; the
        // wrapper is built from the id alone.
        ObjectId lOId = table.Add(record);
        record.Dispose();
        item = new Belnedex.CadDrawing.CadPageTextStyle(lOId);
      }
      if (tableObject != null)
      {
        tableObject.Dispose();
      }
      // トランザクションが作成されたのならば、ここでトランザクションをコミットする
      if (taCreated == null)
      {
        this.PageData.CommitTransaction(ta);
      }
      // The result is null when the opened object is not a text style table.
      return item;
    }

    public Belnedex.CadDrawing.CadPageTextStyle NameOf(string name)
    {
      Belnedex.CadDrawing.CadPageTextStyle found = null;
      foreach (Belnedex.CadDrawing.CadPageTextStyle style in this.Items)
      {
        // With textCompare false, CompareString compares binary and so case-sensitively, and it
        // treats null and "" as equal. The first match in list order is returned, and null when
        // none matches.
        if (Operators.CompareString(style.Name, name, false) == 0)
        {
          found = style;
          break;
        }
      }
      return found;
    }

  }

}
