/*
 * Describes one column of a procedure result set: its name, position, size and precision, type
 * names, and flags such as unique, key, aliased, expression, identity, row version and read-only.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ResultSetColumn
    /// </summary>
    public interface IResultSetColumn : IDatabaseObject, IDirtyable
    {
        string Name { get; set; }
        string NameSafe { get; set; }
        int OrdinalPosition { get; set; }
        int CharacterMaximumLength { get; set; }
        int NumericPrecision { get; set; }
        int NumericScale { get; set; }
        bool IsUnique { get; set; }
        bool IsKey { get; set; }
        /// <summary>
        /// The base column and base table names each come in plain and Safe forms, like the
        /// column's own Name.
        /// </summary>
        string BaseColumnName { get; set; }
        string BaseColumnNameSafe { get; set; }
        string BaseTableName { get; set; }
        string BaseTableNameSafe { get; set; }
        string DataTypeCLR { get; set; }
        bool IsNullable { get; set; }
        string DataTypeNative { get; set; }
        bool IsAliased { get; set; }
        bool IsExpression { get; set; }
        /// <summary>
        /// IsIdentity and IsAutoIncrement are separate flags, and IColumn has no IsIdentity at all.
        /// </summary>
        bool IsIdentity { get; set; }
        bool IsAutoIncrement { get; set; }
        bool IsRowVersion { get; set; }
        bool IsLong { get; set; }
        bool IsReadOnly { get; set; }
    }
}
