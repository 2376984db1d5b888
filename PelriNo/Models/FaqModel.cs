/*
 * Maps a JSON array of FAQ entries to and from objects using one shared Json.NET settings object.
 * Each entry holds a question plus lists of answer and detail strings.
 */
namespace PelriNo.Models
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class FaqModel
    {
        [JsonProperty("Question")]
        public string Question { get; set; }

        [JsonProperty("Answer")]
        public List<Answer> Answer { get; set; }

        [JsonProperty("Details")]
        public List<Detail> Details { get; set; }

        /// <summary>
        /// The JSON must be a top-level array, because a single object fails to deserialize into
        /// the list.
        /// </summary>
        public static List<FaqModel> FromJson(string json) => JsonConvert.DeserializeObject<List<FaqModel>>(json, Converter.Settings);
    }

    public class Answer
    {
        [JsonProperty("AnsValue")]
        public string AnsValue { get; set; }
    }

    public class Detail
    {
        /// <summary>
        /// Null values are skipped both when writing and when reading.
        /// </summary>
        [JsonProperty("DetailValue", NullValueHandling = NullValueHandling.Ignore)]
        public string DetailValue { get; set; }
    }

    public static class Serialize
    {
        public static string ToJson(this List<FaqModel> self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// Dates stay strings and $ metadata is not read. The converter affects only DateTime
        /// members, which these classes lack.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
