/*
 * Typed list of IIndexColumn over the untyped IList, with typed list members and a lookup by
 * column name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for IndexColumnCollection
	/// </summary>
	public interface IIndexColumnCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
	{
        /// <summary>
        /// Lookup by column name; the int indexer below works by position and also allows replacing
        /// an entry.
        /// </summary>
        IIndexColumn this[string columnName] {get;}
        int Add(IIndexColumn value);
        bool Contains(IIndexColumn value);
        int IndexOf(IIndexColumn value);
        void Insert(int position, IIndexColumn value);
        void Remove(IIndexColumn value);
        IIndexColumn this[int position] { get; set; }
	}
}
