// Stand-in for the phone a person holds: it launches the app on the stand-in Android host (stubs/Android),
// prints what the device records as it happens, and reads one touch a line from standard input.
// Argument: the app's data folder (default ./data).
using System;
using Host;

Device.Recorded += what => Console.WriteLine("> " + what);
Device.Launch(typeof(obreto.Droid.App).Assembly, args.Length > 0 ? args[0] : "data");
Console.WriteLine(Device.Execute("help").TrimEnd());
for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    try { Console.Write(Device.Execute(line)); }
    catch (Exception e) { Console.WriteLine("! " + e.Message); }
}
Device.Settle();
