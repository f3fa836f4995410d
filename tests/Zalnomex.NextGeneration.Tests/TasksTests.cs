/*
 * Runs whole projects through the host's Program.Main and checks the files and side effects each
 * task type leaves in a fresh temporary folder. The constructor finds the sample folder by walking
 * up from the test binaries and copies its schema and stylesheet in. Dispose then restores the
 * current directory and deletes the folder. Each test builds task XML with Task and passes it to
 * Run, which writes project.xml and main.taskset.xml, feeds the answers as standard input and
 * returns the host's exit code. The last two tests read the host's configuration sections and
 * trace output directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using NextGenerationHost;
using Xunit;
using Zalnomex.Diagnostics;
using Zalnomex.NextGeneration.Interfaces;

namespace Zalnomex.NextGeneration.Tests
{
	/// <summary>
	/// Runs each task from a project file through the host, on the sample's schema and stylesheet
	/// in a new temporary folder.
	/// </summary>
	public class TasksTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test-class instance gives every test its own folder, so leftover files
		/// cannot affect other tests.
		/// </summary>
		private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "zng-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Saved so that Dispose can restore the current directory, which some tests and tasks
		/// change.
		/// </summary>
		private readonly string m_PreviousFolder = Environment.CurrentDirectory;

		public TasksTests()
		{
			string sample = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up one parent at a time until a folder holding "sample" is found; trimming '/'
			// makes GetDirectoryName drop a level instead of only the trailing slash.
			while(!Directory.Exists(Path.Combine(sample, "sample")))
			{
				sample = Path.GetDirectoryName(sample.TrimEnd('/'));
			}
			// Passing an empty path yields the "out" folder, and one call creates both it and the
			// temporary folder.
			Directory.CreateDirectory(this.Out(string.Empty));
			foreach(string name in new string[] { "schema.xml", "table.xsl" })
			{
				File.Copy(Path.Combine(sample, "sample", name), Path.Combine(this.m_Folder, name));
			}
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(this.m_PreviousFolder);
			Directory.Delete(this.m_Folder, true);
		}

		private string Out(string path)
		{
			return Path.Combine(this.m_Folder, "out", path);
		}

		private static string Task(string type, params string[] nameValues)
		{
			// The Type attribute is an assembly-qualified name, which the TaskSet constructor
			// passes to Type.GetType with throwing on failure turned on.
			string task = "<Task Type=\"Zalnomex.NextGeneration.Tasks." + type + ", Zalnomex.NextGeneration.Tasks\">";
			// Arguments are read in name/value pairs, and a repeated name, as with Reference or
			// Project, gives repeated Setting elements.
			for(int i = 0; i < nameValues.Length; i += 2)
			{
				task += "<Setting Name=\"" + nameValues[i] + "\" Value=\"" + nameValues[i + 1] + "\" />";
			}
			return task + "</Task>";
		}

		/// <summary>
		/// Writes the project and its task set, then runs the host on it with the answers as its input.
		/// </summary>
		private int Run(string tasks, string projectSettings = "", string answers = "")
		{
			// OutputFolder "out" and SchemaFilePath "schema.xml" are relative and match what the
			// constructor prepared; extra project Setting elements go before the TaskSet
			// reference.
			File.WriteAllText(Path.Combine(this.m_Folder, "project.xml"), "<Project Namespace=\"Acme.Orders\" OutputFolder=\"out\" SchemaFilePath=\"schema.xml\">"
				+ projectSettings + "<TaskSet FileName=\"main.taskset.xml\" /></Project>");
			File.WriteAllText(Path.Combine(this.m_Folder, "main.taskset.xml"), "<TaskSet Name=\"Main\">" + tasks + "</TaskSet>");
			// Console input is replaced so that overwrite prompts read the given answers; with no
			// answers, input is empty at once.
			Console.SetIn(new StringReader(answers));
			return Program.Main(new string[] { Path.Combine(this.m_Folder, "project.xml") });
		}

		private string Transform(string mode)
		{
			// One output file is written per selected table name; the tests show Orders and
			// Customers written and AuditLog left out.
			return Task("XslTransformTask", "Command", "table.xsl", "XPath", "/Database/Tables/Table[@IsSelected='true']/@Name", "OverwritePromptAction", mode);
		}

		[Fact]
		public void XslTransformWritesSelectedNodesWithParametersAndKeepsSkippedFile()
		{
			Directory.CreateDirectory(this.Out("Tables"));
			File.WriteAllText(this.Out("Tables/Orders.txt"), "old");
			// The single "n" answer refuses to overwrite the existing Orders file, while
			// Customers, which did not exist, is still written.
			Assert.Equal(0, this.Run(this.Transform("Prompt"), answers: "n\n"));
			Assert.Equal("old", File.ReadAllText(this.Out("Tables/Orders.txt")));
			Assert.Equal("Table dbo.Customers (by Zalnomex)" + Environment.NewLine, File.ReadAllText(this.Out("Tables/Customers.txt")));
			Assert.False(File.Exists(this.Out("Tables/AuditLog.txt")));
		}

		[Fact]
		public void XslTransformRewritesExistingFileUnderOverwriteWithoutPrompt()
		{
			Directory.CreateDirectory(this.Out("Tables"));
			File.WriteAllText(this.Out("Tables/Orders.txt"), "old");
			// Under Overwrite the "n" answer is never read, so the old content is replaced.
			Assert.Equal(0, this.Run(this.Transform("Overwrite"), answers: "n\n"));
			Assert.Equal("Table dbo.Orders (by Zalnomex)" + Environment.NewLine, File.ReadAllText(this.Out("Tables/Orders.txt")));
		}

		[Fact]
		public void ProcedureTaskWritesWrappersDataSetAndProject()
		{
			// The project setting selects C# generation for procedures; the outputs land under
			// Base, DataSets and the output folder itself.
			Assert.Equal(0, this.Run(Task("Procedures.ProcedureTask"), "<Setting Key=\"CodeDomProviderForProcedures\" Value=\"CSharp\" />"));
			Assert.Contains("abstract class ProcedureObject", File.ReadAllText(this.Out("Base/ProcedureObject.cs")));
			Assert.Contains("this.AddParameter(\"@CustomerName\", System.Data.SqlDbType.NVarChar, 50)", File.ReadAllText(this.Out("Base/GetOrderProcedureBase.cs")));
			Assert.Contains("class GetOrderProcedure : GetOrderProcedureBase", File.ReadAllText(this.Out("GetOrderProcedure.cs")));
			Assert.Contains("public virtual object ExecuteScalar()", File.ReadAllText(this.Out("Base/DeleteOrderProcedureBase.cs")));
			Assert.Contains("class GetOrderDataSet", File.ReadAllText(this.Out("DataSets/GetOrderDataSet.cs")));
			Assert.Contains("CustomerName", File.ReadAllText(this.Out("DataSets/GetOrderDataSet.xsd")));
			string project = File.ReadAllText(this.Out("Procedures.csproj"));
			Assert.Contains("<Reference Name=\"Common\"", project);
			// The project file uses a backslash in RelPath whatever the platform's separator.
			Assert.Contains("RelPath=\"DataSets\\GetOrderDataSet.xsd\"", project);
		}

		[Fact]
		public void TestTaskWritesTesterForSelectedTables()
		{
			Assert.Equal(0, this.Run(Task("TestTask")));
			Assert.Contains("class OrdersTester", File.ReadAllText(this.Out("Test/OrdersTest.cs")));
			Assert.False(File.Exists(this.Out("Test/AuditLogTest.cs")));
		}

		[Fact]
		public void FileCopyTaskResolvesVariablesAndKeepsExistingUnderIfNotExists()
		{
			// The destination is resolved through ${env:...}, and the copies folder does not exist
			// beforehand, so the task must create it.
			Environment.SetEnvironmentVariable("ZNG_COPY_FOLDER", this.m_Folder);
			File.WriteAllText(this.Out("source.txt"), "new");
			File.WriteAllText(this.Out("kept.txt"), "old");
			Assert.Equal(0, this.Run(Task("FileCopyTask", "Source", this.Out("source.txt"), "Destination", "${env:ZNG_COPY_FOLDER}/copies/copy.txt")
				+ Task("FileCopyTask", "Source", this.Out("source.txt"), "Destination", this.Out("kept.txt"), "OverwritePromptAction", "IfNotExists")));
			Assert.Equal("new", File.ReadAllText(Path.Combine(this.m_Folder, "copies/copy.txt")));
			// With the current directory set to the temporary folder, the bare destination
			// "bare.txt" lands there and not in the output folder.
			Directory.SetCurrentDirectory(this.m_Folder);
			Assert.Equal(0, this.Run(Task("FileCopyTask", "Source", this.Out("source.txt"), "Destination", "bare.txt")));
			Assert.Equal("new", File.ReadAllText(Path.Combine(this.m_Folder, "bare.txt")));
			Assert.Equal("old", File.ReadAllText(this.Out("kept.txt")));
		}

		[Fact]
		public void ShellExecTaskRunsCommandInOutputFolder()
		{
			// touch runs with the output folder as its working directory, and waiting for it
			// ensures the file exists when Run returns.
			Assert.Equal(0, this.Run(Task("ShellExecTask", "Command", "touch", "Arguments", "made.txt", "WaitForProcessToFinish", "True")));
			Assert.True(File.Exists(this.Out("made.txt")));
		}

		[Fact]
		public void StoredProcedureUpdateRunsBatchOnlyWhenAutomatic()
		{
			File.WriteAllText(this.Out("update.sh"), "#!/bin/sh\necho ran >> log.txt\n");
			// The script must be executable to be started directly.
			Process.Start("chmod", "+x " + this.Out("update.sh")).WaitForExit();
			string task = Task("StoredProcedureUpdateTask", "BatchFileName", "update.sh");
			Assert.Equal(0, this.Run(task, "<Setting Key=\"Main-ProcedureUpdateMethod\" Value=\"Manual\" />"));
			Assert.Equal(0, this.Run(task, "<Setting Key=\"Main-ProcedureUpdateMethod\" Value=\"Automatic\" />"));
			// Polls for up to 100 × 100 ms = 10 s, since the batch may still be running when Run
			// returns; the extra 500 ms lets a second write show up, so the single line proves the
			// Manual run started nothing.
			for(int i = 0; i < 100 && !File.Exists(this.Out("log.txt")); i++)
			{
				Thread.Sleep(100);
			}
			Thread.Sleep(500);
			Assert.Equal(new string[] { "ran" }, File.ReadAllLines(this.Out("log.txt")));
		}

		[Fact]
		public void AddReferenceTaskAddsProjectAndBinaryReferences()
		{
			// The .vbproj reference becomes a project reference named Lib with a Package
			// attribute, and the .dll becomes a binary reference with a HintPath.
			Assert.Equal(0, this.Run(Task("VisualStudio.AddReferenceTask", "FileName", "App.csproj", "Reference", "Lib.vbproj", "Reference", "Widgets.dll")));
			XmlDocument project = new XmlDocument();
			project.Load(this.Out("App.csproj"));
			Assert.Equal("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", project.SelectSingleNode("//Reference[@Name='Lib']/@Package").Value);
			Assert.Equal("Widgets.dll", project.SelectSingleNode("//Reference[@Name='Widgets']/@HintPath").Value);
		}

		[Fact]
		public void CreateSolutionTaskListsExistingProjects()
		{
			Assert.Equal(0, this.Run(Task("VisualStudio.AddReferenceTask", "FileName", "App.csproj", "Reference", "Widgets.dll")
				+ Task("VisualStudio.CreateSolutionTask", "FileName", "All.sln", "Project", "App.csproj", "Project", "Missing.csproj")));
			// The solution line is checked against the ProjectGuid the first task wrote into
			// App.csproj.
			string guid = new XmlDocument { InnerXml = File.ReadAllText(this.Out("App.csproj")) }.SelectSingleNode("//@ProjectGuid").Value;
			string solution = File.ReadAllText(this.Out("All.sln"));
			Assert.Contains("Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"App\", \"App.csproj\", \"" + guid + "\"", solution);
			// Missing.csproj does not exist and is left out of the solution.
			Assert.DoesNotContain("Missing", solution);
			Assert.Equal(0, this.Run(Task("VisualStudio.CreateSolutionTask", "FileName", "All.sln", "Project", "App.csproj")));
			Assert.Equal(this.m_PreviousFolder, Environment.CurrentDirectory);
			// A project that is not a project file makes the host return 1, yet the current
			// directory is restored and the solution file is still written.
			Assert.Equal(1, this.Run(Task("VisualStudio.CreateSolutionTask", "FileName", "Notes.sln", "Project", "Notes.txt")));
			Assert.Equal(this.m_PreviousFolder, Environment.CurrentDirectory);
			Assert.StartsWith("Microsoft Visual Studio Solution File", File.ReadAllText(this.Out("Notes.sln")));
		}

		[Fact]
		public void ConfigurationSectionsAreReadFromTheHostConfig()
		{
			CodeDomProviderInfo vb = CodeDomProviderCollection.Instance["VB"];
			Assert.Equal("Visual Basic", vb.Name);
			Assert.Equal("vb", vb.CreateProviderInstance().FileExtension);
			// An unknown provider name gives null rather than an exception.
			Assert.Null(CodeDomProviderCollection.Instance["Cobol"]);
			XmlElement nvarchar = (XmlElement)DataProviderConfiguration.Document.SelectSingleNode("//DataType[@name='nvarchar']");
			Assert.Equal("System.Data.SqlDbType.NVarChar", nvarchar.GetAttribute("clrEnum"));
		}

		[Fact]
		public void TraceWriterWritesCsvLinesAtTheConfiguredLevel()
		{
			StringWriter written = new StringWriter();
			// The listener is removed after writing so that later tests' trace output is not
			// captured.
			TextWriterTraceListener listener = new TextWriterTraceListener(written);
			Trace.Listeners.Add(listener);
			TraceWriter.Error("Cls", "Meth", "say \"hi\", then go");
			TraceWriter.Warning("Cls", "Meth", "left out");
			Trace.Listeners.Remove(listener);
			// A field containing quotes and a comma is wrapped in quotes with its inner quotes
			// doubled; only the end of the line is checked.
			Assert.EndsWith(",Error,Cls,Meth,\"say \"\"hi\"\", then go\"" + Environment.NewLine, written.ToString());
			// The level set in the host configuration lets errors through but holds back warnings.
			Assert.DoesNotContain("left out", written.ToString());
		}
	}
}
