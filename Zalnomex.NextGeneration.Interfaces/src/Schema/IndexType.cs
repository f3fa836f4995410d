namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// IndexType enumeration
	/// </summary>
	public enum IndexType : int
	{
		/// <summary>
		/// 0 is Unknown, so an uninitialised field reads as Unknown.
		/// </summary>
		Unknown = 0,
		BTree = 1,
		Hash = 2,
		Content = 3,
		Other = 4
	}
}
