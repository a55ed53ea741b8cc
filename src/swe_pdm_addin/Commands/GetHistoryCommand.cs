/*
 * Exposes the history view as a command that starts a new GetHistoryModule with null arguments on
 * each run. The class is internal, so only code in this assembly can create it.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    internal class GetHistoryCommand : SWECommandBase
    {
        // Constructor
        public GetHistoryCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorGetHistory";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new GetHistoryModule();
            module.Run(null);
        }
    }
}
