/*
 * Downloads the model file of a given owner and hands it to the platform file viewer, or reports
 * the server's errors as an alert. ShowModelFile is async void and raises IsLoading around the
 * download.
 */
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared.Dtos;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.ModelFiles
{
    public class OpenModelFileViewModel : BaseViewModel
    {
        public OpenModelFileViewModel(OwnerDto owner)
        {
            Owner = owner;
        }

        public OwnerDto Owner { get; private set; }

        public async void ShowModelFile()
        {
            IsLoading = true;

            RouterClient client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
            var response = await client.DownloadModelFile(Owner);
            if (response.HasErrors)
            {
                ShowAlert(AppResources.TitleAlertOpenModelFailure, response.FormattedErrors());
            }
            else
            {
                IFileViewer fileService = DependencyService.Get<IFileViewer>();
                // A blank name falls back to model, and .mmdl is always appended, so a server name
                // Plant opens as Plant.mmdl.
                string fileName = !string.IsNullOrWhiteSpace(response.FileName) ? response.FileName : "model";
                fileService.ShowFile($"{fileName}.mmdl", response.FileContent);
            }

            IsLoading = false;
        }
    }
}
