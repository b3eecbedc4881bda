/*
 * Declares the three recognition entry points as static methods that forward their arguments
 * unchanged to WordRecognizeTools. They carry the attributes that the plugin and code generation
 * read.
 */
using XHEPluginsCommon;
using XHEPluginsCommon.Attributes;

namespace Plgn_WordRecognize_Object.Work
{
    [WorkClass]
    public class Plgn_WordRecognize
    {
        /// <summary>
        /// RunCommand fetches the FilePath attribute on path by reflection, so this parameter must
        /// keep the name path.
        /// </summary>
        [CodeGeneration(
            "Text",
            "Распознать текст картинки",
            "Возвращает строку с построчным разделением распознанного текста",
            false,
            false)]
        public static string recognize(
            [FilePath(null, false, true)]string path,
            string json_settings
            ) => Work.Helper.WordRecognizeTools.Recognize(path,json_settings);

        /// <summary>
        /// Differs from recognize only by the extra search_mask, which goes unchanged to the mask
        /// search helper.
        /// </summary>
        [CodeGeneration(
            "Text",
            "Распознать текст картинки и выполнить поиск по маске",
            "Возвращает строку с построчным разделением распознанного текста с поиском по тексту по маске поиска",
            false,
            false)]
        public static string recognize_with_search_by_mask(
            [FilePath(null, false, true)] string path,
            string json_settings,
            string search_mask)
            => Work.Helper.WordRecognizeTools.RecognizeWithSearchByMask(path, json_settings, search_mask);

        /// <summary>
        /// Mirrors the mask variant but forwards search_regex to the regex search helper.
        /// </summary>
        [CodeGeneration(
            "Text",
            "Распознать текст картинки и выполнить поиск по регулярному выражению",
            "Возвращает строку с построчным разделением распознанного текста с поиском по тексту по регулярному выражению",
            false,
            false)]
        public static string recognize_with_search_by_regex(
            [FilePath(null, false, true)] string path,
            string json_settings,
            string search_regex)
            => Work.Helper.WordRecognizeTools.RecognizeWithSearchByRegex(path, json_settings, search_regex);
    }
}
