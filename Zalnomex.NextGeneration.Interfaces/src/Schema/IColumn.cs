/*
 * Describes one table column as a schema object: its name in plain, Safe and Friendly forms, its
 * position, default, nullability, size and precision limits, character set and collation, native
 * and CLR type names, and flags such as key, unique, computed or auto-increment. Every property
 * declared here has a setter.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for Column
    /// </summary>
    public interface IColumn : IDatabaseObject, IDirtyable
    {
        string Name { get; set; }
        string NameSafe { get; set; }
        string NameFriendly { get; set; }
        int OrdinalPosition { get; set; }
        bool HasDefault { get; set; }
        string Default { get; set; }
        bool IsNullable { get; set; }
        int CharacterMaximumLength { get; set; }
        int CharacterOctetLength { get; set; }
        int NumericPrecision { get; set; }
        int NumericScale { get; set; }
        string CharacterSetName { get; set; }
        string CollationName { get; set; }
        string Description { get; set; }
        int Lcid { get; set; }
        bool IsComputed { get; set; }
        /// <summary>
        /// DataTypeNative and DataTypeCLR are two independent strings, and nothing in this
        /// interface links one to the other.
        /// </summary>
        string DataTypeNative { get; set; }
        string DataTypeCLR { get; set; }
        bool IsLong { get; set; }
        bool IsReadOnly { get; set; }
        bool IsRowVersion { get; set; }
        bool IsUnique { get; set; }
        bool IsKey { get; set; }
        bool IsAutoIncrement { get; set; }
    }
}
