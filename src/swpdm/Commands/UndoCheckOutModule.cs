/*
 * Undoes the user's checkout of the active project's vault file, then reopens its local archive in
 * SWE.
 */
using PdmStub;
using SW.Common.ModuleBase;

namespace swpdm.Commands
{
    public class UndoCheckOutModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            PdmFile file = GetManagedFile();
            file.UndoCheckOut(Connection.UserName);
            Reopen(file.LocalPath);
        }
    }
}
