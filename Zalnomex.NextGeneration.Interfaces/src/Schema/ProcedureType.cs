namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// ProcedureType enumeration
	/// </summary>
	public enum ProcedureType
	{
		/// <summary>
		/// 0 is Proc, so an uninitialised value reads as a stored procedure.
		/// </summary>
		Proc = 0,
		FuncScalar = 1,
		FuncTable = 2
	}
}
