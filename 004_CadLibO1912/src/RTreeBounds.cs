/*
 * Axis-aligned rectangle used by the R-tree, with a cached area that serves as the cost in its
 * insert and split choices.
 */
namespace Belnedex.CadDrawing
{
  internal struct RTreeBounds
  {

    // フィールド
    public double MinX;

    public double MinY;

    public double MaxX;

    public double MaxY;

    /// <summary>
    /// Holds the area with width and height each raised to at least 1, so points and lines still
    /// count. Point (3,3)-(3,3) gives 1; (0,2)-(5,2) gives 5.
    /// </summary>
    public double AreaOfComp;

    // コンストラクタ
    public RTreeBounds(double x1, double y1, double x2, double y2) : this()
    {
      // 座標により領域を作成する
      if (x1 <= x2)
      {
        // The corners may come in any order. For (5,1,2,4) the result is MinX 2, MaxX 5, MinY 1,
        // MaxY 4.
        this.MinX = x1;
        this.MaxX = x2;
      }
      else
      {
        this.MinX = x2;
        this.MaxX = x1;
      }
      if (y1 <= y2)
      {
        this.MinY = y1;
        this.MaxY = y2;
      }
      else
      {
        this.MinY = y2;
        this.MaxY = y1;
      }
      // 変更確定更を行う
      this.Refresh();
    }

    public RTreeBounds(Belnedex.CadDrawing.RTreeBounds bounds) : this()
    {
      this.MinX = bounds.MinX;
      this.MinY = bounds.MinY;
      this.MaxX = bounds.MaxX;
      this.MaxY = bounds.MaxY;
      // The cached area is copied rather than recomputed.
      this.AreaOfComp = bounds.AreaOfComp;
    }

    // メソッド
    public void Or(Belnedex.CadDrawing.RTreeBounds otherBounds)
    {
      // 領域を作成する
      if (otherBounds.MinX < this.MinX)
      {
        // Widens the box to the union of both rectangles, then recomputes the area.
        this.MinX = otherBounds.MinX;
      }
      if (otherBounds.MinY < this.MinY)
      {
        this.MinY = otherBounds.MinY;
      }
      if (otherBounds.MaxX > this.MaxX)
      {
        this.MaxX = otherBounds.MaxX;
      }
      if (otherBounds.MaxY > this.MaxY)
      {
        this.MaxY = otherBounds.MaxY;
      }
      // 変更確定更を行う
      this.Refresh();
      // 終了
    }

    public bool IsContact(Belnedex.CadDrawing.RTreeBounds bounds)
    {
      bool isContact = false;
      // Edges count as contact, so (0,0)-(1,1) and (1,1)-(2,2) touch.
      if ((((bounds.MinX <= this.MaxX) && (bounds.MinY <= this.MaxY)) && (bounds.MaxX >= this.MinX)) && (bounds.MaxY >= this.MinY))
      {
        isContact = true;
      }
      return isContact;
    }

    private void Refresh()
    {
      // ノードあふれを判定するための面積を算出する
      double width = this.MaxX - this.MinX;
      double height = this.MaxY - this.MinY;
      if (width < 1.0)
      {
        width = 1.0;
      }
      if (height < 1.0)
      {
        height = 1.0;
      }
      this.AreaOfComp = width * height;
      // ここまで
    }

    public override string ToString()
    {
      return (((((("(" + this.MinX.ToString()) + ", ") + this.MinY.ToString()) + ")-(") + this.MaxX.ToString()) + ", " + this.MaxY.ToString() + ")");
    }

  }

}
