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
        DBObject obj2 = this.PageData.Database.TextStyleTableId.GetObject(OpenMode.ForRead);
        if (obj2 is TextStyleTable)
        {
          foreach (ObjectId id in (TextStyleTable) obj2)
          {
            this.Items.Add(new CadPageTextStyle(id));
          }
        }
        if (obj2 != null)
        {
          obj2.Dispose();
        }
      }
    }

    public override void Update(Belnedex.CadDrawing.CadPageTransaction taCreated)
    {
      // トランザクションの有無を確認し、必要ならば作成する
      Belnedex.CadDrawing.CadPageTransaction ta = taCreated;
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
      DBObject obj2 = ta.Ta.GetObject(this.PageData.Database.TextStyleTableId, OpenMode.ForWrite, false);
      if (obj2 is TextStyleTable)
      {
        TextStyleTable table = (TextStyleTable) obj2;
        TextStyleTableRecord record = new TextStyleTableRecord();
        Teigha.GraphicsInterface.FontDescriptor descriptor = new Teigha.GraphicsInterface.FontDescriptor(font.Name, font.Bold, font.Italic, 0x80, 50);
        record.Name = styleName;
        record.Font = descriptor;
        ObjectId lOId = table.Add(record);
        record.Dispose();
        item = new Belnedex.CadDrawing.CadPageTextStyle(lOId);
      }
      if (obj2 != null)
      {
        obj2.Dispose();
      }
      // トランザクションが作成されたのならば、ここでトランザクションをコミットする
      if (taCreated == null)
      {
        this.PageData.CommitTransaction(ta);
      }
      return item;
    }

    public Belnedex.CadDrawing.CadPageTextStyle NameOf(string name)
    {
      Belnedex.CadDrawing.CadPageTextStyle show = null;
      foreach (Belnedex.CadDrawing.CadPageTextStyle style2 in this.Items)
      {
        if (Operators.CompareString(style2.Name, name, false) == 0)
        {
          show = style2;
          break;
        }
      }
      return show;
    }

  }

}
