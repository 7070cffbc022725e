/*
 * Computes the buck converter's control-to-output frequency response into Freq_Response_Plant, one
 * point per entry of Freq_Array. Each point multiplies the LC output stage, a first-order sense
 * filter, the feedback and PWM gains and a sampling delay, all taken from class fields. Both
 * arrays must hold at least array_length entries.
 */
using System.Windows;
using System.Windows.Controls;
using Abt.Controls.SciChart;
using System.Numerics;
using Newtonsoft.Json;
namespace Buck_Model
{
    partial class Buck
    {
        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
            double pi = 3.14159265359;

	
		    Complex one   = new Complex(1,0);
		

	
	
		    for(int i = 0; i<array_length ; i++)
		    {	
		
                Complex jw = new Complex(0,2*pi*Freq_Array[i]);
			
			    Complex Tfltr = new Complex(Rfltr_a*Cfltr_a,0);
			    // First-order low-pass 1/(1+jwRC); at w = 1/(Rfltr_a*Cfltr_a) its magnitude is
			    // 1/sqrt2.
			    Complex Fltr=Complex.Divide(one,Complex.Multiply(jw,Tfltr)+one);
	
	
	
			    Complex         R_Out  = new Complex(Vout/Iout,0);
	
			    Complex   C2 = new Complex(Ccer,0);	
			    Complex  R2 = new Complex(ESRcer*Ccer,0);
			    Complex  L2 = new Complex(ESLcer*Ccer,0);

			    Complex        C3        = new Complex(Celec,0);
			    Complex       R3        = new Complex(ESRelec*Celec,0);
			    Complex       L3        = new Complex(ESLelec*Celec,0);
			    // Scaling ESL and ESR by the capacitance means dividing by jwC yields jwESL + ESR
			    // + 1/(jwC), a real capacitor's series impedance.
			    Complex Zout  = (Complex.Multiply(jw,Complex.Multiply(jw,L2)) + Complex.Multiply(jw,R2) + one) / (Complex.Multiply(jw,C2));
			    Complex Zload = (Complex.Multiply(jw,Complex.Multiply(jw,L3)) + Complex.Multiply(jw,R3) + one) / (Complex.Multiply(jw,C3));

	
	
			    Complex Zpar1 = Complex.Divide(one,Zout) + Complex.Divide(one,Zload);


                Complex Zpar2 = (Zpar1) + (Complex.Divide(one, R_Out));

                // Summing both capacitor admittances and the load's 1/(Vout/Iout), then inverting,
                // gives their parallel impedance.
                Complex Zpar22 = Complex.Divide(one, Zpar2);

                Complex        L = new Complex(this.L,0);	
			    Complex       R = new Complex(this.R,0);
			    Complex Inductor = (Complex.Multiply(jw,L) + R);

                Complex Ratio = Complex.Divide(Inductor, Zpar22);


                Complex Vin1 = new Complex(Vin, 0);
                // Divider Vin*Zpar/(Zpar+Zind) of the inductor against the output network.
                Complex Gvd = Complex.Divide(Vin1, one + Ratio);

                Complex Kfd = new Complex(Kfdbk,0);
                Complex Kpw = new Complex(Kpwm,0);


                Complex Tdelay = new Complex(1.0/Fctrl,0);
                Tdelay=Complex.Multiply(Tdelay,jw);

                // (1-e^(-sT))/(sT) with T one control period.
                Complex De = Complex.Divide(one - (Complex.Divide(one, Complex.Exp(Tdelay))), Tdelay);


                Freq_Response_Plant[i] = Complex.Multiply(Complex.Multiply(Gvd, Complex.Multiply(Fltr, Complex.Multiply(Kfd,Kpw))), De);

            }
        }
    }
}
