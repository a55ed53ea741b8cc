/*
 * Tests the add-in's lifecycle against the SWE host in the tests. The register and unregister
 * functions must write and then remove the registry entries. Connecting must build the ribbon tab,
 * its groups and the commands, and disconnecting must remove them. The enabled buttons must follow
 * whether the active project is a vault file. The vault choice must be asked for, saved, and left
 * unchanged on Cancel.
 */
using System.IO;
using System.Linq;
using EwAPI;
using Microsoft.Win32;
using Xunit;

namespace swe_pdm_addin.Tests
{
    public class AddInTests
    {
        private const string AddInKey = @"SOFTWARE\SolidWorks\SolidWorks Electrical\Addins\{67531103-c33f-4c30-95f2-4b03927009fe}";
        /// <summary>
        /// These are the commands that need the active project to be a vault file: the load test
        /// expects them plus check-in to start disabled, and the activation test expects them
        /// enabled only once the project comes from the vault.
        /// </summary>
        internal static readonly string[] ManagedOnly = { "PdmConnectorCommandCheckout", "PdmConnectorCommandUndoCheckout", "PdmConnectorGetLatestVersion", "PdmConnectorGetVersion",
            "PdmConnectorCommandShow", "PdmConnectorCommandShowDatacard", "PdmConnectorGetHistory", "PdmConnectorCommandChangeState" };

        [Fact]
        public void Register_writes_the_addin_keys_and_unregister_removes_them()
        {
            SWEAddIn.RegisterFunction(typeof(SWEAddIn));
            // These are the two values Host.Main reads: the HKLM key gives the assembly path, and
            // only a StartUp of 1 under HKCU makes the host load the add-in.
            Assert.Equal(typeof(SWEAddIn).Assembly.Location, Registry.LocalMachine.OpenSubKey(AddInKey).GetValue("Path"));
            Assert.Equal(1, Registry.CurrentUser.OpenSubKey(AddInKey).GetValue("StartUp"));

            SWEAddIn.UnregisterFunction(typeof(SWEAddIn));
            Assert.Null(Registry.LocalMachine.OpenSubKey(AddInKey));
            Assert.Null(Registry.CurrentUser.OpenSubKey(AddInKey));
        }

        [Fact]
        public void Load_adds_the_tab_and_commands_and_unload_removes_them()
        {
            var swe = new Swe();
            EwRibbonTabX tab = swe.App.Ribbon.Tabs.Single();
            Assert.Equal("SOLIDWORKS PDM", tab.Name);
            Assert.Equal(new[] { "File", "Version", "Explore", "Properties", "History", "States", "Admin" }, tab.Groups.Select(g => g.Name));
            var buttons = tab.Groups.SelectMany(g => g.Controls).ToList();
            // There are 13 distinct captions, so no two buttons share one. setIconFromImage leaves
            // Icon null for a missing file and File.Exists(null) is false, so a missing icon fails
            // here.
            Assert.Equal(13, buttons.Select(b => b.Caption).Distinct().Count());
            Assert.All(buttons, b => Assert.True(b.ToolTip != null && b.Description != null && File.Exists(b.Icon)));
            // Every button's command must be registered, and every registered command must have a
            // button.
            Assert.Equal(buttons.Select(b => b.Command).OrderBy(c => c), swe.App.CommandManager.Commands.Keys.OrderBy(c => c));
            Assert.Equal(EwPdmType.kPdmThirdParty, swe.App.PdmType);
            Assert.Equal(ManagedOnly.Concat(new[] { "PdmConnectorCommandCheckin" }).OrderBy(c => c), buttons.Where(b => !b.Enabled).Select(b => b.Command).OrderBy(c => c));

            swe.AddIn.disconnectFromEwApi();
            Assert.Empty(swe.App.CommandManager.Commands);
            Assert.Empty(swe.App.Ribbon.Tabs);
        }

        [Fact]
        public void Activating_a_project_enables_the_buttons_for_its_vault_state()
        {
            // P1 is new and in no vault, so check-in is enabled while each ManagedOnly command
            // stays disabled.
            var swe = new Swe(chooseVault: false);
            swe.App.openProject("P1", "");
            Assert.True(swe.Enabled("PdmConnectorCommandCheckin"));
            Assert.All(ManagedOnly, c => Assert.False(swe.Enabled(c)));

            swe = new Swe();
            swe.CheckedIn("P1", "");
            // openProjectArchive raises ProjectOpened and ProjectSetActive; with the project now a
            // vault file, every ManagedOnly command must be enabled.
            swe.App.openProjectArchive(swe.Archive("P1"), out _);
            Assert.All(ManagedOnly, c => Assert.True(swe.Enabled(c)));
        }

        [Fact]
        public void Select_vault_saves_the_chosen_view_and_cancel_saves_nothing()
        {
            var swe = new Swe();
            var saved = new Swe();
            swe.Run("PdmConnectorCommandSelectVault", swe.VaultName);
            string[] shown = swe.Shown.Single().Split('|');
            Assert.Equal(saved.VaultName, shown[0]);
            Assert.Contains(swe.VaultName, shown.Skip(1));
            Assert.Equal(swe.VaultName, Swe.SavedVault);

            // A null answer is what ChoiceDialog gives on Cancel: the job reports that no vault
            // was chosen, and the saved vault stays the one chosen above.
            Assert.Contains("User did not select the vault", swe.Run("PdmConnectorCommandSelectVault", new string[] { null }));
            Assert.Equal(swe.VaultName, Swe.SavedVault);
        }

        [Fact]
        public void A_job_asks_for_the_vault_until_one_is_chosen()
        {
            var swe = new Swe(chooseVault: false);
            swe.App.openProject("P1", "");
            // The answers go in order: the comment, then null for the vault prompt, so the
            // check-in stops and P1 stays out of the vault.
            Assert.Contains("No vault is selected", swe.Run("PdmConnectorCommandCheckin", "comment", null));
            Assert.Null(swe.VaultFile("P1"));

            // Choosing a vault at the prompt both saves it and lets the same check-in add P1 as
            // version 1.
            swe.Run("PdmConnectorCommandCheckin", "comment", swe.VaultName);
            Assert.Equal(swe.VaultName, Swe.SavedVault);
            Assert.Equal(1, swe.VaultFile("P1").Version);
        }
    }
}
