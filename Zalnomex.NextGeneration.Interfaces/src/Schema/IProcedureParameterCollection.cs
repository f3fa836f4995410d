/*
 * Typed list of IProcedureParameter over the untyped IList, with typed Add, Contains, IndexOf,
 * Insert and Remove and a lookup by parameter name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for ProcedureParameterCollection
	/// </summary>
	public interface IProcedureParameterCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
	{
        /// <summary>
        /// Lookup by parameter name; the int indexer below works by position and also allows
        /// replacing an entry.
        /// </summary>
        IProcedureParameter this[string procedureParameterName] { get; }
        int Add(IProcedureParameter value);
        bool Contains(IProcedureParameter value);
        int IndexOf(IProcedureParameter value);
        void Insert(int index, IProcedureParameter value);
        void Remove(IProcedureParameter value);
        IProcedureParameter this[int index] { get; set; }
	}
}
