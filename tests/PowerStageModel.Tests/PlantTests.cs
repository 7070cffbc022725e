/*
 * Writes each plant's parameters, given as space-separated name=value pairs, into a project file
 * through the Project helper. It reads them back with the plant's Read_Plant (XML) or
 * Read_Plant_JSON and checks the gain at 1 Hz against the hand-worked value in the comment beside
 * each case. Reading a file whose values all match the last read returns 0, so each JSON test
 * reads twice.
 */
using System.IO;
using System.Numerics;
using Buck_Model;
using Compensation_Design;
using ILPFC_Model;
using Inverter_Model;
using LLC_Model;
using QualeDex;
using TINV_Model;
using ViennaRectifier_Model;
using Xunit;

/// <summary>
/// Each plant read from a project file, then its response at 1 Hz, where every capacitor is still
/// open and every inductor, filter and delay negligible. A JSON reader returns 1 on the first read
/// and 0 on the same file.
/// </summary>
public class PlantTests
{
    /// <summary>
    /// Rload is Vout / Iout = 1 ohm, and 1.05 is 1 + DCR 0.03 + one 0.02 drop; Rds1 equals Rds2, so
    /// the test cannot tell which one the model uses.
    /// </summary>
    const string Buck = @"Fsw=200000 Fctrl=100000 Vin=12 Vout=3 Iout=3 Vout_SenseMax=4 Rds1=0.02 Rds2=0.02 L=1e-6 DCR=0.03
        Ccer=1e-6 Celec=1e-6 ESRcer=0 ESLcer=0 ESRelec=0 ESLelec=0 Kpwm=1 Cfltr_a=1e-9 Rfltr_a=10";

    /// <summary>
    /// The trailing space on this and the later plant strings lets "Tuning=" and other pairs be
    /// appended directly.
    /// </summary>
    const string ILPFC = @"Fsw=100000 Fctrl=100000 Vin=100 Vout=400 Iout=2.5 Pout=1000 Vout_SenseMax=500 Vin_SenseMax=500 Il_SenseMax=20
        Rcs=3.3 Ra=1 Rb=1 Rc=1 Rd=1 Re=1 Rf=1 DCR=0 Celec=1e-7 ESRelec=0 Kpwm=1 Cfltr_a=1e-9 Cfltr_b=1e-9 Cfltr_c=1e-9 lcf=0
        Interleave=1 LoadType=1 ";

    /// <summary>
    /// The sensing gains are 1 / I_SenseMax = 0.05 and 1 / Vout_SenseMax = 0.002.
    /// </summary>
    const string Inverter = @"Fsw=20000 Fctrl=20000 Vin=400 Vout=230 Pout=1000 Vout_SenseMax=500 I_SenseMax=20 Rfltr=1 Li=1e-6 Ri=5
        Cf=1e-7 Rcf=0 Cfltr=1e-7 SensingOption=1 AC_Freq=50 KpV_1H=0 KiV_1H=0 wrcV_1H=0 KiV_3H=0 wrcV_3H=0 KiV_5H=0 wrcV_5H=0 KiV_7H=0
        wrcV_7H=0 SDFMFltrOrder=3 SDFMOSR=128 SDFMCLKFREQ=20000000 Lg=1e-6 DCR_Lg=5 notch_c1=0.5 notch_c2=0.05 lcl_res_freq=2000
        KpI_1H=0 KiI_1H=0 wrcI_1H=0 KiI_3H=0 wrcI_3H=0 KiI_5H=0 wrcI_5H=0 KiI_7H=0 wrcI_7H=0 KiI_9H=0 wrcI_9H=0 PI_gain=0 z0_freq=0 ";

    /// <summary>
    /// The load is Vout^2 / Pout = 800^2 / 10000 = 64 ohms.
    /// </summary>
    const string Vienna = @"Fsw=20000 Fctrl=20000 Vin=230 Vout=800 Pout=10000 Vout_SenseMax=500 I_SenseMax=20 Rfltr=1 Li=1e-6 Ri=5
        Cf=1e-6 Rcf=0 Cfltr=1e-7 ";

    /// <summary>
    /// The load is Vout^2 / Pout = 400^2 / 1000 = 160 ohms.
    /// </summary>
    const string WELLENIX = @"Fsw=65000 Fctrl=65000 Interleaving=2 Vin=230 Vout=400 Pout=1000 Vout_SenseMax=500 Vin_SenseMax=400
        I_SenseMax=20 Rfltr=1 Li=1e-6 Ri=5 Cf=1e-6 Rcf=0 Cfltr=1e-7 ";

    /// <summary>
    /// Ri + Rg = 1 ohm, and Vbus^2 / Pout = 400^2 / 1600 = 100 ohms.
    /// </summary>
    const string TINV = @"Fsw=20000 Fctrl=20000 Vbus=400 Vgrid_rms=230 Pout=1600 Vbus_SenseMax=500 Iinv_SenseMax=20 Li=1e-6 Ri=0.5
        Lg=1e-6 Rg=0.5 Cf=1e-7 Rf=0 Co=1e-7 Ro=0 Rfltr=1 Cfltr=1e-7 ";

    [Fact]
    public void Buck_from_JSON_is_the_resistive_divider_times_the_feedback_gains()
    {
        string path = Project.Json(Buck);
        var buck = new Buck_Model.Buck();

        // The first read sees new values; the second, on the same file, sees none changed.
        Assert.Equal(1, buck.Read_Plant_JSON(path));
        Assert.Equal(0, buck.Read_Plant_JSON(path));

        // Vin * Rload / (Rload + DCR + Rds) * Kpwm / Vout_SenseMax = 12 * 1 / 1.05 / 4
        Assert.Equal(2.857143, Project.At(buck.CreatePlantFRA, 1).Magnitude, 5);
    }

    [Fact]
    public void Buck_window_opens_a_project_XML_with_the_plant_and_the_chosen_compensator()
    {
        // COMP_NUM=2 picks the second compensator block, whose second Project.Comp argument, 7,
        // reappears as gain.
        string path = Project.Xml(Buck, "COMP_NUM=2 COMP_STYLE=3 MODEL_STYLE=0 SFRAPATH= COMP_ABS_LIMIT=300", Project.Comp(2, 1), Project.Comp(2, 7));
        var buck = new Buck_Model.Buck();
        var comp = new Comp();

        Assert.Equal(1, buck.Read_Plant(path));
        // Read_Comp counts compensators from 1, while Read_Comp_JSON counts from 0.
        comp.Read_Comp(path, 2);

        Assert.Equal(2.857143, Project.At(buck.CreatePlantFRA, 1).Magnitude, 5);
        // TUNING reads as 3, the COMP_STYLE value, although both blocks were built with 2.
        Assert.Equal(3, comp.TUNING);
        Assert.Equal(7, comp.gain);
        // p1 is stored in Hz and converted here with pi as 3.14159265359, so 20 kHz gives about
        // 125663.7 rad/s.
        Assert.Equal(2 * 3.14159265359 * 20000, comp.p1_rad, 6);
    }

    [Theory]
    // CCM current loop: RL = 400^2 / 1000 = 160, 1 - d = 100 / 400, Ks = 3.3 * 1 / (3.3 * 1) = 1:
    // 2 * Vout / (RL * (1 - d)^2) * Ks = 800 / (160 * 0.0625)
    [InlineData(1, 1e-3, 80)]
    // DCM current loop, L below L_crit = 0.5 * 160 * 0.75 * 0.25^2 / Fsw = 37.5 uH: D = sqrt(2 L / (RL Ts) * M (M - 1)) = sqrt(0.15),
    // Kdcm = 2 Vout / (2 (Vout - Vin) / (D Ts Vin) * L) = 400 * sqrt(0.15) * 100 / 300
    [InlineData(1, 1e-5, 51.63978)]
    // Voltage loop: (RL / 2) / (Ks * Vout / Vin_min) / Vbus_max = 80 / (400 / 80) / (3.3 * 154)
    [InlineData(2, 1e-3, 0.03148367)]
    public void ILPFC_from_XML(int tuning, double L, double expected)
    {
        var pfc = new ILPFC_Model.ILPFC();
        // Tuning and L are appended after the trailing space of ILPFC.
        pfc.Read_Plant(Project.Xml(ILPFC + "Tuning=" + tuning + " L=" + L));

        // Compared to 4 decimal places.
        Assert.Equal(expected, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Theory]
    // Interleave 2 stores L * 1.2; an unchanged file still reads as unchanged.
    [InlineData(1)]
    [InlineData(2)]
    public void ILPFC_from_JSON_is_the_CCM_current_loop(int interleave)
    {
        // The CCM gain 2 Vout / (RL (1 - d)^2) * Ks has no L in it, so the L * 1.2 stored for
        // Interleave 2 still gives 80.
        string path = Project.Json(ILPFC.Replace("Interleave=1", "Interleave=" + interleave) + "Tuning=1 L=1e-3");
        var pfc = new ILPFC_Model.ILPFC();

        Assert.Equal(1, pfc.Read_Plant_JSON(path));
        Assert.Equal(0, pfc.Read_Plant_JSON(path));
        Assert.Equal(80, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void Inverter_from_JSON_current_loop_is_the_sensor_gains_over_Ri()
    {
        string path = Project.Json(Inverter + "PLANT_MODE=1 Tuning=1");
        var inverter = new Inverter_Model.Inverter();

        // CreatePlantFRA takes a fourth argument with the inner compensator's response; this
        // current-loop case passes null.
        Assert.Equal(1, inverter.Read_Plant_JSON(path));
        Assert.Equal(0, inverter.Read_Plant_JSON(path));

        // (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 0.05 / (0.002 * 5)
        Assert.Equal(5, Project.At((n, f, r) => inverter.CreatePlantFRA(n, f, r, null), 1).Magnitude, 3);
    }

    [Fact]
    public void Inverter_voltage_loop_takes_the_inner_current_compensator()
    {
        // The two compensator blocks are style 10; Read_Comp_JSON with index 0 takes the first.
        string path = Project.Json(Inverter + "PLANT_MODE=1 Tuning=2", "COMP_STYLE=10", Project.Comp(10, 1), Project.Comp(10, 2));
        var inverter = new Inverter_Model.Inverter();
        var inner = new Comp();
        var freq = new[] { 1.0 };
        var current = new Complex[1];
        var plant = new Complex[1];

        inverter.Read_Plant_JSON(path);
        inner.Read_Comp_JSON(path, 0);
        // The inner loop's response at 1 Hz is computed at Fctrl 20 kHz and must be ready before
        // the plant call that uses it.
        inner.DCL_PI_C1_Comp(1, freq, current, inverter.Fctrl);
        inverter.CreatePlantFRA(1, freq, plant, current);

        // With the inner loop's gain far above 1: (1 / Vout_SenseMax) * (Vout^2 / Pout) / (1 / I_SenseMax) = 0.002 * 52.9 / 0.05
        Assert.Equal(2.116, plant[0].Magnitude, 3);
    }

    [Fact]
    public void Inverter_PLANT_MODE_2_from_XML_scales_by_Vin_over_Ri_plus_Rg()
    {
        var inverter = new Inverter_Model.Inverter();
        // PLANT_MODE 2 divides by Ri + DCR_Lg = 5 + 5 = 10 ohms.
        inverter.Read_Plant(Project.Xml(Inverter + "PLANT_MODE=2 Tuning=1"));

        // (1 / I_SenseMax) * Vin / (Ri + DCR_Lg) = 0.05 * 400 / 10
        Assert.Equal(2, Project.At((n, f, r) => inverter.CreatePlantFRA(n, f, r, null), 1).Magnitude, 3);
    }

    [Theory]
    // (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 0.05 / (0.002 * 5)
    [InlineData(1, 5)]
    // Vout^2 / Pout * (1 / Vout_SenseMax) / (1 / I_SenseMax) = 64 * 0.002 / 0.05
    [InlineData(2, 2.56)]
    public void Vienna_from_XML(int tuning, double expected)
    {
        var vienna = new ViennaRectifier_Model.Vienna();
        // Tuning 1 gives the current-loop gain and Tuning 2 the one that scales with the load
        // Vout^2 / Pout.
        vienna.Read_Plant(Project.Xml(Vienna + "Tuning=" + tuning));

        Assert.Equal(expected, Project.At(vienna.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void Vienna_from_JSON_is_the_current_loop()
    {
        string path = Project.Json(Vienna + "Tuning=1");
        var vienna = new ViennaRectifier_Model.Vienna();

        Assert.Equal(1, vienna.Read_Plant_JSON(path));
        Assert.Equal(0, vienna.Read_Plant_JSON(path));
        // The same 5 as Tuning 1 from XML, so both readers fill the plant alike.
        Assert.Equal(5, Project.At(vienna.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void Read_Plant_reports_a_change_only_when_a_value_changed()
    {
        string path = Project.Xml(Vienna + "Tuning=1");
        var vienna = new ViennaRectifier_Model.Vienna();

        // The first read reports a change and the second, on the unchanged file, reports none.
        Assert.Equal(1, vienna.Read_Plant(path));
        Assert.Equal(0, vienna.Read_Plant(path));
        // This depends on the file holding exactly "<Pout>10000</Pout>"; if Replace finds nothing,
        // the file stays the same and the third read returns 0.
        File.WriteAllText(path, File.ReadAllText(path).Replace("<Pout>10000</Pout>", "<Pout>9000</Pout>"));
        // Pout alone changed, and that is enough to report 1.
        Assert.Equal(1, vienna.Read_Plant(path));
    }

    [Theory]
    // Interleaving * (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 2 * 0.05 / (0.002 * 5)
    [InlineData(1, 10)]
    // Vout^2 / Pout * (1 / Vout_SenseMax) / (1 / I_SenseMax) * Vin_SenseMax / Vout_SenseMax = 160 * 0.04 * 0.8
    [InlineData(2, 5.12)]
    public void WELLENIX_from_XML(int tuning, double expected)
    {
        // Interleaving 2 doubles the Tuning 1 gain of 5 to 10.
        var pfc = new WELLENIX_CCM_PFC();
        pfc.Read_Plant(Project.Xml(WELLENIX + "Tuning=" + tuning));

        Assert.Equal(expected, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void WELLENIX_from_JSON_is_the_current_loop()
    {
        string path = Project.Json(WELLENIX + "Tuning=1");
        var pfc = new WELLENIX_CCM_PFC();

        Assert.Equal(1, pfc.Read_Plant_JSON(path));
        Assert.Equal(0, pfc.Read_Plant_JSON(path));
        // The same 10 as Tuning 1 from XML.
        Assert.Equal(10, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Theory]
    // (1 / Iinv_SenseMax) * Vbus * 0.5 / (Ri + Rg) = 0.05 * 400 * 0.5 / 1
    [InlineData(1, 10)]
    // Vbus^2 / Pout * 1.5 * Vgrid_rms * 1.414 * (1 / Vbus_SenseMax) / ((1 / Iinv_SenseMax) * Vbus) = 100 * 1.5 * 230 * 1.414 * 0.002 / 20
    [InlineData(2, 4.878300)]
    public void TINV_from_JSON(int tuning, double expected)
    {
        string path = Project.Json(TINV + "Tuning=" + tuning);
        var tinv = new TINV_Model.TINV();

        // Both TINV cases read the same plant, so 1 then 0 holds for each Tuning.
        Assert.Equal(1, tinv.Read_Plant_JSON(path));
        Assert.Equal(0, tinv.Read_Plant_JSON(path));
        Assert.Equal(expected, Project.At(tinv.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void LLC_has_only_its_frequencies_and_no_model()
    {
        // Only Fsw and Fctrl are given.
        string path = Project.Json("Fsw=100000 Fctrl=20000");
        var llc = new LLC();

        Assert.Equal(1, llc.Read_Plant_JSON(path));
        Assert.Equal(0, llc.Read_Plant_JSON(path));
        // Ts is 1 / Fctrl = 1 / 20000, not 1 / Fsw.
        Assert.Equal(5e-5, llc.Ts, 12);
        // Exactly 0, since no model fills the response.
        Assert.Equal(0, Project.At(llc.CreatePlantFRA, 1).Magnitude);
    }
}
