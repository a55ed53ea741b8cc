/*
 * Lets the user pick a vault and stores the choice in the user config. RunCommand fetches the
 * vault names from the PDM connection, then ShowModalDialog asks the user while passing the saved
 * vault along, and only a non-blank answer is saved.
 */
using EwAPI;
using epdmconnector;
using SW.Common.Exceptions;
using SW.Common.Configs;
using System.Collections.Generic;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class SelectVaultCommand : SWECommandBase
    {
        // Constructor
        public SelectVaultCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandSelectVault";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            // When no connection was supplied, one is created and kept in the field, so later runs
            // reuse it.
            if (swpdmConnection == null)
            {
                swpdmConnection = new EpdmConnectionManager(null, 0, null);
            }
            string vaultName = ShowModalDialog(swpdmConnection.GetVaultsList(false));
            // A null, empty or whitespace-only answer counts as no choice and leaves the saved
            // vault unchanged.
            if (string.IsNullOrWhiteSpace(vaultName))
            {
                logger.Debug("User did not select the vault");
                return;
            }
            UserConfigManager.SaveUserConfig(vaultName);
        }

        public string ShowModalDialog(List<string> vaultList)
        {
            string vaultName = "";
            try
            {
                vaultName = UserConfigManager.GetVault(false, null);
            }
            catch (IntegrationException)
            {
            }
            return UserConfigManager.AskVault(vaultList, vaultName);
        }
    }
}
