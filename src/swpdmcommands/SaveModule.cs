/*
 * Asks for a comment, writes the project archive with SWE, then adds it to the vault or checks in
 * a new version.
 */
using swpdm.common;
using epdmconnector.Swe;
using PdmStub;
using SW.Common.Exceptions;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // Check in: archives the active project into the vault, as a new file or a new version
    public class SaveModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            // Without a project there is nothing to archive, so the command fails before asking
            // anything.
            if (DesignModel == null)
            {
                throw new IntegrationException("No project is open");
            }
            string comment = ChoiceDialog.Ask("Check in comment", new string[0], "");
            if (comment == null)
            {
                logger.Info("Check in cancelled");
                return;
            }
            // Logging in first may ask for and store the vault, which FileName below needs to
            // build its default archive path.
            PdmVault vault = Connection.Vault;
            string fileName = DesignModel.FileName;
            // SWE writes the archive before the vault sees it; a failing code throws, so nothing
            // reaches the vault.
            SweHelper.CheckSWEError(DesignModel.Project.archive(fileName), $"Archive to {fileName}");
            PdmFile file = vault.GetFile(fileName);
            if (file == null)
            {
                vault.AddFile(fileName, Connection.UserName, comment);
            }
            else
            {
                file.CheckIn(Connection.UserName, comment);
            }
            logger.Info($"Checked in {fileName}");
        }
    }
}
