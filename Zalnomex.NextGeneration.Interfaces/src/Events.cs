using System;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Delegate that handles the event that is raised when a file write even occurs.
	/// </summary>
	public delegate void FileWriteActionEventHandler(
		object sender, FileWriteActionEventArgs e);
	/// <summary>
	/// Delegate to handle a request for a variable value.
	/// </summary>
	public delegate void GetVariableValueEventHandler(
		object sender, VariableStringUpdateEventArgs e);
	/// <summary>
	/// Delegate that handles event that is raised when a message to write out at the status
	/// form.
	/// </summary>
	public delegate void StatusMessageEventHandler(
		object sender, StatusMessageEventArgs e);
    /// <summary>
    /// Delegate to handle a request to set a variable value.
    /// </summary>
	public delegate void SetVariableValueEventHandler(
		object sender, VariableStringUpdateEventArgs e);
}
