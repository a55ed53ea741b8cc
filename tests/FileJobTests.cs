/*
 * Runs the add-in's file jobs end to end through the Swe helper. Each test opens or checks in a
 * project and runs commands by name, giving answers for their dialogs. It then checks the vault
 * file's version and lock, the project content, the dialog texts gathered in Shown, or the log
 * text that each run returns. Shown fills up across every run within one test, so its indexes
 * count every dialog since the test began.
 */
using System.IO;
using PdmStub;
using swpdmcommands;
using Xunit;

namespace swe_pdm_addin.Tests
{
    public class FileJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own vault name, view
        /// folder and empty saved configuration.
        /// </summary>
        private readonly Swe swe = new Swe();

        [Fact]
        public void Check_in_adds_the_project_then_checks_in_new_versions_of_it()
        {
            swe.App.openProject("P1", "first");
            // The single null answer cancels the comment dialog, so nothing reaches the vault.
            Assert.Contains("Check in cancelled", swe.Run("PdmConnectorCommandCheckin", new string[] { null }));
            Assert.Null(swe.VaultFile("P1"));

            swe.Run("PdmConnectorCommandCheckin", "one");
            PdmFile file = swe.VaultFile("P1");
            Assert.Equal(1, file.Version);
            swe.Run("PdmConnectorCommandCheckout");
            swe.Project.Content = "second";
            swe.Run("PdmConnectorCommandCheckin", "two");
            Assert.Equal(2, file.Version);
            Assert.Null(file.LockedBy);

            // The check-in of two released the lock, so a further check-in without a new check-out
            // is refused and the version stays at 2.
            Assert.Contains("is not checked out", swe.Run("PdmConnectorCommandCheckin", "three"));
            Assert.Equal(2, file.Version);
        }

        [Fact]
        public void Check_out_is_refused_while_another_user_holds_the_project()
        {
            PdmFile file = swe.CheckedIn("P1", "first");
            file.CheckOut("colleague");
            Assert.Contains("is checked out by colleague", swe.Run("PdmConnectorCommandCheckout"));

            // The colleague releases the lock, after which the check-out takes it for the current
            // Windows user.
            file.UndoCheckOut("colleague");
            swe.Run("PdmConnectorCommandCheckout");
            Assert.Equal(System.Environment.UserName, file.LockedBy);
        }

        [Fact]
        public void Undo_check_out_brings_back_the_latest_version()
        {
            PdmFile file = swe.CheckedIn("P1", "first");
            swe.Run("PdmConnectorCommandCheckout");
            swe.Project.Content = "changed";
            // The edit is written into the local archive, so the undo must restore the vault's
            // version 1 over it.
            swe.Project.archive(file.LocalPath);
            swe.Run("PdmConnectorCommandUndoCheckout");
            Assert.Null(file.LockedBy);
            Assert.Equal("first", swe.Project.Content);
        }

        [Fact]
        public void Get_version_brings_the_chosen_or_latest_version_unless_checked_out()
        {
            PdmFile file = swe.CheckedIn("P1", "first");
            swe.Run("PdmConnectorCommandCheckout");
            swe.Project.Content = "second";
            swe.Run("PdmConnectorCommandCheckin", "two");
            swe.Run("PdmConnectorGetVersion", "1");
            // This is the third dialog of the test, after the two check-in comments. The list text
            // is the latest version 2, its items are versions 1 and 2, and the answer 1 picks the
            // first.
            Assert.Equal("2|1|2", swe.Shown[2]);
            Assert.Equal("first", swe.Project.Content);

            // Overwriting the local archive shows that getting the latest version replaces local
            // edits.
            File.WriteAllText(file.LocalPath, "lost");
            swe.Run("PdmConnectorGetLatestVersion");
            Assert.Equal("second", swe.Project.Content);
            // Called directly with no arguments, the module still asks for a version and takes the
            // answer 1.
            swe.Run(() => new GetVersionModule().Run(new string[0]), "1");
            Assert.Equal("first", swe.Project.Content);

            swe.Run("PdmConnectorCommandCheckout");
            // Once the current user holds the check-out, getting a version is refused.
            Assert.Contains("is checked out by", swe.Run("PdmConnectorGetVersion", "1"));
        }

        [Fact]
        public void Open_gets_the_latest_version_of_a_vault_project()
        {
            swe.CheckedIn("P1", "first");
            swe.App.openProject("P2", "");
            // The stale local copy shows that Open fetches the latest version instead of opening
            // the file as it lies.
            File.WriteAllText(swe.Archive("P1"), "lost");
            swe.Run("PdmConnectorCommandOpen " + swe.Archive("P1"));
            Assert.Equal("P1: first", $"{swe.Project.Name}: {swe.Project.Content}");
            Assert.True(swe.Enabled("PdmConnectorCommandCheckout"));

            swe.Run("PdmConnectorCommandOpen", swe.Archive("P1"));
            // Without an argument Open asks for a path. Shown[1] is that dialog, after the
            // check-in comment at Shown[0], with empty text and the archive path as its one item.
            Assert.Equal("|" + swe.Archive("P1"), swe.Shown[1]);
            Assert.Contains("is not in the vault", swe.Run("PdmConnectorCommandOpen " + swe.Archive("P2")));
        }

        [Fact]
        public void Managed_only_jobs_are_refused_on_a_project_not_in_the_vault()
        {
            swe.App.openProject("P1", "");
            // Each command listed in AddInTests.ManagedOnly must log the same refusal.
            foreach (string command in AddInTests.ManagedOnly)
            {
                Assert.Contains("IntegrationException: The active project is not in the vault", swe.Run(command));
            }
        }
    }
}
