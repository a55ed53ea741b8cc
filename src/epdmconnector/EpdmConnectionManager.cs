/*
 * Logs in to a vault on the first read of Vault and keeps that session for later reads.
 */
using System;
using System.Collections.Generic;
using PdmStub;
using SW.Common.Configs;

namespace epdmconnector
{
    public class EpdmConnectionManager : IEpdmConnectionManager
    {
        private readonly string vaultName;
        private readonly int parentWnd;
        private PdmVault vault;

        // vaultName null: the user's vault, asked for at its first use; userName null: the login name
        public EpdmConnectionManager(string vaultName, int parentWnd, string userName)
        {
            this.vaultName = vaultName;
            this.parentWnd = parentWnd;
            UserName = userName ?? Environment.UserName;
        }

        public string UserName { get; }

        /// <summary>
        /// The first read logs in to the given vault, or else to the user's stored one, asking and
        /// storing it when none is stored yet.
        /// </summary>
        public PdmVault Vault => vault ?? (vault = PdmVault.Login(vaultName ?? UserConfigManager.GetVault(true, GetVaultsList(false)), UserName, parentWnd));

        public List<string> GetVaultsList(bool loggedInOnly)
        {
            return PdmVault.GetVaultNames(loggedInOnly);
        }
    }
}
