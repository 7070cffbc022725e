/*
 * Fills the caller's array with the plant's complex frequency response, evaluated at each
 * frequency with s = j·2πf. Each response is built from a first-order RC filter term, a
 * sampling-plus-half-PWM delay and an R-L impedance, combined according to Tuning.
 */
namespace ViennaRectifier_Model
{
    using System.Numerics;

    internal partial class Vienna
    {
        /// <summary>
        /// array_length must not exceed either array's length; any Tuning other than 1 or 2 leaves
        /// the output entries untouched.
        /// </summary>
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
            Complex unityComplex = new Complex(1, 0);
            for (int k = 0; k < array_length; k++)
            {
                // For example, f = 50 gives s ≈ 314.16j.
                Complex s = new Complex(0, 2 * pi * Freq_Array[k]);
                Complex HV = Complex.Divide(unityComplex, (Complex.Multiply(s, new Complex(Rfltr * Cfltr, 0))) + unityComplex);
                // The delay term has magnitude 1 and only adds phase lag.
                Complex Delay = Complex.Exp(Complex.Multiply((-s), (Ts + 0.5 * Tpwm)));
                Complex Z = Complex.Multiply(s, new Complex(Li, 0)) + Ri;
                if (Tuning == 1)
                {
                    Freq_Response_Plant[k] = Complex.Divide(Complex.Multiply(Complex.Multiply(HV, new Complex(Kii_gain, 0)), Delay), Complex.Multiply(Z, new Complex(Kvo_gain, 0)));
                }
                else if (Tuning == 2)
                {
                    // This is ZL in parallel with Cf, written as ZL/(1 + s·Cf·ZL).
                    Complex ZoL = Complex.Divide(new Complex(ZL, 0), unityComplex + Complex.Multiply(s, new Complex(Cf * ZL, 0)));
                    Freq_Response_Plant[k] = Complex.Multiply(ZoL, Complex.Multiply(HV, new Complex(Kvo_gain / Kii_gain, 0)));
                }
            }
        }
    }
}
