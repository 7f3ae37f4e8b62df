/*
 * A ScrollView subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class AlwaysScrollView : ScrollView
    {
    }
}
