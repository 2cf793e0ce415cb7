// Stand-in for the Visual Basic runtime's Interaction module (Microsoft.VisualBasic.dll on Windows),
// which no served package holds: only the members that MsOfficeReset calls.
using System;
using System.IO;
using System.Windows.Forms;
using Office;

namespace Microsoft.VisualBasic
{
    public enum MsgBoxStyle
    {
        OkCancel = 1,
        Question = 32,
        Exclamation = 48
    }

    public enum MsgBoxResult
    {
        Cancel = 2
    }

    public static class Interaction
    {
        // The buttons and icon bits of MsgBoxStyle, and the answers of MsgBoxResult, have the values of
        // MessageBoxButtons, MessageBoxIcon and DialogResult.
        public static MsgBoxResult MsgBox(object Prompt, MsgBoxStyle Buttons, object Title)
        {
            // Default-button and modality bits, which the real MsgBox honours, are dropped here.
            return (MsgBoxResult)MessageBox.Show(Convert.ToString(Prompt), Convert.ToString(Title),
                (MessageBoxButtons)((int)Buttons & 0x0F), (MessageBoxIcon)((int)Buttons & 0x70));
        }

        public static void Beep()
        {
            Console.Beep();
        }

        // Gets the running application of the given ProgID: the stand-in read from the file of that name
        // in the folder OFFICE_RUNNING_DIR. Throws, as the real call does, when it is not running.
        public static object GetObject(string PathName, string Class)
        {
            // PathName is ignored here, unlike the real GetObject, which opens a file it names.
            string folder = Environment.GetEnvironmentVariable("OFFICE_RUNNING_DIR");
            string path = folder == null ? null : Path.Combine(folder, Class);
            if (path == null || !File.Exists(path))
            {
                throw new Exception("Cannot create ActiveX component: " + Class + " is not running.");
            }
            return new OfficeApplication(path);
        }
    }
}
