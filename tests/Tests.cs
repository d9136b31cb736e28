/*
 * Runs five update scenarios against OnlineUpdater.CheckForUpdates, each through Run. Run writes
 * fileinfo.txt pointing at a version list, shows an owner form and makes the call. It then pumps
 * messages for three seconds while a timer records and answers every open form that has a
 * msgbox_text field. Check tallies results in _passed and _failed, which decide Main's exit code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Updation;

namespace Tests
{
    public class Program
    {
        private static int _passed;
        private static int _failed;
        private static Form _owner;

        private static void Check(string name, bool ok)
        {
            if (ok)
            {
                _passed++;
            }
            else
            {
                _failed++;
                Console.WriteLine("FAIL: " + name);
            }
        }

        // Lists this version (none when null), checks, answers each box; returns "caption|text" of each.
        private static List<string> Run(string version, string priority, bool quiet, DialogResult answer)
        {
            string dir = Path.GetDirectoryName(Application.ExecutablePath);
            string list = Path.Combine(dir, version == null ? "missing.xml" : "newest.xml");
            // fileinfo.txt holds the list path followed by "|"; in the null case it names
            // missing.xml, which Run never writes.
            File.WriteAllText(Path.Combine(dir, "fileinfo.txt"), list + "|");
            if (version != null)
            {
                // For "1.10.0", size 1234567 bytes is 1234567 / 1024 = 1205.63 KB, the figure the
                // offer check expects.
                File.WriteAllText(list, "<newest><version>" + version + "</version><description>Fixes.</description><priority>"
                    + priority + "</priority><size>1234567</size></newest>");
            }
            List<string> seen = new List<string>();
            List<Form> answered = new List<Form>();
            _owner = new Form();
            _owner.Show();
            // A Forms timer ticks on the UI thread, and only while messages are pumped, either
            // inside a modal dialog or during the DoEvents loop below.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Only forms with a private msgbox_text field count as boxes. The answered
                    // list keeps a form that stays open across ticks from being recorded twice.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null && !answered.Contains(f))
                    {
                        answered.Add(f);
                        seen.Add(f.Text + "|" + text.GetValue(f));
                        f.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            OnlineUpdater.CheckForUpdates(_owner, "Test", quiet);
            // Boxes that appear after these fixed three seconds are not recorded.
            DateTime end = DateTime.Now.AddSeconds(3);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            timer.Stop();
            return seen;
        }

        public static int Main()
        {
            // Invariant culture makes numbers formatted with the current culture use "." as the
            // decimal separator, as in "1205.63 KB".
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            List<string> seen = Run("1.2.0", "high", false, DialogResult.OK);
            Check("newest", seen.Count == 1 && seen[0].StartsWith("Test Update Unavailable|You currently have the newest version of Test (1.2.0)"));

            seen = Run("1.10.0", "high", false, DialogResult.No);
            Check("offer", seen.Count == 1 && seen[0].StartsWith("Test Update|") && seen[0].Contains("version 1.10.0")
                && seen[0].Contains("high priority") && seen[0].Contains("Fixes.") && seen[0].Contains("1205.63 KB"));

            // Quiet runs expect a low-priority offer to show without "high priority", and version
            // 1.1.9 to show no box at all.
            seen = Run("1.3", "low", true, DialogResult.No);
            List<string> none = Run("1.1.9", "high", true, DialogResult.No);
            Check("quiet", seen.Count == 1 && seen[0].StartsWith("Test Update|") && !seen[0].Contains("high priority") && none.Count == 0);

            seen = Run(null, "high", false, DialogResult.OK);
            Check("unreadable list", seen.Count == 0);

            // Answering Yes expects a second "Update Successful" box and the owner form to be
            // hidden.
            seen = Run("2.0", "high", false, DialogResult.Yes);
            Check("update", seen.Count == 2 && seen[1].StartsWith("Test Update Successful|Test will now close") && !_owner.Visible);

            Console.WriteLine(_passed + " passed, " + _failed + " failed");
            return _failed == 0 ? 0 : 1;
        }
    }
}
