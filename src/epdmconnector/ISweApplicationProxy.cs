using EwAPI;

namespace epdmconnector
{
    public interface ISweApplicationProxy
    {
        EwApplicationX SweApplication { get; }

        // The current SWE project, kept until ResetProjectReference
        EwProjectX CurrentProject { get; }

        void ResetProjectReference();
    }
}
