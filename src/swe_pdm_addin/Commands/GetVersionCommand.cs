/*
 * Exposes getting a version as a command, and each run creates a new GetVersionModule and starts
 * it.
 */
using SW.Common.ModuleBase;
using swpdm.Commands;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class GetVersionCommand : SWECommandBase
    {
        // Constructor
        public GetVersionCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorGetVersion";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new GetVersionModule();
            // Null arguments are passed here, whereas GetLatestVersionCommand passes { "latest" }
            // to the same module, so the module receives no version choice from this command.
            module.Run(null);
        }
    }
}
