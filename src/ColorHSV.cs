/*
 * Colours convert between RGB and HSV, with hue in degrees from 0 to 360 and saturation and value
 * from 0 to 1. FromHsv builds a Color from the three components. The Color extension methods split
 * a colour back into them, either together or one at a time. RepeatOffset and Offset shift a
 * colour in HSV space and rebuild it through FromHsv: the first passes the shifted values through
 * Utility.Repeat, and the second relies on FromHsv's clamps. The Color constructor with three
 * components sets alpha to 1, so the input alpha is not kept.
 */
using UnityEngine;

public static class ColorHSV
{
    public static Color FromHsv(float h, float s, float v)
    {
        h = Mathf.Clamp(h, 0.0f, 360.0f);
        s = Mathf.Clamp(s, 0f, 1f);
        v = Mathf.Clamp(v, 0f, 1f);

        float r = v;
        float g = v;
        float b = v;

        // With zero saturation, r, g and b all stay at v, giving a grey.
        if (s > 0.0f)
        {
            // The hue is split into six 60-degree sectors. Example: h=90, s=1 and v=1 give sector
            // 1 with a fraction of 0.5, so r is 0.5, g is 1 and b is 0. A hue of exactly 360 gives
            // sector 6, which falls to default and comes out the same as hue 0.
            float hueToSixth = h * 6.0f / 360.0f;
            int hueBase = (int)hueToSixth;
            float hueFrac = hueToSixth - hueBase;
            float shv = 1.0f - s;

            switch (hueBase)
            {
                default:
                case 0:
                    g *= 1f - (s * (1f - hueFrac));
                    b *= shv;
                    break;
                case 1:
                    r *= 1f - (s * hueFrac);
                    b *= shv;
                    break;
                case 2:
                    r *= shv;
                    b *= 1f - (s * (1f - hueFrac));
                    break;
                case 3:
                    r *= shv;
                    g *= 1f - (s * hueFrac);
                    break;
                case 4:
                    r *= 1f - (s * (1f - hueFrac));
                    g *= shv;
                    break;
                case 5:
                    g *= shv;
                    b *= 1f - (s * hueFrac);
                    break;
            }
        }

        return new Color(r, g, b);
    }

    public static Color FromHsv(Vector3 hsv)
    {
        return FromHsv(hsv.x, hsv.y, hsv.z);
    }
}

public static class ColorExtension
{
    public static void hsv(this Color c, out float h, out float s, out float v)
    {
        float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
        float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
        // max−min is the chroma. It serves as the unscaled saturation and as the divisor for the
        // hue, and a grey leaves the hue at 0.
        h = max - min;
        s = h;
        if (max != 0) { s = s / max; }
        v = max;
        if (h > 0)
        {
            if (max == c.r)
            {
                h = (c.g - c.b) / h;
                // A red-dominant colour with blue above green gives a negative sector value, and
                // adding 6 wraps it into the 5–6 range.
                if (h < 0) h = h + 6;
            }
            else if (max == c.g)
            {
                h = 2 + (c.b - c.r) / h;
            }
            else
            {
                h = 4 + (c.r - c.g) / h;
            }
            // Example: (0.5,1,0) has green as its maximum, so h = 2 + (0−0.5)/1 = 1.5, which
            // becomes 90 degrees. This round-trips the FromHsv example.
            h = h / 6;
        }
        h = h * 360f;
    }

    public static void hsv(this Color c, out Vector3 dst)
    {
        c.hsv(out dst.x, out dst.y, out dst.z);
    }

    public static float h(this Color c)
    {
        float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
        float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
        float h = max - min;
        if (h > 0)
        {
            if (max == c.r)
            {
                h = (c.g - c.b) / h;
                if (h < 0) h = h + 6;
            }
            else if (max == c.g)
            {
                h = 2 + (c.b - c.r) / h;
            }
            else
            {
                h = 4 + (c.r - c.g) / h;
            }
            h /= 6;
        }
        return h * 360.0f;
    }

    public static float s(this Color c)
    {
        float min = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
        float max = Mathf.Max(Mathf.Max(c.r, c.g), c.b);
        float s = max - min;
        // Black keeps saturation 0 instead of dividing by zero.
        if (max != 0) s /= max;
        return s;
    }

    public static float v(this Color c)
    {
        return Mathf.Max(Mathf.Max(c.r, c.g), c.b);
    }

    public static Color RepeatOffset(this Color c, float offsetH, float offsetS, float offsetV)
    {
        float h, s, v;
        c.hsv(out h, out s, out v);

        // Each component is kept within its own range. Offset below does not do this, so a hue of
        // 350 shifted by 20 is clamped to 360 by FromHsv.
        h = Utility.Repeat(h + offsetH, 0.0f, 360.0f);
        s = Utility.Repeat(s + offsetS, 0.0f, 1.0f);
        v = Utility.Repeat(v + offsetV, 0.0f, 1.0f);

        return ColorHSV.FromHsv(h, s, v);
    }

    public static Color Offset(this Color c, float offsetH, float offsetS, float offsetV)
    {
        float h, s, v;
        c.hsv(out h, out s, out v);

        return ColorHSV.FromHsv(h + offsetH, s + offsetS, v + offsetV);
    }
}
