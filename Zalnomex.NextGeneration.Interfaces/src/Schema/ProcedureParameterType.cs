namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Summary description for ProcedureParameterType.
	/// </summary>
	public enum ProcedureParameterType : int
	{
		/// <summary>
		/// 0 is Unknown, so a default field reads as Unknown.
		/// </summary>
		Unknown = 0,
		Input = 1,
		InputOutput = 2,
		Output = 3,
		ReturnValue = 4
	}
}
