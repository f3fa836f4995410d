/*
 * Describes an index: its columns, name in plain and Safe form, primary-key, unique and clustered
 * flags, its IndexType and IndexNullHandling values, and storage figures such as fill factor,
 * initial size, cardinality and pages.
 */
using System;

namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for Index
    /// </summary>
    public interface IIndex : IDatabaseObject, IDirtyable
    {
        IIndexColumnCollection Columns { get; }
        string Name { get; set; }
        string NameSafe { get; set; }
        bool IsPrimaryKey { get; set; }
        bool IsUnique { get; set; }
        bool IsClustered { get; set; }
        IndexType IndexType { get; set; }
        int FillFactor { get; set; }
        int InitialSize { get; set; }
        /// <summary>
        /// An enum value that is never set is 0, which for IndexNullHandling is AllowNull rather
        /// than Unknown (-1), so an unknown state has to be set explicitly.
        /// </summary>
        IndexNullHandling NullHandling { get; set; }
        bool SortBookmarks { get; set; }
        bool IsAutoUpdate { get; set; }
        int Cardinality { get; set; }
        int Pages { get; set; }
        bool IsIntegrated { get; set; }
    }
}
