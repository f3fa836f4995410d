using System;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Enum that represents various categories of status messages.
	/// </summary>
	public enum StatusMessageCategory
	{
		/// <summary>
		/// A summary message.
		/// </summary>
		Overview, 
		/// <summary>
		/// A detailed message.
		/// </summary>
		Detailed, 
		/// <summary>
		/// A message about preforming a specific step.
		/// </summary>
		PerformStep
	}
}
