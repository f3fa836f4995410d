/*
 * Typed list of ITable over the untyped IList, with typed list members and a lookup keyed by
 * schema and name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for TableCollection
    /// </summary>
    public interface ITableCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        /// <summary>
        /// Lookup takes the schema first and then the table name; IDatabase uses this type for both
        /// Tables and Views.
        /// </summary>
        ITable this[string schema, string tableName] { get; }
        int Add(ITable value);
        bool Contains(ITable value);
        int IndexOf(ITable value);
        void Insert(int index, ITable value);
        void Remove(ITable value);
        ITable this[int index] { get; set; }
    }
}
