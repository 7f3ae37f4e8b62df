/*
 * Sets up the app's startup state. The constructor loads app info from a local file, applies the
 * Android keyboard resize mode and shows a MainNav page, passing this instance as its login
 * manager. A lazily created database instance is shared through a static property. On start, the
 * app info is reloaded and the suite version is updated before App Center analytics and crash
 * reporting begin. On resume, the version is only ensured. Logging out clears the user in the app
 * info, saves it and clears the stored version.
 */
using System;
using LormeNix.ManagementMobile.Data;
using LormeNix.ManagementMobile.Extensions;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Views.Navigation;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using AndroidConfiguration = Xamarin.Forms.PlatformConfiguration.Android;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace LormeNix.ManagementMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application, ILoginManager
    {
        /// <summary>
        /// Backing field for Database; it stays null until that property is first read.
        /// </summary>
        private static SapphireMobileDatabase database;
        public static AppInfo Info { get; private set; }
        
        public App()
        {
            InitializeComponent();
            Info = new AppInfo();
            Info.LoadFromLocalFile();
            
            AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<AndroidConfiguration>(), AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            MainPage = new MainNav(this);
          
        }

        public static SapphireMobileDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new SapphireMobileDatabase();
                }
                return database;
            }
        }

        protected override async void OnStart()
        {
            Info = new AppInfo();
            Info.LoadFromLocalFile();

           await SuiteVersionHelper.UpdateVersion();
           // Runs only after the version update completes, because the call above is awaited.
           AppCenter.Start("android={Your Android App secret here};ios={Your iOS App secret here}",
                typeof(Analytics), typeof(Crashes));
           
        }

        protected override void OnSleep()
        {
            
        }

        protected override async void OnResume()
        {
            await SuiteVersionHelper.EnsureVersionSet();
        }

        void ILoginManager.ShowMainPage()
        {
            MainPage = new MainNav(this);
        }
        void ILoginManager.Logout()
        {
            Info.LogUserOut();
            Info.SaveToLocalFile();
            SuiteVersionHelper.ClearVersion();
            
        }
    }
}
