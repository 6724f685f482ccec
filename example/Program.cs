// The start: does the phone platform's part (what the Android head's main activity does), loads the app,
// points its server setting at the server stand-in, and prints the page the app shows.
using System;
using System.Linq;
using torsaTro;
using torsaTro.Headless;

string server = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
Phone.Start(Environment.GetEnvironmentVariable("TORSATRO_PHONE_DIR"));
clsSetting.serverBaseUrl = server;
Phone.Launch();
Phone.WaitUntil(() => Phone.Current != null && Phone.Texts(Phone.Current).Count > 0, 5000);

var page = Phone.Current;
Console.WriteLine($"Page: {page?.GetType().Name}  \"{page?.Title}\"");
foreach (var text in Phone.Texts(page))
    Console.WriteLine("  " + text.Replace("\n", " / "));
foreach (var dialog in Phone.Dialogs)
    Console.WriteLine("Dialog " + dialog);
foreach (var toast in Phone.Toasts)
    Console.WriteLine("Toast: " + toast);
