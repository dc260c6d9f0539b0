namespace Belnedex.AlmFileAccess;

/// <summary>
/// テーブルのコレクション
/// </summary>
public class DaoTableCollection: DaoNameCollectionBase<DaoTable>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DaoTableCollection() : base()
    {
    }
}
