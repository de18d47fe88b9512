// A plain stand-in for the maker's shared library No1Lib, which can't be had: it takes over from
// the loading form, runs a plain main window and returns when that window is closed.
using System.Windows.Forms;

namespace No1Lib.Sys
{
    public static class No1System
    {
        public static void RunSystem(Form frmLoad)
        {
            Form main = new Form();
            main.Text = "WelraTix";
            main.Shown += delegate { frmLoad.Close(); };
            Application.Run(main);
        }
    }
}
