using System;
using System.IO;

namespace Zalnomex.NextGeneration.Interfaces
{
	/// <summary>
	/// Class that provides file helper functions.
	/// </summary>
	public class FileHelper
	{
		private FileHelper()
		{}

		/// <summary>
		/// Makes the file writable.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		static public void MakeWritable(string fileName)
		{
			FileAttributes attribs = File.GetAttributes(fileName);
			// Touches the attributes only when the read-only flag is set, leaving all other flags
			// as they were. A missing file throws.
			if(Convert.ToBoolean(attribs & FileAttributes.ReadOnly))
			{
				attribs = attribs & ~FileAttributes.ReadOnly;
				File.SetAttributes(fileName, attribs);
			}
		}
	}
}
