/*
 * Describes a table or view: its columns, primary key columns, indexes and two foreign key
 * collections, plus schema, name, table type, description and naming variants. Dates are kept as
 * strings.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for Table
    /// </summary>
    public interface ITable : IDatabaseObject, IDirtyable
    {
        IColumnCollection Columns { get; }
        /// <summary>
        /// Kept as its own collection apart from Columns, even though IColumn also has an IsKey
        /// flag.
        /// </summary>
        IPrimaryKeyColumnCollection PrimaryKeyColumns { get; }
        IIndexCollection Indexes { get; }
        /// <summary>
        /// ForeignKeyChild and ForeignKeyParent are two read-only properties of the same collection
        /// type.
        /// </summary>
        IForeignKeyCollection ForeignKeyChild { get; }
        IForeignKeyCollection ForeignKeyParent { get; }
        string Schema { get; set; }
        string Name { get; set; }
        string TableType { get; set; }
        string Description { get; set; }
        string NameSafe { get; set; }
        string DescriptionName { get; set; }
        string DescriptionExpr { get; set; }
        string NameFriendly { get; set; }
        string DateCreated { get; set; }
        string DateModified { get; set; }
    }
}
