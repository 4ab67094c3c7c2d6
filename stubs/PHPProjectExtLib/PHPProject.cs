// Stand-in for the type library of the PHP project system, which Visual Studio hands a wizard as
// Project.Object. Only the members that the wizards call are declared.
namespace PHPProjectExtLib
{
	public interface PHPProject
	{
		void Refresh();
		void IncludeAllFiles(int include);
		void ShowAllFiles(int show);
	}
}
