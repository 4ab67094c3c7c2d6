using System.Windows.Forms;

namespace Lorronex.Vs.Php.Wizards
{
	/// <summary>
	/// A dialog that asks for a new class and gives the file that declares it.
	/// </summary>
	public interface INewClassWizard
	{
		DialogResult RunWizard(string projRoot);
		string FileName { get; }
		string FileContent { get; }
	}
}
