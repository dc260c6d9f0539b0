/*
 * Exposes an entity's database primary key, typed by T.
 */
namespace AlriDex.Common
{
    public interface IEntityKey<T>
    {
        /// <summary>
        /// データベースで主キーとして使われているキー
        /// </summary>
        T Key { get; }
    }
}
