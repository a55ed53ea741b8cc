/*
 * Moves the active project's vault file through a workflow transition the user picks.
 */
using PdmStub;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // Asks which transition of the current state to take
    public class ChangeStateModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            PdmFile file = GetManagedFile();
            // The title shows the current state; Cancel gives null and leaves the file as it is.
            string transition = ChoiceDialog.Ask($"Change state: {file.State}", file.Transitions, "");
            if (transition != null)
            {
                file.ChangeState(Connection.UserName, transition, "");
            }
        }
    }
}
