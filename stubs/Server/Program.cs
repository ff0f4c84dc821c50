// Starts the login server stand-in on the port given as the argument, 1080 by default.
using System.Threading;

LoginServer.Start(args.Length > 0 ? int.Parse(args[0]) : 1080);
Thread.Sleep(Timeout.Infinite);
