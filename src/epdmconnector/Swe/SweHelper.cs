/*
 * Turns a failing SWE error code into an error log line and, by default, an exception.
 */
using EwAPI;
using SW.Common.Exceptions;
using SW.Common.Interfaces;
using SW.Common.Logger;

namespace epdmconnector.Swe
{
    public static class SweHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(nameof(SweHelper));

        public static void CheckSWEError(EwErrorCode code, string what, bool throwOnError = true)
        {
            // Success returns quietly; any other code is logged, then thrown unless throwOnError
            // is false.
            if (code == EwErrorCode.EW_NO_ERROR)
            {
                return;
            }
            logger.Error($"{what}: SWE answered {code}");
            if (throwOnError)
            {
                throw new IntegrationException($"{what}: SWE answered {code}");
            }
        }
    }
}
