using Nito.AsyncEx.Synchronous;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.Signing.Signers.Local;
using LorriNex.Core.Signing.Util;
using LorriNex.LocalCertificate.CertStuff;
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Threading.Tasks;

namespace LorriNex.Core.Signing
{
    /// <summary>
    /// Allows signing of files that have been signed in LorriNex.
    /// </summary>
    public class LorriNexFileSigner
    {
        private APIModels.Token _token;
        public bool LoggedIn { get; private set; }
        public bool LocalSigningAvailable { get; private set; }

        /// <summary>
        /// The constructor never throws. Any failure during login or init leaves LoggedIn false and
        /// LocalSigningAvailable at its default of false. It blocks synchronously on the async
        /// calls.
        /// </summary>
        public LorriNexFileSigner()
        {
            try
            {
                var loginResponse = LicenseUtils.Login().WaitAndUnwrapException();
                Init(loginResponse).WaitAndUnwrapException();
            }
            catch (Exception)
            {
                LoggedIn = false;
            }
        }

        /// <summary>
        /// Called by the constructor to attempt a connection to LorriNex.
        /// </summary>
        private async Task Init(LoginResponse loginResponse)
        {
            // A null response or any result other than "success" (compared case-insensitively)
            // counts as not logged in.
            if (loginResponse?.ResultField.ToLowerInvariant() == "success")
            {
                LoggedIn = true;
                _token = loginResponse.TokenField;

                // Local signing is enabled only when the licence check for the listed values
                // returns exactly "AllowUsage".
                LocalSigningAvailable =
                    await LicenseUtils.ValidateLorrinexLicense(new[] { "2", "3", "4" }) == "AllowUsage";
            }
            else
            {
                LoggedIn = false;
                LocalSigningAvailable = false;
            }
        }

        /// <summary>
        /// Attempts to log in to LorriNex.
        /// For the most consistent results, run this programmatically, persist and encrypt the value it gives you, and update
        /// the information with this method
        /// when authentication expires.
        /// </summary>
        /// <param name="server">
        /// Server URL.
        /// </param>
        /// <param name="username">
        /// Show up in reports and audit trails.
        /// </param>
        /// <param name="password">
        /// Just don't hard code this. Don't.
        /// </param>
        public async Task<bool> Login(string server, string username, string password)
        {
            // Ensure valid urls are used.
            var config = ConfigManager.GetConfigData(new LorriNexConfig());

            if (!server.IsValidUri() && !("https://" + server + "/").IsValidUri())
            {
                throw new ArgumentException(server + " is not a valid URI");
            }

            if (server[^1] != '/') // Add a trailing slash if needed.
            {
                server += "/";
            }

            // The server URL is persisted only after the address answers. Otherwise nothing is
            // written and an ArgumentException is thrown.
            if (server.PingAddress())
            {
                config.SettingsInformation.ServerUrl = server;
                await ConfigManager.UpdateConfig(config);
            }
            else
            {
                throw new ArgumentException("Could not contact " + server);
            }

            // Reloads the config so the login below uses the settings just saved.
            config = ConfigManager.GetConfigData(new LorriNexConfig());


            // Try to log in.
            var resp = await ApiHelper.GetLorriNexApi().Login(new LoginRequest
            {
                UserNameField = username,
                PasswordField = password
            }, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                config.InstallId);


            // Check to see if it worked.
            if (resp.ResultField.ToLower() != "success")
            {
                // A failed login keeps the previously stored credentials, but the server URL saved
                // above stays changed.
                return false;
            }


            // Update token and expiry info on disk.
            config.UserInfo.Email = username.ToLowerInvariant();
            // Only the encrypted form of the password is kept in the config.
            config.UserInfo.Password = password.EncryptSfText();
            config.UserInfo.Token = resp.TokenField.TokenField;
            config.UserInfo.TokenExpiry = resp.TokenField.TokenExpiryField;

            var userInfo = await ApiHelper.GetLorriNexApi().GetUserInfo(new GetUserInfoRequest
            {
                TokenField = resp.TokenField,
                UserEmailField = username.ToLowerInvariant()
            }, Assembly.GetEntryAssembly()?.GetName().Name ?? "",
                Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "",
                config.InstallId);

            config.UserInfo.FullUserInfo = userInfo;
            // Credentials, token and user info are written together, only after GetUserInfo
            // succeeds. If that call throws, none of them is saved.
            await ConfigManager.UpdateConfig(config);
            await Init(resp);

            return true;
        }


        /// <summary>
        /// Throws LorriNexLoginException when LoggedIn is false.
        /// </summary>
        public async Task<bool> SignFile(string inFile, string outFile, SignatureType type)
        {
            if (!LoggedIn)
            {
                throw new LorriNexLoginException("You are not logged in. Please run the Login() method");
            }

            return false;
        }
    }
}
