namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Summary description for ResultSetType.
	/// </summary>
	public enum ResultSetType : int
	{
		/// <summary>
		/// None means no result set is returned, which is not the same as Unknown.
		/// </summary>
		Unknown = 0,
		None = 1,
		Xml = 2,
		Table = 3
	}
}
