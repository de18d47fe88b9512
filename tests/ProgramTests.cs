using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WelraTix.Tests
{
    public class ProgramTests
    {
        // Runs Main on an STA thread; a timer closes each form but the loading form and returns
        // what it closed, in order, as "type:title".
        static List<string> RunMain()
        {
            List<Form> closed = new List<Form>();
            Thread thread = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (form.GetType().Name != "Loading" && !closed.Contains(form))
                        {
                            closed.Add(form);
                            form.Close();
                        }
                    }
                };
                timer.Start();
                typeof(IniFile).Assembly.EntryPoint.Invoke(null, null);
                timer.Stop();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return closed.Select(form => form.GetType().Name + ":" + form.Text).ToList();
        }

        [Fact]
        public void StartShowsMainWindow()
        {
            Assert.Equal(new[] { "Form:WelraTix" }, RunMain());
        }

        // Another copy holds the named mutex and the test host has no Data\app.dat, so single-copy
        // mode applies: the second copy asks its Yes/No question (closed here, so it quits).
        [Fact]
        public void SecondCopyAsksAndQuits()
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Application.ExecutablePath));
            Mutex other = new Mutex(false, BitConverter.ToString(hash).Replace("-", "").ToLower());
            try
            {
                other.WaitOne(0);
            }
            catch (AbandonedMutexException)
            {
            }
            Assert.Equal(new[] { "MessageBoxForm:Thông tin11111111111" }, RunMain());
            other.ReleaseMutex();
        }
    }
}
