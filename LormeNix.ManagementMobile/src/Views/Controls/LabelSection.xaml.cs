/*
 * A section heading view that copies its bindable Text into the Section label from its XAML,
 * upper-casing it on iOS and colouring it with the application's "Primary" resource.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelSection : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text),
            typeof(string),
            typeof(LabelSection),
            string.Empty,
            BindingMode.OneWay);

        public LabelSection()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Every property change comes through here, so only a Text change restyles the label;
            // the null-conditional keeps a null Text from throwing on iOS.
            if(propertyName == TextProperty.PropertyName)
            {
                Section.Text = Common.MyDevice.IsIos ? this.Text?.ToUpperInvariant() : this.Text;
				Section.TextColor = (Color)Application.Current.Resources["Primary"];
            }
        }
    }
}
