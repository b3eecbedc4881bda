/*
 * Defines two language values, Eng and Rus, as an enum.
 */
namespace Plgn_WordRecognize_Object.Work;

enum OcrLanguage
{
    Eng,
    Rus
}
