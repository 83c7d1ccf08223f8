using Activate;
using UnityEngine;

/// <summary>
/// Same as Heading, but has more custom fonts etc
/// </summary>
public class HeadingCustom : PropertyAttribute
{
    /// <summary>
    /// Values are kept as given for an inspector drawer to read; padding defaults to 0.
    /// </summary>
    public string heading;
    public int fontSize;
    public float padding;

    public HeadingCustom(string heading, int fontSize, float padding = 0)
    {
        this.heading = heading;
        this.fontSize = fontSize;
        this.padding = padding;
    }
}
