/*
 * Typed list of IResultSet over the untyped IList, with typed Add, Contains, IndexOf, Insert and
 * Remove.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for IResultSetCollection
    /// </summary>
    public interface IResultSetCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        int Add(IResultSet value);
        bool Contains(IResultSet value);
        int IndexOf(IResultSet value);
        void Insert(int index, IResultSet value);
        void Remove(IResultSet value);
        /// <summary>
        /// Unlike the other schema collections, there is no name lookup and the typed indexer has
        /// no setter.
        /// </summary>
        IResultSet this[int index] { get; }
    }
}
