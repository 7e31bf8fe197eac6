using System.Collections.Generic;

namespace Plugin.Sdk.Wpf.Helpers;

/// <summary>
/// Phone numbers by country calling code.
/// </summary>
public static class PhoneHelper
{
    /// <summary>
    /// Country calling code to the length of the full number in digits, the code included.
    /// A code that begins with a shorter code stands after it: the table is searched from its end.
    /// </summary>
    public static readonly Dictionary<string, int> CountryPhoneLengths = new()
    {
        { "7", 11 },
        { "375", 12 },
        { "380", 12 },
        { "374", 11 },
        { "373", 11 },
        { "992", 12 },
        { "994", 12 },
        { "995", 12 },
        { "996", 12 },
        { "998", 12 },
        { "48", 11 },
        { "1", 11 },
    };
}
