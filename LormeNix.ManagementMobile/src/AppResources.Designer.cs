#pragma warning disable 1591

namespace LormeNix.ManagementMobile
{
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LormeNix.ManagementMobile.AppResources", typeof(AppResources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string AboutPageTitle
        {
            get
            {
                return ResourceManager.GetString("AboutPageTitle", resourceCulture);
            }
        }

        public static string AcceptGenericTextAlertButton
        {
            get
            {
                return ResourceManager.GetString("AcceptGenericTextAlertButton", resourceCulture);
            }
        }

        public static string AcceptTextCallAlertButton
        {
            get
            {
                return ResourceManager.GetString("AcceptTextCallAlertButton", resourceCulture);
            }
        }

        public static string AccountsLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("AccountsLoadingMsg", resourceCulture);
            }
        }

        public static string AccountsPageTitle
        {
            get
            {
                return ResourceManager.GetString("AccountsPageTitle", resourceCulture);
            }
        }

        public static string AddAccountButtonText
        {
            get
            {
                return ResourceManager.GetString("AddAccountButtonText", resourceCulture);
            }
        }

        public static string AppName
        {
            get
            {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }

        public static string AssignmentDetailGroupByAssignedToMe
        {
            get
            {
                return ResourceManager.GetString("AssignmentDetailGroupByAssignedToMe", resourceCulture);
            }
        }

        public static string AssignmentDetailGroupByCreatedByMe
        {
            get
            {
                return ResourceManager.GetString("AssignmentDetailGroupByCreatedByMe", resourceCulture);
            }
        }

        public static string AssignmentDetailPageTitle
        {
            get
            {
                return ResourceManager.GetString("AssignmentDetailPageTitle", resourceCulture);
            }
        }

        public static string AssignmentsLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("AssignmentsLoadingMsg", resourceCulture);
            }
        }

        public static string AssignmentsPageTitle
        {
            get
            {
                return ResourceManager.GetString("AssignmentsPageTitle", resourceCulture);
            }
        }

        public static string Attachments_NotAvailble
        {
            get
            {
                return ResourceManager.GetString("Attachments_NotAvailble", resourceCulture);
            }
        }

        public static string CancelTextAlertButton
        {
            get
            {
                return ResourceManager.GetString("CancelTextAlertButton", resourceCulture);
            }
        }

        public static string EditGadgetsButtonText
        {
            get
            {
                return ResourceManager.GetString("EditGadgetsButtonText", resourceCulture);
            }
        }

        public static string EditGadgetsDoneButtonText
        {
            get
            {
                return ResourceManager.GetString("EditGadgetsDoneButtonText", resourceCulture);
            }
        }

        public static string ErrorLoadingHelpSite
        {
            get
            {
                return ResourceManager.GetString("ErrorLoadingHelpSite", resourceCulture);
            }
        }

        public static string GadgetDetailLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("GadgetDetailLoadingMsg", resourceCulture);
            }
        }

        public static string GadgetFieldsLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("GadgetFieldsLoadingMsg", resourceCulture);
            }
        }

        public static string GadgetListLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("GadgetListLoadingMsg", resourceCulture);
            }
        }

        public static string GadgetSearchingMsg
        {
            get
            {
                return ResourceManager.GetString("GadgetSearchingMsg", resourceCulture);
            }
        }

        public static string GadgetSettingsPageTitle
        {
            get
            {
                return ResourceManager.GetString("GadgetSettingsPageTitle", resourceCulture);
            }
        }

        public static string GadgetsListPageTitle
        {
            get
            {
                return ResourceManager.GetString("GadgetsListPageTitle", resourceCulture);
            }
        }

        public static string GadgetsListPageTitleEditMode
        {
            get
            {
                return ResourceManager.GetString("GadgetsListPageTitleEditMode", resourceCulture);
            }
        }

        public static string GenericErrorLoadingGadget
        {
            get
            {
                return ResourceManager.GetString("GenericErrorLoadingGadget", resourceCulture);
            }
        }

        public static string GenericLoadingMsg
        {
            get
            {
                return ResourceManager.GetString("GenericLoadingMsg", resourceCulture);
            }
        }

        public static string HelpPageTitle
        {
            get
            {
                return ResourceManager.GetString("HelpPageTitle", resourceCulture);
            }
        }

        public static string InvalidUserNameOrPasswordMsg
        {
            get
            {
                return ResourceManager.GetString("InvalidUserNameOrPasswordMsg", resourceCulture);
            }
        }

        public static string LoginAuthenticatinMsg
        {
            get
            {
                return ResourceManager.GetString("LoginAuthenticatinMsg", resourceCulture);
            }
        }

        public static string MsgAlertDeleteConfirmation
        {
            get
            {
                return ResourceManager.GetString("MsgAlertDeleteConfirmation", resourceCulture);
            }
        }

        public static string MsgAlertErrorFieldsRequired
        {
            get
            {
                return ResourceManager.GetString("MsgAlertErrorFieldsRequired", resourceCulture);
            }
        }

        public static string MsgAlertErrorGroupingRequired
        {
            get
            {
                return ResourceManager.GetString("MsgAlertErrorGroupingRequired", resourceCulture);
            }
        }

        public static string MsgAlertErrorSavingGadgetSettings
        {
            get
            {
                return ResourceManager.GetString("MsgAlertErrorSavingGadgetSettings", resourceCulture);
            }
        }

        public static string MsgAlertErrorSelectionBiggerThanActiveFields
        {
            get
            {
                return ResourceManager.GetString("MsgAlertErrorSelectionBiggerThanActiveFields", resourceCulture);
            }
        }

        public static string MsgAlertErrorSelectionRequired
        {
            get
            {
                return ResourceManager.GetString("MsgAlertErrorSelectionRequired", resourceCulture);
            }
        }

        public static string MsgAlertNoFavoritesSelected
        {
            get
            {
                return ResourceManager.GetString("MsgAlertNoFavoritesSelected", resourceCulture);
            }
        }

        public static string MsgSessionExpired
        {
            get
            {
                return ResourceManager.GetString("MsgSessionExpired", resourceCulture);
            }
        }

        public static string MsgTextNoServiceCallAlert
        {
            get
            {
                return ResourceManager.GetString("MsgTextNoServiceCallAlert", resourceCulture);
            }
        }

        public static string NoDataFoundForGadget
        {
            get
            {
                return ResourceManager.GetString("NoDataFoundForGadget", resourceCulture);
            }
        }

        public static string NoGadgetColumnsFoundMsg
        {
            get
            {
                return ResourceManager.GetString("NoGadgetColumnsFoundMsg", resourceCulture);
            }
        }

        public static string NoGadgetsFoundMsg
        {
            get
            {
                return ResourceManager.GetString("NoGadgetsFoundMsg", resourceCulture);
            }
        }

        public static string OrderTransactionPageTitle
        {
            get
            {
                return ResourceManager.GetString("OrderTransactionPageTitle", resourceCulture);
            }
        }

        public static string SaveError_InvalidValue
        {
            get
            {
                return ResourceManager.GetString("SaveError_InvalidValue", resourceCulture);
            }
        }

        public static string SearchPlaceHolder
        {
            get
            {
                return ResourceManager.GetString("SearchPlaceHolder", resourceCulture);
            }
        }

        public static string TitleAlertDeleteConfirmation
        {
            get
            {
                return ResourceManager.GetString("TitleAlertDeleteConfirmation", resourceCulture);
            }
        }

        public static string TitleAlertErrorFieldsRequired
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorFieldsRequired", resourceCulture);
            }
        }

        public static string TitleAlertErrorLogin
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorLogin", resourceCulture);
            }
        }

        public static string TitleAlertErrorNoGrouping
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorNoGrouping", resourceCulture);
            }
        }

        public static string TitleAlertErrorSavingGadgetSettings
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorSavingGadgetSettings", resourceCulture);
            }
        }

        public static string TitleAlertErrorSelectionBiggerThanActiveFields
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorSelectionBiggerThanActiveFields", resourceCulture);
            }
        }

        public static string TitleAlertErrorSelectionRequired
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorSelectionRequired", resourceCulture);
            }
        }

        public static string TitleAlertErrorUpdatingAccount
        {
            get
            {
                return ResourceManager.GetString("TitleAlertErrorUpdatingAccount", resourceCulture);
            }
        }

        public static string TitleAlertNoColumnData
        {
            get
            {
                return ResourceManager.GetString("TitleAlertNoColumnData", resourceCulture);
            }
        }

        public static string TitleAlertNoFavoritesSelected
        {
            get
            {
                return ResourceManager.GetString("TitleAlertNoFavoritesSelected", resourceCulture);
            }
        }

        public static string TitleAlertOpenModelFailure
        {
            get
            {
                return ResourceManager.GetString("TitleAlertOpenModelFailure", resourceCulture);
            }
        }

        public static string UnknownErrorLoadingGadgetFieldsMsg
        {
            get
            {
                return ResourceManager.GetString("UnknownErrorLoadingGadgetFieldsMsg", resourceCulture);
            }
        }

        public static string UnknownErrorLoadingGadgetMsg
        {
            get
            {
                return ResourceManager.GetString("UnknownErrorLoadingGadgetMsg", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
