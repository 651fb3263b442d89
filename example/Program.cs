using System;
using System.Windows;
using Timeline;
using Timeline.ViewModel;

namespace Example
{
    /// <summary>
    /// Stands in for the editor: creates the application, registers the plug-in and shows the
    /// timeline over a new document.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            new TimelineExtenderRegistration().Init();

            TimelineViewModel viewModel = new TimelineViewModel(new Document.Document());
            application.Run(new MainWindow(viewModel));
        }
    }
}
