/*
 * Parses a project JSON into a Kit and writes it back, checking that each value returns as the
 * same text and that values the model can't hold throw.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using ParseJSON;
using Xunit;

public class KitTests
{
    /// <summary>
    /// Every value is a string; the three Ti texts each match an enum member named after them.
    /// </summary>
    const string Project = @"{ ""MODEL"": { ""ID"": ""3"",
        ""PLANT"": { ""Fsw"": ""20000"", ""Li"": ""0.0025"", ""ProjectNonModifiable"": ""1"" },
        ""COMP"": [ { ""TUNING"": ""10"", ""Ti"": ""0.0002"", ""z0"": ""1000"", ""gain"": ""0.5"" }, { ""Ti"": ""0.0025"" }, { ""Ti"": ""1E-06"" } ],
        ""COMP_OPTIONS"": { ""COMP_NUM"": ""2"", ""SFRAPATH"": ""C:\\sfra.csv"" } } }";

    [Fact]
    public void FromJson_then_ToJson_keeps_the_values()
    {
        Kit kit = Kit.FromJson(Project);
        var json = JObject.Parse(kit.ToJson());

        // The ID text "3" becomes the integer 3.
        Assert.Equal(3, kit.Model.Id);
        // Ti is held as an enum member, not a double, so its text must match a known member
        // exactly.
        Assert.Equal(new[] { Ti.The00002, Ti.The00025, Ti.The1E06 }, new[] { kit.Model.Comp[0].Ti, kit.Model.Comp[1].Ti, kit.Model.Comp[2].Ti });
        Assert.Equal("3", (string)json["MODEL"]["ID"]);
        Assert.Equal("20000", (string)json["MODEL"]["PLANT"]["Fsw"]);
        Assert.Equal("0.0025", (string)json["MODEL"]["PLANT"]["Li"]);
        Assert.Equal("1", (string)json["MODEL"]["PLANT"]["ProjectNonModifiable"]);
        // Each Ti is written back as its own text, so "1E-06" stays in that form.
        Assert.Equal(new[] { "0.0002", "0.0025", "1E-06" }, new[] { 0, 1, 2 }.Select(i => (string)json["MODEL"]["COMP"][i]["Ti"]));
        Assert.Equal("10", (string)json["MODEL"]["COMP"][0]["TUNING"]);
        Assert.Equal("1000", (string)json["MODEL"]["COMP"][0]["z0"]);
        Assert.Equal("0.5", (string)json["MODEL"]["COMP"][0]["gain"]);
        Assert.Equal("2", (string)json["MODEL"]["COMP_OPTIONS"]["COMP_NUM"]);
        // The escaped "\\" in Project is a single backslash once parsed.
        Assert.Equal(@"C:\sfra.csv", (string)json["MODEL"]["COMP_OPTIONS"]["SFRAPATH"]);
    }

    [Theory]
    [InlineData(@"""Ti"": ""0.0002""", @"""Ti"": ""2E-04""")]
    [InlineData(@"""z0"": ""1000""", @"""z0"": ""1000.5""")]
    public void An_unknown_Ti_text_or_a_fraction_in_a_whole_number_field_throws(string good, string bad)
    {
        // "2E-04" is the same number as 0.0002 but no known Ti text, and z0 must be a whole
        // number. Assert.Throws needs exactly Exception, so a derived type such as FormatException
        // would fail the test.
        Assert.Throws<Exception>(() => Kit.FromJson(Project.Replace(good, bad)));
    }
}
