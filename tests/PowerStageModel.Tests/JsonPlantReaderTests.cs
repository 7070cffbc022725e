using Buck_Model;
using ILPFC_Model;
using Inverter_Model;
using QualeDex;
using TINV_Model;
using ViennaRectifier_Model;
using Xunit;

/// <summary>
/// Each JSON plant reader: 1 on the first read, 0 on the same file, then the plant it feeds at 1 Hz,
/// where every capacitor is still open and every inductor and delay negligible.
/// </summary>
public class JsonPlantReaderTests
{
    [Fact]
    public void Buck_plant_is_the_resistive_divider_times_the_feedback_gains()
    {
        string path = Project.Json(@"Fsw=200000 Fctrl=100000 Vin=12 Vout=3 Iout=3 Vout_SenseMax=4 Rds1=0.02 Rds2=0.02 L=1e-6 DCR=0.03
            Ccer=1e-6 Celec=1e-6 ESRcer=0 ESLcer=0 ESRelec=0 ESLelec=0 Kpwm=1 Cfltr_a=1e-9 Rfltr_a=10");
        var buck = new Buck();

        Assert.Equal(1, buck.Read_Plant_JSON(path));
        Assert.Equal(0, buck.Read_Plant_JSON(path));

        // Vin * Rload / (Rload + DCR + Rds) * Kpwm / Vout_SenseMax = 12 * 1 / 1.05 / 4
        Assert.Equal(2.857143, Project.At(buck.CreatePlantFRA, 1).Magnitude, 5);
    }

    [Fact]
    public void ILPFC_current_loop_in_CCM_is_2_Vout_over_RL_over_1_minus_d_squared()
    {
        string path = Project.Json(@"Fsw=100000 Fctrl=100000 Vin=100 Tuning=1 Vout=400 Iout=2.5 Pout=1000 Vout_SenseMax=500 Vin_SenseMax=500
            Il_SenseMax=20 Rcs=3.3 Ra=1 Rb=1 Rc=1 Rd=1 Re=1 Rf=1 L=1e-3 DCR=0 Celec=1e-7 ESRelec=0 Kpwm=1 Cfltr_a=1e-9 Cfltr_b=1e-9
            Cfltr_c=1e-9 lcf=0 Interleave=1 LoadType=1");
        var pfc = new ILPFC();

        Assert.Equal(1, pfc.Read_Plant_JSON(path));
        Assert.Equal(0, pfc.Read_Plant_JSON(path));

        // RL = 400^2 / 1000 = 160, 1 - d = 100 / 400, Ks = 3.3 * 1 / (3.3 * 1) = 1: 2 * 400 / (160 * 0.25^2) = 80
        Assert.Equal(80, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 4);
    }

    [Fact]
    public void Inverter_current_loop_is_the_sensor_gains_over_Ri()
    {
        string path = Project.Json(@"Fsw=20000 Fctrl=20000 Vin=400 Tuning=1 Vout=230 Pout=1000 Vout_SenseMax=500 I_SenseMax=20 Rfltr=1
            Li=1e-6 Ri=5 Cf=1e-7 Rcf=0 Cfltr=1e-7 SensingOption=1 PLANT_MODE=1 AC_Freq=50 KpV_1H=0 KiV_1H=0 wrcV_1H=0 KiV_3H=0 wrcV_3H=0
            KiV_5H=0 wrcV_5H=0 KiV_7H=0 wrcV_7H=0 SDFMFltrOrder=3 SDFMOSR=128 SDFMCLKFREQ=20000000");
        var inverter = new Inverter();

        Assert.Equal(1, inverter.Read_Plant_JSON(path));
        Assert.Equal(0, inverter.Read_Plant_JSON(path));

        // (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 0.05 / (0.002 * 5)
        Assert.Equal(5, Project.At((n, f, r) => inverter.CreatePlantFRA(n, f, r, null), 1).Magnitude, 3);
    }

    [Fact]
    public void TINV_current_loop_is_half_Vbus_times_the_sensor_gain_over_Ri_plus_Rg()
    {
        string path = Project.Json(@"Fsw=20000 Fctrl=20000 Tuning=1 Vbus=400 Vgrid_rms=230 Pout=1600 Vbus_SenseMax=500 Iinv_SenseMax=20
            Li=1e-6 Ri=0.5 Lg=1e-6 Rg=0.5 Cf=1e-7 Rf=0 Co=1e-7 Ro=0 Rfltr=1 Cfltr=1e-7");
        var tinv = new TINV();

        Assert.Equal(1, tinv.Read_Plant_JSON(path));
        Assert.Equal(0, tinv.Read_Plant_JSON(path));

        // (1 / Iinv_SenseMax) * Vbus * 0.5 / (Ri + Rg) = 0.05 * 400 * 0.5 / 1
        Assert.Equal(10, Project.At(tinv.CreatePlantFRA, 1).Magnitude, 5);
    }

    [Fact]
    public void Vienna_current_loop_is_the_sensor_gains_over_Ri()
    {
        string path = Project.Json(@"Fsw=20000 Fctrl=20000 Vin=230 Tuning=1 Vout=800 Pout=10000 Vout_SenseMax=500 I_SenseMax=20 Rfltr=1
            Li=1e-6 Ri=5 Cf=1e-6 Rcf=0 Cfltr=1e-7");
        var vienna = new Vienna();

        Assert.Equal(1, vienna.Read_Plant_JSON(path));
        Assert.Equal(0, vienna.Read_Plant_JSON(path));

        // (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 0.05 / (0.002 * 5)
        Assert.Equal(5, Project.At(vienna.CreatePlantFRA, 1).Magnitude, 5);
    }

    [Fact]
    public void WELLENIX_current_loop_is_the_interleaving_times_the_sensor_gains_over_Ri()
    {
        string path = Project.Json(@"Fsw=65000 Fctrl=65000 Interleaving=2 Tuning=1 Vin=230 Vout=400 Pout=1000 Vout_SenseMax=500
            Vin_SenseMax=400 I_SenseMax=20 Rfltr=1 Li=1e-6 Ri=5 Cf=1e-6 Rcf=0 Cfltr=1e-7");
        var pfc = new WELLENIX_CCM_PFC();

        Assert.Equal(1, pfc.Read_Plant_JSON(path));
        Assert.Equal(0, pfc.Read_Plant_JSON(path));

        // Interleaving * (1 / I_SenseMax) / ((1 / Vout_SenseMax) * Ri) = 2 * 0.05 / (0.002 * 5)
        Assert.Equal(10, Project.At(pfc.CreatePlantFRA, 1).Magnitude, 5);
    }
}
