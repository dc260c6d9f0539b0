using System.Runtime;

namespace AlriDex.Common
{
    /// <summary>
    /// KeyのIF。Keyがほしいときはこれを継承して、プロパティをつくる。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IEntityKey<T>
    {
        /// <summary>
        /// Keyプロパティ。
        /// </summary>
        T Key { get;  }
    }
}
