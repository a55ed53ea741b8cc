/*
 * Stores the user's vault name in a file and reads it back, asking through a choice dialog when
 * none is stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SW.Common.Exceptions;
using swpdm.common;

namespace SW.Common.Configs
{
    // The user's vault, kept in a one-line file in the user's application-data folder
    public static class UserConfigManager
    {
        private static string ConfigFolder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static string ConfigFile => Path.Combine(ConfigFolder, "swpdm.config");

        public static void SaveUserConfig(string vault)
        {
            Directory.CreateDirectory(ConfigFolder);
            File.WriteAllText(ConfigFile, vault);
        }

        public static string GetVault(bool ask, List<string> vaults)
        {
            // A missing file and a blank file both give an empty name, which leads to asking or to
            // the exception below.
            string vault = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile).Trim() : "";
            if (vault == "" && ask)
            {
                vault = AskVault(vaults, "");
                if (vault != "")
                {
                    // Only a non-empty answer is stored, so a cancelled choice is asked again next
                    // time.
                    SaveUserConfig(vault);
                }
            }
            // Reached with an empty name when asking is off, or when the user cancelled or left
            // the field blank.
            if (vault == "")
            {
                throw new IntegrationException("No vault is selected");
            }
            return vault;
        }

        public static string AskVault(List<string> vaults, string currentVault)
        {
            return ChoiceDialog.Ask("Select vault", vaults, currentVault) ?? "";
        }
    }
}
