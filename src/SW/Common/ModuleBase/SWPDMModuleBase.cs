using EwAPI;
using epdmconnector;
using epdmconnector.Swe;
using PdmStub;
using SW.Common.Exceptions;
using SW.Common.Interfaces;
using SW.Common.Logger;

namespace SW.Common.ModuleBase
{
    // A job on the vault: Run connects to the user's vault, takes the active SWE project, then runs the module's step
    public abstract class SWPDMModuleBase
    {
        protected ILog logger;
        protected IEpdmConnectionManager Connection;
        protected SweDesignModel DesignModel;

        public void Run(string[] args)
        {
            logger = LogManager.GetLogger(GetType().Name);
            Connection = new EpdmConnectionManager(null, 0, null);
            EwProjectX project = SweApplicationProxy.Instance.CurrentProject;
            DesignModel = project == null ? null : new SweDesignModel(project.getID(), null, SweApplicationProxy.Instance);
            Execute(args);
        }

        protected abstract void Execute(string[] args);

        // The vault file of the active project, for the jobs that need a managed project
        protected PdmFile GetManagedFile()
        {
            if (DesignModel == null || DesignModel.EpdmFileId == 0)
            {
                throw new IntegrationException("The active project is not in the vault");
            }
            return Connection.Vault.GetFile(DesignModel.FileName);
        }

        // SWE opens the local archive again, so that the project shows what the vault gave
        protected void Reopen(string fileName)
        {
            SweApplicationProxy.Instance.SweApplication.openProjectArchive(fileName, out EwErrorCode ewResult);
            SweHelper.CheckSWEError(ewResult, $"Open {fileName}");
        }

        // Gets the latest version of a vault file, unless the user has it checked out, and opens it in SWE
        protected void OpenFromVault(string fileName)
        {
            PdmFile file = Connection.Vault.GetFile(fileName) ?? throw new IntegrationException($"{fileName} is not in the vault");
            if (file.LockedBy != Connection.UserName)
            {
                file.GetVersion(Connection.UserName, file.Version);
            }
            Reopen(file.LocalPath);
        }
    }
}
