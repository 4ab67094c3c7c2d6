/*
 * Creates a PHP project in a folder the user already has. A two-page dialog collects the folder
 * and the subfolders to leave out, then Execute adds a project, built from a template under the
 * install directory, to the open solution. Unchecked subfolders are written to a .vsphpignore file
 * in that folder before the project is refreshed and told to include all files. Failures close the
 * solution and remove what this run wrote; cancelling the dialog returns a cancel result.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using EnvDTE;
using Microsoft.Win32;
using PHPProjectExtLib;
using System.IO;

namespace Lorronex.Vs.Php.Wizards
{
	[GuidAttribute("CD556B90-F4A0-491d-87CD-859D8240FFA6")]
	public class NewProjectInExistingFolder : IDTWizard
	{
		public NewProjectInExistingFolder() { }
		
		public void Execute(Object Application, IntPtr hwndOwner,
			ref Object[] ContextParams, ref Object[] CustomParams,
			ref wizardResult retval)
		{
			NewProjectInExistingFolderWizard dialog = new NewProjectInExistingFolderWizard();
			
			if ( dialog.ShowDialog() == DialogResult.OK )
			{
				DTE applicationObject = (DTE)Application;
				
				string projectName = (string) ContextParams[1];
				// Appends the extension only when it is missing, so "site" and "site.phpproj" both
				// become "site.phpproj".
				projectName = projectName + ((projectName.EndsWith(".phpproj") == true) ? "" : ".phpproj");
				
				string destination = dialog.Path + "\\" + projectName;
				bool ignoreWritten = false;
				
				try
				{
					FileInfo fi = new FileInfo(destination);
					
					// An existing project file ends the wizard before anything is written, so the
					// rollback in the catch block never deletes a file this run did not create.
					if (fi.Exists == true)
					{
						MessageBox.Show("A project with the same name already exists in this folder.", "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
						applicationObject.Solution.Close(false);
						retval = wizardResult.wizardResultFailure;
						dialog.Dispose();
						return;
					}
				
					RegistryKey hklm =
						Registry.LocalMachine.OpenSubKey("Software\\Lorronex.Software\\VS.Php for Visual Studio .Net 2003");
					
					// InstallDir is read only when the key exists; a missing key or an empty value
					// ends the wizard just below.
					string RootDir = (hklm == null) ? null : (string) hklm.GetValue("InstallDir");
					if (hklm != null) hklm.Close();
					
					if (RootDir == null || RootDir.Length == 0)
					{
						MessageBox.Show("Missing registry entries needed for properly execute this wizard. " +
							"Project can not be created.", "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
						applicationObject.Solution.Close(false);
						retval = wizardResult.wizardResultFailure;
						dialog.Dispose();
						return;
					}
					
					Project newProject = applicationObject.Solution.AddFromTemplate(
						RootDir + "\\PHPProjects\\empty_project.phpproj", dialog.Path, projectName, false);
				
					PHPProject phpproj = (PHPProject) newProject.Object;
					
					string ignorePaths = dialog.IgnorePaths;
					
					// An empty string, when every subfolder stayed checked, writes no ignore file
					// and leaves any existing one in place.
					if (ignorePaths.Length > 0)
					{
						try
						{
							FileInfo fi2 = new FileInfo(dialog.Path + "\\.vsphpignore");
					
							if (fi2.Exists == true) fi2.Delete();
							// Set before writing so the outer rollback also removes a partly
							// written file; a failure inside this block only shows a message and
							// project setup still continues.
							ignoreWritten = true;
				
							StreamWriter sw = fi2.CreateText(); 
							sw.Write(ignorePaths);
							sw.Close();
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message, "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				
					phpproj.Refresh();
					phpproj.IncludeAllFiles(1);
					phpproj.ShowAllFiles(1);
					phpproj.ShowAllFiles(0);
					retval = wizardResult.wizardResultSuccess;
				}
				catch (Exception ex)
				{
					// Any failure rolls back by deleting the project file and the ignore file that
					// this run wrote, so a retry does not stop at the "already exists" check.
					applicationObject.Solution.Close(false);
					FileInfo fi = new FileInfo(destination);
					
					if (fi.Exists == true) fi.Delete();
					
					FileInfo fi2 = new FileInfo(dialog.Path + "\\.vsphpignore");
					
					if (ignoreWritten == true && fi2.Exists == true) fi2.Delete();
					
					MessageBox.Show("Fail to create project.\r\n\r\n" + ex.Message, "VS.Php", MessageBoxButtons.OK, MessageBoxIcon.Error);
					retval = wizardResult.wizardResultFailure;
				}
			}
			else
			{
				retval = wizardResult.wizardResultCancel;
			}
			
			// Reached on the success, cancel and caught-failure paths; the two early returns
			// dispose the dialog themselves.
			dialog.Dispose();
		}
	}
}
