/*
 * A database project type whose load, create and save do nothing; it keeps only a type GUID and a
 * GUID newly generated for each instance.
 */
using System;

namespace Zalnomex.NextGeneration.Tasks.VisualStudio
{
	class DatabaseProject : VisualStudioProject
	{
		public DatabaseProject(string filename)
		{
			base.ProjectTypeGuid = "{4F174C21-8C12-11D0-8340-0000F80270F8}";
			LoadOrCreateProject(filename);

			this.Guid = CreateGuid();
		}

		protected override void CreateNew()
		{
		}

		protected override void Load()
		{
		}

		public override void Save()
		{
		}
	}
}
