using System;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Enum that represents whether Output window and file action request prompts should be displayed.
	/// </summary>
	public enum FileOverwritePromptAction
	{
		/// <summary>
		/// Never prompt the user to skip or overwrite files.  Use the last known value.
		/// </summary>
		Never = 0,
		/// <summary>
		/// Always prompt the user to skip or overwrite files.
		/// </summary>
		Prompt = 1,
		/// <summary>
		/// Always take the action that is indicated, never prompt the user.
		/// </summary>
		Always = 2,
		/// <summary>
		/// Overwrite existing files without prompting the user.
		/// </summary>
		Overwrite = 3,
		/// <summary>
		/// Prompt the user only when an existing file is write-protected.
		/// </summary>
		OverwriteWhenWriteProtected = 4,
		/// <summary>
		/// Write the file only if it does not exist yet.
		/// </summary>
		IfNotExists = 5
	}
}
