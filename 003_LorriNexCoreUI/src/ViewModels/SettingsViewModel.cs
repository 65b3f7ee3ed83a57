/*
 * Backs the settings window. Language, server URL, notifications and download folder are read from
 * and written to one LorriNexConfig resolved in the constructor. Property setters change only that
 * in-memory config. SaveSettings normalizes and pings the server URL, and only when the ping
 * succeeds does it save the whole config, including the other edited settings. On a failed check
 * it shows a translated error box and leaves the config unsaved.
 */
using Avalonia.Controls;
using Sentry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using LorriNex.Core.Functions;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.UI.Models;
using LorriNex.Translations;

namespace LorriNex.Core.UI.ViewModels
{
    public class SettingsViewModel : BaseTranslatedViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Each read builds a new CultureInfo from the stored culture name.
        /// </summary>
        public CultureInfo SetLanguage
        {
            get
            {
                return new CultureInfo(LorriNexConfig.SettingsInformation.Language);
            }
            set
            {
                // The name is stored, and both the UI culture and the formatting culture change
                // for the current thread only.
                LorriNexConfig.SettingsInformation.Language = value.Name;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(value.Name);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(value.Name);

                OnPropertyChanged(nameof(SetLanguage));
            }
        }

        public string CancelButton => LanguageUtils.Translated("CancelButton", "Cancel");

        public string SaveButton => LanguageUtils.Translated("saveBtn", "Save");

        public string SelectLanguage => LanguageUtils.Translated("selectLanguage", "Select Language");
        public string AllowNotifications => LanguageUtils.Translated("AllowNotifications", "Allow Notifications");

        /// <summary>
        /// This gives "v" followed by the entry assembly version, or just "v" when there is no
        /// entry assembly or version. CurrentVersion builds the same string.
        /// </summary>
        public string VersionInfo => $"v{Assembly.GetEntryAssembly()?.GetName().Version}";

        public string ServerUrlVal
        {
            get
            {
                return LorriNexConfig.SettingsInformation.ServerUrl;
            }
            set
            {
                LorriNexConfig.SettingsInformation.ServerUrl = value;
                OnPropertyChanged();
            }
        }

        public bool AllowNotificationsVal
        {
            get
            {
                return LorriNexConfig.SettingsInformation.Notify;
            }
            set
            {
                LorriNexConfig.SettingsInformation.Notify = value;
                OnPropertyChanged();
            }
        }

        public string DownloadFolderVal
        {
            get
            {
                // With no DownloadDirectory set, every read creates "Lorrinex Downloads" under
                // Documents and returns its path. The path is not stored back.
                return LorriNexConfig.DownloadDirectory ??
                       Directory.CreateDirectory(Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments,
                                        Environment.SpecialFolderOption.Create), "Lorrinex Downloads"))
                           .FullName;
            }
            set
            {
                LorriNexConfig.DownloadDirectory = value;
                OnPropertyChanged();
            }
        }

        public List<CultureInfo> SupportedLanguages { get; }

        /// <summary>
        /// The config is resolved once in the constructor. Every property here reads and writes
        /// this one instance.
        /// </summary>
        private LorriNexConfig LorriNexConfig { get; }

        public string ServerUrl => LanguageUtils.Translated("serverUrl", "Server URL");
        public string DownloadFolder => LanguageUtils.Translated("Msg_DownloadFolder", "Download Folder");
        public string SelectFolderTranslated => LanguageUtils.Translated("Btn_SelectFolder", "Select Folder");

        public string CurrentVersion => $"v{Assembly.GetEntryAssembly()?.GetName().Version}";

        public async Task<bool> SaveSettings(Window window)
        {
            bool isValidUri = NetworkUtils.IsValidUri(ServerUrlVal);

            if (!isValidUri)
            {
                string serverUrl = "https://" + ServerUrlVal + "/";
                isValidUri = NetworkUtils.IsValidUri(serverUrl);

                if (!isValidUri)
                {
                    await MessageBox.Show(window, LanguageUtils
                        .Translated("Msg_ConnectivityServer",
                            "Could not connect to @ . Kindly enter a valid server URL.").Replace("@", ServerUrlVal),
                    LanguageUtils.Translated("Msg_GenericError", "Error"), Models.MessageBoxButtons.Ok, 1f, 1f);
                    return false;
                }
                else
                {
                    ServerUrlVal = serverUrl;
                }
            }

            if(ServerUrlVal[^1] != '/')
            {
                ServerUrlVal += "/";
            }

            // The config is saved only after a successful ping. The save persists every setter
            // change made through this view model, not just the URL.
            if (NetworkUtils.PingAddress(ServerUrlVal))
            {
                LorriNexConfig.SettingsInformation.ServerUrl = ServerUrlVal;
                await ConfigManager.UpdateConfig(LorriNexConfig);
                return true;
            }

            await MessageBox.Show(window, LanguageUtils
                .Translated("Msg_ConnectivityServer",
                    "Could not connect to @ . Kindly enter a valid server URL.").Replace("@", ServerUrlVal),
                LanguageUtils.Translated("Msg_GenericError", "Error"), Models.MessageBoxButtons.Ok, 1f, 1f);
            return false;
        }



        public SettingsViewModel()
        {
            LorriNexConfig = Bootstrapper.Resolve<LorriNexConfig>();
            SupportedLanguages = LanguageUtils.GetSupportedToolsetLanguages();

            //set the initial value based on user language
            CultureInfo systemLanguage = Thread.CurrentThread.CurrentUICulture.Parent;

            // The system language is taken only while the config names no supported language,
            // so a saved choice stays.
            if (SupportedLanguages.Contains(systemLanguage) &&
                !SupportedLanguages.Exists(language => language.Name == LorriNexConfig.SettingsInformation.Language))
            {
                // Assigning through the setter also switches the thread cultures and raises
                // PropertyChanged. For a UI culture of en-US, the parent en is the one checked and
                // applied.
                SetLanguage = systemLanguage;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
