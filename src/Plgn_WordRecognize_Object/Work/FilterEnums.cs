/*
 * Defines the image filter kinds and the sort choices the median filter uses.
 */
namespace Plgn_WordRecognize_Object.Work;

enum FilterType
{
    None,
    AlphaTrim,
    Median
}

enum FilterSort
{
    Base,
    Heap,
    Counting,
    Quick,
}
