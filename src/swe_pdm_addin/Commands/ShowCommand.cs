/*
 * Exposes the show action as a command, and each run creates a new ShowModule and starts it with a
 * null argument list.
 */
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swe_pdm_addin.Commands
{
    public class ShowCommand : SWECommandBase
    {
        // Constructor
        public ShowCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandShow";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new ShowModule();
            module.Run(null);
        }
    }
}
