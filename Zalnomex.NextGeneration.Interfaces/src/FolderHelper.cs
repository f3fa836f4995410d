using System;
using System.Collections;
using System.IO;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that does some user native folder functions.
	/// </summary>
	public class FolderHelper
	{
		/// <summary>
		/// Holds previous working folders so nested SetCurrentFolder calls can be undone in reverse
		/// order.
		/// </summary>
		private static Stack m_FolderStack;

		/// <summary>
		/// Initializes a new instance of the <see cref="FolderHelper"/> class.
		/// </summary>
		private FolderHelper()
		{}

		/// <summary>
		/// Initializes the <see cref="FolderHelper"/> class.
		/// </summary>
		static FolderHelper()
		{
			m_FolderStack = new Stack(3);
		}

		/// <summary>
		/// Adds the traling backslash if necessary.
		/// </summary>
		/// <param name="folderPath">The folder path.</param>
		/// <returns></returns>
		static public string AddTrailingBackslash(string folderPath)
		{
			// Null and empty both give an empty string, never a lone separator.
			if(folderPath == null || folderPath.Length == 0)
			{
				return string.Empty;
			}
			else
			{
				// "C:\out" becomes "C:\out\"; a path that already ends in the separator is
				// returned unchanged.
				if(folderPath.EndsWith(Convert.ToString(Path.DirectorySeparatorChar)))
				{
					return folderPath;
				}
				else
				{
					return folderPath + Path.DirectorySeparatorChar;
				}
			}
		}

		/// <summary>
		/// Saves the current folder, then sets the current folder.
		/// </summary>
		/// <param name="folderPath">The folder path.</param>
		static public void SetCurrentFolder(string folderPath)
		{
			//Save the current folder
			m_FolderStack.Push(Environment.CurrentDirectory);
			//Set the current folder
			Directory.SetCurrentDirectory(folderPath);
		}

		/// <summary>
		/// Changes to previous folder.
		/// </summary>
		/// <returns></returns>
		static public string ChangeToPreviousFolder()
		{
			//Pop the top of the stack.  If nothing is on the stack consider the
			//previous folder empty
			if(m_FolderStack.Count > 0)
			{
				// Each pop must match one SetCurrentFolder push; calling this unmatched restores a
				// folder saved by someone else.
				string previousFolder = (string) m_FolderStack.Pop();
				Directory.SetCurrentDirectory(previousFolder);
				return previousFolder;
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
