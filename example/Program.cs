// Does the host's part for a try: finds the plug-in through MEF, then lists it, runs one of its
// script commands, or runs one of its workflow activities as a workflow host does.
//   (no arguments)                      its full name and commands
//   <command> name=value ...             RunCommand(command, args)
//   activity <class name> Name=value ... WorkflowInvoker.Invoke on that exported activity
using System;
using System.Activities;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using XHE.Plugin;

static class Program
{
    static void Main(string[] args)
    {
        using var container = new CompositionContainer(new AssemblyCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plgn_WordRecognize_Object.dll")));
        if (args.Length == 0)
        {
            var plugin = container.GetExportedValue<PluginBase>();
            Console.WriteLine(plugin.GetFullName("en"));
            foreach (var command in plugin.Commands) Console.WriteLine(command.Name);
            return;
        }

        var isActivity = args[0] == "activity";
        var values = args.Skip(isActivity ? 2 : 1).Select(a => a.Split(new[] {'='}, 2)).ToDictionary(p => p[0], p => p[1]);
        if (isActivity)
        {
            var activity = container.GetExportedValues<Activity>().Single(a => a.GetType().Name == args[1]);
            foreach (var value in values) activity.GetType().GetProperty(value.Key).SetValue(activity, new InArgument<string>(value.Value));
            Console.WriteLine(WorkflowInvoker.Invoke((Activity<string>)activity));
        }
        else
        {
            var commandArgs = new NameValueCollection();
            foreach (var value in values) commandArgs[value.Key] = value.Value;
            Console.WriteLine(container.GetExportedValue<PluginBase>().RunCommand(args[0], commandArgs).Result);
        }
    }
}
