/*
 * One column pairing inside a foreign key: the primary key column and the foreign key column, each
 * in plain and Safe form, plus an OrdinalPosition.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ForeignKeyColumn
    /// </summary>
    public interface IForeignKeyColumn : IDatabaseObject, IDirtyable
    {
        string PrimaryKeyColumnName { get; set; }
        string PrimaryKeyColumnNameSafe { get; set; }
        string ForeignKeyColumnName { get; set; }
        string ForeignKeyColumnNameSafe { get; set; }
        int OrdinalPosition { get; set; }
    }
}
