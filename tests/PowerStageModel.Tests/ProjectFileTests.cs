/*
 * Reads compensators from XML and JSON project files, saves one back with Write_Comp or
 * Write_Comp_JSON, and checks which values return unchanged and that the other compensators stay
 * as they were. Project.Comp's second argument becomes the block's gain.
 */
using System.IO;
using System.Numerics;
using Compensation_Design;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Compensators read from and saved into project files.
/// </summary>
public class ProjectFileTests
{
    /// <summary>
    /// COMP_NUM=2 picks the second compensator and COMP_STYLE=11 is its style.
    /// </summary>
    const string Options = "COMP_NUM=2 COMP_STYLE=11 MODEL_STYLE=1 SFRAPATH= COMP_ABS_LIMIT=300";

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Standalone_SFRA_tuning_takes_Fctrl_and_the_chosen_compensator_from_Comp_file(bool json)
    {
        // ProjectNonModifiable=0 with only Fsw and Fctrl is all NoModel needs to supply Fctrl.
        const string plant = "ProjectNonModifiable=0 Fsw=100000 Fctrl=50000";
        var noModel = new NoModel.NoModel();
        var comp = new Comp();
        if (json)
        {
            string path = Project.Json(plant, Options, Project.Comp(11, 1), Project.Comp(11, 2));
            noModel.Read_Plant_JSON(path);
            // The JSON reader counts from 0, so 2 - 1 is the same second compensator that
            // Read_Comp reads as 2.
            comp.Read_Comp_JSON(path, 2 - 1);
        }
        else
        {
            string path = Project.Xml(plant, Options, Project.Comp(11, 1), Project.Comp(11, 2));
            noModel.Read_Plant(path);
            comp.Read_Comp(path, 2);
        }

        // Called for its side effect: it fills DCL_Kp and DCL_Ki from gain and z0 at Fctrl 50 kHz;
        // the response array is thrown away.
        comp.DCL_PI_C3_Comp(1, new[] { 100.0 }, new Complex[1], noModel.Fctrl);

        // gain 2, z0 1 kHz at 50 kHz: Ki = 2 * pi * 1000 * 2 / 50000, Kp = 2 * (1 - 2 * pi * 1000 / 50000 / 2)
        Assert.Equal(11, comp.TUNING);
        // 2 * pi * 1000 * 2 / 50000 = 0.2513274.
        Assert.Equal(0.2513274, comp.DCL_Ki, 6);
        // 2 * (1 - 0.1256637 / 2) = 2 * 0.9371681 = 1.8743363.
        Assert.Equal(1.8743363, comp.DCL_Kp, 6);
    }

    [Fact]
    public void Write_Comp_then_Read_Comp_brings_the_values_back_with_Qz0_0_under_TUNING_12()
    {
        // Three blocks, so the write to the middle one sits between two blocks that must survive
        // it.
        string path = Project.Xml("Fsw=1", Options, Project.Comp(12, 1), Project.Comp(12, 2), Project.Comp(12, 3));
        Saved(12).Write_Comp(path, 2);
        var read = new Comp();
        read.Read_Comp(path, 2);

        // Q_z0 was saved as 3 but reads back as 0 under TUNING 12; every other value returns as
        // saved.
        Assert.Equal(Expected(qz0: 0), Values(read));
        Assert.Equal("12", Node(path, "COMP2/TUNING"));
        // z1_rad is not saved; the reader derives it from z1 = 2200 Hz.
        Assert.Equal(2 * 3.14159265359 * 2200, read.z1_rad, 6);
        // COMP1 still has the gain 1 it was built with, so Write_Comp changed only COMP2.
        Assert.Equal("1", Node(path, "COMP1/gain"));
    }

    [Fact]
    public void Write_Comp_JSON_then_Read_Comp_JSON_brings_the_values_back_and_keeps_the_other_compensators()
    {
        string path = Project.Json("Fsw=1", Options, Project.Comp(13, 1), Project.Comp(13, 2), Project.Comp(13, 3));
        var before = JObject.Parse(File.ReadAllText(path));
        // Index 1 is the second compensator, since the JSON methods count from 0.
        Saved(13).Write_Comp_JSON(path, 1);
        var after = JObject.Parse(File.ReadAllText(path));
        var read = new Comp();
        read.Read_Comp_JSON(path, 1);

        // Under TUNING 13 Q_z0 keeps its saved 3.
        Assert.Equal(Expected(qz0: 3), Values(read));
        Assert.Equal("13", (string)after["MODEL"]["COMP"][1]["TUNING"]);
        // DeepEquals on the neighbouring blocks shows the write touched only its own entry.
        Assert.True(JToken.DeepEquals(before["MODEL"]["COMP"][0], after["MODEL"]["COMP"][0]));
        Assert.True(JToken.DeepEquals(before["MODEL"]["COMP"][2], after["MODEL"]["COMP"][2]));
    }

    /// <summary>
    /// Each field has its own nonzero value, so a field read into the wrong place shows up as a
    /// mismatch.
    /// </summary>
    static Comp Saved(int tuning) => new Comp
    {
        TUNING = tuning, A0 = 1, A1 = 0.5, A2 = -0.25, A3 = 0.125, B0 = 1.5, B1 = -2.5, B2 = 3.5, B3 = -4.5, z0 = 1100, Q_z0 = 3, z1 = 2200,
        z2 = 3300, p0 = 10, p1 = 44000, Q_p1 = 0.8, p2 = 55000, gain = 6.5, Kp = 0.75, Ti = 0.0025, Td = 1e-6, DCL_Kp = 0.9, DCL_Ki = 0.02,
    };

    /// <summary>
    /// Listed in the same order as Values reads them.
    /// </summary>
    static double[] Expected(double qz0) =>
        new[] { 1, 0.5, -0.25, 0.125, 1.5, -2.5, 3.5, -4.5, 1100, qz0, 2200, 3300, 10, 44000, 0.8, 55000, 6.5, 0.75, 0.0025, 1e-6, 0.9, 0.02 };

    static double[] Values(Comp c) =>
        new[] { c.A0, c.A1, c.A2, c.A3, c.B0, c.B1, c.B2, c.B3, c.z0, c.Q_z0, c.z1, c.z2, c.p0, c.p1, c.Q_p1, c.p2, c.gain, c.Kp, c.Ti, c.Td, c.DCL_Kp, c.DCL_Ki };

    static string Node(string path, string comp)
    {
        var doc = new System.Xml.XmlDocument();
        doc.Load(path);
        // SelectSingleNode returns null when the path is missing, so a missing node fails here
        // with a NullReferenceException.
        return doc.SelectSingleNode("/MODEL/COMP/" + comp).InnerText;
    }
}
