/*
 * Stores the application's startup command-line arguments in a static field for other code to
 * read.
 */
using System.Windows;

namespace BuckVMC_PowerStageModel {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App :Application {
        /// <summary>
        /// Stays null when the app starts without arguments.
        /// </summary>
        public static string[] mArgs;
        void Application_Startup(object sender,StartupEventArgs e) {
            if(e.Args.Length > 0) {
                mArgs = e.Args;
            }
        }
    }
}
