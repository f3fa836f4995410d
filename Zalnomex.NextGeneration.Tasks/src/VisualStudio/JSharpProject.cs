/*
 * A J# project type that sets its type GUID and the VISUALJSHARP element.
 */
namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	class JSharpProject : VisualStudioProject
	{
		public JSharpProject(string filename)
		{
			base.ProjectTypeGuid = "{61352567-E5F1-4404-8556-C9DE937EEDCA}";
			this.m_ProjectElementName = "VISUALJSHARP";
			LoadOrCreateProject(filename);
		}
	}
}
