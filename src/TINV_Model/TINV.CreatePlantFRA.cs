/*
 * Builds the TINV plant's frequency response one frequency at a time from fields set beforehand,
 * as the tests do through Read_Plant_JSON. It combines a sensing filter, a sampling and PWM delay,
 * the LCL branch impedance and the output impedance into one of two transfer functions, picked by
 * Tuning.
 */
using System;

using static System.Math;

using System.Numerics;

namespace TINV_Model {
    partial class TINV {
        /// <summary>
        /// Fills Freq_Response_Plant[i] for each Freq_Array[i] up to array_length; both arrays must
        /// hold at least that many entries.
        /// </summary>
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant) {

            Complex one = new Complex(1, 0);
            
            for (int count = 0; count < array_length; count++)
            {

                var freq = Freq_Array[count];
                
                Complex s1 = new Complex(0, 2 * pi * freq);
                // 1 / (1 + s Rfltr Cfltr); with Rfltr 1 and Cfltr 1e-7 it stays near 1 at 1 Hz.
                Complex Hfltr = Complex.Divide(one, (Complex.Multiply(s1, new Complex(Rfltr * Cfltr, 0)) + one));
                // Has magnitude 1 at every frequency, so it only adds phase lag.
                var k = Complex.Exp(Complex.Multiply(-s1, Ts + 0.5 * Tpwm));
                
                Complex z1 = Complex.Multiply(s1, new Complex(Li, 0)) + Ri;
                Complex z2 = Complex.Multiply(s1, new Complex(Lg, 0)) + Rg;
                Complex zCf = Complex.Divide(one, Complex.Multiply(s1, new Complex(Cf, 0))) + new Complex(Rf, 0);
                // z1 in series with zCf parallel to z2; at 1 Hz zCf is nearly open, so Zl is about
                // Ri + Rg.
                Complex Zl = z1 + Complex.Divide(Complex.Multiply(zCf, z2), (zCf + z2));
                Complex zCo = Complex.Divide(one, Complex.Multiply(s1, new Complex(Co, 0))) + new Complex(Ro, 0);
                Complex z3 = Complex.Divide(Complex.Multiply(zCo, new Complex(RL, 0)), zCo + RL);

                // Any other Tuning leaves the entry as it was.
                if (Tuning == 1)
                {
                    Freq_Response_Plant[count] = Complex.Divide(Complex.Multiply(Complex.Multiply(Hfltr, new Complex(Ki_gain * Vbus * 0.5, 0)), k), (Zl));
                }
                else if (Tuning == 2)
                {
                    Freq_Response_Plant[count] = Complex.Multiply(z3, Complex.Multiply(Hfltr, new Complex(1.5 * Vgrid_rms * 1.414 * Kvbus_gain / (Ki_gain * Vbus), 0)));

                }
                
            }

        }
    }
}
