using System.Windows;

namespace SolmeLin.Program
{
    /// <summary>
    /// The IDE's start: it creates the façade with a new project, installs it as
    /// SolmeLin.Utility.App.IFParent and shows the main window, opening the project file named on
    /// the command line when there is one. Named App in SolmeLin.Program,
    /// which encloses neither SolmeLin.Core nor SolmeLin.Shell, so every unqualified
    /// App.IFParent there still finds SolmeLin.Utility.App.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainFacade facade = new MainFacade();
            facade.ShowMainWindow();
            if (e.Args.Length > 0)
                facade.OpenProject(e.Args[0]);
        }
    }
}
