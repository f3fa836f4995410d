/*
 * Typed list of IResultSetColumn over the untyped IList, adding typed Add, Contains, IndexOf,
 * Insert and Remove and a name lookup.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ResultSetColumnCollection
    /// </summary>
    public interface IResultSetColumnCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        /// <summary>
        /// Lookup by column name; the int indexer below works by position and also allows replacing
        /// an entry.
        /// </summary>
        IResultSetColumn this[string resultSetColumnName] { get; }
        int Add(IResultSetColumn value);
        bool Contains(IResultSetColumn value);
        int IndexOf(IResultSetColumn value);
        void Insert(int index, IResultSetColumn value);
        void Remove(IResultSetColumn value);
        IResultSetColumn this[int index] { get; set; }
    }
}
