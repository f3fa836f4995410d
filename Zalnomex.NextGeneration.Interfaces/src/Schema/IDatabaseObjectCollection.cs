/*
 * Common base of the typed schema collections: besides the untyped IList members it adds FullName
 * and four schema update methods, one of which takes an IDatabaseObject.
 */
using System.Collections;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for IDatabaseObjectCollection
	/// </summary>
	public interface IDatabaseObjectCollection : IList, ICollection, IDirtyable
	{
		string FullName { get; }

		void SchemaUpdateBegin();
		void RemoveNonAccessedObjects();
        void OnObjectAccessed(IDatabaseObject objectAccessed);
		void SchemaUpdateEnd();
	}
}
