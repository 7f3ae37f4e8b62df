/*
 * An Image that plays a short grow-and-shrink pulse when tapped, using a tap recognizer it finds
 * already attached.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class FavoriteImage : Image
    {
		private bool addedAnimation = false;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// The flag attaches the handler once across repeated binding-context changes; images
			// with no recognizer are skipped.
			if (addedAnimation || GestureRecognizers.Count == 0)
				return;
			addedAnimation = true;


			// Only the first recognizer is checked, and only a TapGestureRecognizer there gets the
			// animation.
			var tg = GestureRecognizers[0] as TapGestureRecognizer;
			if (tg == null)
				return;

			tg.Tapped += (sender, e) =>
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Grow();
				});
			};
		}
		public async Task Grow()
		{

			await this.ScaleTo(1.4, 75);
			await this.ScaleTo(1, 75);

			// This second pulse is queued but not awaited, so the returned task completes before
			// it plays.
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					this.ScaleTo(1.4, 75).ContinueWith(t =>
					{
						try
						{
							this.ScaleTo(1, 75);
						}
						catch (Exception ex)
						{
						}
					}, TaskScheduler.FromCurrentSynchronizationContext());
				}
				catch (Exception ex)
				{
				}

			});
		}
	}
}
