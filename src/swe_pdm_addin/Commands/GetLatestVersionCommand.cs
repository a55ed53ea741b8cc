/*
 * Exposes getting the latest version as a command, reusing GetVersionModule, the same module
 * GetVersionCommand runs, and telling it which version to get through its argument list.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class GetLatestVersionCommand : SWECommandBase
    {
        // Constructor
        public GetLatestVersionCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorGetLatestVersion";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new GetVersionModule();
            // The single "latest" argument is what separates this command from GetVersionCommand,
            // which passes null to the same module.
            module.Run(new[] { "latest" });
        }
    }
}
