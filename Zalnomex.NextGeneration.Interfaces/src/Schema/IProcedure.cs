/*
 * Describes a stored procedure or function: its parameters, result sets, name, definition text and
 * description. ProcedureType separates plain procedures from scalar and table functions.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Interface for Procedure
	/// </summary>
    public interface IProcedure : IDatabaseObject, IDirtyable
    {
        IProcedureParameterCollection Parameters { get;}
        IResultSetCollection ResultSets { get;}
        string Name { get; set; }
        string NameSafe { get; set; }
        ProcedureType ProcedureType { get; set; }
        /// <summary>
        /// Schema has no setter here, unlike ITable.Schema, so it cannot be changed through this
        /// interface.
        /// </summary>
        string Schema { get;}
        string Definition { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Creation and modification dates are held as strings, not as DateTime values.
        /// </summary>
        string DateCreated { get; set; }
        string DateModified { get; set; }
        ProcedureReturnValueType ReturnValueType { get; set; }
        int ProcedureNumber { get; set; }
        ResultSetType ResultSetType { get; set; }
    }
}
