/*
 * Exposes undoing a checkout as a command under the name below, and each run creates a new
 * UndoCheckOutModule, distinct from the CheckOutModule used by CheckoutCommand, and starts it with
 * null arguments.
 */
using SW.Common.ModuleBase;
using swpdm.Commands;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class UndoCheckoutCommand : SWECommandBase
    {
        // Constructor
        public UndoCheckoutCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandUndoCheckout";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new UndoCheckOutModule();
            module.Run(null);
        }
    }
}
