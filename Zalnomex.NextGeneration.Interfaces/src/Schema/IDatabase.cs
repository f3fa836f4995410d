/*
 * Root of the schema model: it holds the tables, views and procedures, plus quote prefix, quote
 * suffix and schema separator strings.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
	/// Interface for Database
	/// </summary>
	public interface IDatabase : IDirtyable
	{
        ITableCollection Tables { get; }
        /// <summary>
        /// Views use the same collection type as tables, so each view is exposed as an ITable.
        /// </summary>
        ITableCollection Views { get; }
        IProcedureCollection Procedures { get; }
        string QuotePrefix { get; set; }
        string QuoteSuffix { get; set; }
        string SchemaSeparator { get; set; }
	}
}
