/*
 * Checks out the active project's vault file to the current user.
 */
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    public class CheckOutModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            GetManagedFile().CheckOut(Connection.UserName);
        }
    }
}
