/*
 * Runs Tesseract OCR on an image file after preparing that image in place, and returns either the
 * full text or pieces picked out of it by a text mask or a regular expression. Each public entry
 * point parses camelCase JSON into Settings and calls PrepareImage. PrepareImage may gray the
 * pixels, may run an alpha-trimmed mean or adaptive median filter over a one-byte-per-pixel gray
 * array, and then rotates the image and saves it over the original path. ReadText then loads that
 * same path, so PrepareImage must run first, and the source file on disk is replaced. A path that
 * does not exist gives an empty string, and the JSON is not parsed in that case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Plgn_WordRecognize_Object.Properties;
using Tesseract;
using XHEPluginsCommon.Attributes;

namespace Plgn_WordRecognize_Object.Work.Helper;

static class WordRecognizeTools
{
    /// <summary>
    /// Returns the whole OCR text of the prepared image.
    /// </summary>
    public static string Recognize([FilePath(null, false, true)] string path, string jsonSettings)
    {
        if (File.Exists(path))
        {
            // If the JSON deserializes to null, a default Settings is used instead.
            var settings = JsonConvert.DeserializeObject<Settings>(jsonSettings,
                new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver()}) ?? new();

            // Overwrites the file at path, which ReadText then reads back.
            PrepareImage(settings, path);

            return ReadText(settings, path);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the word that follows each occurrence of searchMask in the OCR text, one per line;
    /// for example, the text "Id: 42 x" with the mask "Id:" gives "42".
    /// </summary>
    public static string RecognizeWithSearchByMask([FilePath(null, false, true)] string path, string jsonSettings, string searchMask)
    {
        if (File.Exists(path))
        {
            var settings = JsonConvert.DeserializeObject<Settings>(jsonSettings,
                new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver()}) ?? new();
            PrepareImage(settings, path);
            var text = ReadText(settings, path);

            // If there are no matches, joining the empty list gives an empty string.
            return string.Join(Environment.NewLine, SearchByMask(text, searchMask));
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns each whole regex match on its own line, and an empty string when the pattern is
    /// blank or fails to parse.
    /// </summary>
    public static string RecognizeWithSearchByRegex([FilePath(null, false, true)] string path, string jsonSettings, string searchRegex)
    {
        if (File.Exists(path))
        {
            var settings = JsonConvert.DeserializeObject<Settings>(jsonSettings,
                new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver()}) ?? new();
            PrepareImage(settings, path);
            var text = ReadText(settings, path);

            return string.Join(Environment.NewLine, SearchByRegex(text, searchRegex));
        }

        return string.Empty;
    }

    /// <summary>
    /// Tesseract reads imgPath from disk, where PrepareImage has saved the prepared image. Any
    /// failure, such as a bad tessdata path or language, becomes an empty string.
    /// </summary>
    static string ReadText(Settings settings, string imgPath)
    {
        try
        {
            // The engine, image and page are disposed in reverse order, both on return and on
            // exception.
            using var engine = new TesseractEngine(settings.TessdataPath, settings.TessdataLang, EngineMode.Default);
            using var img = Pix.LoadFromFile(imgPath);
            using var page = engine.Process(img);
            return page.GetText();
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Applies the steps in a fixed order: grayscale, then filter, then rotate and save. The save
    /// happens even when grayscale and filter are both off.
    /// </summary>
    static void PrepareImage(Settings settings, string path)
    {
        // The file's bitmap is disposed on return, also on exceptions and when it is replaced.
        using var file = new Bitmap(path);
        // bitmap starts as the loaded file and may be replaced by a copy or by a filtered result;
        // RotateAndSaveImage disposes whichever one it ends up being.
        var bitmap = file;
        if (settings.GrayScale)
        {
            // SetPixel cannot write indexed formats, so these are grayed in a 32bpp copy.
            if ((bitmap.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0) bitmap = new Bitmap(file);
            // Changes the pixels of bitmap in place.
            GrayScale(bitmap);
        }

        if (settings.Filter != FilterType.None)
        {
            // FilteringImage may return a new bitmap.
            bitmap = FilteringImage(bitmap, settings.FilterSize, settings.Filter, settings.FilterSort);
        }

        RotateAndSaveImage(bitmap, path, settings.Rotate);
    }

    /// <summary>
    /// Sets each pixel to the integer mean of R, G and B, so (200, 100, 0) gives 100. FromArgb with
    /// three values makes the pixel fully opaque.
    /// </summary>
    static void GrayScale(Bitmap bitmap)
    {
        for (var y = 0; y < bitmap.Height; y++)
        {
            for (var x = 0; x < bitmap.Width; x++)
            {
                var c = bitmap.GetPixel(x, y);
                var p = (c.R + c.G + c.B) / 3;

                bitmap.SetPixel(x, y, Color.FromArgb(p, p, p));
            }
        }
    }

    /// <summary>
    /// Takes ownership of bitmap and disposes it after saving. The rotation or flip is applied
    /// before Save, so the file holds the turned image.
    /// </summary>
    static void RotateAndSaveImage(Bitmap bitmap, string path, RotateFlipType rotateFlipType)
    {
        using var img = bitmap;
        img.RotateFlip(rotateFlipType);
        img.Save(path);
    }

    static int Distance(Color color1, Color color2)
    {
        var dr = Math.Abs(color1.R - color2.R);
        var dg = Math.Abs(color1.G - color2.G);
        var db = Math.Abs(color1.B - color2.B);
        return Math.Max(Math.Max(dr, dg), db);
    }
    
    static List<Point> NeighborNodes(Point p, int maxX, int maxY)
    {
        var nodes = new List<Point>();
        if (p.X + 1 < maxX)
        {
            nodes.Add(new (p.X + 1, p.Y));
        }

        if (p.X - 1 >= 0)
        {
            nodes.Add(new (p.X - 1, p.Y));
        }

        if (p.Y + 1 < maxY)
        {
            nodes.Add(new (p.X, p.Y + 1));
        }

        if (p.Y - 1 >= 0)
        {
            nodes.Add(new (p.X, p.Y - 1));
        }

        return nodes;
    }
    
    /// <summary>
    /// For each occurrence, takes the text after the mask and returns its first token, splitting on
    /// spaces and line breaks only, so tabs stay inside a token. An occurrence with nothing after
    /// it gives null, which the Where clause drops.
    /// </summary>
    static List<string> SearchByMask(string text, string searchString)
    {
        return IndexOfs(text, searchString)
            .Select(index => text.Substring(index + searchString.Length)
                .Split(new []{" ", "\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault())
            .Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
    }

    /// <summary>
    /// Multiline lets ^ and $ match at every line, and Singleline lets . match newlines. Each
    /// result is the whole match, group 0.
    /// </summary>
    static List<string> SearchByRegex(string text, string regex)
    {
        if (IsValidRegex(regex))
        {
            return Regex.Matches(text, regex, RegexOptions.Multiline | RegexOptions.Singleline).Cast<Match>().Select(m => m.Groups[0].Value).ToList();
        }
        
        return new List<string>();
    }

    /// <summary>
    /// Tests a pattern by matching it against an empty string, because a pattern that fails to
    /// parse throws ArgumentException. A whitespace-only pattern is rejected before that test.
    /// </summary>
    static bool IsValidRegex(string pattern)
    {
        if (string.IsNullOrWhiteSpace(pattern)) return false;

        try
        {
            _ = Regex.Match(string.Empty, pattern);
        }
        catch (ArgumentException)
        {
            return false;
        }

        return true;
    }
    
    
    /// <summary>
    /// Yields the start positions of non-overlapping occurrences, because each search resumes after
    /// the previous match; "aaaa" searched for "aa" gives 0 and 2.
    /// </summary>
    static IEnumerable<int> IndexOfs(string text, string searchString)
    {
        // Without this check an empty string would be found at 0 with a step of 0, and the loop
        // would never end.
        if (string.IsNullOrEmpty(searchString)) yield break;

        var index = text.IndexOf(searchString);
        while (index != -1)
        {
            yield return index;
            index = text.IndexOf(searchString, index + searchString.Length);
        }
    }
    
    /// <summary>
    /// Converts the image to a gray byte array, filters it and builds a new 24bpp bitmap. If the
    /// pixel format is unsupported or a conversion yields null, the input bitmap is returned
    /// unchanged.
    /// </summary>
    static Bitmap FilteringImage(Bitmap bitmap, int filterSize, FilterType filterType, FilterSort sort)
    {
        var imageArray = ImageToArray(bitmap);
        if (imageArray != null)
        {
            var processedImageArray = FilterExecuteImage(imageArray, filterSize, filterType, sort);
            var resBitmap = ImageArrayToBitmap(processedImageArray, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            return resBitmap ?? bitmap;
        }

        return bitmap;
    }

    /// <summary>
    /// Gives one byte per pixel. For 24 and 32bpp this is the mean of the first three bytes; for
    /// 8bpp it is the raw byte, which is the palette index; for 1bpp it is 0 or 255 depending on
    /// the bit. Any other format returns null.
    /// </summary>
    unsafe static byte[,]? ImageToArray(Bitmap image)
    {
        var h = image.Height;
        var w = image.Width;
        var imageArray = new byte[h, w];

        // The bits are locked in the image's own format, so the bytes keep their native layout.
        var bmd = image.LockBits(new(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadWrite, image.PixelFormat);
        int pixelSize;
        int rowBytes;
        switch (image.PixelFormat)
        {
            case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
            case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                // pixelSize is bits per pixel, and the loop below uses it to pick the read and the
                // step size.
                pixelSize = 32;
                // The rest of Stride after the row's pixel bytes is padding, which wOffset
                // skips.
                rowBytes = w * 4;
                break;
            case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                pixelSize = 24;
                rowBytes = w * 3;
                break;
            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                pixelSize = 8;
                rowBytes = w;
                break;
            case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                pixelSize = 1;
                // A 1bpp row uses ceil(w/8) bytes, so w = 10 gives 2.
                rowBytes = w / 8;
                rowBytes += w % 8 == 0 ? 0 : 1;
                break;
            default:
                image.UnlockBits(bmd);
                return null;
        }
        // Counts the padding bytes after each row: for w = 10 at 24bpp, rowBytes is 30, and a
        // Stride of 32 gives a wOffset of 2.
        var wOffset = bmd.Stride - rowBytes;

        var p = (byte*) bmd.Scan0;
        // The bits are unlocked before returning null, so the image can still be used.
        if (p == null)
        {
            image.UnlockBits(bmd);
            return null;
        }

        for (var y = 0; y < h; y++)
        {
            // The first pixel of each row is the most significant bit of its byte.
            byte mask = 128;
            for (var x = 0; x < w; x++)
            {
                if (pixelSize == 1)
                {
                    imageArray[y, x] = (*p & mask) == 0 ? (byte) 0 : (byte) 255;
                    mask >>= 1;

                    if (mask == 0)
                    {
                        mask = 128;
                        p++;
                    }
                }
                else
                {
                    // At 24 and 32bpp the first three bytes are B, G and R in memory, so their
                    // mean matches the grayscale mean, and the fourth byte of a 32bpp pixel is
                    // skipped.
                    imageArray[y, x] = pixelSize == 8 ? *p : (byte) ((*p + p[1] + p[2]) / 3);
                    p += pixelSize == 24 ? 3 : (pixelSize == 8 ? 1 : 4);
                }
            }
            // Steps past a partly used last byte so the row ends after rowBytes. With w = 10, the
            // second byte is left after 2 bits.
            if (pixelSize == 1 && mask != 128) p++;

            p += wOffset;
        }

        image.UnlockBits(bmd);
        return imageArray;
    }

    /// <summary>
    /// Any filterType other than AlphaTrim runs the median filter, which starts from a 3x3 window
    /// and may grow up to filterSize.
    /// </summary>
    static byte[,] FilterExecuteImage(byte[,] imageArray, int filterSize, FilterType filterType, FilterSort sort)
    {
        var h = GetImageArrayHeight(imageArray);
        var w = GetImageArrayWidth(imageArray);
        // resArray is a new array, so every pixel is filtered using unfiltered neighbours.
        var resArray = new byte[h, w];
        for (var y = 0; y < h; y++)
        {
            for (var x = 0; x < w; x++)
            {
                if (filterType == FilterType.AlphaTrim)
                {
                    resArray[y, x] = FilterByAlphaTrim(imageArray, x, y, filterSize);
                }
                else
                {
                    resArray[y, x] = FilterByMedian(imageArray, x, y, 3, filterSize, sort);
                }
            }
        }

        return resArray;
    }

    static int GetImageArrayHeight(byte[,] matrix)
    {
        return matrix.GetLength(0);
    }

    static int GetImageArrayWidth(byte[,] matrix)
    {
        return matrix.GetLength(1);
    }

    /// <summary>
    /// Adaptive median. If the window's median equals its min or max, the window grows by 2 and is
    /// sampled again. Otherwise the centre value is kept when it lies strictly between min and max,
    /// and replaced by the median when it does not.
    /// </summary>
    static byte FilterByMedian(byte[,] imageArray, int x, int y, int filterSize, int maxFilterSize, FilterSort sort)
    {
        while (true)
        {
            // For example, a size of 3 gives 9 cells.
            var cellCount = filterSize * filterSize;
            var arrayValue = new byte[cellCount];

            var offsetsX = new int[cellCount];
            var offsetsY = new int[cellCount];
            // filterSize stays odd (3, 5, 7 and so on), so the offset loops fill exactly cellCount
            // entries.
            var filterRadius = filterSize / 2;
            var index = 0;

            for (var i = -filterRadius; i <= filterRadius; i++)
            for (var j = -filterRadius; j <= filterRadius; j++)
            {
                offsetsX[index] = j;
                offsetsY[index] = i;
                index++;
            }

            byte max = 0;
            byte min = 255;
            var arrayLength = 0;
            var value = imageArray[y, x];

            var h = GetImageArrayHeight(imageArray);
            var w = GetImageArrayWidth(imageArray);
            for (var i = 0; i < cellCount; i++)
            {
                var tmpy = y + offsetsY[i];
                var tmpx = x + offsetsX[i];

                // Neighbours outside the image are skipped, so a 3x3 window at a corner gives 4
                // samples; arrayLength counts the samples.
                if (tmpx >= 0 && tmpx < w && tmpy >= 0 && tmpy < h)
                {
                    arrayValue[arrayLength] = imageArray[tmpy, tmpx];
                    if (arrayValue[arrayLength] > max)
                    {
                        max = arrayValue[arrayLength];
                    }

                    if (arrayValue[arrayLength] < min)
                    {
                        min = arrayValue[arrayLength];
                    }

                    ++arrayLength;
                }
            }

            // Only the first arrayLength entries are sorted and read. The unused tail keeps its
            // zeros.
            switch (sort)
            {
                case FilterSort.Base:
                    arrayValue = SortBase(arrayValue, arrayLength);
                    break;
                case FilterSort.Counting:
                    arrayValue = SortCounting(arrayValue, arrayLength, max, min);
                    break;
                case FilterSort.Heap:
                    arrayValue = SortHeap(arrayValue, arrayLength);
                    break;
                case FilterSort.Quick:
                    // SortQuick takes inclusive bounds, hence arrayLength - 1.
                    arrayValue = SortQuick(arrayValue, 0, arrayLength - 1);
                    break;
            }

            // The median of the in-bounds samples, which the sort has put in ascending order.
            var median = arrayValue[arrayLength / 2];
            var medianMinusMin = median - min;
            var maxMinusMedian = max - median;

            // For example, sorted samples 0,0,0,0,0,0,0,10,255 give a median of 0, which equals
            // min, so the window grows to 5x5 if maxFilterSize allows that.
            if (medianMinusMin <= 0 || maxMinusMedian <= 0)
            {
                // The window grows while the next size stays within maxFilterSize, and the median
                // is used once it cannot grow.
                if ((filterSize + 2) > maxFilterSize)
                {
                    return median;
                }

                filterSize += 2;
                continue;
            }

            var valueMinusMin = value - min;
            var maxMinusValue = max - value;

            // A centre of 255 in a window whose max is 255 fails this test and is replaced by the
            // median.
            if (valueMinusMin > 0 && maxMinusValue > 0)
            {
                return value;
            }

            return median;
        }
    }

    /// <summary>
    /// Averages the in-bounds window after removing one maximum and one minimum; samples 10, 20, 30
    /// and 250 give (310 - 250 - 10) / 2 = 25.
    /// </summary>
    static byte FilterByAlphaTrim(byte[,] imageMatrix, int x, int y, int maxSize)
    {
        byte[] arrayValue;
        int[] offsetsX;
        int[] offsetsY;
        // The offset loops cover 2*(maxSize/2)+1 cells per side. That is maxSize when it is odd
        // and maxSize+1 when it is even, so 4 gives a 5x5 window and the arrays are sized to
        // match.
        if ((maxSize % 2) != 0)
        {
            arrayValue = new byte[maxSize * maxSize];
            offsetsX = new int[maxSize * maxSize];
            offsetsY = new int[maxSize * maxSize];
        }
        else
        {
            arrayValue = new byte[(maxSize + 1) * (maxSize + 1)];
            offsetsX = new int[(maxSize + 1) * (maxSize + 1)];
            offsetsY = new int[(maxSize + 1) * (maxSize + 1)];
        }

        var index = 0;
        for (var i = -(maxSize / 2); i <= (maxSize / 2); i++)
        {
            for (var j = -(maxSize / 2); j <= (maxSize / 2); j++)
            {
                offsetsX[index] = j;
                offsetsY[index] = i;
                index++;
            }
        }

        byte max = 0;
        byte min = 255;
        var sum = 0;
        var arrayLength = 0;
        var width = GetImageArrayWidth(imageMatrix);
        var height = GetImageArrayHeight(imageMatrix);
        for (var i = 0; i < index; i++)
        {
            var tmpy = y + offsetsY[i];
            var tmpx = x + offsetsX[i];

            if (tmpx >= 0 && tmpx < width && tmpy >= 0 && tmpy < height)
            {
                arrayValue[arrayLength] = imageMatrix[tmpy, tmpx];
                if (arrayValue[arrayLength] > max)
                {
                    max = arrayValue[arrayLength];
                }

                if (arrayValue[arrayLength] < min)
                {
                    min = arrayValue[arrayLength];
                }

                sum += arrayValue[arrayLength];
                ++arrayLength;
            }
        }

        // One copy each of the largest and smallest value is removed, and the count is cut by two
        // to match.
        sum -= max;
        sum -= min;
        arrayLength -= 2;
        // Integer division truncates the mean.
        return (byte) (sum / arrayLength);
    }

    /// <summary>
    /// Writes each byte into the B, G and R bytes of a new bitmap, giving a gray image. The loop
    /// steps 3 bytes per pixel, which suits the Format24bppRgb that FilteringImage passes.
    /// </summary>
    unsafe static Bitmap? ImageArrayToBitmap(byte[,] imageArray, System.Drawing.Imaging.PixelFormat pixelFormat)
    {
        var h = GetImageArrayHeight(imageArray);
        var w = GetImageArrayWidth(imageArray);
        var bitmap = new Bitmap(w, h, pixelFormat);
        var bmd = bitmap.LockBits(new Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        var rowBytes = w * 3;

        var wOffset = bmd.Stride - rowBytes;
        var p = (byte*) bmd.Scan0;
        if (p == null) return null;

        for (var y = 0; y < h; y++)
        {
            for (var x = 0; x < w; x++)
            {
                p[0] = p[1] = p[2] = imageArray[y, x];
                p += 3;
            }

            p += wOffset;
        }

        bitmap.UnlockBits(bmd);
        return bitmap;
    }

    /// <summary>
    /// Bubble sort of the first arrayLength entries, done in place. After pass i, the i+1 largest
    /// values sit at the end, which is why the inner bound shrinks.
    /// </summary>
    static byte[] SortBase(byte[] array, int arrayLength)
    {
        for (var i = 0; i < arrayLength - 1; i++)
        for (var j = 0; j < (arrayLength - 1 - i); j++)
        {
            if (array[j + 1] < array[j])
            {
                (array[j + 1], array[j]) = (array[j], array[j + 1]);
            }
        }

        return array;
    }

    /// <summary>
    /// Parameter order is (max, min), the range that the values lie in.
    /// </summary>
    static byte[] SortCounting(byte[] array, int arrayLength, byte max, byte min)
    {
        // One counter is kept for each value from min to max; min 10 and max 13 give 4 counters.
        var tempArray = new byte[max - min + 1];
        var index = 0;

        for (var i = 0; i < tempArray.Length; i++)
        {
            tempArray[i] = 0;
        }

        for (var i = 0; i < arrayLength; i++)
        {
            // Subtracting min puts the smallest value at counter 0.
            tempArray[array[i] - min]++;
        }

        // i is an int so that i <= max can turn false when max is 255, where a byte would wrap to
        // 0. Each value is written back as many times as it was counted, filling the front of
        // array in ascending order.
        for (int i = min; i <= max; i++)
        for (; tempArray[i - min]-- > 0; index++)
        {
            array[index] = (byte) i;
        }

        return array;
    }

    /// <summary>
    /// Heap sort in place: it builds a max-heap, then repeatedly swaps the root, the largest value,
    /// to the end and sifts down the shrinking prefix.
    /// </summary>
    static byte[] SortHeap(byte[] array, int arrayLength)
    {
        var heapLength = arrayLength;

        BuildMaxHeap(array, arrayLength);
        for (var i = arrayLength - 1; i > 0; i--)
        {
            (array[i], array[0]) = (array[0], array[i]);
            heapLength--;

            MaxHeapify(array, heapLength, 0);
        }

        return array;
    }

    /// <summary>
    /// Works on the inclusive range p..r, and the recursion stops once a range holds 0 or 1
    /// elements.
    /// </summary>
    static byte[] SortQuick(byte[] array, int p, int r)
    {
        if (p >= r)
        {
            return array;
        }

        var q = Partition(array, p, r);
        SortQuick(array, p, q - 1);
        SortQuick(array, q + 1, r);
        return array;
    }

    /// <summary>
    /// Uses the last element as pivot and moves every value &lt;= pivot to the front, then puts the
    /// pivot at j and returns j. For [3,1,2], 1 moves to index 0 and the pivot to 1, giving [1,2,3]
    /// and a return of 1.
    /// </summary>
    static int Partition(byte[] array, int p, int r)
    {
        var x = array[r];
        var j = p;
        byte temp;

        for (var i = p; i < r; i++)
        {
            if (array[i] <= x)
            {
                temp = array[i];
                array[i] = array[j];
                array[j++] = temp;
            }
        }

        temp = array[j];
        array[j] = array[r];
        array[r] = temp;

        return j;
    }

    /// <summary>
    /// Sifts down every non-leaf node, from index arrayLength/2 - 1 back to the root; 9 values
    /// start at 3.
    /// </summary>
    static void BuildMaxHeap(byte[] array, int arrayLength)
    {
        for (var i = arrayLength / 2 - 1; i >= 0; i--)
        {
            MaxHeapify(array, arrayLength, i);
        }
    }

    /// <summary>
    /// Sift-down: the children of i are at 2i+1 and 2i+2 within arrayLength. The node swaps with
    /// its larger child and moves down until no child is larger.
    /// </summary>
    static void MaxHeapify(byte[] array, int arrayLength, int i)
    {
        while (true)
        {
            var left = 2 * i + 1;
            var right = 2 * i + 2;
            int largest;
            if (left < arrayLength && array[left] > array[i])
            {
                largest = left;
            }
            else
            {
                largest = i;
            }

            if (right < arrayLength && array[right] > array[largest])
            {
                largest = right;
            }

            if (largest == i)
            {
                return;
            }

            (array[i], array[largest]) = (array[largest], array[i]);
            i = largest;
        }
    }
}
