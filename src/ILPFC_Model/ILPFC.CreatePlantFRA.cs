/*
 * Computes a complex plant frequency response at each listed frequency and writes it into the
 * caller's array. The Tuning field picks the model. With 1, the inductor value against L_crit
 * selects a DCM or CCM transfer function, which is then multiplied by the input filter term, a
 * zero-order hold over Ts and gains Ks and K. With 2, a capacitor-and-G_zo response is divided by
 * gains and multiplied by a hold over Tsv and Kd_bus.
 */
using System.Numerics;

namespace ILPFC_Model
{
    partial class ILPFC
    {
        /// <summary>
        /// Only the first array_length entries are read and written, so both arrays must hold at
        /// least that many. Results go into Freq_Response_Plant in place.
        /// </summary>
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
            Complex one = new Complex(1,0);
            for (int i = 0; i < array_length; i++)
            {
                // j is s evaluated at angular frequency 2·pi·f. A zero frequency makes j zero, so
                // each zero-order-hold division below becomes 0/0 and gives NaN.
                Complex j = new Complex(0, 2 * pi * Freq_Array[i]);
                // Both the DCM and CCM branches overwrite this starting zero.
                Complex ILPFC_Plant_pa = new Complex(0, 0);


                /* Input filter and conduction losses */
                Complex ILPFC_Plant_other = Complex.Divide(one, (Complex.Divide(j, wp_fltr) + one));

                // A Tuning value other than 1 or 2 leaves Freq_Response_Plant[i] unchanged.
                if (Tuning == 1)
                {
                    

                    // An L equal to L_crit takes the CCM branch.
                    if (L < L_crit) /* DCM */
                    {
                        /* Part d to o */
                        Complex DCM_ku = Complex.Divide(Kdcm, (Complex.Divide(j, w_clp_p_dcm) + one));
                        // exp(-s/(2·Fsw)) has magnitude 1 and phase -ω/(2·Fsw). For example, at ω
                        // = π·Fsw the phase is -π/2.
                        Complex Kd_dcm = Complex.Exp(Complex.Divide(-j, (2 * Fsw)));
                        ILPFC_Plant_pa = Complex.Multiply(DCM_ku, Kd_dcm);
                    }
                    else /* CCM */
                    {
                        /* Part 1 */
                        Complex G_ii_part_1 = Complex.Multiply(L,j) + DCR;
                        /* Part 2 */
                        // Real-valued, so it is a constant gain and not frequency dependent.
                        Complex R_zp = new Complex(lcf*Celec,0);
                        // j·j equals -ω², so this numerator term is the real value -lcf·Celec·ω².
                        Complex Gedes_zp_n = Complex.Multiply(R_zp, Complex.Multiply(j,j));
                        Complex Gedes_zp_d = new Complex(ESRelec * Celec, 0);
                        Complex Gedes_zp = Complex.Multiply(Gedes_zp_d, j);
                        // Dividing (lcf·Celec·s² + ESRelec·Celec·s + 1) by Celec·s gives lcf·s +
                        // ESRelec + 1/(Celec·s), a series branch of lcf, ESRelec and Celec.
                        Complex Z_p_in = Complex.Divide((Gedes_zp_n + Gedes_zp + one), Complex.Multiply(Celec, j));
                        /* Part 3 */
                        // Load and capacitor impedances combined in parallel.
                        Complex G_ii_part_3 = Complex.Divide(Complex.Multiply(ZL, Z_p_in), ZL + Z_p_in);

                        /* Part 4 */
                        Complex G_ii_part_4 = Complex.Multiply(Complex.Multiply(re, d), one - d) + (G_ii_part_1) + Complex.Multiply(Complex.Multiply(one - d, one - d), G_ii_part_3);

                        /* Part 5 */
                        Complex G_ii_part_5 = Complex.Multiply(one - d, G_ii_part_3) + Complex.Multiply((2 * d - one), re) + Complex.Multiply(Complex.Multiply(RL, (one - d)), (one + req));

                        /* Part 6 & 7 */
                        Complex Kd_ccm = Complex.Multiply(Gain_Gp, Complex.Divide(G_ii_part_5, G_ii_part_4));

                        /* Part 8 */
                        Complex Kd_ccm_del = Complex.Exp(Complex.Divide(-j, (2 * Fsw)));

                        /* Ku_Kd_part_1 */
                        ILPFC_Plant_pa = Complex.Multiply(Kd_ccm, Kd_ccm_del);
                        
                    }
                    /** Charge on Co - Ico_Ic **/
                    Complex Ic_ico_Frac_1 = Complex.Multiply(ILPFC_Plant_pa, ILPFC_Plant_other);

                    /* Zero order hold of the sampling period */

                    Complex Ic_ico_Frac_2 = Complex.Divide((one - Complex.Exp(Complex.Multiply(-j, Ts))), Complex.Multiply(j, Ts));

                    /* Multiply by charge on Cout */
                    Complex Ic_ico_Frac_3 = Complex.Multiply(Ic_ico_Frac_1, Ic_ico_Frac_2);

                    /* Put final values */
                    Freq_Response_Plant[i] = Ic_ico_Frac_3 * Ks * K;
                }
                else if (Tuning == 2)
                {
                    /* calculate Vout/Icap - Fm */
                    Complex Fm_vout = Complex.Divide(one, Complex.Multiply(Celec, j) + G_zo);
                    /* divide by prefactors - encompasses sensor filter, etc Fm/Gain - Hio_Fm */
                    Complex Hio_Fm_vout = Fm_vout / (Km * Kf * Ks * Vout);

                    /* Multiply by PWM zero order hold */

                    Complex H_pwm_Fm_vout = (1 - Complex.Exp(Complex.Multiply(-j, Tsv))) / Complex.Multiply(j, Tsv);

                    /* Lambda pwm Hio_Fm */

                    Complex lamda_Fm_vout = Complex.Multiply(Hio_Fm_vout, H_pwm_Fm_vout);

                    /* Multiply by M */

                    Complex Freq_Response_Plant_vout_vo = Complex.Multiply(lamda_Fm_vout, Kd_bus);

                    // Unlike the Tuning 1 result, Ks enters here as a divisor inside Hio_Fm_vout
                    // rather than as a final multiplier.
                    Freq_Response_Plant[i] = Freq_Response_Plant_vout_vo;
                }
            }
        }
    }
}
