using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using No1Lib.Sys;

namespace WelraTix
{
    static class Program
    {
        static Mutex mutex;
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Route UI-thread exceptions to Application_ThreadException instead of ending the
            // process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            try
            {
                Loading f = new Loading();
                f.Show();
                // Paint the loading form now, before the blocking startup work below.
                f.Update();
                Application.DoEvents();
                // A missing file or key reads as an empty string, so single-instance mode applies
                // unless MULTI is exactly "1" after trimming.
                if (IniFile.GetString(Application.StartupPath + "\\Data\\app.dat", "DATA", "MULTI").Trim() != "1")
                {
                    // Xac dinh co mo 2 ung dung hay chua.
                    byte[] encodedBytes = new UTF8Encoding().GetBytes(Application.ExecutablePath);
                    var md5 = CryptoConfig.CreateFromName("MD5") as HashAlgorithm;
                    byte[] hashBytes = md5.ComputeHash(encodedBytes);
                    string mutexName = BitConverter.ToString(hashBytes).Replace("-", String.Empty).ToLower();
                    // The mutex name is the MD5 of the executable path as 32 lowercase hex digits,
                    // so only copies started from the same path block each other.
                    mutex = new Mutex(true, mutexName);
                    // A zero timeout tests ownership without waiting. False means another process
                    // already holds the named mutex.
                    if (!mutex.WaitOne(TimeSpan.Zero, true))
                    {
                        f.Close();
                        if (MessageBox.Show("Bạn đang chạy chương trình, bạn chỉ có thể mở được 1 cửa sổ chương trình tại một thời điểm. Lựa chọn 'Yes' để đóng chương trình cũ, 'No' để thoát", "Thông tin11111111111", MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes) return;
                        Process current = Process.GetCurrentProcess();
                        string path = Application.ExecutablePath.ToLower();
                        foreach (Process p in Process.GetProcessesByName(current.ProcessName))
                        {
                            // Both paths are lowercased so the comparison ignores case.
                            string processPath = p.Modules[0].FileName.ToLower();
                            // Only copies with a visible main window and the same executable path
                            // are killed. Background processes that share the name are left
                            // running.
                            if (p.MainWindowTitle.Length > 0 && processPath == path)
                                p.Kill();
                        }
                        // This copy never took the mutex, so it has none to release.
                        mutex = null;
                    }
                }
                Loader loader = new Loader();
                loader.Run(f);
                // The mutex is released only after the shared library returns.
                if (mutex != null) mutex.ReleaseMutex();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message + Environment.NewLine + e.Exception.StackTrace);
        }
        
    }
    public static class IniFile
    {
        #region Import Libraries
        //Get string import library
        [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpReturnString, int nSize, string lpFilename);

        //Write String import library
        [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileStringW", ExactSpelling = true, SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFilename);


        #endregion
        #region Public Functions

        /* Get strings
        Look in the section indicated in the call (technically a section is called a category, but API calls refer to it as a section) for the key indicated in the call and return its contents. If nothing can be found return the indicated default value. Do not raise an exception.
        */
        public static string GetString(string iniFile, string category, string key)
        {
            // With an empty default, a missing key yields "".
            return GetString(iniFile, category, key, "");
        }
        /* Write string
        Write the string to the key in the ini file indicated, creating new entries as necessary allowing creation of new sections and keys. If the target section or key already have a value assigned, overwrite that value.
        */
        public static void WriteString(string iniFile, string category, string key, string value)
        {
            IniFile.WritePrivateProfileString(category, key, value, iniFile);
        }
        /* Get string
        Look in the section indicated in the call (technically a section is called a category, but API calls refer to it as a section) for the key indicated in the call and return its contents. If nothing can be found return the indicated default value. Do not raise an exception.
        */
        public static string GetString(string iniFile, string category, string key, string defaultValue)
        {
            string buffer = new string(' ', 1024);
            IniFile.GetPrivateProfileString(category, key, defaultValue, buffer, 1024, iniFile);
            // Keep only the text before the first null the native call wrote. Values longer than
            // the 1024-character buffer come back truncated.
            return buffer.Split('\0')[0];
        }
        /* Get Keys:
        Return a List containing all the keys within the specified ini file section (a section is called a category, but function calls use the API reference of a section).
        */
        public static System.Collections.Generic.List<string> GetKeys(string iniFile, string category)
        {
            string buffer = new string(' ', 32768);
            IniFile.GetPrivateProfileString(category, null, null, buffer, 32768, iniFile);
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>(buffer.Split('\0'));
            // The native call writes names separated by nulls and ends the list with an extra
            // null. For "a\0b\0\0" followed by the space padding, Split gives "a", "b", "", and
            // the padding, so the last two entries are dropped.
            result.RemoveRange(result.Count - 2, 2);
            return result;
        }


        /*Get Categories
        Return a List containing the name of all the sections in the specified ini-file.
        */

        public static System.Collections.Generic.List<string> GetCategories(string iniFile)
        {
            System.Collections.Generic.List<string> result;
            string buffer = new string(' ', 65536);
            IniFile.GetPrivateProfileString(null, null, null, buffer, 65536, iniFile);
            result = new System.Collections.Generic.List<string>(buffer.Split('\0'));
            // Same trimming as GetKeys: drop the empty entry and the trailing padding.
            result.RemoveRange(result.Count - 2, 2);
            return result;
        }

        #endregion
    }


    class Loader
    {
        public void Run(Form frmLoad)
        {
            No1System.RunSystem(frmLoad);
        }
    }
}
