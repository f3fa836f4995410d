using System.CodeDom;

namespace Zalnomex.NextGeneration.Tasks.CodeDom
{
	/// <summary>
	/// Adds XML documentation comments to generated members, for the file extension of one language.
	/// </summary>
	public class DocComment
	{
		private string m_FileExtension;
		private CodeStatement m_BlankLine = new CodeSnippetStatement(string.Empty);

		/// <summary>
		/// Initializes a new instance of the <see cref="DocComment"/> class.
		/// </summary>
		/// <param name="fileExtension">The file extension, with its dot.</param>
		public DocComment(string fileExtension)
		{
			this.m_FileExtension = fileExtension;
		}

		/// <summary>
		/// Gets the file extension of the generated files, such as ".cs".
		/// </summary>
		/// <value>The file extension.</value>
		public string FileExtension
		{
			get
			{
				return this.m_FileExtension;
			}
		}

		/// <summary>
		/// Gets a statement that writes an empty line.
		/// </summary>
		/// <value>The blank line.</value>
		public CodeStatement BlankLine
		{
			get
			{
				return this.m_BlankLine;
			}
		}

		/// <summary>
		/// Adds a summary and parameter comments to the member.
		/// </summary>
		/// <param name="member">The member.</param>
		/// <param name="summary">The summary.</param>
		/// <param name="parameters">The parameter comments.</param>
		public void Add(CodeTypeMember member, string summary, params ParamComment[] parameters)
		{
			this.Add(member, summary, null, parameters);
		}

		/// <summary>
		/// Adds a summary, parameter comments and a returns comment to the member.
		/// </summary>
		/// <param name="member">The member.</param>
		/// <param name="summary">The summary.</param>
		/// <param name="returns">The returns comment; left out when null.</param>
		/// <param name="parameters">The parameter comments.</param>
		public void Add(CodeTypeMember member, string summary, string returns, params ParamComment[] parameters)
		{
			member.Comments.Add(new CodeCommentStatement("<summary>", true));
			member.Comments.Add(new CodeCommentStatement(summary, true));
			member.Comments.Add(new CodeCommentStatement("</summary>", true));
			foreach(ParamComment parameter in parameters)
			{
				member.Comments.Add(new CodeCommentStatement("<param name=\"" + parameter.Name + "\">" + parameter.Text + "</param>", true));
			}
			if(returns != null)
			{
				member.Comments.Add(new CodeCommentStatement("<returns>" + returns + "</returns>", true));
			}
		}
	}

	/// <summary>
	/// The documentation comment of one parameter.
	/// </summary>
	public class ParamComment
	{
		private string m_Name;
		private string m_Text;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParamComment"/> class.
		/// </summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="text">The comment text.</param>
		public ParamComment(string name, string text)
		{
			this.m_Name = name;
			this.m_Text = text;
		}

		/// <summary>
		/// Gets the parameter name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return this.m_Name;
			}
		}

		/// <summary>
		/// Gets the comment text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get
			{
				return this.m_Text;
			}
		}
	}
}
