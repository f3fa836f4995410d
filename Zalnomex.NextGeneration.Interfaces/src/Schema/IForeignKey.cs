/*
 * Describes a foreign key relationship by naming both ends: the primary key name and table, and
 * the foreign key name and table, each name also in a Safe form. Update and delete rules are kept
 * as strings.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ForeignKey
    /// </summary>
    public interface IForeignKey : IDatabaseObject, IDirtyable
    {
        /// <summary>
        /// The column pairs of the relationship; the property has no setter, so entries change
        /// through the collection's own members.
        /// </summary>
        IForeignKeyColumnCollection Columns { get; }
        string PrimaryKeyName { get; set; }
        string PrimaryKeyNameSafe { get; set; }
        string PrimaryKeyTableName { get; set; }
        string ForeignKeyName { get; set; }
        string ForeignKeyNameSafe { get; set; }
        string ForeignKeyTableName { get; set; }
        string UpdateRule { get; set; }
        string DeleteRule { get; set; }
    }
}
