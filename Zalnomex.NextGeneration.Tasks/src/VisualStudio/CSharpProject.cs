/*
 * A C# project type with its type GUID, which uses the CSHARP element.
 */
namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	class CSharpProject : VisualStudioProject
	{
		public CSharpProject(string filename)
		{
			base.ProjectTypeGuid = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
			this.m_ProjectElementName = "CSHARP";
			LoadOrCreateProject(filename);
		}
	}
}
