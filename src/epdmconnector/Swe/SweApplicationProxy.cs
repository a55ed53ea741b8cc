using EwAPI;

namespace epdmconnector.Swe
{
    public class SweApplicationProxy : ISweApplicationProxy
    {
        private EwProjectX currentProject;

        public SweApplicationProxy(EwApplicationX sweApplication)
        {
            SweApplication = sweApplication;
            // Each new proxy replaces the static Instance, so modules see the last one built.
            Instance = this;
        }

        // The proxy of the running add-in, for the modules
        public static ISweApplicationProxy Instance { get; private set; }

        public EwApplicationX SweApplication { get; }

        /// <summary>
        /// Fetched on first read; a null result is not kept, so the next read asks SWE again.
        /// </summary>
        public EwProjectX CurrentProject => currentProject ?? (currentProject = SweApplication.getEwProjectCurrent(out EwErrorCode ewResult));

        public void ResetProjectReference()
        {
            currentProject = null;
        }
    }
}
