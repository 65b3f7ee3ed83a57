namespace LorriNex.Core.Functions;

/// <summary>
/// Compares dotted versions part by part as numbers; a missing part counts as 0.
/// </summary>
public class LorriNexVersionComparer : IComparer<string?>
{
    public int Compare(string? x, string? y)
    {
        var left = (x ?? "").Split('.');
        var right = (y ?? "").Split('.');
        for (var i = 0; i < Math.Max(left.Length, right.Length); i++)
        {
            long.TryParse(i < left.Length ? left[i] : "0", out var a);
            long.TryParse(i < right.Length ? right[i] : "0", out var b);
            if (a != b)
                return a.CompareTo(b);
        }

        return 0;
    }
}
