using System.IO;
using EwAPI;
using PdmStub;
using SW.Common.Configs;
using SW.Common.Exceptions;

namespace epdmconnector.Swe
{
    // An SWE project and its archive in the vault
    public class SweDesignModel
    {
        private readonly string fileName;
        private PdmVault vault;

        public SweDesignModel(int projectId, string fileName, ISweApplicationProxy sweConnection)
        {
            this.fileName = fileName;
            Project = sweConnection.SweApplication.getEwProject(projectId, out EwErrorCode ewResult);
            SweHelper.CheckSWEError(ewResult, $"Get project {projectId}");
        }

        public EwProjectX Project { get; }

        // The archive: the given file, else <vault root>/<project name>.proj.tewzip; null while no vault is set
        public string FileName => fileName ?? (Vault == null ? null : Path.Combine(Vault.RootFolder, Project.Name + ".proj.tewzip"));

        // The archive's vault ID, 0 when it is not in the vault or no vault is set
        public int EpdmFileId => Vault?.GetFile(FileName)?.ID ?? 0;

        // The user's vault, never asked for here; kept once one is set
        private PdmVault Vault => vault ?? (vault = UserVault());

        private static PdmVault UserVault()
        {
            try
            {
                return new EpdmConnectionManager(UserConfigManager.GetVault(false, null), 0, null).Vault;
            }
            catch (IntegrationException)
            {
                return null;
            }
        }
    }
}
