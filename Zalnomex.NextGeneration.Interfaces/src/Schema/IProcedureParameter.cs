/*
 * Describes one procedure parameter: its name, position, default, nullability, size and precision
 * limits, description, data type string and direction as a ProcedureParameterType.
 */
namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Interface for ProcedureParameter
    /// </summary>
    public interface IProcedureParameter : IDatabaseObject, IDirtyable
    {
        string Name { get; set; }
        int OrdinalPosition { get; set; }
        bool HasDefault { get; set; }
        string DefaultValue { get; set; }
        bool IsNullable { get; set; }
        int CharacterMaximumLength { get; set; }
        int CharacterOctetLength { get; set; }
        int NumericPrecision { get; set; }
        int NumericScale { get; set; }
        string Description { get; set; }
        string DataType { get; set; }
        /// <summary>
        /// An enum value that is never set is 0, which here maps to Unknown rather than to Input.
        /// </summary>
        ProcedureParameterType ParameterType { get; set; }
    }
}
