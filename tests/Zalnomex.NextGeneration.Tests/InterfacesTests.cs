/*
 * Tests the shared helpers that tasks and the host use: variable expansion through
 * VariableResolver and VariableString, the change-counting ProjectSettingCollection, TaskParameter
 * key names, the folder and file helpers, and IterationManager's step count. Several tests change
 * process-wide state, such as environment variables, the resolver's provider list and the current
 * directory, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;
using Zalnomex.NextGeneration.Interfaces;
using Zalnomex.NextGeneration.Interfaces.Tasks;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalnomex.NextGeneration.Tests
{
	public class InterfacesTests
	{
		/// <summary>
		/// Answers only the lower-case name "company" and returns null for every other name; the
		/// resolver test asks for ${Company}, so it passes only if provider lookups ignore case.
		/// </summary>
		private class FixedProvider : IVariableProvider
		{
			public string ProviderName { get { return "Fixed"; } }
			public string this[string variableName] { get { return variableName == "company" ? "Acme" : null; } }
		}

		[Fact]
		public void VariableResolverResolvesEnvironmentProvidersAndLeavesUnknownNames()
		{
			Environment.SetEnvironmentVariable("ZNG_TEST_VAR", "value");
			VariableResolver.AddResolver(new FixedProvider());
			// ${nosuchname} is kept as written because no source knows it, while ${env:...} reads
			// the variable set above.
			Assert.Equal("a value ${nosuchname} Acme", VariableResolver.Resolve("a ${env:ZNG_TEST_VAR} ${nosuchname} ${Company}"));
		}

		[Fact]
		public void VariableStringGoesThroughItsEventsAndThrowsWithoutSubscriber()
		{
			string stored = "${env:ZNG_TEST_VAR2}/out";
			Environment.SetEnvironmentVariable("ZNG_TEST_VAR2", "/tmp");
			VariableString s = new VariableString("OutputFolder");
			// With no GetValue handler attached, ResolvedValue throws; Assert.Throws requires
			// exactly Exception, not a subclass.
			Assert.Throws<Exception>(() => s.ResolvedValue);
			s.GetValue += (sender, e) => e.Value = stored;
			// The handler stores the property name with the value, so the last assertion shows the
			// event carries the name given to the constructor.
			s.SetValue += (sender, e) => stored = e.PropertyName + ":" + e.Value;
			// The stored text "${env:ZNG_TEST_VAR2}/out" expands to "/tmp/out", while
			// UnresolvedValue returns it as stored.
			Assert.Equal("/tmp/out", s.ResolvedValue);
			Assert.Equal("${env:ZNG_TEST_VAR2}/out", s.UnresolvedValue);
			s.UnresolvedValue = "x";
			Assert.Equal("OutputFolder:x", stored);
		}

		[Fact]
		public void ProjectSettingsAreSortedDefaultAndRaiseChangesOnlyOnNewValues()
		{
			ProjectSettingCollection settings = new ProjectSettingCollection();
			int changes = 0;
			settings.CollectionChanged += (sender, e) => changes++;
			settings["b"] = "2";
			settings["a"] = "1";
			settings["a"] = "1";
			// Two new keys give two changes; assigning "1" to "a" again raises none, and the
			// different value "3" raises the third.
			Assert.Equal(2, changes);
			settings["a"] = "3";
			Assert.Equal(3, changes);
			// Keys come back sorted even though "b" was added first.
			Assert.Equal(new object[] { "a", "b" }, new ArrayList(settings.Keys).ToArray());
			settings["c"] = null;
			settings["c"] = "4";
			Assert.Equal("4", settings["c"]);
			// The two-argument indexer returns the given default for a missing key; the
			// one-argument form returns an empty string.
			Assert.Equal("dflt", settings["missing", "dflt"]);
			Assert.Equal(string.Empty, settings["missing"]);
		}

		[Fact]
		public void TaskParameterEncodesKeyNameAndLowerCasesBool()
		{
			TaskParameter p = new TaskParameter("Flag", typeof(bool));
			p.KeyName = "my key";
			p.Value = true;
			TaskParameterCollection c = new TaskParameterCollection(new TaskParameter[] { p });
			Assert.Equal("true", p.Value);
			// The space in "my key" is stored in the _x0020_ form of XML name encoding, so a
			// lookup by the raw name fails.
			Assert.True(c.ContainsKeyName("my_x0020_key"));
			Assert.False(c.ContainsKeyName("my key"));
		}

		[Fact]
		public void FolderHelperAddsSeparatorAndRestoresPreviousFolder()
		{
			string sep = Path.DirectorySeparatorChar.ToString();
			Assert.Equal("out" + sep, FolderHelper.AddTrailingBackslash("out"));
			Assert.Equal("out" + sep, FolderHelper.AddTrailingBackslash("out" + sep));
			Assert.Equal(string.Empty, FolderHelper.AddTrailingBackslash(null));
			string before = Environment.CurrentDirectory;
			FolderHelper.SetCurrentFolder(Path.GetTempPath());
			// Environment.CurrentDirectory has no trailing '/', while GetTempPath ends with one,
			// so the expected value is trimmed.
			Assert.Equal(Path.GetFullPath(Path.GetTempPath()).TrimEnd('/'), Environment.CurrentDirectory);
			Assert.Equal(before, FolderHelper.ChangeToPreviousFolder());
			Assert.Equal(before, Environment.CurrentDirectory);
		}

		[Fact]
		public void FileHelperMakesReadOnlyFileWritable()
		{
			string file = Path.GetTempFileName();
			File.SetAttributes(file, FileAttributes.ReadOnly);
			Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(file) & FileAttributes.ReadOnly);
			FileHelper.MakeWritable(file);
			Assert.Equal(0, (int)(File.GetAttributes(file) & FileAttributes.ReadOnly));
			File.WriteAllText(file, "x");
			File.Delete(file);
		}

		[Fact]
		public void IterationManagerFullRunYieldsStepCountSteps()
		{
			// Three iterations share ten steps: across all three enumerations exactly 10 steps are
			// handed out, and StepCurrent ends one past the last, at 11.
			IterationManager manager = new IterationManager(3, 10);
			int steps = 0;
			for(int i = 0; i < 3; i++)
			{
				manager.IncrementIterationCurrent();
				foreach(object percent in manager)
				{
					steps++;
				}
			}
			Assert.Equal(10, steps);
			Assert.Equal(11, manager.StepCurrent);
		}
	}
}
