namespace LormeNix.ManagementMobile.Views.Controls
{
    /// <summary>
    /// Plain EntryExt subclass with no behavior beyond EntryExt.
    /// </summary>
    public class EntryLoginExt : EntryExt
    {
        public EntryLoginExt()
        {
        }
    }
}
