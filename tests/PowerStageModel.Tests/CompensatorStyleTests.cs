using System.Numerics;
using Compensation_Design;
using Xunit;

/// <summary>
/// Each style's continuous response at 100 Hz against the transfer function worked out from its
/// zeros and poles, and its discrete coefficients against that response at z = e^(jwT), 100 kHz.
/// Every style stores the denominator's coefficients negated, as feedback gains.
/// </summary>
public class CompensatorStyleTests
{
    const double F = 100, Fs = 100e3;
    const double W = 2 * 3.14159265359 * F, W314 = 2 * 3.14 * F, W628 = 6.28 * F;

    delegate void Style(int array_length, double[] Freq_Array, Complex[] Frequency_Response_Comp, double Fs);

    [Fact]
    public void PID_is_Kp_times_1_plus_1_over_sTi_plus_sTd()
    {
        var c = new Comp { Kp = 1, Ti = 1e-3, Td = 1e-5 };
        AssertStyle(c.PID_Comp, new Complex(1, -1.585266), c, W);
    }

    [Fact]
    public void TwoPoleTwoZero()
    {
        var c = Design(gain: 1000, z0: 500, z1: 1000, p1: 20000);
        AssertStyle(c.twopoletwozero_Comp, new Complex(0.469654, -1.562067), c, W);
    }

    [Fact]
    public void ThreePoleThreeZero()
    {
        var c = Design(gain: 1000, z0: 500, z1: 1000, z2: 2000, p1: 20000, p2: 40000);
        AssertStyle(c.threepolethreezero_Comp, new Complex(0.543908, -1.539944), c, W);
    }

    [Fact]
    public void TwoPoleTwoZero_with_a_complex_zero()
    {
        var c = Design(gain: 1000, z0: 1000, p1: 20000, Qz0: 2);
        AssertStyle(c.twopoletwozero_1cz_Comp, new Complex(0.071698, -1.575992), c, W);
    }

    [Fact]
    public void ThreePoleThreeZero_with_a_complex_pole_takes_w_as_6_28_f()
    {
        var c = Design(gain: 1000, z0: 500, z1: 1000, z2: 2000, p1: 20000, Qp1: 0.7);
        AssertStyle(c.threepolethreezero_1cp_Comp, new Complex(0.544467, -1.540606), c, W628);
    }

    [Fact]
    public void ThreePoleThreeZero_with_a_complex_zero_takes_w_as_2_3_14_f()
    {
        var c = Design(gain: 1000, z0: 1000, z2: 2000, p1: 20000, p2: 40000, Qz0: 2);
        AssertStyle(c.threepolethreezero_1cz_Comp, new Complex(0.146566, -1.573591), c, W314);
    }

    [Fact]
    public void ThreePoleThreeZero_with_a_complex_zero_and_pole()
    {
        var c = Design(gain: 1000, z0: 1000, z2: 2000, p1: 20000, Qz0: 2, Qp1: 0.7);
        AssertStyle(c.threepolethreezero_1cz_1cp_Comp, new Complex(0.147130, -1.573562), c, W314);
    }

    [Fact]
    public void Gain_is_Kp_at_every_frequency()
    {
        var c = new Comp { Kp = 2.5 };
        AssertStyle(c.scalar_Comp, 2.5, c, W);
    }

    [Fact]
    public void DCL_PI_C1_stores_Ki_relative_to_Kp()
    {
        var c = Design(gain: 2, z0: 1000);
        Complex h = At(c.DCL_PI_C1_Comp);

        // gain * (s + z0) / s with s = j * 2 * 3.14 * f
        AssertClose(new Complex(2, -20.010144), h);
        // Kp * (1 + Ki / (1 - z^-1))
        AssertClose(h, c.DCL_Kp * (1 + c.DCL_Ki / (1 - Complex.Exp(new Complex(0, -W314 / Fs)))), 1e-4);
    }

    [Fact]
    public void DCL_PI_C3_stores_Kp_and_Ki_side_by_side()
    {
        var c = Design(gain: 2, z0: 1000);
        Complex h = At(c.DCL_PI_C3_Comp);

        AssertClose(new Complex(2, -20), h);
        // Kp + Ki / (1 - z^-1)
        AssertClose(h, c.DCL_Kp + c.DCL_Ki / (1 - Complex.Exp(new Complex(0, -W / Fs))), 1e-4);
    }

    [Fact]
    public void DCL_DF22_as_the_design_only_mode_starts_it()
    {
        // z0 100 Hz, z1 200 Hz, p1 1 kHz, gain 1: gain * p1 / (z0 * z1) * (s + z0) * (s + z1) / (s * (s + p1))
        var c = new Comp();
        AssertStyle(c.DCL_DF22_Comp, new Complex(0.002284898, -0.001024264), c, W);
    }

    [Fact]
    public void DCL_DF22_lead_lag_has_one_zero_and_one_pole()
    {
        var c = Design(gain: 2, z1: 1000, p1: 10000);
        AssertStyle(c.DCL_DF22_LeadLag_Comp, new Complex(2.001800, 0.179982), c, W);
    }

    [Fact]
    public void DCL_DF23_3P3Z()
    {
        var c = Design(gain: 1000, z0: 500, z1: 1000, z2: 2000, p1: 20000, p2: 40000);
        AssertStyle(c.DCL_DF23_3P3Z_Comp, new Complex(0.543908, -1.539944), c, W);
    }

    [Fact]
    public void Inverter_PLANT_MODE_2_chain_peaks_at_each_resonant_harmonic_then_notches_the_LCL_resonance()
    {
        const double ac = 50, notch = 2000, c1 = 0.5, c2 = 0.05;
        var c = new Comp { Kp = 1 };
        // The notch puts its zeros at 6.28 * notch rad/s, where s = j * 2 * pi * f.
        var f = new[] { 3 * ac, 9 * ac, 6.28 * notch / (2 * c.pi) };
        var r = new Complex[3];

        c.scalar_Comp(3, f, r, Fs);
        c.PR_Controller(3, f, r, Fs, ac, 1, 0, 10, 5, 10, 0, 10, 0, 10, 4, 10, 0, 0);

        // Kp_1H plus the resonant term at its own harmonic, where it equals its Ki
        Assert.Equal(1 + 5, r[0].Magnitude, 3);
        Assert.Equal(1 + 4, r[1].Magnitude, 3);

        Complex before = r[2];
        c.Notch_Filter(3, f, r, Fs, c1, c2, notch);

        // two cascaded stages, each c2 / c1 at the notch
        AssertClose((c2 / c1) * (c2 / c1) * before, r[2]);
    }

    /// <summary>
    /// A compensator as Read_Comp leaves it: frequencies in Hz and the same in rad/s.
    /// </summary>
    static Comp Design(double gain, double z0 = 0, double z1 = 0, double z2 = 0, double p1 = 0, double p2 = 0, double Qz0 = 0, double Qp1 = 0)
    {
        var c = new Comp { gain = gain, z0 = z0, z1 = z1, z2 = z2, p1 = p1, p2 = p2, Q_z0 = Qz0, Q_p1 = Qp1 };
        c.z0_rad = z0 * 2 * c.pi;
        c.z1_rad = z1 * 2 * c.pi;
        c.z2_rad = z2 * 2 * c.pi;
        c.p1_rad = p1 * 2 * c.pi;
        c.p2_rad = p2 * 2 * c.pi;
        return c;
    }

    static Complex At(Style style)
    {
        var response = new Complex[1];
        style(1, new[] { F }, response, Fs);
        return response[0];
    }

    /// <summary>
    /// The response at F, then B(z) / A(z) at z = e^(jwT) for the w the style puts in s.
    /// </summary>
    static void AssertStyle(Style style, Complex expected, Comp c, double w)
    {
        Complex h = At(style);
        AssertClose(expected, h);

        Complex zi = Complex.Exp(new Complex(0, -w / Fs));
        Complex b = c.B0 + zi * (c.B1 + zi * (c.B2 + zi * c.B3));
        Complex a = c.A0 - zi * (c.A1 + zi * (c.A2 + zi * c.A3));
        AssertClose(h, b / a, 1e-4);
    }

    static void AssertClose(Complex expected, Complex actual, double relative = 1e-5)
    {
        Assert.True((actual - expected).Magnitude <= relative * expected.Magnitude, $"expected {expected}, got {actual}");
    }
}
