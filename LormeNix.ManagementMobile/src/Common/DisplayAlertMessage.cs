/*
 * Carries the texts for an alert, with Cancel defaulting to "Ok" and every other text to empty;
 * OnCompleted is a callback taking a bool and is null by default.
 */
using System;

namespace LormeNix.ManagementMobile.Common
{
    public class DisplayAlertMessage
    {
        public DisplayAlertMessage()
        {
            Cancel = "Ok";
            Title = string.Empty;
            Message = string.Empty;
            Accept = string.Empty;
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Cancel { get; set; }

        public string Accept { get; set; }

        public Action<bool> OnCompleted { get; set; }
    }
}
