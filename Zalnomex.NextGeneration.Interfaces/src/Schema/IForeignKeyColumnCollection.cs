/*
 * Typed list of IForeignKeyColumn over the untyped IList, with typed list members and a two-name
 * lookup.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ForeignKeyColumnCollection
    /// </summary>
    public interface IForeignKeyColumnCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        /// <summary>
        /// Lookup takes the primary key column name first and the foreign key column name second,
        /// in the order of the parameters.
        /// </summary>
        IForeignKeyColumn this[string primaryKeyColumnName, string foreignKeyColumnName] { get; }

        int Add(IForeignKeyColumn value);
        bool Contains(IForeignKeyColumn value);
        int IndexOf(IForeignKeyColumn value);
        void Insert(int index, IForeignKeyColumn value);
        void Remove(IForeignKeyColumn value);
        IForeignKeyColumn this[int index] { get; set; }
    }
}
