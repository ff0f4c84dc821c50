// Stand-in for the device's launcher: creates the app's activity, starts it on the main thread and
// keeps the process running until it is stopped.
using System.Threading;
using Android.App;
using BrivaFen;

Application.SynchronizationContext.Send(_ => new MainActivity().PerformCreate(null), null);
Thread.Sleep(Timeout.Infinite);
