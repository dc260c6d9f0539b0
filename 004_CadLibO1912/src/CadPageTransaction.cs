/*
 * Wraps a database transaction so that code outside the assembly can commit or abort it without
 * seeing the wrapped object; the wrapped object itself is not serialized.
 */
using System;

namespace Belnedex.CadDrawing
{
  [Serializable]
  public class CadPageTransaction
  {

    // フィールド
    [NonSerialized]
    private Teigha.DatabaseServices.Transaction _ta;

    // コンストラクタ
    internal CadPageTransaction(Teigha.DatabaseServices.Transaction ta)
    {
      this._ta = null;
      this._ta = ta;
      //以上です。
    }

    // プロパティ
    internal Teigha.DatabaseServices.Transaction Ta
    {
      get
      {
        return this._ta;
      }
    }

    // メソッド
    public void Commit()
    {
      // The field is cleared after committing or aborting, so a later Commit or Abort call does
      // nothing.
      if (this._ta != null)
      {
        this._ta.Commit();
        this._ta.Dispose();
        this._ta = null;
      }
    }

    public void Abort()
    {
      if (this._ta != null)
      {
        this._ta.Abort();
        this._ta.Dispose();
        this._ta = null;
      }
    }

  }

}
