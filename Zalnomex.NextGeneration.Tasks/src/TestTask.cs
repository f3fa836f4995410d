namespace Zalnomex.NextGeneration.Tasks
{
	using System.IO;
	using System.CodeDom;
	using Zalnomex.NextGeneration.Interfaces;
	using Zalnomex.NextGeneration.Interfaces.Schema;
	using Zalnomex.NextGeneration.Tasks.CodeDom;


	/// <summary>
	/// Generates a test class skeleton for each selected table.
	/// </summary>
	public class TestTask : CodeDomTask
	{
		#region Constructors and Destructors 
			public TestTask()
			{
				m_SubFolder = "Test";
			}

		#endregion


		#region BaseTask Implementations
			protected override void OnExecute() 
			{
				foreach(ITable table in m_Database.Tables)
				{
					if(table.IsSelected) 
					{
						//write out a new test file 
						CodeCompileUnit unit     = new CodeCompileUnit();

						// The namespace is built through the base class helper so the generated
						// tester lands under the same naming scheme as other CodeDom output.
						CodeNamespace ns = CreateNamespace("Test", null);

						unit.Namespaces.Add(ns);

						// The class is named with the "Tester" suffix while the file uses "Test",
						// so for table Orders the class is OrdersTester in OrdersTest.cs.
						CodeTypeDeclaration testClass = new CodeTypeDeclaration(table.Name + "Tester");
						ns.Types.Add(testClass);
            
						//set the new elements type
						testClass.IsClass      = true;
						testClass.Comments.Add(new CodeCommentStatement("Tests the " + table.Name + " table."));


						CodeConstructor constructor = new CodeConstructor();
						testClass.Members.Add(constructor);

						//create the new C# code provider
						System.CodeDom.Compiler.CodeDomProvider  codeProvider = 
							new Microsoft.CSharp.CSharpCodeProvider();
						// CreateGenerator is the older ICodeGenerator path; the provider's
						// FileExtension still decides the output extension.
						System.CodeDom.Compiler.ICodeGenerator codeGenerator = 
							codeProvider.CreateGenerator();

						//Make sure the directory exists
						Directory.CreateDirectory(OutputFolder);

						//create the stream writer
						StreamWriter classWriter = new StreamWriter(Path.Combine(OutputFolder, table.Name + "Test." + codeProvider.FileExtension));

						System.CodeDom.Compiler.CodeGeneratorOptions options = new System.CodeDom.Compiler.CodeGeneratorOptions();
						// "C" bracing puts each opening brace on its own line instead of at the
						// end of the statement.
						options.BracingStyle = "C";

						codeGenerator.GenerateCodeFromCompileUnit(unit, classWriter, options);

						//flush and close the stream writer
						classWriter.Close();

						// The status text inserts a space, so it reads "Orders Test.cs" although
						// the file written is "OrdersTest.cs".
						OnStatusMessage(new StatusMessageEventArgs(StatusMessageCategory.Detailed, "Generating " + table.Name + " Test." + codeProvider.FileExtension));
					}
				}

			}
		#endregion
	}
}
