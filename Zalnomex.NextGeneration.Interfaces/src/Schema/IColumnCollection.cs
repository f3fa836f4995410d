/*
 * Typed list of IColumn over the untyped IList, adding typed Add, Contains, IndexOf, Insert and
 * Remove, plus a lookup by column name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
	/// Interface for ColumnCollection
	/// </summary>
	public interface IColumnCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
	{
        /// <summary>
        /// Lookup by column name; the int indexer below works by position and also allows replacing
        /// an entry.
        /// </summary>
        IColumn this[string columnName] { get; }

        int Add(IColumn value);
        bool Contains(IColumn value);
        int IndexOf(IColumn value);
        void Insert(int index, IColumn value);
        void Remove(IColumn value);
        IColumn this[int index] { get; set; }
	}
}
