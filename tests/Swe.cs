/*
 * Hosts the add-in on an EwApplicationX with its own vault and configuration under a temporary
 * folder, and drives commands as a user would. The static constructor points PDM_VIEWS and
 * XDG_CONFIG_HOME into that folder once per process. Each instance then takes the next vault name,
 * creates its view folder, clears the saved configuration and connects the add-in, in that order.
 * Run executes a command or job while an idle handler answers its dialogs from a queue and records
 * them in Shown, then returns only the log text written during the job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EwAPI;
using PdmStub;
using SW.Common.Configs;

namespace swe_pdm_addin.Tests
{
    // The SWE stand-in with the add-in connected, as the host example joins them, and a vault view of its own
    public class Swe
    {
        /// <summary>
        /// One folder per test process; the GUID keeps separate runs apart.
        /// </summary>
        private static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "swpdm-tests-" + Guid.NewGuid())).FullName;
        private static int vaults;
        public readonly EwApplicationX App = new EwApplicationX();
        public readonly SWEAddIn AddIn = new SWEAddIn();
        /// <summary>
        /// The static counter gives each instance a fresh vault, for example Vault1 and then
        /// Vault2, so tests do not see each other's files.
        /// </summary>
        public readonly string VaultName = "Vault" + ++vaults;
        public readonly string View;
        public readonly List<string> Shown = new List<string>();

        static Swe()
        {
            Environment.SetEnvironmentVariable("PDM_VIEWS", Path.Combine(root, "views"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
        }

        public Swe(bool chooseVault = true)
        {
            View = Directory.CreateDirectory(Path.Combine(root, "views", VaultName)).FullName;
            // Deleting the saved choice first means that with chooseVault false the add-in starts
            // with no vault chosen, whatever an earlier instance saved.
            File.Delete(Path.Combine(root, "config", "swpdm.config"));
            if (chooseVault)
            {
                UserConfigManager.SaveUserConfig(VaultName);
            }
            AddIn.connectToEwApi(App);
        }

        public static string SavedVault => File.ReadAllText(Path.Combine(root, "config", "swpdm.config"));
        public EwProjectX Project => App.getEwProjectCurrent(out _);
        public string Archive(string project) => Path.Combine(View, project + ".proj.tewzip");
        /// <summary>
        /// Logs in again on each call; the check-in test shows that this returns null when the
        /// archive is not in the vault.
        /// </summary>
        public PdmFile VaultFile(string project) => PdmVault.Login(VaultName, "", 0).GetFile(Archive(project));
        /// <summary>
        /// Single throws unless exactly one control on the first ribbon tab runs the command.
        /// </summary>
        public bool Enabled(string command) => App.Ribbon.Tabs[0].Groups.SelectMany(g => g.Controls).Single(c => c.Command == command).Enabled;

        // A project checked in at version 1
        public PdmFile CheckedIn(string project, string content)
        {
            App.openProject(project, content);
            Run("PdmConnectorCommandCheckin", "v1");
            return VaultFile(project);
        }

        // Runs an SWE command line; each dialog takes the next answer (null or none left: Cancel) and Shown gets its
        // text, or its first text and items. Returns what the command logged.
        public string Run(string line, params string[] answers) => Run(() => App.CommandManager.runCommandLine(line), answers);

        // Runs a job in the same way, e.g. a module called with its own arguments
        public string Run(Action job, params string[] answers)
        {
            // Answers are used in order, one per list dialog; message boxes take none.
            var queue = new Queue<string>(answers);
            // HashSet.Add returns false for a form already seen, so each dialog is recorded and
            // answered once even though Idle fires many times while it is open.
            var handled = new HashSet<Form>();
            EventHandler answer = (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && handled.Add(f)).ToList())
                {
                    ComboBox list = form.Controls.OfType<ComboBox>().SingleOrDefault();
                    // Message boxes keep their text in the private field msgbox_text, which is
                    // read by reflection; other forms give null.
                    FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    // A list dialog records its text and then its items, so text 2 with items 1
                    // and 2 gives 2|1|2.
                    Shown.Add(list == null ? (string)message?.GetValue(form) : string.Join("|", new[] { list.Text }.Concat(list.Items.Cast<string>())));
                    // A message box gets an empty string, meaning OK; a list with no answer left,
                    // or a null answer, gets null, meaning Cancel.
                    string text = list == null ? "" : queue.Count > 0 ? queue.Dequeue() : null;
                    if (list != null)
                    {
                        list.Text = text;
                    }
                    // Setting DialogResult on a modal form closes it and returns control to the
                    // command.
                    form.DialogResult = text == null ? DialogResult.Cancel : DialogResult.OK;
                }
            };
            string log = Path.Combine(Path.GetTempPath(), "swpdm.log");
            // Noting the log's length lets the read below skip everything logged before this job;
            // a missing log counts as empty.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            // Idle fires while a modal dialog's message loop waits, which is when the handler can
            // answer it. It is detached afterwards so it cannot act on later runs.
            Application.Idle += answer;
            job();
            Application.Idle -= answer;
            using (var reader = new StreamReader(log))
            {
                reader.BaseStream.Seek(start, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }
    }
}
