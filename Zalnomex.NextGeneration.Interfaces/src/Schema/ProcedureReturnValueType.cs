namespace Zalnomex.NextGeneration.Interfaces.Schema
{
    /// <summary>
    /// Summary description for ProcedureReturnValueType.
    /// </summary>
    public enum ProcedureReturnValueType : int
    {
        /// <summary>
        /// None and Unknown are separate values: None is a known absence.
        /// </summary>
        Unknown = 0,
        None = 1,
        ValueReturned = 2
    }
}
