/*
 * Computes a complex frequency response at each frequency point and writes it into
 * Freq_Response_Plant, using the Inverter's gains, filter values, timing values and mode flags.
 * For each frequency it builds s = j·2πf, a sensing gain chosen by SensingOption, a delay term and
 * the inverter, filter and grid impedances. It then combines them according to PLANT_MODE and
 * Tuning. Gi_Freq_Response is read only in the current-loop case, so it must be filled before that
 * case runs.
 */
using System.Numerics;

namespace Inverter_Model
{
    partial class Inverter
    {
        /// <summary>
        /// Entries whose PLANT_MODE and Tuning match no branch, such as mode 2 with Tuning 2, are
        /// left unchanged.
        /// </summary>
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant, Complex[] Gi_Freq_Response)
        {
              //Fill Grid Port impedance, grid impedance , Filter Impedance, Vout ratio 
            Complex ONE = new Complex(1, 0);
            for (int i = 0; i < array_length; i++)
            {
                Complex j_gain = new Complex(0, 2 * pi * Freq_Array[i]);
                // Stays zero for any other SensingOption, which makes every numerator below zero.
                Complex SDFM_gain = new Complex(0,0);

                if (SensingOption == 1)
                {                     
                    // First-order RC low-pass 1/(1 + s·Rfltr·Cfltr); where s·Rfltr·Cfltr = j its
                    // magnitude is 1/√2.
                    SDFM_gain = Complex.Divide(ONE, (Complex.Multiply(j_gain,(new Complex(Rfltr * Cfltr, 0)))) + ONE);
                }
                else if (SensingOption == 2)
                {
                    // Averaging filter over SDFM_OSR samples at SDFM_Freq, raised to
                    // SDFM_FltrOrder; at 0 Hz both parts are 0, so the quotient is NaN.
                    SDFM_gain = Complex.Pow(Complex.Divide(Complex.Multiply(new Complex(1 / SDFM_OSR, 0), (ONE - Complex.Exp(Complex.Multiply(-j_gain,new Complex(SDFM_OSR / SDFM_Freq, 0))))), (ONE - Complex.Exp(Complex.Multiply(-j_gain, new Complex(1 / SDFM_Freq, 0))))), SDFM_FltrOrder);
                }

                // Pure delay of Ts plus half a PWM period, e^(−s·(Ts + 0.5·Tpwm)).
                Complex DT = Complex.Exp(Complex.Multiply(-j_gain, (new Complex((Ts + 0.5 * Tpwm), 0))));
                Complex Zinv = (Complex.Multiply(j_gain, new Complex(Li, 0))) + new Complex(Ri, 0);
                Complex Zf = (Complex.Divide(ONE, (Complex.Multiply(j_gain, new Complex(Cf, 0))))) + new Complex(Rcf,0);
                Complex Zg = new Complex(ZL, 0);
                // Zf in parallel with the resistive grid ZL.
                Complex Zgp = Complex.Divide(Complex.Multiply(Zf, Zg), (Zf + Zg));

                if (PLANT_MODE == 1)
                {
                    if (Tuning == 1)
                    {
                        //Voltage loop for Zpp
                        Complex Num = Complex.Multiply(SDFM_gain, new Complex(Kii_gain, 0));  //numerator
                        Complex Den = Complex.Divide(Complex.Multiply(Zinv + Zgp, new Complex(Kvo_gain, 0)), DT);
                        Complex subsubtractionTerm = Complex.Multiply(new Complex(Kvo_gain, 0), (Complex.Multiply(SDFM_gain, Zgp)));
                        // Dividing by DT multiplies the first term by e^(+s·delay).
                        Complex Denominator = Complex.Divide(Num, (Den - subsubtractionTerm));
                        Freq_Response_Plant[i] = Denominator;
                    }
                    else if (Tuning == 2)
                    {
                        //Current loop for Zpp
                        
                        Complex NumNum = Complex.Multiply(Gi_Freq_Response[i], (Complex.Multiply(new Complex(Kvo_gain,0), SDFM_gain)));

                        Complex NumDen = Complex.Divide(Complex.Multiply(new Complex(Kvo_gain,0), (Complex.Divide(Zinv, Zgp) + ONE)), DT);
                        Complex NumSubTerm1 = Complex.Multiply(new Complex(Kvo_gain, 0), SDFM_gain);
                        Complex NumSubTerm2 = Complex.Divide(Complex.Multiply(new Complex(Kii_gain, 0), (Complex.Multiply(SDFM_gain, Gi_Freq_Response[i]))), Zgp);
                        Complex Numerator = Complex.Divide(NumNum, (NumDen - NumSubTerm1 + NumSubTerm2));
                        Freq_Response_Plant[i] = Numerator;
                        
                    }
                }
                else if (PLANT_MODE == 2)
                {
                    // Mode 2 replaces ZL with a series Lg–Rg grid impedance.
                    Complex Zg_total =  Complex.Multiply(j_gain, new Complex(Lg, 0)) + new Complex(Rg, 0);
                    // Parallel Zf‖Zg_total divided by (Zinv + Zf‖Zg_total)·Zg_total.
                    Complex Zf_Zg_vg2iinv = Complex.Divide(Complex.Divide(Complex.Multiply(Zf, Zg_total),(Zf + Zg_total)), ((Zinv +  Complex.Divide(Complex.Multiply(Zf, Zg_total),(Zf + Zg_total))) * Zg_total));
                    if (Tuning == 1)
                    {
                        // Kvo_gain of zero makes this result non-finite.
                        Complex gc_vt = Complex.Divide(Complex.Multiply(Complex.Multiply(Complex.Multiply(SDFM_gain, new Complex(Kii_gain, 0)), DT), Zf_Zg_vg2iinv), new Complex(Kvo_gain, 0));
                        Freq_Response_Plant[i] = gc_vt;
                    }
                    
                }


                
                
            }

            
        }
      
    }

}
