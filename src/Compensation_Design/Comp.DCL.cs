/*
 * Computes compensator transfer functions from gain, zero and pole fields given in rad/s. It
 * covers a PI, a 2P2Z, a lead-lag and a 3P3Z form. Each *_Comp method fills the caller's array
 * with the analog response H(j2πf) at each frequency. It then calls a coefficient routine that
 * writes the shared DCL_Kp/DCL_Ki or B0..B3/A0..A3 fields using the same parameters. Those
 * parameters must therefore be set before any *_Comp call.
 */
using System.Numerics;

namespace Compensation_Design
{
    internal partial class Comp
    {
        /// <summary>
        /// The PI response is gain*(s+z0)/s. Ki is gain*z0*Ts and Kp is gain minus Ki/2. For
        /// example, gain=1, z0=1000 and Fs=100000 give Ts=1e-5, Ki=0.01 and Kp=0.995.
        /// </summary>
        public void compute_coeff_DCL_PI_C3(double Fs)
        {
            double Ts = 1.0 / Fs;
            this.DCL_Ki = this.z0_rad * this.gain * Ts;
            this.DCL_Kp = this.gain * (1.0 - this.z0_rad * Ts * 0.5);
        }

        /// <summary>
        /// The loop runs array_length times, so both arrays must hold at least that many entries.
        /// At a frequency of 0, s_value is zero and the division gives no finite response.
        /// </summary>
        public void DCL_PI_C3_Comp(int array_length, double[] Freq_Array, Complex[] Frequency_Response_Comp, double Fs)
        {
            for (int i = 0; i < array_length; i++)
            {
                Complex s_value = new Complex(0.0, 2.0 * this.pi * Freq_Array[i]);
                Complex z0_comp = new Complex(this.z0_rad, 0.0);
                Complex gain_comp = new Complex(this.gain, 0.0);
                Complex Resp_Comp = Complex.Multiply(gain_comp, Complex.Add(s_value, z0_comp));
                Resp_Comp = Complex.Divide(Resp_Comp, s_value);
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_DCL_PI_C3(Fs);
        }

        /// <summary>
        /// Bilinear transform (s -&gt; 2Fs(z-1)/(z+1)) of the 2P2Z form used in
        /// get_DCL_DF22_FreqResponse. den_fac folds in the 2Fs(p1+2Fs) denominator so that A0 comes
        /// out as 1.
        /// </summary>
        public void compute_coeff_DCL_DF22(double Fs)
        {
            double den_fac = 1.0 / (2.0 * Fs * (this.p1_rad + 2.0 * Fs));
            // This scale matches gain_comp in get_DCL_DF22_FreqResponse. The z0*z1/p1 factor
            // cancels at low frequency, so the response there is about gain/s.
            double k_den = this.gain * this.p1_rad / (this.z0_rad * this.z1_rad) * den_fac;
            this.B0 = (this.z1_rad + 2.0 * Fs) * (this.z0_rad + 2.0 * Fs) * k_den;
            this.B1 = ((this.z0_rad + 2.0 * Fs) * (this.z1_rad - 2.0 * Fs) + (this.z1_rad + 2.0 * Fs) * (this.z0_rad - 2.0 * Fs)) * k_den;
            this.B2 = (this.z1_rad - 2.0 * Fs) * (this.z0_rad - 2.0 * Fs) * k_den;
            this.A0 = 1.0;
            // Expanding s(s+p1) under the transform gives (p1+2Fs)z² − 4Fs·z + (2Fs−p1). This line
            // stores the negated middle term over (p1+2Fs). For example, p1=2Fs gives A1=1.
            this.A1 = -1.0 * (-4.0 * Fs / (this.p1_rad + 2.0 * Fs));
            // This is the negated z⁰ term from the same expansion. For example, p1=2Fs gives A2=0.
            this.A2 = -1.0 * ((2.0 * Fs - this.p1_rad) / (this.p1_rad + 2.0 * Fs));
        }

        /// <summary>
        /// Fswitch is passed on as the sample rate. The coefficients come from compute_coeff_2p2z,
        /// so compute_coeff_DCL_DF22 is not reached from this method.
        /// </summary>
        public void DCL_DF22_Comp(int array_length, double[] Freq_Array, Complex[] Frequency_Response_Comp, double Fswitch)
        {
            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = this.get_DCL_DF22_FreqResponse(Freq_Array[i]);
            }
            this.compute_coeff_2p2z(Fswitch);
        }

        /// <summary>
        /// The response is gain·p1/(z0·z1)·(s+z0)(s+z1)/((s+p1)·s), built one factor at a time. A
        /// z0 or z1 of zero makes the gain scale divide by zero.
        /// </summary>
        public Complex get_DCL_DF22_FreqResponse(double Freq1)
        {
            Complex s_comp = new Complex(1.0, 0.0);
            Complex s_value = new Complex(0.0, 2.0 * this.pi * Freq1);
            Complex z0_comp = new Complex(this.z0_rad, 0.0);
            Complex z1_comp = new Complex(this.z1_rad, 0.0);
            Complex p1_comp = new Complex(this.p1_rad, 0.0);
            Complex gain_comp = new Complex(this.gain * this.p1_rad / (this.z0_rad * this.z1_rad), 0.0);
            Complex Resp_Comp = Complex.Multiply(s_comp, gain_comp);
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z0_comp));
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z1_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, Complex.Add(s_value, p1_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, s_value);
            return Resp_Comp;
        }

        /// <summary>
        /// The form is first order, so B2, B3, A2 and A3 are zeroed. This keeps higher-order values
        /// left by another routine from remaining in the shared fields. For example, z1=p1 gives
        /// B0=gain, and B1 equals −gain·A1, so the filter reduces to a pure gain.
        /// </summary>
        public void compute_coeff_DCL_DF22_LeadLag(double Fs)
        {
            double k_den = this.gain * this.p1_rad / (this.z1_rad * (2.0 * Fs + this.p1_rad));
            this.B0 = (this.z1_rad + 2.0 * Fs) * k_den;
            this.B1 = (this.z1_rad - 2.0 * Fs) * k_den;
            this.B2 = 0.0;
            this.B3 = 0.0;
            this.A0 = 1.0;
            // As in compute_coeff_DCL_DF22, A1 is stored negated.
            this.A1 = -1.0 * ((this.p1_rad - 2.0 * Fs) / (2.0 * Fs + this.p1_rad));
            this.A2 = 0.0;
            this.A3 = 0.0;
        }

        /// <summary>
        /// Fswitch serves as the sample rate for the coefficients, as in DCL_DF22_Comp.
        /// </summary>
        public void DCL_DF22_LeadLag_Comp(int array_length, double[] Freq_Array, Complex[] Frequency_Response_Comp, double Fswitch)
        {
            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = this.get_DCL_DF22_LeadLagFreqResponse(Freq_Array[i]);
            }
            this.compute_coeff_DCL_DF22_LeadLag(Fswitch);
        }

        /// <summary>
        /// There is no integrator here. The response is gain at DC and tends to gain·p1/z1 at high
        /// frequency.
        /// </summary>
        public Complex get_DCL_DF22_LeadLagFreqResponse(double Freq1)
        {
            Complex s_comp = new Complex(1.0, 0.0);
            Complex s_value = new Complex(0.0, 2.0 * this.pi * Freq1);
            Complex z1_comp = new Complex(this.z1_rad, 0.0);
            Complex p1_comp = new Complex(this.p1_rad, 0.0);
            Complex gain_comp = new Complex(this.gain * this.p1_rad / this.z1_rad, 0.0);
            Complex Resp_Comp = Complex.Multiply(s_comp, gain_comp);
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z1_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, Complex.Add(s_value, p1_comp));
            return Resp_Comp;
        }

        /// <summary>
        /// Bilinear transform of the 3P3Z form in get_DCL_DF23_3P3ZFreqResponse. den_fac divides
        /// out (p1+2Fs)(p2+2Fs) so that A0 is 1. B1 and B2 are the symmetric cross-term sums of the
        /// three zero factors.
        /// </summary>
        public void compute_coeff_DCL_DF23_3P3Z(double Fs)
        {
            // The 1/(2Fs) factor comes from the integrator's s term under the transform. The
            // p1·p2/(z0·z1·z2) scale keeps the low-frequency response near gain/s, as in
            // get_DCL_DF23_3P3ZFreqResponse.
            double k = this.gain * this.p1_rad * this.p2_rad / (2.0 * Fs * this.z0_rad * this.z1_rad * this.z2_rad);
            double den_fac = 1.0 / ((this.p1_rad + 2.0 * Fs) * (this.p2_rad + 2.0 * Fs));
            this.B0 = (this.z2_rad + 2.0 * Fs) * (this.z1_rad + 2.0 * Fs) * (this.z0_rad + 2.0 * Fs) * k * den_fac;
            this.B1 = ((this.z0_rad + 2.0 * Fs) * (this.z1_rad + 2.0 * Fs) * (this.z2_rad - 2.0 * Fs) + (this.z1_rad + 2.0 * Fs) * (this.z2_rad + 2.0 * Fs) * (this.z0_rad - 2.0 * Fs) + (this.z0_rad + 2.0 * Fs) * (this.z2_rad + 2.0 * Fs) * (this.z1_rad - 2.0 * Fs)) * k * den_fac;
            this.B2 = ((this.z2_rad + 2.0 * Fs) * (this.z1_rad - 2.0 * Fs) * (this.z0_rad - 2.0 * Fs) + (this.z1_rad + 2.0 * Fs) * (this.z2_rad - 2.0 * Fs) * (this.z0_rad - 2.0 * Fs) + (this.z0_rad + 2.0 * Fs) * (this.z2_rad - 2.0 * Fs) * (this.z1_rad - 2.0 * Fs)) * k * den_fac;
            this.B3 = (this.z2_rad - 2.0 * Fs) * (this.z1_rad - 2.0 * Fs) * (this.z0_rad - 2.0 * Fs) * k * den_fac;
            this.A0 = 1.0;
            // A1 to A3 are the normalized denominator coefficients of the integrator and two pole
            // factors, stored negated as in compute_coeff_DCL_DF22.
            this.A1 = -1.0 * ((this.p2_rad - 2.0 * Fs) * (this.p1_rad + 2.0 * Fs) - 4.0 * Fs * (this.p2_rad + 2.0 * Fs)) * den_fac;
            this.A2 = -1.0 * (-1.0 * (this.p2_rad + 2.0 * Fs) * (this.p1_rad - 2.0 * Fs) - 4.0 * Fs * (this.p2_rad - 2.0 * Fs)) * den_fac;
            this.A3 = -1.0 * (-1.0 * (this.p1_rad - 2.0 * Fs) * (this.p2_rad - 2.0 * Fs)) * den_fac;
        }

        /// <summary>
        /// The response array is filled before compute_coeff_DCL_DF23_3P3Z overwrites the shared B
        /// and A fields.
        /// </summary>
        public void DCL_DF23_3P3Z_Comp(int array_length, double[] Freq_Array, Complex[] Frequency_Response_Comp, double Fswitch)
        {
            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = this.get_DCL_DF23_3P3ZFreqResponse(Freq_Array[i]);
            }
            this.compute_coeff_DCL_DF23_3P3Z(Fswitch);
        }

        /// <summary>
        /// The three zero factors and three denominator factors (two poles plus s) are applied in
        /// turn. A frequency of 0 or any zero field yields a non-finite result.
        /// </summary>
        public Complex get_DCL_DF23_3P3ZFreqResponse(double Freq1)
        {
            Complex s_comp = new Complex(1.0, 0.0);
            Complex s_value = new Complex(0.0, 2.0 * this.pi * Freq1);
            Complex z0_comp = new Complex(this.z0_rad, 0.0);
            Complex z1_comp = new Complex(this.z1_rad, 0.0);
            Complex z2_comp = new Complex(this.z2_rad, 0.0);
            Complex p1_comp = new Complex(this.p1_rad, 0.0);
            Complex p2_comp = new Complex(this.p2_rad, 0.0);
            Complex gain_comp = new Complex(this.gain * this.p1_rad * this.p2_rad / (this.z0_rad * this.z1_rad * this.z2_rad), 0.0);
            Complex Resp_Comp = Complex.Multiply(s_comp, gain_comp);
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z0_comp));
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z1_comp));
            Resp_Comp = Complex.Multiply(Resp_Comp, Complex.Add(s_value, z2_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, Complex.Add(s_value, p1_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, Complex.Add(s_value, p2_comp));
            Resp_Comp = Complex.Divide(Resp_Comp, s_value);
            return Resp_Comp;
        }
    }
}
