using System;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Enum that represents file action results.
	/// </summary>
	public enum FileAction
	{
		/// <summary>
		/// The file action is undefined.
		/// </summary>
		Undefined		= 0,
		/// <summary>
		/// The file action is to skip the file.
		/// </summary>
		Skip			= 1,
		/// <summary>
		/// The file action is to overwite the file.
		/// </summary>
		Overwrite		= 2,
		/// <summary>
		/// The file action is to try writing the file again.
		/// </summary>
		Retry			= 3
	};

	/// <summary>
	/// Enum that represents what a file action applies to.
	/// </summary>
	public enum FileActionAppliesTo
	{
		/// <summary>
		/// Apply the file action only to the current file.
		/// </summary>
		CurrentFileOnly,
		/// <summary>
		/// Apply the file actions to all the files in the task.
		/// </summary>
		AllInTask,
		/// <summary>
		/// Apply the file actions to all the files in the task set.
		/// </summary>
		AllInTaskSet,
		/// <summary>
		/// Apply the file actions to all files.
		/// </summary>
		AllFiles
	}
}
