/*
 * Typed list of IForeignKey over the untyped IList, with typed Add, Contains, IndexOf, Insert and
 * Remove.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ForeignKeyCollection
    /// </summary>
    public interface IForeignKeyCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
    {
        /// <summary>
        /// Lookup needs two names, the primary key name first and then the foreign key name; one
        /// name alone cannot select an entry.
        /// </summary>
        IForeignKey this[string primaryKeyName, string foreignKeyName] { get; }
        int Add(IForeignKey value);
        bool Contains(IForeignKey value);
        int IndexOf(IForeignKey value);
        void Insert(int index, IForeignKey value);
        void Remove(IForeignKey value);
        IForeignKey this[int index] { get; set; }
    }
}
