// The start: points the app at the API stand-in and starts it as the phone host would, then prints what it shows once it is idle.
using PelriNo.Example;
using Xamarin.Forms.Internals;

var url = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("JALLAZA_URL");
if (string.IsNullOrEmpty(url))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- http://127.0.0.1:5080   (or set JALLAZA_URL)");
    return 2;
}
var host = Host.Start(url);
_ = Task.Run(async () =>
{
    await foreach (var dialog in host.Dialogs.Reader.ReadAllAsync())
        if (dialog is AlertArguments a)
        {
            Console.WriteLine("ALERT " + a.Title + ": " + a.Message + " -> " + (a.Accept ?? a.Cancel));
            a.SetResult(a.Accept != null);
        }
        else if (dialog is ActionSheetArguments s)
        {
            var choice = s.Buttons.FirstOrDefault() ?? s.Cancel;
            Console.WriteLine("CHOOSE " + s.Title + ": " + string.Join(" | ", s.Buttons) + " -> " + choice);
            s.SetResult(choice);
        }
});
await host.SettleAsync(DateTime.MaxValue);
foreach (var line in Host.Describe(host.Shown))
    Console.WriteLine(line);
return 0;
