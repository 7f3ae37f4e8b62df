// Stand-in for the Android device's launcher: does Android's part and no more. It starts the app's
// launcher activity (MainActivity: OnCreate, OnStart, OnResume), prints each page shown, alert,
// toast and started activity (alerts and action sheets are answered with their cancel button),
// and at the end of input or on Ctrl-C pauses and destroys the activity.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

StandInDevice.Log = Console.Out;
var end = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    end.Set();
};
StandInDevice.Launch(typeof(LormeNix.ManagementMobile.Droid.MainActivity).Assembly);
_ = Task.Run(() =>
{
    while (Console.In.ReadLine() != null) { }
    end.Set();
});
end.Wait();
StandInDevice.Finish();
