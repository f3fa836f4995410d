/*
 * Base contract shared by the schema items; UniqueKey, SortKey and FullName are read-only, while
 * ElementName and IsSelected can be set.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for IDatabaseObject
	/// </summary>
	public interface IDatabaseObject : IDirtyable
	{
        string ElementName { get; set; }
        bool IsSelected { get; set; }
        string UniqueKey { get; }
        string SortKey { get; }
        string FullName { get; }
	}
}
