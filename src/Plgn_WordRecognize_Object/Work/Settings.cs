/*
 * Holds recognition options that Newtonsoft.Json can fill from JSON. It also has two computed
 * values, ignored by the serializer, that locate the tessdata folder and build the language
 * string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using XHEPluginsCommon.Installation;

namespace Plgn_WordRecognize_Object.Work
{
    internal class Settings
    {
        /// <summary>
        /// Replace makes a JSON list take the place of the default instead of being appended to it;
        /// without it, a JSON list of one language would give two entries, with Eng first.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<OcrLanguage> Languages { get; set; } = new List<OcrLanguage>() { OcrLanguage.Eng };

        public bool GrayScale { get; set; }
        public RotateFlipType Rotate { get; set; }

        public FilterType Filter { get; set; }
        public int FilterSize { get; set; } = 5;
        public FilterSort FilterSort { get; set; }

        public Quality Quality { get; set; }

        [JsonIgnore]
        public string TessdataPath
        {
            // Prefers the installed plugin folder and falls back to the application base directory
            // when that folder is absent. Fast picks tessdata_fast, Best picks tessdata_best, and
            // any other Quality picks plain tessdata.
            get
            {
                var pluginPath = Path.Combine(PluginInstall.FullPluginsPath, "Plgn_WORDRECOGNIZE_Object");
                if (!Directory.Exists(pluginPath))
                    pluginPath = AppDomain.CurrentDomain.BaseDirectory;
                return Path.Combine(pluginPath, Quality == Quality.Fast ? "tessdata_fast" : Quality == Quality.Best ? "tessdata_best" : "tessdata");
            }
        }
        
        [JsonIgnore]
        public string TessdataLang { 
            // Joins lower-cased enum names with +, so a list holding only Eng gives "eng" and an
            // empty list gives an empty string.
            get { return string.Join("+",Languages.Select(l=>l.ToString().ToLower())); }
        }

        public string PdfPages { get;set; } = string.Empty;
    }
}
