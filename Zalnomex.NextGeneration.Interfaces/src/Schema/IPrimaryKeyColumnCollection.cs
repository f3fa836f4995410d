/*
 * Typed list of IPrimaryKeyColumn over the untyped IList, adding typed Add, Contains, IndexOf,
 * Insert and Remove and a name lookup.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for PrimaryKeyColumnCollection
	/// </summary>
	public interface IPrimaryKeyColumnCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
	{
        /// <summary>
        /// Lookup by column name; the int indexer below works by position and also allows replacing
        /// an entry.
        /// </summary>
        IPrimaryKeyColumn this[string primaryKeyColumnName] { get; }

        int Add(IPrimaryKeyColumn value);
        bool Contains(IPrimaryKeyColumn value);
        int IndexOf(IPrimaryKeyColumn value);
        void Insert(int index, IPrimaryKeyColumn value);
        void Remove(IPrimaryKeyColumn value);
        IPrimaryKeyColumn this[int index] { get; set; }
	}
}
