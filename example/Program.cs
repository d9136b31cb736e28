/*
 * Shows a window with a button that calls OnlineUpdater.CheckForUpdates with false as its last
 * argument, and on Load makes the same call with true.
 */
using System;
using System.Windows.Forms;
using Updation;

namespace Example
{
    public class Program : Form
    {
        public Program()
        {
            Button check = new Button();
            check.Text = "Check for Updates";
            check.AutoSize = true;
            check.Click += delegate { OnlineUpdater.CheckForUpdates(this, "Example", false); };
            Controls.Add(check);
            Text = "Example";
            Load += delegate { OnlineUpdater.CheckForUpdates(this, "Example", true); };
        }

        [STAThread]
        public static void Main()
        {
            Application.Run(new Program());
        }
    }
}
