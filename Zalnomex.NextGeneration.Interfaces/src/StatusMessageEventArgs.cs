using System;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that represents the event args that can be sent to the splash form
	/// to show various status messages.
	/// </summary>
	public class StatusMessageEventArgs : EventArgs
	{
		private string m_Message;
		private StatusMessageCategory m_Category;

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusMessageEventArgs"/> class.
		/// </summary>
		/// <param name="messageCategory">The message category.</param>
		/// <param name="messageText">The message text.</param>
		public StatusMessageEventArgs(StatusMessageCategory messageCategory, string messageText)
		{
			// Null text becomes empty so handlers can use Message without a null check.
			m_Message = messageText == null? string.Empty : messageText; 
			m_Category = messageCategory; 
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return m_Message;
			}
		}
		
		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		public StatusMessageCategory Category
		{
			// Chosen by the sender; handlers decide from it how to show the message.
			get{ return m_Category;}
		}
	}
}
