namespace Zalnomex.NextGeneration.Interfaces.Tasks
{
	/// <summary>
	/// Summary description for ListType.
	/// </summary>
	public enum ListType : int
	{
		/// <summary>
		/// 0 is None, the default for an unset list type.
		/// </summary>
		None = 0,
		EditableList = 1,
		FixedList = 2
	}
}
