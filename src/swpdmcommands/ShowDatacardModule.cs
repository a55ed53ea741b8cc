/*
 * Shows the active project's vault file name, ID, version, state and checkout user in one message
 * box.
 */
using System.IO;
using System.Windows.Forms;
using PdmStub;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    public class ShowDatacardModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            PdmFile file = GetManagedFile();
            MessageBox.Show($"Name: {Path.GetFileName(file.LocalPath)}\nID: {file.ID}\nVersion: {file.Version}\nState: {file.State}\nChecked out by: {file.LockedBy}", "Data card");
        }
    }
}
