/*
 * Exposes check-in as an add-in command, and running it creates a new SaveModule rather than a
 * dedicated check-in module, then starts it with a null argument list.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class CheckInCommand : SWECommandBase
    {
        // Constructor
        public CheckInCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandCheckin";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            // Each run gets a fresh module instance, so no module state carries over between runs.
            SWPDMModuleBase module = new SaveModule();
            module.Run(null);
        }
    }
}
