/*
 * Maps a JSON project description to typed classes and back with Newtonsoft.Json. Kit.FromJson
 * reads text into Kit, Model, Plant, Comp and CompOptions, and Serialize.ToJson writes it back.
 * Both use the shared Converter.Settings, so reading and writing go through the same converters.
 * Numeric fields stored in the JSON as quoted text are marked per property with
 * ParseStringConverter, which parses them to long and writes them back as quoted text. The Ti
 * field goes through TiConverter, which is registered in the settings and accepts only three exact
 * strings; every other field stays plain text.
 */
namespace ParseJSON
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

// The dedeserialization is 'troll' but Json2CSharp and PasteJson give an
// incorrect parsing of the JSON (issue with number storage in ID, Ti conversion problem).

    public class Kit
    {
        /// <summary>
        /// Root payload sits under the "MODEL" key; if that key is absent the property stays null
        /// rather than failing.
        /// </summary>
        [JsonProperty("MODEL")]
        public Model Model { get; set; }
        /// <summary>
        /// Deserializes with Converter.Settings so TiConverter applies; the per-property
        /// ParseStringConverter attributes apply even without the settings, but Ti would not.
        /// </summary>
        public static Kit FromJson(string json) => JsonConvert.DeserializeObject<Kit>(json, Converter.Settings);
    }

    public class Model
    {
        /// <summary>
        /// The ID arrives as text and is parsed to a long; text that is not a whole number throws
        /// instead of leaving Id at zero.
        /// </summary>
        [JsonProperty("ID")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Id { get; set; }

        [JsonProperty("PLANT")]
        public Plant Plant { get; set; }

        [JsonProperty("COMP")]
        public List<Comp> Comp { get; set; }

        [JsonProperty("COMP_OPTIONS")]
        public CompOptions CompOptions { get; set; }
    }

    /// <summary>
    /// One element of the "COMP" array; the long/string split decides what each value may hold,
    /// e.g. "A1": "0.5" is kept as text, while "A0": "0.5" fails long.TryParse and aborts the whole
    /// read.
    /// </summary>
    public class Comp
    {
        [JsonProperty("TUNING")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Tuning { get; set; }

        [JsonProperty("DCL_Kp")]
        public string DclKp { get; set; }

        [JsonProperty("DCL_Ki")]
        public string DclKi { get; set; }

        [JsonProperty("A0")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long A0 { get; set; }

        [JsonProperty("A1")]
        public string A1 { get; set; }

        [JsonProperty("A2")]
        public string A2 { get; set; }

        [JsonProperty("A3")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long A3 { get; set; }

        [JsonProperty("B0")]
        public string B0 { get; set; }

        [JsonProperty("B1")]
        public string B1 { get; set; }

        [JsonProperty("B2")]
        public string B2 { get; set; }

        [JsonProperty("B3")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long B3 { get; set; }

        [JsonProperty("z0")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Z0 { get; set; }

        [JsonProperty("Qz0")]
        public string Qz0 { get; set; }

        [JsonProperty("z1")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Z1 { get; set; }

        [JsonProperty("z2")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Z2 { get; set; }

        [JsonProperty("p0")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long P0 { get; set; }

        [JsonProperty("p1")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long P1 { get; set; }

        [JsonProperty("Qp1")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Qp1 { get; set; }

        [JsonProperty("p2")]
        public string P2 { get; set; }

        [JsonProperty("gain")]
        public string Gain { get; set; }

        [JsonProperty("Kp")]
        public string Kp { get; set; }

        /// <summary>
        /// Handled by the TiConverter in Converter.Settings, so only "0.0002", "0.0025" and "1E-06"
        /// can be read here; any other text throws.
        /// </summary>
        [JsonProperty("Ti")]
        public Ti Ti { get; set; }

        [JsonProperty("Td")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Td { get; set; }
    }

    /// <summary>
    /// Option block under "COMP_OPTIONS"; all fields except the path are whole numbers stored as
    /// text.
    /// </summary>
    public class CompOptions
    {
        [JsonProperty("COMP_NUM")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long CompNum { get; set; }

        [JsonProperty("MODEL_STYLE")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long ModelStyle { get; set; }

        [JsonProperty("SFRAPATH")]
        public string Sfrapath { get; set; }

        [JsonProperty("COMP_ABS_LIMIT")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long CompAbsLimit { get; set; }

        [JsonProperty("COMP_STYLE")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long CompStyle { get; set; }
    }

    /// <summary>
    /// Physical and tuning parameters under "PLANT"; values that may carry decimals or exponents
    /// (Li, Cf, gains) are kept as strings, while those declared long must be integer text such as
    /// "50".
    /// </summary>
    public class Plant
    {
        [JsonProperty("AC_Freq")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long AcFreq { get; set; }

        [JsonProperty("Fsw")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Fsw { get; set; }

        [JsonProperty("Fctrl")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Fctrl { get; set; }

        [JsonProperty("Tuning")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Tuning { get; set; }

        [JsonProperty("Vin")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Vin { get; set; }

        [JsonProperty("Vout")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Vout { get; set; }

        [JsonProperty("Pout")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Pout { get; set; }

        [JsonProperty("Vout_SenseMax")]
        public string VoutSenseMax { get; set; }

        [JsonProperty("I_SenseMax")]
        public string ISenseMax { get; set; }

        [JsonProperty("Li")]
        public string Li { get; set; }

        [JsonProperty("Ri")]
        public string Ri { get; set; }

        [JsonProperty("Cf")]
        public string Cf { get; set; }

        [JsonProperty("Rcf")]
        public string Rcf { get; set; }

        [JsonProperty("Rfltr")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Rfltr { get; set; }

        [JsonProperty("Cfltr")]
        public string Cfltr { get; set; }

        [JsonProperty("ProjectNonModifiable")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long ProjectNonModifiable { get; set; }

        [JsonProperty("SensingOption")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long SensingOption { get; set; }

        [JsonProperty("SDFMFltrOrder")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long SdfmFltrOrder { get; set; }

        [JsonProperty("SDFMOSR")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Sdfmosr { get; set; }

        [JsonProperty("SDFMCLKFREQ")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Sdfmclkfreq { get; set; }

        [JsonProperty("KpV_1H")]
        public string KpV1H { get; set; }

        [JsonProperty("KiV_1H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiV1H { get; set; }

        [JsonProperty("wrcV_1H")]
        public string WrcV1H { get; set; }

        [JsonProperty("KiV_3H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiV3H { get; set; }

        [JsonProperty("wrcV_3H")]
        public string WrcV3H { get; set; }

        [JsonProperty("KiV_5H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiV5H { get; set; }

        [JsonProperty("wrcV_5H")]
        public string WrcV5H { get; set; }

        [JsonProperty("KiV_7H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiV7H { get; set; }

        [JsonProperty("wrcV_7H")]
        public string WrcV7H { get; set; }

        [JsonProperty("PLANT_MODE")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long PlantMode { get; set; }

        [JsonProperty("Lg")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Lg { get; set; }

        [JsonProperty("DCR_Lg")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long DcrLg { get; set; }

        [JsonProperty("lcl_res_freq")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long LclResFreq { get; set; }

        [JsonProperty("KpI_1H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KpI1H { get; set; }

        [JsonProperty("KiI_1H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiI1H { get; set; }

        [JsonProperty("wrcI_1H")]
        public string WrcI1H { get; set; }

        [JsonProperty("KiI_3H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiI3H { get; set; }

        [JsonProperty("wrcI_3H")]
        public string WrcI3H { get; set; }

        [JsonProperty("KiI_5H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiI5H { get; set; }

        [JsonProperty("wrcI_5H")]
        public string WrcI5H { get; set; }

        [JsonProperty("KiI_7H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiI7H { get; set; }

        [JsonProperty("wrcI_7H")]
        public string WrcI7H { get; set; }

        [JsonProperty("KiI_9H")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long KiI9H { get; set; }

        [JsonProperty("wrcI_9H")]
        public string WrcI9H { get; set; }

        [JsonProperty("PI_gain")]
        public string PiGain { get; set; }

        [JsonProperty("z0_freq")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Z0Freq { get; set; }
    }

    public static class Serialize
    {
        /// <summary>
        /// Writes indented JSON with the same settings as FromJson, and because the long properties
        /// are converted back to quoted text, the output keeps the input's string-typed numbers.
        /// </summary>
        public static string ToJson(this Kit self) => JsonConvert.SerializeObject(self, Converter.Settings);

    }

    internal static class Converter
    {
        /// <summary>
        /// Shared by FromJson and ToJson; DateParseHandling.None keeps date-like text as plain
        /// strings so string properties receive the exact characters from the file.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Formatting = Formatting.Indented,
            Converters = {
                TiConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            }
        };
    }

    /// <summary>
    /// Converts between JSON text and long for properties that carry its attribute; it is not in
    /// Converter.Settings, so it applies only where attached.
    /// </summary>
    internal class ParseStringConverter : JsonConverter
    {
        public override bool CanConvert(Type t)
        {
            // Accepts long and nullable long, the only types it can produce in ReadJson.
            return t == typeof(Int64) || t == typeof(Int64?);
        }

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // A JSON null returns null without attempting to parse.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // The token is read as a string first, so quoted numbers such as "1234" are handled
            // the same way as any other text.
            var value = serializer.Deserialize<string>(reader);

            long TempLong;
            // TryParse uses integer rules in the current culture: "42" gives 42, while "4.2",
            // "1E3" or an empty string fail and fall through to the exception.
            if (long.TryParse(value, out TempLong))
            {
                return TempLong;
            }
            // Any unparsable value aborts the whole deserialization instead of defaulting to zero.
            throw new Exception("Cannot unmarshal type long");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                // A null value is written as JSON null, matching the null case in ReadJson.
                serializer.Serialize(writer, null);
                return;
            }

           // The value is written as quoted text, e.g. 42 becomes "42", so output matches the
           // string form that ReadJson expects.
           var value = (Int64)untypedValue;
           serializer.Serialize(writer, value.ToString());
        }

        public static readonly ParseStringConverter Singleton = new ParseStringConverter();
    }

    /// <summary>
    /// Maps the Ti property between three fixed JSON strings and the matching Ti members.
    /// </summary>
    internal class TiConverter : JsonConverter
    {
        public override bool CanConvert(Type t)
        {
            // Covers both Ti and nullable Ti, since the settings-level registration is consulted
            // by type.
            return t == typeof(Ti) || t == typeof(Ti?);
        }

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            // Matching is on the exact characters, so "2E-4" or "0.00020" do not match "0.0002"
            // even though they are the same number.
            switch (value)
            {
               case "0.0002":
                    return Ti.The00002;
                case "0.0025":
                    return Ti.The00025;
                case "1E-06":
                    return Ti.The1E06;
            }
            // Any string outside the three cases throws, so unknown Ti values stop the read
            // instead of being dropped.
            throw new Exception("Cannot unmarshal type Ti");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
                // A null value is written as JSON null.
                if (untypedValue == null)
                {
                    serializer.Serialize(writer, null);
                    return;
                }
                var value = (Ti)untypedValue;
            // The cases mirror ReadJson exactly, so a value read from "1E-06" is written back as
            // "1E-06" and the round trip keeps the original text.
            switch (value)
            {
                case Ti.The00002:
                    serializer.Serialize(writer, "0.0002");
                    return;
                case Ti.The00025:
                    serializer.Serialize(writer, "0.0025");
                    return;
                case Ti.The1E06:
                    serializer.Serialize(writer, "1E-06");
                    return;
            }
            // Reached only for a Ti value outside the three mapped members, e.g. one produced by
            // casting an unmapped number.
            throw new Exception("Cannot marshal type Ti");
        }

        /// <summary>
        /// The converter has no fields, so this single instance in Converter.Settings can serve
        /// every serialization.
        /// </summary>
        public static readonly TiConverter Singleton = new TiConverter();
    }
}
