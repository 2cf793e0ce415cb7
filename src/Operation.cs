/*
 * Starts the program by showing MainWindow as a modal dialog, so Main returns only once it closes.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MsOfficeReset
{
    [StandardModule]
    internal static class Operation
    {
        public static void Main()
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.ShowDialog();
        }
    }
}
