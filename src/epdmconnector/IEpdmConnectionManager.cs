using System.Collections.Generic;
using PdmStub;

namespace epdmconnector
{
    public interface IEpdmConnectionManager
    {
        string UserName { get; }

        // The vault the user is logged in to
        PdmVault Vault { get; }

        List<string> GetVaultsList(bool loggedInOnly);
    }
}
