/*
 * Exposes part synchronisation as a command, and each run creates a new SyncPartsModule and starts
 * it with a null argument list, so every run begins from fresh module state.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class SyncPartsCommand : SWECommandBase
    {
        // Constructor
        public SyncPartsCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }
        public override string GetCommandName()
        {
            return "PdmConnectorCommandSyncParts";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new SyncPartsModule();
            module.Run(null);
        }
    }
}
