namespace Zalnomex.NextGeneration.Interfaces.Schema
{
	/// <summary>
	/// Summary description for IndexNullHandling.
	/// </summary>
	public enum IndexNullHandling : int
	{
		/// <summary>
		/// The values skip 3, so a cast from a raw int may land on an undefined value.
		/// </summary>
		Unknown = -1,
		AllowNull = 0,
		DisallowNull = 1,
		IgnoreNull = 2,
		IgnoreAnyNull = 4
	}
}
