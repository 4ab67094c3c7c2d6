// Stand-in for Visual Studio, a host program that is not rebuilt: it creates the real wizard
// classes and calls IDTWizard.Execute as Visual Studio does, and prints every call that a wizard
// makes on its objects, then the wizardResult.
//   VisualStudio.exe NewClassWizard <project folder> [<class wizard type name>]
//   VisualStudio.exe NewProjectInExistingFolder <project name>
using System;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;
using Lorronex.Vs.Php.Wizards;
using Microsoft.Win32;
using PHPProjectExtLib;

namespace VisualStudio
{
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			object[] context = new object[4];
			object[] custom = new object[1];
			IDTWizard wizard;
			if (args[0] == "NewClassWizard")
			{
				context[2] = VsObject.Make<ProjectItems>();
				context[3] = args[1];
				if (args.Length > 2) custom[0] = args[2];
				wizard = new NewClassWizard();
			}
			else
			{
				Install(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
				context[1] = args[1];
				wizard = new NewProjectInExistingFolder();
			}
			wizardResult result = wizardResult.wizardResultFailure;
			wizard.Execute(VsObject.Make<DTE>(), IntPtr.Zero, ref context, ref custom, ref result);
			Console.WriteLine(result);
		}

		// Stands in for setup: the folder that holds PHPProjects\empty_project.phpproj.
		public static void Install(string installDir)
		{
			Registry.LocalMachine.CreateSubKey("Software\\Lorronex.Software\\VS.Php for Visual Studio .Net 2003")
				.SetValue("InstallDir", installDir);
		}
	}

	// One of Visual Studio's objects, answering the called members by name.
	public class VsObject : RealProxy
	{
		private string name;

		public VsObject(Type type) : base(type)
		{
			name = type.Name;
		}

		public static T Make<T>()
		{
			return (T) new VsObject(typeof(T)).GetTransparentProxy();
		}

		public override IMessage Invoke(IMessage message)
		{
			IMethodCallMessage call = (IMethodCallMessage) message;
			object[] args = call.InArgs;
			object result = null;
			if (!call.MethodName.StartsWith("get_"))
			{
				Console.WriteLine(name + "." + call.MethodName + "(" + string.Join(", ", args) + ")");
			}
			switch (call.MethodName)
			{
				case "get_Solution":
					result = Make<Solution>();
					break;
				case "AddFromTemplate":
					File.Copy((string) args[0], args[1] + "\\" + args[2]);
					result = Make<Project>();
					break;
				case "get_Object":
					result = Make<PHPProject>();
					break;
				case "AddFromFile":
					result = Make<ProjectItem>();
					break;
			}
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}
}
