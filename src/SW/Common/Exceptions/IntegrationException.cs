/*
 * Exception the vault and SWE code throw with a plain message.
 */
using System;

namespace SW.Common.Exceptions
{
    public class IntegrationException : Exception
    {
        public IntegrationException(string message) : base(message)
        {
        }
    }
}
