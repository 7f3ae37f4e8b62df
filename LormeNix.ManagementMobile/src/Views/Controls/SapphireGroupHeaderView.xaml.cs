using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    /// <summary>
    /// View model for Group Header.
    /// </summary>
    public class SapphireGroupHeaderModel
    {
        /// <summary>
        /// The name of the header (left text value).
        /// </summary>
        public string Name { get; set; }
 
        /// <summary>
        /// Right text value.
        /// </summary>
        public string Extra { get; set; }
        /// <summary>
        /// Tap command when tapping
        /// </summary>
        public Action Command { get; set; }
    }
 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SapphireGroupHeaderView : ContentView
    {
        /// <summary>
        /// Header for a grouped list; the label binds to the group's Key, so the binding context
        /// must expose one.
        /// </summary>
        public SapphireGroupHeaderView()
        {
            InitializeComponent();
        }

        /* Exposing the control model */
        public SapphireGroupHeaderModel Model => this.BindingContext as SapphireGroupHeaderModel;
 
        /// <summary>
        /// Tap gesture used when pressing the collection group header.
        /// </summary>
        public TapGestureRecognizer TapGesture => this.TapRecognizer;
    }
}
