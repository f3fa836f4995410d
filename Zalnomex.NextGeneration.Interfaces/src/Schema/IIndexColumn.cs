/*
 * One column taking part in an index, given by Name, Safe name and OrdinalPosition.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for IndexColumn
	/// </summary>
	public interface IIndexColumn : IDatabaseObject, IDirtyable
	{
        string Name { get; set; }
        string NameSafe { get; set; }
        int OrdinalPosition { get; set; }
	}
}
