using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using EnvDTE;
using Lorronex.Vs.Php.Wizards;
using VisualStudio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wizards.Tests
{
	// Each test calls a wizard's Execute as the stand-in Visual Studio does, and drives the real
	// dialogs: a step runs on the dialog whose caption it names, once that dialog shows.
	public class WizardTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own random folder, and
		/// Dispose removes it.
		/// </summary>
		private string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// The template PHPProjects\empty_project.phpproj must sit here. Some tests change this
		/// value before NewProject writes it to the registry.
		/// </summary>
		private string installDir = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Receives every non-getter call that VsObject prints, so tests compare the exact call
		/// log.
		/// </summary>
		private StringWriter output = new StringWriter();
		/// <summary>
		/// Texts of the message boxes, in the order the Message steps read them.
		/// </summary>
		private List<string> messages = new List<string>();

		public WizardTests()
		{
			Directory.CreateDirectory(folder);
			Console.SetOut(output);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Execute blocks inside the dialogs' message loops, and the Windows Forms timer still
		/// ticks there every 200 ms. A step runs only when its caption is on the front form, in
		/// queue order. If no step matches within 20 seconds, the front form is closed so the test
		/// ends instead of hanging.
		/// </summary>
		private wizardResult Run(IDTWizard wizard, object[] context, object custom, params (string caption, Action<Form> act)[] steps)
		{
			Queue<(string caption, Action<Form> act)> queue = new Queue<(string, Action<Form>)>(steps);
			DateTime deadline = DateTime.Now.AddSeconds(20);
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				if (Application.OpenForms.Count == 0) return;
				// The last opened form is taken as the one in front, for example a message box
				// over the wizard.
				Form top = Application.OpenForms[Application.OpenForms.Count - 1];
				// BeginInvoke lets the tick return before the step runs. A step that opens another
				// modal dialog then does not run inside the tick handler.
				if (queue.Count > 0 && top.Text == queue.Peek().caption) top.BeginInvoke(queue.Dequeue().act, top);
				else if (DateTime.Now > deadline) top.Close();
			};
			timer.Start();
			// Becomes custom[0], the class wizard type name or null, as Program.Main passes it.
			object[] customParams = { custom };
			wizardResult result = wizardResult.wizardResultFailure;
			wizard.Execute(VsObject.Make<DTE>(), IntPtr.Zero, ref context, ref customParams, ref result);
			timer.Dispose();
			// A step left in the queue means its dialog never showed with that caption.
			Assert.Empty(queue);
			return result;
		}

		// Reads the shown message, then clicks OK.
		private (string, Action<Form>) Message()
		{
			// The caption of the wizards' message boxes. The text is read from the box form's
			// private msgbox_text field, and its first button is pressed.
			return ("VS.Php", form =>
			{
				messages.Add((string) form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
				form.Controls.OfType<Button>().First().PerformClick();
			});
		}

		private static T Find<T>(Form form, string name) where T : Control
		{
			// Searches all nested controls; indexing throws when no control has the name.
			return (T) form.Controls.Find(name, true)[0];
		}

		private wizardResult NewClass(string typeName, params (string, Action<Form>)[] steps)
		{
			// Same context layout as Program.Main: ProjectItems at index 2 and the project folder
			// at index 3.
			return Run(new NewClassWizard(), new object[] { null, null, VsObject.Make<ProjectItems>(), folder }, typeName, steps);
		}

		private (string, Action<Form>) TypeClass(string button)
		{
			return ("New PHP class", form =>
			{
				// The button name, ok or cancel, decides how the dialog closes.
				Find<TextBox>(form, "className").Text = "Foo";
				Find<Button>(form, button).PerformClick();
			});
		}

		/// <summary>
		/// Null uses the built-in dialog, and the other two name it without and with its assembly.
		/// </summary>
		[Theory]
		[InlineData(null)]
		[InlineData("Lorronex.Vs.Php.Wizards.NewSimplePhpClassDialog")]
		[InlineData("Lorronex.Vs.Php.Wizards.NewSimplePhpClassDialog, Wizards")]
		public void NewClassIsWrittenAddedAndOpened(string typeName)
		{
			string file = Path.Combine(folder, "Foo.php");
			Assert.Equal(wizardResult.wizardResultSuccess, NewClass(typeName, TypeClass("ok")));
			Assert.Equal("<?php\r\nclass Foo\r\n{\r\n}\r\n?>\r\n", File.ReadAllText(file));
			// AddFromFile then Open is the whole call log, because getters are not printed.
			Assert.Equal("ProjectItems.AddFromFile(" + file + ")\nProjectItem.Open(" + Constants.vsViewKindPrimary + ")\n", output.ToString());
		}

		[Fact]
		public void ExistingClassFileIsRefused()
		{
			string file = Path.Combine(folder, "Foo.php");
			File.WriteAllText(file, "old");
			// The existing file is reported, kept unchanged, and no project call is made.
			Assert.Equal(wizardResult.wizardResultFailure, NewClass(null, TypeClass("ok"), Message()));
			Assert.Equal("old", File.ReadAllText(file));
			Assert.Equal(new[] { "File " + file + " already exists" }, messages);
			Assert.Empty(output.ToString());
		}

		[Fact]
		public void UnknownClassWizardIsRefused()
		{
			// The type lookup fails before any class dialog shows, so the only step is the
			// message.
			Assert.Equal(wizardResult.wizardResultFailure, NewClass("Other.Wizard", Message()));
			Assert.Equal(new[] { "Class wizard Other.Wizard not found" }, messages);
		}

		[Fact]
		public void NewClassCancelled()
		{
			// Cancelling writes nothing to the folder.
			Assert.Equal(wizardResult.wizardResultCancel, NewClass(null, TypeClass("cancel")));
			Assert.Empty(Directory.GetFileSystemEntries(folder));
		}

		private wizardResult NewProject(string name, params (string, Action<Form>)[] steps)
		{
			// Writes the current installDir to the registry, so changes a test makes first take
			// effect.
			VisualStudio.Program.Install(installDir);
			return Run(new NewProjectInExistingFolder(), new object[] { null, name, null, null }, null, steps);
		}

		private static WizardControl Wizard(Form form)
		{
			return Find<WizardControl>(form, "wizardControl");
		}

		private (string, Action<Form>) PickFolder(string path)
		{
			// The caption the project wizard shows on its first page.
			return ("Step 1 of 2", form =>
			{
				Find<TextBox>(form, "projectLocation").Text = path;
				Wizard(form).NextButton.PerformClick();
			});
		}

		// Unticks the named subfolders on page 2, then clicks Finish.
		private (string, Action<Form>) Finish(params string[] unticked)
		{
			return ("Page 2 of 2", form =>
			{
				foreach (ListViewItem item in Find<ListView>(form, "directoryView").Items)
				{
					// Per ProjectIsMadeInExistingFolder, unticked names end up in .vsphpignore.
					if (Array.IndexOf(unticked, item.Text) >= 0) item.Checked = false;
				}
				Wizard(form).FinishButton.PerformClick();
			});
		}

		private static (string, Action<Form>) Cancel(string caption)
		{
			// Cancel is the last button WizardControl adds beside Finish, and it closes the form
			// with Cancel.
			return (caption, form => Wizard(form).FinishButton.Parent.Controls.OfType<Button>().Last().PerformClick());
		}

		[Theory]
		[InlineData("site")]
		[InlineData("site.phpproj")]
		public void ProjectIsMadeInExistingFolder(string name)
		{
			Directory.CreateDirectory(Path.Combine(folder, "cache"));
			Directory.CreateDirectory(Path.Combine(folder, "lib"));
			// Ticked lib and unticked cache. Both names, with or without .phpproj, give
			// site.phpproj.
			Assert.Equal(wizardResult.wizardResultSuccess, NewProject(name, PickFolder(folder), Finish("cache")));
			Assert.Equal(File.ReadAllText(Path.Combine(installDir, "PHPProjects", "empty_project.phpproj")), File.ReadAllText(Path.Combine(folder, "site.phpproj")));
			Assert.Equal("cache\r\n", File.ReadAllText(Path.Combine(folder, ".vsphpignore")));
			// The output ends with the tail of AddFromTemplate's arguments, followed by the
			// project calls in their order.
			Assert.EndsWith(", " + folder + ", site.phpproj, False)\nPHPProject.Refresh()\nPHPProject.IncludeAllFiles(1)\n" +
				"PHPProject.ShowAllFiles(1)\nPHPProject.ShowAllFiles(0)\n", output.ToString());
		}

		[Fact]
		public void AllFoldersTickedWritesNoIgnoreFile()
		{
			Directory.CreateDirectory(Path.Combine(folder, "lib"));
			Assert.Equal(wizardResult.wizardResultSuccess, NewProject("site", PickFolder(folder), Finish()));
			// With every folder ticked, no ignore file is written.
			Assert.False(File.Exists(Path.Combine(folder, ".vsphpignore")));
		}

		[Fact]
		public void ExistingProjectFileIsLeftAlone()
		{
			File.WriteAllText(Path.Combine(folder, "site.phpproj"), "old");
			Assert.Equal(wizardResult.wizardResultFailure, NewProject("site", PickFolder(folder), Finish(), Message()));
			Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "site.phpproj")));
			Assert.Equal(new[] { "A project with the same name already exists in this folder." }, messages);
			// Only the solution is closed; the file is not overwritten.
			Assert.Equal("Solution.Close(False)\n", output.ToString());
		}

		[Fact]
		public void EmptyInstallDirFails()
		{
			// Sets InstallDir to an empty string in the registry.
			installDir = "";
			Assert.Equal(wizardResult.wizardResultFailure, NewProject("site", PickFolder(folder), Finish(), Message()));
			Assert.StartsWith("Missing registry entries", Assert.Single(messages));
			Assert.Equal("Solution.Close(False)\n", output.ToString());
		}

		[Fact]
		public void FailureWhileMakingTheProjectRollsBack()
		{
			// This folder has no PHPProjects template, so making the project fails after the
			// folder is picked.
			installDir = folder;
			File.WriteAllText(Path.Combine(folder, ".vsphpignore"), "old");
			Assert.Equal(wizardResult.wizardResultFailure, NewProject("site", PickFolder(folder), Finish(), Message()));
			Assert.StartsWith("Fail to create project.", Assert.Single(messages));
			Assert.EndsWith("Solution.Close(False)\n", output.ToString());
			// The rollback leaves only the .vsphpignore that was there before, still unchanged.
			Assert.Equal("old", File.ReadAllText(Assert.Single(Directory.GetFileSystemEntries(folder))));
		}

		[Fact]
		public void MissingFolderKeepsTheWizardOnPage1()
		{
			// The wizard refuses Next and stays on page 1, where it is then cancelled.
			Assert.Equal(wizardResult.wizardResultCancel, NewProject("site", PickFolder(Path.Combine(folder, "none")), Message(), Cancel("Step 1 of 2")));
			Assert.Equal(new[] { "Folder does not exist. Please select a valid folder" }, messages);
		}

		[Fact]
		public void ProjectCancelledLeavesTheDiskUntouched()
		{
			Directory.CreateDirectory(Path.Combine(folder, "lib"));
			Assert.Equal(wizardResult.wizardResultCancel, NewProject("site", PickFolder(folder), Cancel("Page 2 of 2")));
			// Cancelling on page 2 leaves only lib and makes no calls.
			Assert.Equal(new[] { Path.Combine(folder, "lib") }, Directory.GetFileSystemEntries(folder));
			Assert.Empty(output.ToString());
		}
	}
}
