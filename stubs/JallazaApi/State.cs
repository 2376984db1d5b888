// Stand-in for the hospital API's database: the in-memory state, loaded from seed.json at start.
using System.Globalization;
using System.Text.RegularExpressions;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JallazaApi;

/// <summary>All the stand-in's data. Each area adds its own lists in its own file (partial class).</summary>
public partial class State
{
    /// <summary>The server's clock; tests may pin it.</summary>
    public Func<DateTime> Clock { get; set; } = () => DateTime.Now;
    public DateTime Now => Clock();
    public DateTime Today => Now.Date;
    public readonly object Gate = new();

    public List<Patient> Patients { get; set; } = new();

    public Patient Patient(string patno) => Patients.FirstOrDefault(p => p.PATNO == patno);

    static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true, IncludeFields = true };

    /// <summary>Reads the seed; every string "@today[+-]N[ HH:mm][|format]" becomes that date (days from today).</summary>
    public static State Load(string path)
    {
        var root = JsonNode.Parse(File.ReadAllText(path));
        ResolveDates(root, DateTime.Today);
        return root.Deserialize<State>(Options);
    }

    static readonly Regex DatePattern = new(@"^@today(?<d>[+-]\d+)?(?: (?<t>\d{2}:\d{2}))?(?:\|(?<f>.+))?$");

    static void ResolveDates(JsonNode node, DateTime today)
    {
        if (node is JsonObject o)
            foreach (var key in o.Select(p => p.Key).ToList())
            {
                if (AsDate(o[key], today) is { } d) o[key] = d; else ResolveDates(o[key], today);
            }
        else if (node is JsonArray a)
            for (int i = 0; i < a.Count; i++)
            {
                if (AsDate(a[i], today) is { } d) a[i] = d; else ResolveDates(a[i], today);
            }
    }

    static JsonNode AsDate(JsonNode value, DateTime today)
    {
        if (value is not JsonValue v || !v.TryGetValue(out string s) || DatePattern.Match(s) is not { Success: true } m)
            return null;
        var date = today.AddDays(m.Groups["d"].Success ? int.Parse(m.Groups["d"].Value) : 0);
        if (m.Groups["t"].Success)
            date = date.Add(TimeSpan.Parse(m.Groups["t"].Value, CultureInfo.InvariantCulture));
        var format = m.Groups["f"].Success ? m.Groups["f"].Value : "yyyy-MM-ddTHH:mm:ss";
        return JsonValue.Create(date.ToString(format, CultureInfo.InvariantCulture));
    }
}
