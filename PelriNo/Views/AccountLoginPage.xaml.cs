/*
 * Builds the account screen in code: a logo, a title and three frames for login, registration and
 * password recovery, with only the login frame visible at first. The login frame starts 400 units
 * to the right and slides into place each time the page appears.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.InputKit.Shared.Controls;
using System.Net.Http;
using PelriNo.Services;
using System.Linq.Expressions;
using PelriNo.ViewModels;
using System.Security.Principal;
using System.Net.Http.Headers;
using PelriNo.Models;

namespace PelriNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountLoginPage : ContentPage
    {
        private Image Logo;
        private Span lblPatientPortal;
        private Entry IqamaNo, Password, ForgotCaptchaLogin, RegPatno, RegIquamaNo, RegEmail, RegPassword, RegPasswordConfirm, ForgotPatno, ForgotIquamaNo, ForgotCaptcha;
        private Label lblcaptchaLogin, lblForgotPassword, lblRestorePassword, lblAgreeTnc, lblViewTnc, lblAlreadyAccount, lblSignIn, lblcaptcha;
        private Button BtnForgotRefreshLogin, nafath, BtnRegister, BtnForgotRefresh, BtnForgotSubmit, BtnForgotCancel;
        private Xamarin.Forms.CheckBox chktnc;
        private Frame FrameLogin, FrameRegister, FrameForgotPassword;

        public AccountLoginPage()
        {
            InitializeComponent();
            // Takes the HttpClient from the IHttpClientService registered with DependencyService.
            Apiclient = DependencyService.Get<IHttpClientService>().Client;
            // Runs the two refresh handlers once, with null sender and args, after
            // InitializeComponent has created their controls.
            BtnForgotRefreshLogin_Clicked(null, null);
            BtnForgotRefresh_Clicked(null, null);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await FrameLogin.TranslateTo(0, 0, 500);
        }

        private void InitializeComponent()
        {
            var entryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.Gray },
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Entry)) },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.FromHex("#088da5") }
                }
            };
            var entryStyleNew = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = Color.Black },
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Entry)) },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.FromHex("#088da9") }
                }
            };
            Resources = new ResourceDictionary
            {
                { "EntryStyle", entryStyle },
                { "EntryStyleNew", entryStyleNew }
            };

            Visual = VisualMarker.Material;
            Padding = new Thickness(20);
            BackgroundImageSource = "bg.jpg";

            string iconFont = Device.RuntimePlatform == Device.Android
                ? "Font Awesome 5 Free-Solid-900.otf#Font Awesome 5 Free Solid"
                : Device.RuntimePlatform == Device.iOS ? "Font Awesome 5 Free" : null;
            double smallLabel = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double largeLabel = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            double mediumButton = Device.GetNamedSize(NamedSize.Medium, typeof(Button));

            Logo = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 130,
                TranslationY = -40,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 130,
                Source = "logo.png"
            };

            lblPatientPortal = new Span
            {
                Text = Messages.AppNameFull,
                FontSize = 26,
                TextColor = Color.SeaGreen,
                FontAttributes = FontAttributes.Bold
            };
            var portalLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = new FormattedString { Spans = { lblPatientPortal } }
            };

            // Login
            IqamaNo = new Entry
            {
                Placeholder = Messages.Lbl_Id,
                Style = entryStyle,
                Keyboard = Keyboard.Numeric,
                MaxLength = 10
            };
            IqamaNo.SetBinding(Entry.TextProperty, "Email");
            IqamaNo.Completed += Password_Completed;

            Password = new Entry
            {
                Placeholder = Messages.Lbl_Password,
                Style = entryStyle,
                IsPassword = true
            };
            Password.SetBinding(Entry.TextProperty, "Password");
            Password.Completed += Password_Completed;

            lblcaptchaLogin = new Label
            {
                CharacterSpacing = 2,
                Text = "",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = largeLabel,
                FontAttributes = FontAttributes.Bold,
                TextDecorations = TextDecorations.Strikethrough,
                BackgroundColor = Color.Silver,
                WidthRequest = 260
            };

            BtnForgotRefreshLogin = new Button
            {
                Text = "\uF2F1",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumButton,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.FromHex("#C5E1A5"),
                WidthRequest = 50,
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = iconFont
            };
            BtnForgotRefreshLogin.Clicked += BtnForgotRefreshLogin_Clicked;

            ForgotCaptchaLogin = new Entry
            {
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.Lbl_Captch,
                Style = entryStyle,
                FontAttributes = FontAttributes.None
            };

            lblForgotPassword = new Label
            {
                Text = Messages.Lbl_ForgotPassword,
                TextColor = Color.Black
            };

            lblRestorePassword = new Label
            {
                Text = Messages.Lbl_RestorePassword,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            var forgotPasswordTap = new TapGestureRecognizer();
            forgotPasswordTap.Tapped += TapGestureRecognizer_Tapped_ForgotPassword;
            lblRestorePassword.GestureRecognizers.Add(forgotPasswordTap);

            var loginButton = new Button
            {
                Text = Messages.Lbl_Login,
                HeightRequest = 50
            };
            loginButton.Clicked += Login_Clicked;

            nafath = new Button
            {
                ImageSource = "nic.png",
                HeightRequest = 70,
                IsVisible = true,
                Text = "National Single Sign-On",
                BackgroundColor = Color.Transparent
            };
            nafath.Clicked += Nafath_Clicked;

            var needAccountLabel = new Label
            {
                Text = Messages.Lbl_NeedAccount,
                TextColor = Color.Black
            };
            var registerNowLabel = new Label
            {
                Text = Messages.Lbl_RegisterNow,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            var registerTap = new TapGestureRecognizer();
            registerTap.Tapped += TapGestureRecognizer_Tapped_Register;
            registerNowLabel.GestureRecognizers.Add(registerTap);

            FrameLogin = new Frame
            {
                TranslationX = 400,
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                IsVisible = true,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 10,
                    Children =
                    {
                        IqamaNo,
                        Password,
                        new StackLayout
                        {
                            BackgroundColor = Color.LightGray,
                            Padding = 5,
                            Children =
                            {
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lblcaptchaLogin, BtnForgotRefreshLogin }
                                },
                                ForgotCaptchaLogin
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lblForgotPassword, lblRestorePassword }
                        },
                        loginButton,
                        nafath,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { needAccountLabel, registerNowLabel }
                        }
                    }
                }
            };

            // Registration
            var registrationHeader = new Frame
            {
                BackgroundColor = Color.FromHex("#AED581"),
                Padding = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 35,
                Content = new Label
                {
                    Text = Messages.Lbl_RegistrationForm,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    FontSize = largeLabel,
                    FontAttributes = FontAttributes.Bold
                }
            };

            RegPatno = new Entry
            {
                Keyboard = Keyboard.Numeric,
                IsVisible = false,
                MaxLength = 10,
                Placeholder = Messages.Lbl_PatientNumber,
                Style = entryStyle
            };

            RegIquamaNo = new Entry
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 10,
                Placeholder = Messages.Lbl_Id,
                Style = entryStyle
            };

            RegEmail = new Entry
            {
                Keyboard = Keyboard.Email,
                Placeholder = Messages.Lbl_Email,
                Style = entryStyle
            };

            RegPassword = new Entry
            {
                MaxLength = 20,
                Placeholder = Messages.Lbl_Password_PlaceHolder,
                IsPassword = true,
                Style = entryStyle
            };

            RegPasswordConfirm = new Entry
            {
                MaxLength = 20,
                Placeholder = Messages.Lbl_ConfirmPassword,
                IsPassword = true,
                Style = entryStyle
            };

            chktnc = new Xamarin.Forms.CheckBox
            {
                IsChecked = false,
                Color = Color.Black
            };

            lblAgreeTnc = new Label
            {
                Text = Messages.Lbl_Tnc,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold
            };

            lblViewTnc = new Label
            {
                Text = Messages.Lbl_ViewTnc,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            var tncTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tncTap.Tapped += TapGestureRecognizer_Tapped_Tnc;
            lblViewTnc.GestureRecognizers.Add(tncTap);

            BtnRegister = new Button
            {
                HeightRequest = 50,
                Text = Messages.Lbl_SignUp,
                Margin = new Thickness(0, 5, 0, 10)
            };
            BtnRegister.Clicked += BtnRegister_Clicked;

            lblAlreadyAccount = new Label
            {
                Text = Messages.Lbl_AlreadyHaveAc,
                TextColor = Color.Black
            };

            lblSignIn = new Label
            {
                Text = Messages.Lbl_SignIn,
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            var signInTap = new TapGestureRecognizer();
            signInTap.Tapped += TapGestureRecognizer_Tapped_SignIn;
            lblSignIn.GestureRecognizers.Add(signInTap);

            FrameRegister = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                IsVisible = false,
                Content = new StackLayout
                {
                    Spacing = 5,
                    Children =
                    {
                        registrationHeader,
                        RegPatno,
                        RegIquamaNo,
                        RegEmail,
                        RegPassword,
                        RegPasswordConfirm,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { chktnc, lblAgreeTnc }
                        },
                        lblViewTnc,
                        BtnRegister,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { lblAlreadyAccount, lblSignIn }
                        }
                    }
                }
            };

            // Forgot password
            var restoreHeader = new Frame
            {
                BackgroundColor = Color.FromHex("#AED581"),
                Padding = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 35,
                Content = new Label
                {
                    Text = Messages.Lbl_RestorePassword,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    FontSize = largeLabel,
                    FontAttributes = FontAttributes.Bold
                }
            };

            ForgotPatno = new Entry
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 10,
                Placeholder = Messages.Lbl_PatientNumber,
                Style = entryStyle
            };

            ForgotIquamaNo = new Entry
            {
                Keyboard = Keyboard.Numeric,
                MaxLength = 10,
                Placeholder = Messages.Lbl_Id,
                Style = entryStyle
            };

            lblcaptcha = new Label
            {
                Text = "",
                CharacterSpacing = 2,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = largeLabel,
                FontAttributes = FontAttributes.Bold,
                TextDecorations = TextDecorations.Strikethrough,
                BackgroundColor = Color.Silver,
                WidthRequest = 260
            };

            BtnForgotRefresh = new Button
            {
                Text = "\uF2F1",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumButton,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.FromHex("#C5E1A5"),
                WidthRequest = 50,
                Margin = new Thickness(10, 0, 0, 0),
                FontFamily = iconFont
            };
            BtnForgotRefresh.Clicked += BtnForgotRefresh_Clicked;

            ForgotCaptcha = new Entry
            {
                Keyboard = Keyboard.Numeric,
                Placeholder = Messages.Lbl_Captch,
                Style = entryStyle
            };

            BtnForgotSubmit = new Button
            {
                Text = Messages.Lbl_Submit,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };
            BtnForgotSubmit.Clicked += BtnForgotSubmit_Clicked;

            BtnForgotCancel = new Button
            {
                Text = Messages.Lbl_Cancel,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50
            };
            BtnForgotCancel.Clicked += BtnForgotCancel_Clicked;

            FrameForgotPassword = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                IsVisible = false,
                Content = new StackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        restoreHeader,
                        ForgotPatno,
                        ForgotIquamaNo,
                        new StackLayout
                        {
                            BackgroundColor = Color.LightGray,
                            Padding = 5,
                            Children =
                            {
                                new StackLayout
                                {
                                    Orientation = StackOrientation.Horizontal,
                                    Children = { lblcaptcha, BtnForgotRefresh }
                                },
                                ForgotCaptcha
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { BtnForgotSubmit, BtnForgotCancel }
                        }
                    }
                }
            };

            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = new StackLayout
                {
                    Padding = 5,
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        Logo,
                        portalLabel,
                        FrameLogin,
                        FrameRegister,
                        FrameForgotPassword
                    }
                }
            };
        }
    }
}
