/*
 * One column of a table's primary key, holding the column Name, its OrdinalPosition and the key's
 * own name in plain and Safe forms.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for PrimaryKeyColumn
	/// </summary>
	public interface IPrimaryKeyColumn : IDatabaseObject, IDirtyable
	{
        string Name { get; set; }
        int OrdinalPosition { get; set; }
        string PrimaryKeyName { get; set; }
        string PrimaryKeyNameSafe { get; set; }
	}
}
