/*
 * A small window centered on screen, holding one label that fills it and centers a Vietnamese
 * please-wait message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelraTix
{
    class Loading : Form
    {
        public Loading()
        {
            Text = "WelraTix";
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "Đang tải chương trình, vui lòng chờ...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
