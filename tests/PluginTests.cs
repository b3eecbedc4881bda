/*
 * Runs the word-recognition plug-in end to end, the way the host would. For each test, xUnit
 * builds a new instance, which creates its own MEF container and a new random temporary folder,
 * makes that folder the current folder, and copies both test images into it. Commands go through
 * RunCommand with a NameValueCollection built from name/value pairs, and the exported activities
 * run through WorkflowInvoker. The filter tests write small bitmaps, run "recognize" on them and
 * then read the same file back. Their pixel checks therefore expect the plug-in to save its
 * prepared image over the input.
 */
using System;
using System.Activities;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using XHE.Plugin;
using XHEActivity.Plgn.WordRecognizePlugin.TextCategory;
using Xunit;

// The stand-in's script folder is the current folder, which these tests set.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the plug-in as the host does: composed through MEF from its assembly, called through
/// RunCommand, and its exported activities run by WorkflowInvoker, on copies of the test images.
/// </summary>
public class PluginTests : IDisposable
{
    /// <summary>
    /// Expected text of testImg1.jpg. The mask test expects "4217" from it and the regex tests
    /// expect the two seven-character numbers.
    /// </summary>
    const string Text1 = "Order id: 4217\nCall 555-0192 or 555-0187";
    /// <summary>
    /// Several matches come back joined with the platform newline, so expected strings use NL.
    /// Recognize instead turns NL into "\n" to match Text1.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// A new container per test instance, so exports composed in one test are not shared with the
    /// next; Dispose releases it.
    /// </summary>
    readonly CompositionContainer _container = new(new AssemblyCatalog(typeof(Plgn_WordRecognize_Object.Plgn_WordRecognize_Object).Assembly));
    readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    readonly string _img1, _img2;

    public PluginTests()
    {
        Directory.SetCurrentDirectory(_folder);
        _img1 = Copy("testImg1.jpg");
        _img2 = Copy("testImg2.jpg");
    }

    public void Dispose()
    {
        _container.Dispose();
        // Moves out of the folder first, since deleting a process's current directory can fail on
        // Windows.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// copyName lets one resource be copied several times under different names, so runs on
    /// separate copies do not overwrite each other's output.
    /// </summary>
    string Copy(string name, string copyName = null)
    {
        var copy = Path.Combine(_folder, copyName ?? name);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", name), copy, true);
        return copy;
    }

    string Run(string command, params string[] nameValues)
    {
        var args = new NameValueCollection();
        // Reads nameValues as name, value pairs, so an odd count throws IndexOutOfRangeException
        // at i + 1. A repeated name replaces the earlier value, because this uses the indexer
        // setter rather than Add.
        for (var i = 0; i < nameValues.Length; i += 2) args[nameValues[i]] = nameValues[i + 1];
        return _container.GetExportedValue<PluginBase>().RunCommand(command, args).Result;
    }

    /// <summary>
    /// Trims the result and turns platform newlines into "\n", so one expected string works on
    /// every OS.
    /// </summary>
    string Recognize(string path, string json) => Run("recognize", "path", path, "json_settings", json).Trim().Replace(NL, "\n");

    /// <summary>
    /// Single throws if the container exports none or more than one activity of that type.
    /// </summary>
    TActivity Activity<TActivity>() => _container.GetExportedValues<Activity>().OfType<TActivity>().Single();

    [Fact]
    public void HostListsPluginNameAndCommands()
    {
        var plugin = _container.GetExportedValue<PluginBase>();
        Assert.Equal("Plgn_WordRecognize", plugin.GetFullName("en"));
        Assert.Equal(new[] {"recognize", "recognize_with_search_by_mask", "recognize_with_search_by_regex"}, plugin.Commands.Select(c => c.Name));
    }

    [Fact]
    public void RecognizeReadsTheImageText() => Assert.Equal(Text1, Recognize(_img1, "{}"));

    [Fact]
    public void SearchByMaskReturnsTheWordAfterEachHit()
        => Assert.Equal("4217", Run("recognize_with_search_by_mask", "path", _img1, "json_settings", "{}", "search_mask", "id:"));

    [Fact]
    public void SearchByRegexReturnsEachMatch_BlankOrInvalidPatternGivesEmpty()
    {
        Assert.Equal("555-0192" + NL + "555-0187", Run("recognize_with_search_by_regex", "path", _img1, "json_settings", "{}", "search_regex", @"\d{3}-\d{4}"));
        // "(4217" has an unclosed group and is not a valid pattern; like the blank " " below, it
        // is expected to give "".
        Assert.Equal("", Run("recognize_with_search_by_regex", "path", _img1, "json_settings", "{}", "search_regex", "(4217"));
        Assert.Equal("", Run("recognize_with_search_by_regex", "path", _img1, "json_settings", "{}", "search_regex", " "));
    }

    [Fact]
    public void InitTestPutsTestContentIntoScriptFolder()
    {
        // Deletes the copy so that only InitTest can bring testImg1.jpg back. The relative name on
        // the next line then resolves against the script folder.
        File.Delete(_img1);
        Assert.Equal("", Run("InitTest"));
        Assert.Equal(Text1, Recognize("testImg1.jpg", "{}"));
    }

    [Fact]
    public void UnknownCommandIsNotFound() => Assert.Equal("command not found", Run("recognise"));

    [Fact]
    public void MissingFileOrNullPathGivesEmpty_EmptySettingsMeanDefaults()
    {
        Assert.Equal("", Run("recognize", "path", "missing.jpg", "json_settings", "{}"));
        // The literal "None" is expected to act as a null path.
        Assert.Equal("", Run("recognize", "path", "None", "json_settings", "{}"));
        // An empty settings string must behave like "{}".
        Assert.Equal(Text1, Recognize(_img1, ""));
    }

    [Fact]
    public void RecognizeActivityReturnsTheImageText()
    {
        var activity = Activity<Recognize>();
        activity.Path = _img1;
        activity.JsonSettings = "{}";
        Assert.Equal(Text1, WorkflowInvoker.Invoke(activity).Trim().Replace(NL, "\n"));
    }

    [Fact]
    public void RecognizeWithSearchByMaskActivityReturnsTheWordAfterTheLabel()
    {
        var activity = Activity<RecognizeWithSearchByMask>();
        activity.Path = _img1;
        activity.JsonSettings = "{}";
        activity.SearchMask = "id:";
        Assert.Equal("4217", WorkflowInvoker.Invoke(activity));
    }

    [Fact]
    public void RecognizeWithSearchByRegexActivityReturnsTheMatches()
    {
        var activity = Activity<RecognizeWithSearchByRegex>();
        activity.Path = _img1;
        activity.JsonSettings = "{}";
        activity.SearchRegex = @"\d{3}-\d{4}";
        Assert.Equal("555-0192" + NL + "555-0187", WorkflowInvoker.Invoke(activity));
    }

    [Fact]
    public void RotateTurnsThePreparedImageThatTesseractReads()
    {
        // The upside-down image is saved as PNG so it stays lossless. The rotate setting must turn
        // it back before reading for the same text to come out.
        using (var image = new Bitmap(_img1))
        {
            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            image.Save(Path.Combine(_folder, "upside-down.png"), ImageFormat.Png);
        }
        Assert.Equal(Text1, Recognize(Path.Combine(_folder, "upside-down.png"), "{\"rotate\":\"Rotate180FlipNone\"}"));
    }

    [Fact]
    public void GrayScaleSavesTheChannelMean_AlsoOfAnIndexedImage()
    {
        var path = Path.Combine(_folder, "red.png");
        using (var image = new Bitmap(8, 8, PixelFormat.Format24bppRgb))
        {
            using (var g = Graphics.FromImage(image)) g.Clear(Color.Red);
            image.Save(path, ImageFormat.Png);
        }
        Run("recognize", "path", path, "json_settings", "{\"grayScale\":true}");
        // Pure red (255, 0, 0) has a channel mean of 255 / 3 = 85, so grey 85 is expected.
        using (var saved = new Bitmap(path)) Assert.Equal(Color.FromArgb(85, 85, 85).ToArgb(), saved.GetPixel(4, 4).ToArgb());

        // A new indexed bitmap holds palette index 0 in every pixel. Setting entry 0 to red makes
        // the whole image red, so this checks the same mean on an indexed source.
        using (var image = new Bitmap(8, 8, PixelFormat.Format8bppIndexed))
        {
            var palette = image.Palette;
            palette.Entries[0] = Color.Red;
            image.Palette = palette;
            image.Save(path, ImageFormat.Png);
        }
        Run("recognize", "path", path, "json_settings", "{\"grayScale\":true}");
        using (var saved = new Bitmap(path)) Assert.Equal(Color.FromArgb(85, 85, 85).ToArgb(), saved.GetPixel(4, 4).ToArgb());
    }

    [Fact]
    public void AlphaTrimFiltersEachPixelFromUnfilteredNeighbours()
    {
        var path = Path.Combine(_folder, "edge.png");
        // Left half black (x < 6), right half white, so each column is uniform and the only edge
        // runs between columns 5 and 6.
        using (var image = new Bitmap(12, 12, PixelFormat.Format24bppRgb))
        {
            for (var y = 0; y < 12; y++)
            for (var x = 0; x < 12; x++)
                image.SetPixel(x, y, x < 6 ? Color.Black : Color.White);
            image.Save(path, ImageFormat.Png);
        }
        Run("recognize", "path", path, "json_settings", "{\"filter\":\"AlphaTrim\",\"filterSize\":3}");
        using var saved = new Bitmap(path);
        // Rows 2 to 10 must equal row 1 in every column, so the result depends only on x away from
        // the top and bottom borders.
        for (var x = 0; x < 12; x++)
        for (var y = 2; y < 11; y++)
            Assert.Equal(saved.GetPixel(x, 1), saved.GetPixel(x, y));
        // Column 6 is the first white column, and its 3×3 window takes in black column 5. The
        // expected value therefore lies strictly between 0 and 255.
        Assert.Equal(182, saved.GetPixel(6, 5).R);
    }

    [Fact]
    public void MedianGivesTheSameImageWithEachSort_AndGrowsPastASpeck()
    {
        // One copy of the same image per sort name, each filtered with a 7-wide median.
        var images = new[] {"Base", "Heap", "Counting", "Quick"}.Select(sort =>
        {
            var path = Copy("testImg1.jpg", sort + ".jpg");
            Run("recognize", "path", path, "json_settings", "{\"filter\":\"Median\",\"filterSize\":7,\"filterSort\":\"" + sort + "\"}");
            using var saved = new Bitmap(path);
            // Red channel of every pixel in row-major order, index i → (i % width, i / width).
            return Enumerable.Range(0, saved.Width * saved.Height).Select(i => saved.GetPixel(i % saved.Width, i / saved.Width).R).ToArray();
        }).ToList();
        // Every sort must yield the same pixels as the first, "Base".
        Assert.All(images, image => Assert.Equal(images[0], image));

        // The window grows past a 3×3 speck of noise, whose median is then the white around it.
        var speck = Path.Combine(_folder, "speck.png");
        // A 3×3 black block at x, y 4 to 6 in a 12×12 white image.
        using (var image = new Bitmap(12, 12, PixelFormat.Format24bppRgb))
        {
            using (var g = Graphics.FromImage(image)) g.Clear(Color.White);
            for (var y = 4; y < 7; y++)
            for (var x = 4; x < 7; x++)
                image.SetPixel(x, y, Color.Black);
            image.Save(speck, ImageFormat.Png);
        }
        Run("recognize", "path", speck, "json_settings", "{\"filter\":\"Median\",\"filterSize\":7}");
        using var cleaned = new Bitmap(speck);
        // The centre of the block must come out white.
        Assert.Equal(255, cleaned.GetPixel(5, 5).R);
    }

    [Fact]
    public void LanguagesListReplacesTheDefault()
    {
        // "Rus" alone must read the Russian image, and the English image must no longer yield
        // "Order", so the list replaces the default languages rather than adding to them.
        Assert.Equal("Привет мир\nРаспознавание текста", Recognize(_img2, "{\"languages\":[\"Rus\"]}"));
        Assert.DoesNotContain("Order", Recognize(_img1, "{\"languages\":[\"Rus\"]}"));
    }

    [Theory]
    [InlineData("Fast")]
    [InlineData("Best")]
    public void EachQualityFindsItsModels(string quality)
        => Assert.Equal(Text1, Recognize(_img1, "{\"quality\":\"" + quality + "\"}"));
}
