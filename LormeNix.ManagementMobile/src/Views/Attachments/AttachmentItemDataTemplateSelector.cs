/*
 * Picks the template for an attachment list item: directories render with FolderTemplate, and
 * every other item renders with FileTemplate.
 */
using LormeNix.ManagementMobile.Shared.Dtos;

using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Attachments
{
    public class AttachmentItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FolderTemplate
        {
            get; set;
        }

        public DataTemplate FileTemplate
        {
            get; set;
        }

        protected override DataTemplate OnSelectTemplate(object item,
            BindableObject container)
        {
            // Items must be AttachmentDto; any other type throws InvalidCastException, and a null
            // item throws on IsDirectory.
            var attachmentDto = (AttachmentDto)item;

            if (attachmentDto.IsDirectory)
                return FolderTemplate;

            return FileTemplate;
        }
    }
}
