// Stand-in for the host program's plug-in SDK (XHE.Plugin and XHEPluginsCommon): only the members
// that the plug-in calls. The host itself is not rebuilt; with no host, the script folder is the
// current folder and the plug-ins folder is "Plugins" beside the running program.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using XHEPluginsCommon.Attributes;
using XHEPluginsCommon.ForTests;

namespace XHE.Plugin
{
    public abstract class PluginBase
    {
        readonly TestContentItem[] _testContentItems;

        protected PluginConnector _Connector = new PluginConnector();

        protected PluginBase(ResourceManager resourceManager, TestContentItem[] testContentItems)
        {
            _testContentItems = testContentItems;
        }

        public abstract ICollection<PluginCommandInfo> Commands { get; }

        public abstract string GetFullName(string language);

        public abstract int PluginContentFlags { get; }

        public abstract Task<string> RunCommand(string command, NameValueCollection args);

        /// <summary>
        /// Copies each test content item, a path relative to the plug-in assembly's folder, into the
        /// script folder.
        /// </summary>
        protected Task InitTest()
        {
            var pluginFolder = Path.GetDirectoryName(new Uri(GetType().Assembly.CodeBase).LocalPath);
            foreach (var item in _testContentItems)
                File.Copy(Path.Combine(pluginFolder, item.Path), Path.Combine(_Connector.ScriptFolder, Path.GetFileName(item.Path)), true);
            return Task.FromResult(0);
        }
    }

    public sealed class PluginCommandInfo
    {
        public PluginCommandInfo(string name) => Name = name;

        public string Name { get; }
    }

    /// <summary>
    /// The connection to the host, which knows the running script's folder.
    /// </summary>
    public sealed class PluginConnector
    {
        public string ScriptFolder => Directory.GetCurrentDirectory();
    }
}

namespace XHE.Plugin.Tools
{
    public static class FileTools
    {
        public static Task<string> GetFullPathFromScriptFolder(string path, PluginConnector connector, FilePathAttribute attribute)
            => Task.FromResult(path == null || Path.IsPathRooted(path) ? path : Path.Combine(connector.ScriptFolder, path));
    }
}

namespace XHEPluginsCommon
{
    public static class StringObjectConverter
    {
        public static T convert_from_string<T>(string value)
            => value == null ? default : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

        public static string convert_to_string(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

namespace XHEPluginsCommon.Installation
{
    public static class PluginInstall
    {
        public static string FullPluginsPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
    }
}

namespace XHEPluginsCommon.ForTests
{
    public sealed class TestContentItem
    {
        internal TestContentItem(string path) => Path = path;

        public string Path { get; }
    }

    public static class TestContentItemFactory
    {
        public static TestContentItem CreateManualItem(string path) => new TestContentItem(path);
    }
}

namespace XHEPluginsCommon.Attributes
{
    public sealed class PluginAttribute : Attribute
    {
    }

    public sealed class WorkClassAttribute : Attribute
    {
    }

    public sealed class CodeGenerationAttribute : Attribute
    {
        public CodeGenerationAttribute(string category, string caption, string description, bool flag1, bool flag2) { }
    }

    public sealed class FilePathAttribute : Attribute
    {
        public FilePathAttribute(string filter, bool flag1, bool flag2) { }
    }

    public sealed class LocalizedPluginDisplayNameAttribute : Attribute
    {
        public LocalizedPluginDisplayNameAttribute(string resourceName, Type resourceType) { }
    }

    public sealed class LocalizedCategoryAttribute : Attribute
    {
        public LocalizedCategoryAttribute(string resourceName, Type resourceType) { }
    }

    public sealed class LocalizedDisplayNameAttribute : Attribute
    {
        public LocalizedDisplayNameAttribute(string resourceName, Type resourceType) { }
    }

    public sealed class LocalizedDescriptionAttribute : Attribute
    {
        public LocalizedDescriptionAttribute(string resourceName, Type resourceType) { }
    }
}
