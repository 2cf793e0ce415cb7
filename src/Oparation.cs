using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MsOfficeReset
{
    [StandardModule]
    internal static class Oparation
    {
        public static void Main()
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.ShowDialog();
        }
    }
}
