namespace Plgn_WordRecognize_Object.Work;

/// <summary>
/// Значение перечисления:
/// <br /><b>Normal</b> - стандартный;
/// <br /><b>Fast</b> - быстрый;
/// <br /><b>Best</b> - лучший;;.
/// </summary>
enum Quality
{
    /// <summary>
    /// Стандартный.
    /// </summary>
    Normal,

    /// <summary>
    /// Быстрый.
    /// </summary>
    Fast,

    /// <summary>
    /// Лучший.
    /// </summary>
    Best,
}
