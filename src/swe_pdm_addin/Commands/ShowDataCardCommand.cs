/*
 * Exposes the data card display as a command under the name below, and each run creates a new
 * ShowDatacardModule and starts it with a null argument list.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class ShowDataCardCommand : SWECommandBase
    {
        // Constructor
        public ShowDataCardCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandShowDatacard";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new ShowDatacardModule();
            module.Run(null);
        }
    }
}
