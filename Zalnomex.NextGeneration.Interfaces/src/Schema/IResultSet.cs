/*
 * One result set of a procedure: its columns and its OrdinalPosition among the result sets.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for IResultSet
    /// </summary>
    public interface IResultSet : IDatabaseObject, IDirtyable
    {
        IResultSetColumnCollection Columns { get;}
        int OrdinalPosition { get; set; }
    }
}
