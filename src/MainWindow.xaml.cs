/*
 * Lets the user pick a database file, runs the integrity check on it as a Data Source connection
 * string, and shows how many problems it reports.
 */
using System.Windows;
using Microsoft.Win32;

namespace DaltaZa
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Ceck_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialogo = new OpenFileDialog();
            // ShowDialog returns false or null when the dialog is cancelled, so no check runs.
            if (dialogo.ShowDialog() != true)
            {
                return;
            }
            int ContProblemi = new ToolCeckIntegrita().Ceck("Data Source=" + dialogo.FileName);
            MessageBox.Show("TOTALE PROBLEMI " + ContProblemi.ToString());
        }
    }
}
