/*
 * Models several control-loop compensators in two forms. Each *_Comp method evaluates a continuous
 * transfer function at s = j·2π·f for each entry of Freq_Array and writes the complex result into
 * Frequency_Response_Comp. Most then call a matching compute_coeff_* method, which maps the same
 * gain, corners and Q values to discrete coefficients with the bilinear substitution s =
 * 2Fs(z−1)/(z+1). Inputs and outputs are shared class fields, so each coefficient call overwrites
 * B0–B3 and A0–A3 from the one before. PR_Controller and Notch_Filter multiply into what the array
 * already holds, so they must run after a method that fills it.
 */
using System.Numerics;

namespace Compensation_Design
{
    partial class Comp
    {
        #region PID

        /// <summary>
        /// Discretizes Kp(1 + 1/(sTi) + sTd) over one shared 1 − z^-1 denominator. The integral
        /// uses the trapezoidal rule, giving Q2(1 + z^-1) with Q2 = Kp/(2Fs·Ti). The derivative
        /// uses a backward difference Fs(1 − z^-1), giving Q3(1 − 2z^-1 + z^-2). Adding the
        /// proportional Q1(1 − z^-1) yields B0..B2, and A1 = 1 is the negated z^-1 term. Example:
        /// Kp = 1, Ti = 0.001, Td = 0, Fs = 10000 gives Q2 = 0.05, B0 = 1.05 and B1 = −0.95.
        /// </summary>
        public void compute_coeff_PID(double Fs)
        {
            double Q1, Q2, Q3, Kp;
            Kp = this.Kp;
            Q1 = Kp;
            Q2 = (Kp / Ti) * 1 / (Fs * 2);
            Q3 = Fs * Kp * Td;
            A0 = 1;
            A1 = 1;
            A2 = 0;
            A3 = 0;
            B0 = Q1 + Q2 + Q3;
            B1 = -Q1 + Q2 - 2 * Q3;
            B2 = Q3;
            B3 = 0;
        }

        /// <summary>
        /// Evaluates the ideal PID at each frequency, overwriting the first array_length entries,
        /// then refreshes the discrete coefficients from the same Kp, Ti and Td. Both arrays need
        /// at least array_length entries. A zero frequency makes s zero, so the 1/(sTi) term has no
        /// finite value.
        /// </summary>
        public void PID_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fs)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);

            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                Resp_Comp = new System.Numerics.Complex(Kp, 0.0);
                System.Numerics.Complex Ti_1_comp = new System.Numerics.Complex(Ti, 0.0);
                System.Numerics.Complex Td_1_comp = new System.Numerics.Complex(Td, 0.0);
                Resp_Comp = Resp_Comp * (s_comp + s_comp / (s_value * Ti_1_comp) + s_value * Td_1_comp);
                Frequency_Response_Comp[i] = Resp_Comp;
            }

            compute_coeff_PID(Fs);
        }
        #endregion

        #region 2-pole 2-zero

        /// <summary>
        /// Maps k(s + z0)(s + z1)/(s(s + p1)) with k = gain·p1/(z0·z1) through the bilinear
        /// substitution. Multiplying through by (z + 1)^2 turns each (s + a) into (a + 2Fs)z + (a −
        /// 2Fs), and s into 2Fs(z − 1). den_fac divides by the leading denominator coefficient
        /// 2Fs(p1 + 2Fs) so A0 is 1. B0..B2 come from expanding the two zero factors, with B1 as
        /// their cross term.
        /// </summary>
        public void compute_coeff_2p2z(double Fs)
        {
            double den_fac = 1 / (2 * Fs * (this.p1_rad + 2 * Fs));
            double k = this.gain * this.p1_rad / (this.z0_rad * this.z1_rad);
            double k_den = k * den_fac;

            B0 = (this.z1_rad + 2 * Fs) * (this.z0_rad + 2 * Fs) * k_den;
            B1 = ((this.z0_rad + 2 * Fs) * (this.z1_rad - 2 * Fs) + (this.z1_rad + 2 * Fs) * (this.z0_rad - 2 * Fs)) * k_den;
            B2 = (this.z1_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) * k_den;
            B3 = 0;
            // A0 stays 1 because den_fac already normalized the leading term. As a check, p1 = 0
            // gives A1 = 2 and A2 = −1, the double integrator (1 − z^-1)^2.
            A0 = 1;
            // The denominator expands to (z-1)*((p1+2Fs)z + (p1-2Fs)). After normalizing, its z^-1
            // term is (p1-2Fs)/(p1+2Fs) - 1 = -4Fs/(p1+2Fs); A1 and A2 store the terms negated, as
            // feedback coefficients like every other type.
            A1 = -1 * (-4 * Fs / (this.p1_rad + 2 * Fs));
            // A2 = (p1-2Fs)/(p1+2Fs). With p1 = 2Fs, A2 becomes 0 and the pole lands at z = 0.
            A2 = -1 * ((2 * Fs - this.p1_rad) / (this.p1_rad + 2 * Fs));
            A3 = 0;
        }


        /// <summary>
        /// Fills the array one frequency at a time through get_twopoletwozeroFreqResponse. It then
        /// recomputes coefficients with Fswitch as the sampling rate, so the analog curve and the
        /// coefficients come from the same field values.
        /// </summary>
        public void twopoletwozero_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = get_twopoletwozeroFreqResponse(Freq_Array[i]);
            }
            this.compute_coeff_2p2z(Fswitch);
        }


        /// <summary>
        /// Returns k(s + z0)(s + z1)/(s(s + p1)) at s = j2πf, using the same k as
        /// compute_coeff_2p2z, so the low-frequency response tends to gain/s. Example: gain = 1000
        /// at 1 Hz, with all corners far above, has magnitude near 1000/(2π) ≈ 159. Any zero corner
        /// makes k non-finite.
        /// </summary>
        public System.Numerics.Complex get_twopoletwozeroFreqResponse(double Freq1)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            System.Numerics.Complex s_value1 = new System.Numerics.Complex(0.0, 2 * pi * Freq1);
            System.Numerics.Complex z0_1_comp = new System.Numerics.Complex(this.z0_rad, 0.0);
            System.Numerics.Complex z1_1_comp = new System.Numerics.Complex(this.z1_rad, 0.0);
            System.Numerics.Complex p1_1_comp = new System.Numerics.Complex(this.p1_rad, 0.0);
            System.Numerics.Complex gain_1_comp = new System.Numerics.Complex(this.gain * this.p1_rad / (this.z0_rad * this.z1_rad), 0.0);
            Resp_Comp = s_comp * gain_1_comp;
            Resp_Comp = Resp_Comp * (s_value1 + z0_1_comp);
            Resp_Comp = Resp_Comp * (s_value1 + z1_1_comp);
            Resp_Comp = Resp_Comp / (s_value1 + p1_1_comp);
            Resp_Comp = Resp_Comp / (s_value1);

            return Resp_Comp;
        }
        #endregion

        #region 3-pole 3-zero

        /// <summary>
        /// Applies the two-pole method to k(s+z0)(s+z1)(s+z2)/(s(s+p1)(s+p2)). The integrator's
        /// 1/(2Fs) is folded into k, and den_fac divides by (p1+2Fs)(p2+2Fs) to make the leading
        /// denominator term 1. Each B sums products that take the +2Fs or −2Fs half of each zero
        /// factor. B0 takes all plus halves, B1 every mix with one minus half, B2 every mix with
        /// two, and B3 all minus halves.
        /// </summary>
        public void compute_coeff_3p3z(double Fs)
        {
            double k = this.gain * this.p1_rad * this.p2_rad / (2 * Fs * this.z0_rad * this.z1_rad * this.z2_rad);
            double den_fac = 1 / ((this.p1_rad + 2 * Fs) * (this.p2_rad + 2 * Fs));
            double k_den = k * den_fac;

            B0 = (this.z2_rad + 2 * Fs) * (this.z1_rad + 2 * Fs) * (this.z0_rad + 2 * Fs) * k_den;
            B1 = ((this.z0_rad + 2 * Fs) * (this.z1_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) +
                 (this.z1_rad + 2 * Fs) * (this.z2_rad + 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z0_rad + 2 * Fs) * (this.z2_rad + 2 * Fs) * (this.z1_rad - 2 * Fs)) * k_den;
            B2 = ((this.z2_rad + 2 * Fs) * (this.z1_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z1_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z0_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) * (this.z1_rad - 2 * Fs)) * k_den;
            B3 = (this.z2_rad - 2 * Fs) * (this.z1_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) * k_den;
            A0 = 1;
            // Let a = p1+2Fs, b = p1−2Fs, c = p2+2Fs and d = p2−2Fs. The denominator
            // (z−1)(az+b)(cz+d) has z^2 coefficient ad + bc − ac, which equals ad − 4Fs·c because
            // b − a = −4Fs. Dividing by ac and negating gives A1. A2 and A3 are (bd − ad − bc)/ac
            // and −bd/ac, negated in the same way.
            A1 = -1 * ((this.p2_rad - 2 * Fs) * (this.p1_rad + 2 * Fs) - 4 * Fs * (this.p2_rad + 2 * Fs)) * den_fac;
            A2 = -1 * (-1 * (this.p2_rad + 2 * Fs) * (this.p1_rad - 2 * Fs) - 4 * Fs * (this.p2_rad - 2 * Fs)) * den_fac;
            A3 = -1 * (-1 * (this.p1_rad - 2 * Fs) * (this.p2_rad - 2 * Fs)) * den_fac;
        }


        /// <summary>
        /// Evaluates the three-pole three-zero function inline per frequency with k =
        /// gain·p1·p2/(z0·z1·z2), so the low-frequency response tends to gain/s. It then refreshes
        /// the discrete coefficients.
        /// </summary>
        public void threepolethreezero_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value1 = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                System.Numerics.Complex z0_1_comp = new System.Numerics.Complex(this.z0_rad, 0.0);
                System.Numerics.Complex z1_1_comp = new System.Numerics.Complex(this.z1_rad, 0.0);
                System.Numerics.Complex z2_1_comp = new System.Numerics.Complex(this.z2_rad, 0.0);
                System.Numerics.Complex p1_1_comp = new System.Numerics.Complex(this.p1_rad, 0.0);
                System.Numerics.Complex p2_1_comp = new System.Numerics.Complex(this.p2_rad, 0.0);
                System.Numerics.Complex gain_1_comp = new System.Numerics.Complex(this.gain * this.p1_rad * this.p2_rad / (this.z0_rad * this.z1_rad * this.z2_rad), 0.0);
                Resp_Comp = s_comp * gain_1_comp;
                Resp_Comp = Resp_Comp * (s_value1 + z0_1_comp);
                Resp_Comp = Resp_Comp * (s_value1 + z1_1_comp);
                Resp_Comp = Resp_Comp * (s_value1 + z2_1_comp);
                Resp_Comp = Resp_Comp / (s_value1 + p1_1_comp);
                Resp_Comp = Resp_Comp / (s_value1 + p2_1_comp);
                Resp_Comp = Resp_Comp / (s_value1);
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_3p3z(Fswitch);
        }
        #endregion

        #region 2-pole 2-zero_1cz

        /// <summary>
        /// Replaces the two real zeros with one complex pair 1 + s/(z0·Q_z0) + s^2/z0^2, scaled by
        /// Q_z0·z0^2 into Q s^2 + z0 s + Q z0^2. Under the bilinear substitution times (z+1)^2, the
        /// s^2 term becomes 4Fs^2·Q(z−1)^2 and the s term 2Fs·z0(z^2−1). That is why B1 has no
        /// Fs·z0 part. k undoes the Q·z0^2 scaling and divides by the leading denominator term
        /// 2Fs(p1+2Fs).
        /// </summary>
        public void compute_coeff_2p2z_1cz(double Fs)
        {
            double k = this.gain * this.p1_rad / ((this.p1_rad + 2 * Fs) * 2 * Fs * this.Q_z0 * this.z0_rad * this.z0_rad);
            B0 = (4 * Fs * Fs * this.Q_z0 + 2 * Fs * this.z0_rad + this.Q_z0 * this.z0_rad * this.z0_rad) * k;
            B1 = (-8 * Fs * Fs * this.Q_z0 + 2 * this.Q_z0 * this.z0_rad * this.z0_rad) * k;
            B2 = (4 * Fs * Fs * this.Q_z0 - 2 * Fs * this.z0_rad + this.Q_z0 * this.z0_rad * this.z0_rad) * k;
            B3 = 0;
            A0 = 1;
            // The denominator is the same integrator and real pole as compute_coeff_2p2z, so A1
            // and A2 take the same values.
            A1 = -1 * (-4 * Fs) / (p1_rad + 2 * Fs);
            A2 = -1 * (-1 * (p1_rad - 2 * Fs)) / (p1_rad + 2 * Fs);
            A3 = 0;
        }


        /// <summary>
        /// Evaluates gain·p1·(1 + s^2/z0^2 + s/(z0·Q_z0))/(s(s + p1)). The quadratic is 1 at DC, so
        /// the low-frequency response tends to gain/s. At f = z0/(2π) the quadratic reduces to
        /// j/Q_z0, so a large Q_z0 gives a deep dip there. Q_z0 or z0 of zero makes the terms
        /// non-finite.
        /// </summary>
        public void twopoletwozero_1cz_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                System.Numerics.Complex Fz0 = new System.Numerics.Complex(this.z0_rad, 0.0);
                System.Numerics.Complex Fz1_Q = new System.Numerics.Complex(this.Q_z0, 0.0);
                System.Numerics.Complex Fp1 = new System.Numerics.Complex(this.p1_rad, 0.0);
                System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain * this.p1_rad, 0.0);
                Resp_Comp = s_comp * Fgain;
                Resp_Comp = Resp_Comp * (s_comp + (s_value * s_value / (Fz0 * Fz0) + s_value / (Fz0 * Fz1_Q)));
                Resp_Comp = Resp_Comp / (s_value + Fp1);
                Resp_Comp = Resp_Comp / (s_value);
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_2p2z_1cz(Fswitch);
        }
        #endregion

        #region 3-pole 3-zero_1cp

        /// <summary>
        /// Keeps the three real zeros of compute_coeff_3p3z but swaps the two real poles for one
        /// complex pair 1 + s/(p1·Q_p1) + s^2/p1^2. Scaled by Q_p1·p1^2, this is Q s^2 + p1 s + Q
        /// p1^2. Its bilinear image has leading coefficient Denom, which normalizes both the
        /// numerator (through k) and the denominator.
        /// </summary>
        public void compute_coeff_3p3z_1cp(double Fs)
        {
            double Denom = 4 * Fs * Fs * this.Q_p1 + 2 * Fs * this.p1_rad + this.p1_rad * this.p1_rad * this.Q_p1;
            double k = this.gain * this.p1_rad * this.p1_rad * this.Q_p1 / (2 * Fs * this.z0_rad * this.z1_rad * this.z2_rad * Denom);
            B0 = (this.z2_rad + 2 * Fs) * (this.z1_rad + 2 * Fs) * (this.z0_rad + 2 * Fs) * k;
            B1 = ((this.z0_rad + 2 * Fs) * (this.z1_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) +
                 (this.z1_rad + 2 * Fs) * (this.z2_rad + 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z0_rad + 2 * Fs) * (this.z2_rad + 2 * Fs) * (this.z1_rad - 2 * Fs)) * k;
            B2 = ((this.z2_rad + 2 * Fs) * (this.z1_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z1_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) +
                 (this.z0_rad + 2 * Fs) * (this.z2_rad - 2 * Fs) * (this.z1_rad - 2 * Fs)) * k;
            B3 = (this.z2_rad - 2 * Fs) * (this.z1_rad - 2 * Fs) * (this.z0_rad - 2 * Fs) * k;

            A0 = 1;
            // The quadratic's bilinear terms are D0 = Denom, D1 = −8Fs^2·Q + 2Q·p1^2 and D2 =
            // 4Fs^2·Q − 2Fs·p1 + Q·p1^2. Multiplying by the integrator's (z − 1) gives D1 − D0, D2
            // − D1 and −D2 as the next three terms. A1, A2 and A3 are these divided by Denom and
            // negated.
            A1 = -1 * (-12 * Fs * Fs * this.Q_p1 + this.p1_rad * this.p1_rad * this.Q_p1 - 2 * Fs * this.p1_rad) / Denom;
            A2 = -1 * (12 * Fs * Fs * this.Q_p1 - this.p1_rad * this.p1_rad * this.Q_p1 - 2 * Fs * this.p1_rad) / Denom;
            A3 = -1 * (-4 * Fs * Fs * this.Q_p1 + 2 * Fs * this.p1_rad - this.p1_rad * this.p1_rad * this.Q_p1) / Denom;
        }


        /// <summary>
        /// Evaluates gain/(z0·z1·z2)·(s+z0)(s+z1)(s+z2)/(s(1 + s^2/p1^2 + s/(p1·Q_p1))) per
        /// frequency. The corner values are built as 2·PI times the z0, z1, z2 and p1 fields. After
        /// filling the array it refreshes the complex-pole coefficients.
        /// </summary>
        public void threepolethreezero_1cp_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            double PI = 3.14159265359;
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);

            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 6.28 * Freq_Array[i]);
                System.Numerics.Complex Fz0 = new System.Numerics.Complex(2 * PI * this.z0, 0.0);
                System.Numerics.Complex Fz1 = new System.Numerics.Complex(2 * PI * this.z1, 0.0);
                System.Numerics.Complex Fz2 = new System.Numerics.Complex(2 * PI * this.z2, 0.0);
                System.Numerics.Complex Fp1 = new System.Numerics.Complex(2 * PI * this.p1, 0.0);
                System.Numerics.Complex Fp1Q = new System.Numerics.Complex(this.Q_p1, 0.0);
                System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain / (this.z0_rad * this.z1_rad * this.z2_rad), 0.0);
                Resp_Comp = s_comp * Fgain;
                Resp_Comp = Resp_Comp * (s_value + Fz0);
                Resp_Comp = Resp_Comp * (s_value + Fz1);
                Resp_Comp = Resp_Comp * (s_value + Fz2);
                Resp_Comp = Resp_Comp / (s_comp + (s_value * s_value / (Fp1 * Fp1) + s_value / (Fp1 * Fp1Q)));
                Resp_Comp = Resp_Comp / (s_value);
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_3p3z_1cp(Fswitch);
        }
        #endregion

        #region 3-pole 3-zero_1cz

        /// <summary>
        /// Combines the complex zero pair of the 2p2z_1cz case and a real zero z2 with the
        /// integrator and two real poles of compute_coeff_3p3z. Let N0, N1, N2 be the quadratic's
        /// bilinear terms and c0 = 2Fs + z2, c1 = z2 − 2Fs. Then B0 = N0·c0, B1 = N0·c1 + N1·c0, B2
        /// = N1·c1 + N2·c0 and B3 = N2·c1. The A values repeat compute_coeff_3p3z, with denom in
        /// place of den_fac.
        /// </summary>
        public void compute_coeff_3p3z_1cz(double Fs)
        {
            double denom = (2 * Fs + this.p1_rad) * (2 * Fs + this.p2_rad);
            double k = this.gain * this.p1_rad * this.p2_rad / (2 * Fs * this.z0_rad * this.z0_rad * this.Q_z0 * this.z2_rad * denom);
            B0 = (4 * Fs * Fs * this.Q_z0 + 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad) * k;
            B1 = ((4 * Fs * Fs * this.Q_z0 + 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) +
                 (-8 * Fs * Fs * this.Q_z0 + 2 * this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad)) * k;
            B2 = ((-8 * Fs * Fs * this.Q_z0 + 2 * this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) +
                 (4 * Fs * Fs * this.Q_z0 - 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad)) * k;
            B3 = (4 * Fs * Fs * this.Q_z0 - 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) * k;
            A0 = 1;
            A1 = -1 * ((this.p2_rad - 2 * Fs) * (this.p1_rad + 2 * Fs) - 4 * Fs * (this.p2_rad + 2 * Fs)) / denom;
            A2 = -1 * (-1 * (this.p2_rad + 2 * Fs) * (this.p1_rad - 2 * Fs) - 4 * Fs * (this.p2_rad - 2 * Fs)) / denom;
            A3 = -1 * (-1 * (this.p1_rad - 2 * Fs) * (this.p2_rad - 2 * Fs)) / denom;
        }


        /// <summary>
        /// Evaluates gain·p1·p2/z2·(s + z2)(1 + s^2/z0^2 + s/(z0·Q_z0))/(s(s + p1)(s + p2)) at each
        /// frequency, which tends to gain/s at low frequency. It then refreshes the discrete
        /// coefficients.
        /// </summary>
        public void threepolethreezero_1cz_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);

            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * 3.14 * Freq_Array[i]);
                System.Numerics.Complex Fz0 = new System.Numerics.Complex(this.z0_rad, 0.0);
                System.Numerics.Complex Fz1_Q = new System.Numerics.Complex(this.Q_z0, 0.0);
                System.Numerics.Complex Fp1 = new System.Numerics.Complex(this.p1_rad, 0.0);
                System.Numerics.Complex Fp2 = new System.Numerics.Complex(this.p2_rad, 0.0);
                System.Numerics.Complex Fz2 = new System.Numerics.Complex(this.z2_rad, 0.0);
                System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain * this.p1_rad * this.p2_rad / this.z2_rad, 0.0);
                Resp_Comp = s_comp * Fgain;
                Resp_Comp = Resp_Comp * ((s_value + Fz2)) * (s_comp + (s_value * s_value / (Fz0 * Fz0) + s_value / (Fz0 * Fz1_Q)));
                Resp_Comp = Resp_Comp / ((s_value) * (s_value + Fp1) * (s_value + Fp2));
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_3p3z_1cz(Fswitch);
        }
        #endregion

        #region 3-pole 3-zero_1cz_1cp

        /// <summary>
        /// Uses the numerator of compute_coeff_3p3z_1cz and the complex-pole denominator of
        /// compute_coeff_3p3z_1cp. k combines both scalings, so z0, Q_z0, z2, Fs and Denom must all
        /// be non-zero for finite coefficients.
        /// </summary>
        public void compute_coeff_3p3z_1cz_1cp(double Fs)
        {
            double Denom = 4 * Fs * Fs * this.Q_p1 + 2 * Fs * this.p1_rad + this.p1_rad * this.p1_rad * this.Q_p1;
            double k = this.gain * this.p1_rad * this.p1_rad * this.Q_p1 / (2 * Fs * this.z0_rad * this.z0_rad * this.Q_z0 * this.z2_rad * Denom);
            B0 = (4 * Fs * Fs * this.Q_z0 + 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad) * k;
            B1 = ((4 * Fs * Fs * this.Q_z0 + 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) +
                 (-8 * Fs * Fs * this.Q_z0 + 2 * this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad)) * k;
            B2 = ((-8 * Fs * Fs * this.Q_z0 + 2 * this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) +
                 (4 * Fs * Fs * this.Q_z0 - 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (2 * Fs + this.z2_rad)) * k;
            B3 = (4 * Fs * Fs * this.Q_z0 - 2 * Fs * this.z0_rad + this.z0_rad * this.z0_rad * this.Q_z0) * (-2 * Fs + this.z2_rad) * k;

            A0 = 1;
            A1 = -1 * ((-12 * Fs * Fs * this.Q_p1 + this.p1_rad * this.p1_rad * this.Q_p1 - 2 * Fs * this.p1_rad)) / Denom;
            A2 = -1 * ((12 * Fs * Fs * this.Q_p1 - this.p1_rad * this.p1_rad * this.Q_p1 - 2 * Fs * this.p1_rad)) / Denom;
            A3 = -1 * ((-4 * Fs * Fs * this.Q_p1 + 2 * Fs * this.p1_rad - this.p1_rad * this.p1_rad * this.Q_p1)) / Denom;
        }


        /// <summary>
        /// Evaluates gain/z2·(s + z2)(1 + s^2/z0^2 + s/(z0·Q_z0))/(s(1 + s^2/p1^2 + s/(p1·Q_p1))).
        /// Both quadratics equal 1 at DC, so the low-frequency response tends to gain/s.
        /// </summary>
        public void threepolethreezero_1cz_1cp_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * 3.14 * Freq_Array[i]);
                System.Numerics.Complex Fz0 = new System.Numerics.Complex(this.z0_rad, 0.0);
                System.Numerics.Complex Fz1_Q = new System.Numerics.Complex(this.Q_z0, 0.0);
                System.Numerics.Complex Fp1 = new System.Numerics.Complex(this.p1_rad, 0.0);
                System.Numerics.Complex Fp2_Q = new System.Numerics.Complex(this.Q_p1, 0.0);
                System.Numerics.Complex Fz2 = new System.Numerics.Complex(this.z2_rad, 0.0);
                System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain / (this.z2_rad), 0.0);
                Resp_Comp = s_comp * Fgain;
                Resp_Comp = Resp_Comp * ((s_value + Fz2)) * (s_comp + (s_value * s_value / (Fz0 * Fz0) + s_value / (Fz0 * Fz1_Q)));
                Resp_Comp = Resp_Comp / ((s_value));
                Resp_Comp = Resp_Comp / (s_comp + (s_value * s_value / (Fp1 * Fp1) + s_value / (Fp1 * Fp2_Q)));
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_3p3z_1cz_1cp(Fswitch);
        }
        #endregion

        #region LeadLag
        /// <summary>
        /// Discretizes gain·(p1/z1)(s + z1)/(s + p1), one zero and one pole with no integrator.
        /// Check at z = 1: (B0 + B1)/(1 − A1) = 2z1·k·(p1 + 2Fs)/(2p1) = gain, matching the analog
        /// DC gain.
        /// </summary>
        public void compute_coeff_LeadLag(double Fs)
        {
            double k = this.gain * this.p1_rad / (this.z1_rad * (2 * Fs + this.p1_rad));
            B0 = (this.z1_rad + 2 * Fs) * k;
            B1 = (this.z1_rad - 2 * Fs) * k;
            B2 = 0;
            B3 = 0;
            A0 = 1;
            A1 = -1 * ((this.p1_rad - 2 * Fs)) / (2 * Fs + this.p1_rad);
            A2 = 0;
            A3 = 0;
        }


        /// <summary>
        /// Fills the array through get_LeadLagFreqResponse, then recomputes coefficients with
        /// Fswitch as the sampling rate.
        /// </summary>
        public void LeadLag_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {
            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = get_LeadLagFreqResponse(Freq_Array[i]);
            }
            this.compute_coeff_LeadLag(Fswitch);
        }


        /// <summary>
        /// Returns gain at DC and approaches gain·p1/z1 well above both corners. Example: gain 1,
        /// z1 = 100, p1 = 1000 rises from 1 toward 10, a lead shape; p1 below z1 gives a lag.
        /// </summary>
        public System.Numerics.Complex get_LeadLagFreqResponse(double Freq1)
        {
            System.Numerics.Complex s_comp = new System.Numerics.Complex(1.0, 0.0);
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            System.Numerics.Complex s_value1 = new System.Numerics.Complex(0.0, 2 * pi * Freq1);
            System.Numerics.Complex Fz1 = new System.Numerics.Complex(this.z1_rad, 0.0);
            System.Numerics.Complex Fp1 = new System.Numerics.Complex(this.p1_rad, 0.0);
            System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain * this.p1_rad / this.z1_rad, 0.0);
            Resp_Comp = s_comp * Fgain;
            Resp_Comp = Resp_Comp * (s_value1 + Fz1);
            Resp_Comp = Resp_Comp / (s_value1 + Fp1);


            return Resp_Comp;
        }
        #endregion

        #region Scalar

        /// <summary>
        /// Pure gain Kp: only B0 is set, all feedback terms are zero and Fs is not read.
        /// </summary>
        public void compute_coeff_scalar(double Fs)
        {
            B0 = this.Kp;
            B1 = 0;
            B2 = 0;
            B3 = 0;
            A0 = 1;
            A1 = 0;
            A2 = 0;
            A3 = 0;
        }


        /// <summary>
        /// Writes Kp as a real value to every entry, whatever the frequency.
        /// </summary>
        public void scalar_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fswitch)
        {

            for (int i = 0; i < array_length; i++)
            {
                Frequency_Response_Comp[i] = this.Kp;
            }
            this.compute_coeff_scalar(Fswitch);
        }

        #endregion

        #region PR Ctrl

        /// <summary>
        /// Multiplies each existing entry by a proportional-resonant controller. It sums Kp_1H,
        /// resonant terms Ki·2wrc·s/(s^2 + 2wrc·s + wn^2) at 1, 3, 5, 7 and 9 times ACFreq, and
        /// gain(s + 2π·z0)/s. The array is scaled in place rather than overwritten, so it must
        /// already hold a response. Fctrl is not read.
        /// </summary>
        public void PR_Controller(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fctrl, double ACFreq,
                                  double Kp_1H, double Ki_1H, double wrc_1H,
                                  double Ki_3H, double wrc_3H,
                                  double Ki_5H, double wrc_5H,
                                  double Ki_7H, double wrc_7H,
                                  double Ki_9H, double wrc_9H,
                                   double gain, double z0)
        {
            // Each harmonic's resonance in rad/s; for example, ACFreq = 50 puts wn_3H at 2π·150 ≈
            // 942.5.
            double wn_1H = 2 * pi * ACFreq * 1;
            double wn_3H = 2 * pi * ACFreq * 3;
            double wn_5H = 2 * pi * ACFreq * 5;
            double wn_7H = 2 * pi * ACFreq * 7;
            double wn_9H = 2 * pi * ACFreq * 9;
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                // At s = j·wn the denominator reduces to 2wrc·j·wn and the numerator to
                // Ki·2wrc·j·wn, so each resonant term equals exactly Ki there. wrc sets the width,
                // and with wrc = 0 the term is 0/0 at that point.
                System.Numerics.Complex Resp_1H = new System.Numerics.Complex(Kp_1H, 0.0) + (
                                                  System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(Ki_1H * 2 * wrc_1H, 0.0), s_value),
                                                  System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(new System.Numerics.Complex(2 * wrc_1H, 0.0), s_value) + new System.Numerics.Complex(wn_1H * wn_1H, 0.0)));

                System.Numerics.Complex Resp_3H = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(Ki_3H * 2 * wrc_3H, 0.0), s_value),
                                                  System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(new System.Numerics.Complex(2 * wrc_3H, 0.0), s_value) + new System.Numerics.Complex(wn_3H * wn_3H, 0.0));

                System.Numerics.Complex Resp_5H = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(Ki_5H * 2 * wrc_5H, 0.0), s_value),
                                                  System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(new System.Numerics.Complex(2 * wrc_5H, 0.0), s_value) + new System.Numerics.Complex(wn_5H * wn_5H, 0.0));

                System.Numerics.Complex Resp_7H = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(Ki_7H * 2 * wrc_7H, 0.0), s_value),
                                                  System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(new System.Numerics.Complex(2 * wrc_7H, 0.0), s_value) + new System.Numerics.Complex(wn_7H * wn_7H, 0.0));

                System.Numerics.Complex Resp_9H = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(Ki_9H * 2 * wrc_9H, 0.0), s_value),
                                                  System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(new System.Numerics.Complex(2 * wrc_9H, 0.0), s_value) + new System.Numerics.Complex(wn_9H * wn_9H, 0.0));

                // A PI term whose zero is 2π·z0, so z0 is taken in hertz here, while PI uses its
                // z0 directly.
                System.Numerics.Complex Gain = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(gain, 0.0), s_value + new System.Numerics.Complex(z0 * 2 * pi, 0.0)), s_value);

                // The ninth-harmonic term is added only when Ki_9H is non-zero. With Ki_9H = 0 its
                // numerator is zero, so both branches agree wherever its denominator is non-zero.
                if (Ki_9H == 0)
                {
                    Frequency_Response_Comp[i] = System.Numerics.Complex.Multiply(Frequency_Response_Comp[i], Resp_1H + Resp_3H + Resp_5H + Resp_7H + Gain);
                }
                else
                {
                    Frequency_Response_Comp[i] = System.Numerics.Complex.Multiply(Frequency_Response_Comp[i], Resp_1H + Resp_3H + Resp_5H + Resp_7H + Resp_9H + Gain);
                }
            }
        }
        #endregion

        #region Notch Filter

        /// <summary>
        /// Multiplies each existing entry by the square of (s^2 + 2c2·wn·s + wn^2)/(s^2 + 2c1·wn·s
        /// + wn^2), two identical notch stages with wn = 6.28·notch_freq. Far from wn each stage
        /// tends to 1, and where 2π·f equals wn it reduces to c2/c1. So c2 = 0.01 and c1 = 0.5 give
        /// 0.02 per stage and 0.0004 (about −68 dB) overall. Fctrl is not read.
        /// </summary>
        public void Notch_Filter(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fctrl, double c1, double c2, double notch_freq)
        {
            System.Numerics.Complex notch_freq_comp = new System.Numerics.Complex(6.28 * notch_freq, 0.0);

            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                System.Numerics.Complex Resp_notch = System.Numerics.Complex.Divide((System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(s_value, System.Numerics.Complex.Multiply(notch_freq_comp, new System.Numerics.Complex(2 * c2, 0.0))) + System.Numerics.Complex.Multiply(notch_freq_comp, notch_freq_comp)),
                                                (System.Numerics.Complex.Multiply(s_value, s_value) + System.Numerics.Complex.Multiply(s_value, System.Numerics.Complex.Multiply(notch_freq_comp, new System.Numerics.Complex(2 * c1, 0.0))) + System.Numerics.Complex.Multiply(notch_freq_comp, notch_freq_comp)));

                Frequency_Response_Comp[i] = System.Numerics.Complex.Multiply(Frequency_Response_Comp[i], System.Numerics.Complex.Multiply(Resp_notch, Resp_notch));
            }

        }
        #endregion

        #region PI
        /// <summary>
        /// Overwrites each entry with gain(s + z0)/s, taking z0 in rad/s as given; it sets no
        /// discrete coefficients and does not read Fctrl. The response tends to gain at high
        /// frequency and to gain·z0/s at low frequency.
        /// </summary>
        public void PI(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fctrl, double gain, double z0)
        {
            System.Numerics.Complex Fz1Comp = new System.Numerics.Complex(z0, 0.0);
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * pi * Freq_Array[i]);
                System.Numerics.Complex Resp_Comp = System.Numerics.Complex.Divide(System.Numerics.Complex.Multiply(new System.Numerics.Complex(gain, 0.0), (s_value + Fz1Comp)), s_value);


                Frequency_Response_Comp[i] = Resp_Comp;
            }
        }

        #endregion

        #region DCL_PI_C1
        /// <summary>
        /// Derives a discrete PI gain pair from gain and z0_rad: Ki = z0·gain·Ts and Kp = gain(1 −
        /// z0·Ts/2), then stores Ki as a ratio to Kp. Example: Fs = 100 kHz, z0_rad = 1000, gain =
        /// 2 give Ki = 0.02, Kp = 1.99 and DCL_Ki ≈ 0.01005. Only DCL_Kp and DCL_Ki change; A and B
        /// are untouched.
        /// </summary>
        public void compute_coeff_DCL_PI_C1(double Fs)
        {
            double Ts = 1 / Fs;
            this.DCL_Ki = (this.z0_rad) * this.gain * Ts;
            this.DCL_Kp = this.gain * (1 - (this.z0_rad) * Ts * 0.5);
            // This step must come after DCL_Kp is updated. DCL_Kp is zero when z0_rad equals 2Fs,
            // and double division then gives infinity or NaN.
            this.DCL_Ki = this.DCL_Ki / this.DCL_Kp;
        }


        /// <summary>
        /// Overwrites the array with the continuous PI gain(s + z0_rad)/s, then derives the DCL
        /// gains for sampling rate Fs.
        /// </summary>
        public void DCL_PI_C1_Comp(int array_length, double[] Freq_Array, System.Numerics.Complex[] Frequency_Response_Comp, double Fs)
        {
            System.Numerics.Complex Resp_Comp = new System.Numerics.Complex(0.0, 0.0);
            for (int i = 0; i < array_length; i++)
            {
                System.Numerics.Complex s_value = new System.Numerics.Complex(0.0, 2 * 3.14 * Freq_Array[i]);
                System.Numerics.Complex Fz1 = new System.Numerics.Complex(this.z0_rad, 0.0);
                System.Numerics.Complex Fgain = new System.Numerics.Complex(this.gain, 0.0);
                Resp_Comp = System.Numerics.Complex.Multiply(Fgain, (s_value + Fz1));
                Resp_Comp = System.Numerics.Complex.Divide(Resp_Comp, s_value);
                Frequency_Response_Comp[i] = Resp_Comp;
            }
            this.compute_coeff_DCL_PI_C1(Fs);
        }

        #endregion
    }
}
