/*
 * Fills Freq_Response_Plant with a complex response at each frequency, evaluating s = j·2πf and
 * combining a first-order sense filter and a delay term with, depending on Tuning, a division by
 * s·Li + Ri or a multiplication by ZL/(1 + s·Cf·ZL).
 */
using System.Numerics;

namespace QualeDex
{
    partial class WELLENIX_CCM_PFC
    {
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
            Complex one = new Complex(1, 0);
            // Both arrays must hold at least array_length entries.
            for (int k = 0; k < array_length; k++)
            {
                Complex s_sen = new Complex(0, 2 * pi * Freq_Array[k]);
                Complex Hi_seni = Complex.Divide(one, Complex.Multiply(s_sen, new Complex(Rfltr * Cfltr, 0)) + one);
                // This is a pure delay of Ts + Tpwm/2, so its magnitude stays 1 and only the phase
                // changes.
                Complex Tdc = Complex.Exp(Complex.Multiply(-s_sen, Ts + 0.5 * Tpwm));
                Complex Gvi_s = Complex.Multiply(s_sen, new Complex(Li, 0)) + Ri;


                // Any other Tuning value leaves the entries unchanged.
                if (Tuning == 1)
                    Freq_Response_Plant[k] = Complex.Multiply(new Complex(Interleaving, 0), Complex.Divide(Complex.Multiply(Complex.Multiply(Hi_seni, new Complex(Kii_gain, 0)), Tdc), Complex.Multiply(Gvi_s, new Complex(Kvo_gain, 0))));
                else if (Tuning == 2)
                {
                    Complex Zo_s = Complex.Divide(new Complex(ZL, 0), one + Complex.Multiply(s_sen, new Complex(Cf * ZL, 0)));

                    Freq_Response_Plant[k] = Complex.Multiply(Complex.Multiply(Zo_s, Complex.Multiply(Hi_seni, new Complex(Kvo_gain / Kii_gain, 0))), new Complex(Vin_SenseMax / Vout_SenseMax, 0));
                }
            }
        }
    }
}
