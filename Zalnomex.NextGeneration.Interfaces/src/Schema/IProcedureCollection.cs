/*
 * Typed list of IProcedure over the untyped IList, with typed list members and a lookup keyed by
 * schema and name.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for ProcedureCollection
	/// </summary>
	public interface IProcedureCollection : IDatabaseObjectCollection, IList, ICollection, IDirtyable
	{
        /// <summary>
        /// Lookup takes the schema first and then the procedure name; both are needed to select an
        /// entry.
        /// </summary>
        IProcedure this[string schema, string procedureName] { get; }
        int Add(IProcedure value);
        bool Contains(IProcedure value);
        int IndexOf(IProcedure value);
        void Insert(int index, IProcedure value);
        void Remove(IProcedure value);
        IProcedure this[int index] { get; set; }
	}
}
