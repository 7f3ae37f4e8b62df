namespace LormeNix.ManagementMobile.Views.HelpAbout {
    
    
    /// <summary>
    /// HelpPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HelpPage : global::Xamarin.Forms.ContentPage {
        private LormeNix.ManagementMobile.ViewModels.HelpAbout.HelpPageViewModel ViewModel {
            get {
                // A direct cast, so the getter throws if the BindingContext is ever set to another
                // type.
                return ((LormeNix.ManagementMobile.ViewModels.HelpAbout.HelpPageViewModel)(this.BindingContext));
            }
            set {
                this.BindingContext = value;
            }
        }
        
        /// <summary>
        /// HelpPage constructor
        /// </summary>
        public HelpPage() {
            this.InitializeComponent();
            // Runs after InitializeComponent, once the page built from the XAML exists.
            LormeNix.ManagementMobile.Helpers.PageHelpers.SetUseSafeArea(this);
            this.ViewModel = new LormeNix.ManagementMobile.ViewModels.HelpAbout.HelpPageViewModel();
        }
        
        /// <summary>
        /// When on Android device is 'back' device button pressed
        /// </summary>
        /// <returns>True to indicate that the press of the back
        /// button was handled by the event handler.</returns>
        protected override bool OnBackButtonPressed() {
            // Back always leads to the home page, not the previous page, so the help page returns
            // home however it was reached.
            LormeNix.ManagementMobile.Helpers.PageHelpers.GoBackToHomePage(this);
            // Returning true stops the default back navigation, which would pop this page as well.
            return true;
        }
    }
}
