// Stand-in for the community HSBColor script: a colour as hue, saturation and brightness (each 0..1) and alpha.
using System;
using UnityEngine;

public struct HSBColor
{
    public float h;
    internal float s;
    internal float b;
    internal float a;

    public HSBColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b));
        float delta = max - Math.Min(color.r, Math.Min(color.g, color.b));
        h = 0;
        if (delta > 0)
        {
            if (max == color.r) h = (color.g - color.b) / delta;
            else if (max == color.g) h = 2 + (color.b - color.r) / delta;
            else h = 4 + (color.r - color.g) / delta;
            h = (h / 6 + 1) % 1;
        }
        s = max > 0 ? delta / max : 0;
        b = max;
        a = color.a;
    }

    public Color ToColor()
    {
        float sector = (h % 1 + 1) % 1 * 6;
        int i = (int)sector;
        float f = sector - i;
        float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
        switch (i)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }
}
