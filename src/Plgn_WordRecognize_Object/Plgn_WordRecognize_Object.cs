/*
 * Exposes image text recognition as host plugin commands by sending each command name to a static
 * work method. RunCommand takes raw string arguments and resolves the path against the script
 * folder. It then runs the work method on a pool thread and converts the result back to a string.
 * The constructor hands the resource manager and two bundled test images to the base class.
 */
using Plgn_WordRecognize_Object.Work;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using XHE.Plugin;
using XHE.Plugin.Tools;
using XHEPluginsCommon;
using XHEPluginsCommon.Attributes;
using XHEPluginsCommon.ForTests;


namespace Plgn_WordRecognize_Object
{
    [Plugin]
    [Export(typeof(XHE.Plugin.PluginBase))]
    public class Plgn_WordRecognize_Object : PluginBase
    {
        /// <summary>
        /// Each name here has a matching case string in RunCommand, so a new command needs both an
        /// entry here and a case there.
        /// </summary>
        public override ICollection<PluginCommandInfo> Commands { get; } = new[]
        {
            new PluginCommandInfo("recognize"),
            new PluginCommandInfo("recognize_with_search_by_mask"),
            new PluginCommandInfo("recognize_with_search_by_regex"),
        };
        /// <summary>
        /// The static _testContentItems array is already initialised when this base call runs,
        /// because static field initialisers complete before any instance constructor.
        /// </summary>
        public Plgn_WordRecognize_Object() 
        : base(Properties.Resources.ResourceManager, _testContentItems)
        {

        }
        public override string GetFullName(string language) => "Plgn_WordRecognize";

        public override int PluginContentFlags => 9;

        /// <summary>
        /// Both arguments must be non-null. An unknown command yields the text "command not found"
        /// instead of an exception, so callers must check the returned string.
        /// </summary>
        public override async Task<string> RunCommand(string command, NameValueCollection args)
        {
            if (command == null) throw new ArgumentNullException("command");
            if (args == null) throw new ArgumentNullException("args");

            switch (command)
            {
                // InitTest is handled here although Commands does not list it; it awaits the
                // base-class test setup and answers with an empty string.
                case "InitTest":
                    {
                        await InitTest();
                        return "";
                    }
                case "recognize":
                    {
                        // A path equal to "null", "null!", "NULL" or "None" becomes a real null
                        // before resolution. The FilePathAttribute on the work method's parameter
                        // named path is found by reflection and passed with _Connector to resolve
                        // the path, so renaming that method or parameter makes GetMethod or First
                        // fail at run time. Task.Run unwraps the async lambda, and ContinueWith
                        // converts the returned string for the host.
                        return await Task.Run(async () => Plgn_WordRecognize.recognize(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(
                                                     (new string[4] { "null", "null!", "NULL", "None" }.Contains(args["path"]) ? null : args["path"]),
                                                     _Connector, typeof(Plgn_WordRecognize).GetMethod("recognize").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>()
                                                 )), StringObjectConverter.convert_from_string<string>(args["json_settings"])))
                                     .ContinueWith(x => StringObjectConverter.convert_to_string(x.Result));
                    }
                // Same path handling as recognize, with search_mask read from args and passed as
                // the third argument.
                case "recognize_with_search_by_mask":
                    {
                        return await Task.Run(async () => Plgn_WordRecognize.recognize_with_search_by_mask(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(
                                                     (new string[4] { "null", "null!", "NULL", "None" }.Contains(args["path"]) ? null : args["path"]),
                                                     _Connector, typeof(Plgn_WordRecognize).GetMethod("recognize_with_search_by_mask").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>()
                                                 )), StringObjectConverter.convert_from_string<string>(args["json_settings"]), StringObjectConverter.convert_from_string<string>(args["search_mask"])))
                                     .ContinueWith(x => StringObjectConverter.convert_to_string(x.Result));
                    }
                // Same path handling again; search_regex comes from its own argument key.
                case "recognize_with_search_by_regex":
                    {
                        return await Task.Run(async () => Plgn_WordRecognize.recognize_with_search_by_regex(StringObjectConverter.convert_from_string<string>(await FileTools.GetFullPathFromScriptFolder(
                                                     (new string[4] { "null", "null!", "NULL", "None" }.Contains(args["path"]) ? null : args["path"]),
                                                     _Connector, typeof(Plgn_WordRecognize).GetMethod("recognize_with_search_by_regex").GetParameters().First(x => x.Name.Equals("path")).GetCustomAttribute<FilePathAttribute>()
                                                 )), StringObjectConverter.convert_from_string<string>(args["json_settings"]), StringObjectConverter.convert_from_string<string>(args["search_regex"])))
                                     .ContinueWith(x => StringObjectConverter.convert_to_string(x.Result));
                    }
                default:
                    return "command not found";
            }
        }


        /// <summary>
        /// Two images in the Resources folder, joined with the platform path separator, are
        /// registered as manual test items.
        /// </summary>
        private static readonly TestContentItem[] _testContentItems = new[]
        {
            TestContentItemFactory.CreateManualItem(System.IO.Path.Combine("Resources", "testImg1.jpg")),
            TestContentItemFactory.CreateManualItem(System.IO.Path.Combine("Resources", "testImg2.jpg")),
        };
    }
}
