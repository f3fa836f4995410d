/*
 * Typed list of IIndex over the untyped IList, with typed list members and a lookup by index name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for IndexCollection
    /// </summary>
    public interface IIndexCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        /// <summary>
        /// Found by index name alone, whereas tables and procedures also need a schema for lookup.
        /// </summary>
        IIndex this[string indexName] { get; }
        int Add(IIndex value);
        bool Contains(IIndex value);
        int IndexOf(IIndex value);
        void Insert(int position, IIndex value);
        void Remove(IIndex value);
        IIndex this[int position] { get; set; }
    }
}
