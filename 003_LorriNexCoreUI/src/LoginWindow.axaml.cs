/*
 * Login dialog: the constructor binds a LoginViewModel as the data context, loads the markup, and
 * lets the user drag the window by its background and logo. Login checks the typed credentials,
 * then the configured server address, then internet reachability. At the first failure it shows a
 * translated message box and stops. On success it passes the view model's result to the callback
 * given at construction. CloseWindow returns that same result as the dialog result.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using LorriNex.Core.APIModels;
using LorriNex.Core.Functions;
using LorriNex.Core.Models.Configs;
using LorriNex.Core.UI.Models;
using LorriNex.Core.UI.ViewModels;
using LorriNex.Translations;
using System;
using Avalonia.Media.Imaging;

namespace LorriNex.Core.UI
{
    public class LoginWindow : Window
    {
        private readonly TextBox _email;
        private readonly TextBox _password;
        private readonly LoginViewModel _viewModel;

        public Action<LoginResponse> LoginCompletedAction { get; private set; }

        /// <summary>
        /// Uses a callback that does nothing, so Login can invoke LoginCompletedAction without a
        /// null check.
        /// </summary>
        public LoginWindow() : this(response => { }) { }

        public LoginWindow(Action<LoginResponse> loginCompletedAction)
        {
            LoginCompletedAction = loginCompletedAction;
            _viewModel = new LoginViewModel();
            DataContext = _viewModel;

            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // These lookups must follow InitializeComponent, because the named controls exist only
            // after the markup is loaded.
            _email = this.FindControl<TextBox>("Email");
            _password = this.FindControl<TextBox>("Password");
            this.FindControl<Avalonia.Controls.Shapes.Rectangle>("Background").PointerPressed += Header_PointerPressed;
            this.FindControl<Avalonia.Controls.Image>("LogoImage").PointerPressed += Header_PointerPressed;

            // Set default window size
            Width = 480d;
            Height = 300d;
        }

        /// <summary>
        /// Shared by the background rectangle and the logo, so a press on either starts a window
        /// move.
        /// </summary>
        private void Header_PointerPressed(object sender, PointerPressedEventArgs e) => BeginMoveDrag(e);

        /// <summary>
        /// A caller awaiting ShowDialog receives the view model's current LoginResult.
        /// </summary>
        public void CloseWindow(object sender, RoutedEventArgs e) => Close(_viewModel.LoginResult);

        public async void Login(object sender, RoutedEventArgs e)
        {
            var request = new LoginRequest
            {
                UserNameField = _email.Text.ToLowerInvariant(),
                PasswordField = _password.Text
            };

            // Both checks run before any configuration or network access.
            if (!request.UserNameField.IsEmail() || request.PasswordField.IsNullOrEmpty())
            {
                await MessageBox.Show(this, LanguageUtils.Translated("Msg_Invalid_UN_PW", "Invalid Username or Password."), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);
                return;
            }

            // Any exception while resolving or validating the configured server URL shows a
            // generic error and aborts the login.
            try
            {
                if (!Bootstrapper.Resolve<LorriNexConfig>().SettingsInformation.ServerUrl.IsValidUri())
                {
                    await MessageBox.Show(this, LanguageUtils.Translated("Msg_CheckServer", "Please check your internet connection or server name in Settings"), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);

                    return;
                }
            }
            catch (Exception)
            {
                await MessageBox.Show(this, LanguageUtils.Translated("Msg_SomethingWrong", "Something went wrong"), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);

                return;
            }

            if (NetworkUtils.CheckForInternetConnection())
            {
                if (await _viewModel.Login(request))
                {
                    // The callback runs only when the view model reports success. The window stays
                    // open here.
                    LoginCompletedAction(_viewModel.LoginResult);
                }
                else
                {
                    await MessageBox.Show(this,
                        LanguageUtils.Translated("Msg_Invalid_UN_PW", "Invalid Username or Password."),
                        LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);
                }

                // This return keeps the network error below for the case where the connection
                // check fails.
                return;
            }

            await MessageBox.Show(this, LanguageUtils.Translated("Msg_NetworkError", "A network error occurred. Please ensure that you are properly connected to the Internet and try again."), LanguageUtils.Translated("Msg_GenericError", "Error"), MessageBoxButtons.Ok);
        }

        public async void OpenSettings(object sender, RoutedEventArgs e)
        {
            // Opens settings as a modal dialog owned by this window.
            await new SettingsWindow().ShowDialog(this);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
