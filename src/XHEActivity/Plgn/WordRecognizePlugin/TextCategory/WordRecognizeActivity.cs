/*
 * Wraps the three recognition work methods as workflow activities exported through MEF, each with
 * localized designer metadata. At execution each activity reads its required string arguments from
 * the context. It then calls the matching static method directly and returns that method's string.
 * Unlike RunCommand, these calls pass the path as given, with no null-word mapping and no
 * script-folder resolution.
 */
using System;
using System.Activities;
using System.ComponentModel.Composition;
using XHEPluginsCommon.Attributes;
namespace XHEActivity.Plgn.WordRecognizePlugin.TextCategory
{
    /// <summary>
    /// Returns the text recognized in the image at Path, using the options in JsonSettings.
    /// </summary>
    [Export(typeof(System.Activities.Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(Recognize))]
    [LocalizedCategory("ActivityCategory_Text", typeof(Recognize))]
    [LocalizedDisplayName("ActivityDisplayName_Recognize", typeof(Recognize))]
    [LocalizedDescription("ActivityDescription_Recognize", typeof(Recognize))]
    public sealed class Recognize : CodeActivity<String>
    {
        /// <summary>
        /// RequiredArgument makes workflow validation reject the activity when Path is left
        /// unbound.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(Recognize))]
        [LocalizedCategory("Main", typeof(Recognize))]
        [LocalizedDisplayName("Path", typeof(Recognize))]
        [LocalizedDescription("Description_Path", typeof(Recognize))]
        [RequiredArgument]
        public InArgument<String> Path
        {
            get; set;
        }

        [LocalizedPluginDisplayName("plugin_display_name", typeof(Recognize))]
        [LocalizedCategory("Main", typeof(Recognize))]
        [LocalizedDisplayName("JsonSettings", typeof(Recognize))]
        [LocalizedDescription("Description_JsonSettings", typeof(Recognize))]
        [RequiredArgument]
        public InArgument<String> JsonSettings
        {
            get; set;
        }

        /// <summary>
        /// The display name joins the plugin name and the activity name from the resources with a
        /// colon.
        /// </summary>
        public Recognize()
        {
            DisplayName = Plgn_WordRecognize_Object.Properties.Resources.plugin_display_name+":"+ Plgn_WordRecognize_Object.Properties.Resources.ActivityDisplayName_Recognize;
        }

        /// <summary>
        /// GetValue reads each argument from this execution's context, and the values go to the
        /// work method with no conversion.
        /// </summary>
        protected override String Execute(CodeActivityContext context)
        {
            return Plgn_WordRecognize_Object.Work.Plgn_WordRecognize.recognize(context.GetValue(Path), context.GetValue(JsonSettings));
        }
    }

    /// <summary>
    /// Same shape as Recognize, plus a third required SearchMask argument that goes last to the
    /// mask variant.
    /// </summary>
    [Export(typeof(System.Activities.Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByMask))]
    [LocalizedCategory("ActivityCategory_Text", typeof(RecognizeWithSearchByMask))]
    [LocalizedDisplayName("ActivityDisplayName_RecognizeWithSearchByMask", typeof(RecognizeWithSearchByMask))]
    [LocalizedDescription("ActivityDescription_RecognizeWithSearchByMask", typeof(RecognizeWithSearchByMask))]
    public sealed class RecognizeWithSearchByMask : CodeActivity<String>
    {
        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByMask))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByMask))]
        [LocalizedDisplayName("Path", typeof(RecognizeWithSearchByMask))]
        [LocalizedDescription("Description_Path", typeof(RecognizeWithSearchByMask))]
        [RequiredArgument]
        public InArgument<String> Path
        {
            get; set;
        }

        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByMask))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByMask))]
        [LocalizedDisplayName("JsonSettings", typeof(RecognizeWithSearchByMask))]
        [LocalizedDescription("Description_JsonSettings", typeof(RecognizeWithSearchByMask))]
        [RequiredArgument]
        public InArgument<String> JsonSettings
        {
            get; set;
        }

        /// <summary>
        /// SearchMask is forwarded as given; the work helper decides how the mask is matched.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByMask))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByMask))]
        [LocalizedDisplayName("SearchMask", typeof(RecognizeWithSearchByMask))]
        [LocalizedDescription("Description_SearchMask", typeof(RecognizeWithSearchByMask))]
        [RequiredArgument]
        public InArgument<String> SearchMask
        {
            get; set;
        }

        /// <summary>
        /// Pairs the plugin name with the mask activity's resource string.
        /// </summary>
        public RecognizeWithSearchByMask()
        {
            DisplayName = Plgn_WordRecognize_Object.Properties.Resources.plugin_display_name+":"+ Plgn_WordRecognize_Object.Properties.Resources.ActivityDisplayName_RecognizeWithSearchByMask;
        }

        /// <summary>
        /// Argument order must be path, settings, then mask, matching
        /// recognize_with_search_by_mask.
        /// </summary>
        protected override String Execute(CodeActivityContext context)
        {
            return Plgn_WordRecognize_Object.Work.Plgn_WordRecognize.recognize_with_search_by_mask(context.GetValue(Path), context.GetValue(JsonSettings), context.GetValue(SearchMask));
        }
    }

    /// <summary>
    /// Regex counterpart of RecognizeWithSearchByMask; only the third argument and the called work
    /// method differ.
    /// </summary>
    [Export(typeof(System.Activities.Activity))]
    [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByRegex))]
    [LocalizedCategory("ActivityCategory_Text", typeof(RecognizeWithSearchByRegex))]
    [LocalizedDisplayName("ActivityDisplayName_RecognizeWithSearchByRegex", typeof(RecognizeWithSearchByRegex))]
    [LocalizedDescription("ActivityDescription_RecognizeWithSearchByRegex", typeof(RecognizeWithSearchByRegex))]
    public sealed class RecognizeWithSearchByRegex : CodeActivity<String>
    {
        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByRegex))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDisplayName("Path", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDescription("Description_Path", typeof(RecognizeWithSearchByRegex))]
        [RequiredArgument]
        public InArgument<String> Path
        {
            get; set;
        }

        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByRegex))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDisplayName("JsonSettings", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDescription("Description_JsonSettings", typeof(RecognizeWithSearchByRegex))]
        [RequiredArgument]
        public InArgument<String> JsonSettings
        {
            get; set;
        }

        /// <summary>
        /// SearchRegex is passed on unchanged as the pattern text.
        /// </summary>
        [LocalizedPluginDisplayName("plugin_display_name", typeof(RecognizeWithSearchByRegex))]
        [LocalizedCategory("Main", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDisplayName("SearchRegex", typeof(RecognizeWithSearchByRegex))]
        [LocalizedDescription("Description_SearchRegex", typeof(RecognizeWithSearchByRegex))]
        [RequiredArgument]
        public InArgument<String> SearchRegex
        {
            get; set;
        }

        public RecognizeWithSearchByRegex()
        {
            DisplayName = Plgn_WordRecognize_Object.Properties.Resources.plugin_display_name+":"+ Plgn_WordRecognize_Object.Properties.Resources.ActivityDisplayName_RecognizeWithSearchByRegex;
        }

        /// <summary>
        /// Execute calls recognize_with_search_by_regex synchronously, so the activity blocks until
        /// recognition returns.
        /// </summary>
        protected override String Execute(CodeActivityContext context)
        {
            return Plgn_WordRecognize_Object.Work.Plgn_WordRecognize.recognize_with_search_by_regex(context.GetValue(Path), context.GetValue(JsonSettings), context.GetValue(SearchRegex));
        }
    }
}
