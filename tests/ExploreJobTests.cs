/*
 * Tests the search, show, data card, history, state change and parts sync commands through the Swe
 * harness. xUnit makes a new class instance for each test, so each test starts with its own Swe.
 */
using System;
using System.Diagnostics;
using System.IO;
using PdmStub;
using Xunit;

namespace swe_pdm_addin.Tests
{
    public class ExploreJobTests
    {
        private readonly Swe swe = new Swe();

        [Fact]
        public void Search_opens_the_chosen_match()
        {
            swe.CheckedIn("Pump", "pump");
            swe.CheckedIn("Valve", "valve");
            Assert.Contains("No vault file matches Motor", swe.Run("PdmConnectorCommandSearch", "Motor"));

            // PdmVault.Search matches case-insensitively, so pu finds only Pump's archive.
            // Choosing it opens Pump with the content it was checked in with.
            swe.Run("PdmConnectorCommandSearch", "pu", swe.Archive("Pump"));
            Assert.Equal($"{swe.Archive("Pump")}|{swe.Archive("Pump")}", swe.Shown[4]);
            Assert.Equal("Pump: pump", $"{swe.Project.Name}: {swe.Project.Content}");
        }

        [Fact]
        public void Show_selects_the_archive_in_explorer()
        {
            string shown = Path.Combine(swe.View, "shown");
            // A shell script named explorer.exe, put first on PATH, is what Process.Start finds,
            // and it writes its arguments to the shown file. Splitting the argument line drops the
            // quotes ShowModule puts round the path, so echo writes /select,<archive>.
            File.WriteAllText(Path.Combine(swe.View, "explorer.exe"), $"#!/bin/sh\necho \"$@\" > {shown}\n");
            Process.Start("chmod", $"+x {swe.View}/explorer.exe").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", swe.View + ":" + Environment.GetEnvironmentVariable("PATH"));
            swe.CheckedIn("P1", "");
            swe.Run("PdmConnectorCommandShow");
            // Process.Start returns before the script ends, so the test polls up to 100 times at
            // 50 ms, which is about 5 seconds.
            for (int i = 0; i < 100 && !File.Exists(shown); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.Equal($"/select,{swe.Archive("P1")}\n", File.ReadAllText(shown));
        }

        [Fact]
        public void Data_card_history_and_change_state_follow_the_workflow()
        {
            PdmFile file = swe.CheckedIn("P1", "");
            swe.Run("PdmConnectorCommandCheckout");
            // PdmFile.ChangeState refuses any state change while the file is locked, so the
            // checkout must block it.
            Assert.Contains("is checked out by", swe.Run("PdmConnectorCommandChangeState", "Submit for approval"));
            swe.Run("PdmConnectorCommandCheckin", "two");

            // Approve leads only from Pending approval, so it is refused from Work in progress.
            Assert.Contains("has no transition Approve from Work in progress", swe.Run("PdmConnectorCommandChangeState", "Approve"));
            swe.Run("PdmConnectorCommandChangeState", "Submit for approval");
            Assert.Equal("|Submit for approval", swe.Shown[4]);
            swe.Run("PdmConnectorCommandShowDatacard");
            // Checked out by is empty because the check-in above cleared the lock; version 2 is
            // that check-in.
            Assert.Equal($"Name: P1.proj.tewzip\nID: {file.ID}\nVersion: 2\nState: Pending approval\nChecked out by: ", swe.Shown[5]);
            swe.Run("PdmConnectorGetHistory");
            // History keeps versions and state changes in the order they happened, and the first
            // version's comment must be v1.
            Assert.Matches("^Version 1\t.*\tv1\nVersion 2\t.*\ttwo\nSubmit for approval -> Pending approval\t", swe.Shown[6]);
        }

        [Fact]
        public void Sync_parts_adds_new_local_parts_and_gets_the_latest_of_the_others()
        {
            string parts = Directory.CreateDirectory(Path.Combine(swe.View, "Parts")).FullName;
            File.WriteAllText(Path.Combine(parts, "kept.txt"), "kept");
            File.WriteAllText(Path.Combine(parts, "held.txt"), "held");
            swe.Run("PdmConnectorCommandSyncParts");
            // Vaults are kept per name for the whole process, so this Login returns the same vault
            // the job used.
            PdmVault vault = PdmVault.Login(swe.VaultName, "", 0);
            vault.GetFile(Path.Combine(parts, "held.txt")).CheckOut(Environment.UserName);
            File.WriteAllText(Path.Combine(parts, "kept.txt"), "lost");
            File.WriteAllText(Path.Combine(parts, "held.txt"), "changed");
            File.WriteAllText(Path.Combine(parts, "new.txt"), "new");

            // The first sync added kept.txt and held.txt. On the second, kept.txt is the only
            // vault file in Parts not checked out by the user, so its latest version overwrites
            // lost (1 updated). held.txt is skipped and keeps changed, and new.txt is missing from
            // the vault (1 added).
            Assert.Contains("Sync parts: 1 updated from the vault, 1 added to the vault", swe.Run("PdmConnectorCommandSyncParts"));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(parts, "kept.txt")));
            Assert.Equal("changed", File.ReadAllText(Path.Combine(parts, "held.txt")));
            Assert.Equal(1, vault.GetFile(Path.Combine(parts, "new.txt")).Version);
        }
    }
}
