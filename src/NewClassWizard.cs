using System;
using System.IO;
using System.Runtime.InteropServices;

using EnvDTE;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Lorronex.Vs.Php.Wizards
{
	[GuidAttribute("D08B794C-CB99-45d7-9DA3-66C0C0B01C63")]
	public class NewClassWizard : IDTWizard
	{
		public NewClassWizard() { }
		
		public void Execute(object Application, 
			IntPtr hwndOwner, 
			ref object[] ContextParams, 
			ref object[] CustomParams, 
			ref wizardResult retval)
		{
			
			ProjectItems projectItems = (ProjectItems) ContextParams[2];
			string projRoot = (string) ContextParams[3];
			
			// Wizard Args
			string wizardTypeName = (string) CustomParams[0];
			
			// Create Class wizard
			INewClassWizard wizard = null;
			
			// A null first custom parameter selects the built-in simple class dialog. Otherwise it
			// is read as a type name, assembly-qualified for a type from another assembly, and that
			// type must implement INewClassWizard.
			if (wizardTypeName == null)
			{
				wizard = new NewSimplePhpClassDialog();
			}
			else
			{
				Type type = Type.GetType(wizardTypeName);
				
				if (type == null)
				{
					MessageBox.Show("Class wizard " + wizardTypeName + " not found", "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
					retval = wizardResult.wizardResultFailure;
					return;
				}
				
				wizard = (INewClassWizard) Activator.CreateInstance(type);
			}
			
			// Show Create New Class Dialog
			if (wizard.RunWizard(projRoot) == DialogResult.OK)
			{
				// Create Class Template and add it to project
				try
				{
					FileInfo fi = new FileInfo(wizard.FileName);
				
					// An existing file is never overwritten. The throw lands in the catch below,
					// which shows the message and reports failure.
					if (fi.Exists == true) throw new Exception("File " + fi.FullName + " already exists");
				
					StreamWriter sw = fi.CreateText (); 
					sw.Write(wizard.FileContent);
					sw.Close();
					
					// The file is written and closed first, so the item added and opened here
					// already has the generated content on disk.
					ProjectItem pi = projectItems.AddFromFile(fi.FullName);
				
					// Open editor
					pi.Open (EnvDTE.Constants.vsViewKindPrimary);
				
					retval = wizardResult.wizardResultSuccess;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
					retval = wizardResult.wizardResultFailure;
				}
			}
			else
			{
				// Dismissing the dialog reports cancel rather than failure.
				retval = wizardResult.wizardResultCancel;
			}
		}
	}
}
