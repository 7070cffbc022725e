namespace ILPFC_Model
{
    using System;
    using System.IO;
    using System.Numerics;
    using System.Xml;
    using Newtonsoft.Json;

    internal partial class ILPFC
    {
        public double Fsw;              // Switching frequency (Hz)
        public double Fctrl;             // Control frequency (Hz)
        public double Vin;               // Minimum input peak voltage (V)
        public double Vout;              // Operating output voltage (V)
        public double Iout;              // Maximum output current (A)
        public double Pout;              // Maximum output power (VA)
        public double Vref_ADC;          // Voltage reference of the ADC (V)
        public double Vout_SenseMax;     // Maximum output voltage reference of the sensor (V)
        public double Vin_SenseMax;      // Maximum input peak voltage reference of the sensor (V)
        public double Il_SenseMax;       // Maximum inductor current reference of the sensor (A)
        public double L;                 // Boost inductance (H)
        public double DCR;               // Inductor resistance (Ohm)
        public double Celec;             // Output capacitor (F)
        public double ESRelec;           // Equivalent series resistance of the output capacitor (Ohm)
        public double Cfltr_a;           // High frequency capacitor of the filter (F)
        public double Cfltr_b;           // Lag capacitor of the filter (F)
        public double Cfltr_c;           // Lead capacitor of the filter (F)
        public double Kpwm;              // Sawtooth amplitude of the PWM
        public double ZL;                // Equivalent output resistance (Ohm)
        public double Ra;                // Output voltage sensor resistance (Ohm)
        public double Rb;                // Output voltage sensor resistance (Ohm)
        public double Rc;                // Input voltage sensor resistance (Ohm)
        public double Rd;                // Input voltage sensor resistance (Ohm)
        public double Re;                // Current sensor resistance (Ohm)
        public double Rf;                // Filter resistance (Ohm)
        public double Rcs;               // Adjust resistance (Ohm)
        public double lcf;               // Current loop compensator constant (H)
        public double Tuning;            // If this parameter is one, its not possible change Pout and Vout		(-) 
        public double Interleave;        // Choose interleave, 1 is for two-phases and 2 to three phases.		(-)
        public double Ks;                // Current sense gain (Adimensional)
        public double wp_fltr;           // Low-pass filter pole (rad/s)
        public double Tpwm;              // PWM period (s)
        public double Tcomp_dly;         // Computing delay (s)
        public double K_dcm;             // Parameter that define the Boost in DCM (Adimensional)
        public double M;                 // Boost gain (Adimensional)
        public double D_dcm;             // Boost duty cycle in DCM (Adimensional)
        public double w_clp_p_dcm;       // CLP cutoff frequency pole Boost DCM (rad/s)
        public double Kdcm;              // CLP gain Boost DCM (Adimensional)
        public double D2_dcm;            // Diode duty cycle (Adimensional)
        public double K_clp;             // CLP gain Boost DCM (Adimensional)
        public double w_clp_z;           // CLP cutoff frequency zero Boost DCM (rad/s)
        public double w_clp_p;           // CLP cutoff frequency pole Boost DCM (rad/s)
        public double Qw_clp_p;          // CPL quality factor due to the load resistor Boost DCM (Adimensional)
        public double RL;                // Output Boost load resistor (Ohm)
        public double re;                // Equivalent output resistance (Ohm)
        public double req;               // Boost efficiency (Adimensional)
        public double Gain_Gp;           // Gain Boost power stage (Adimensional)
        public double L_crit;            // Critical inductance (Adimensional)
        public double Vref2_ADC;
        public double Tsv;
        public double GridFreq;          // Grid frequency (Hz)
        public double c1;
        public double c2;
        public double Fsn;               // Frequency to be notched (Hz)
        public double Vbus_max;          // Maximum output voltage value of the double stage (V)
        public double Vin_max;           // Maximum output voltage sensor reference of the double stage (V)
        public double Vin_min;           // Minimum output voltage sensor reference of the double stage (V)
        public double Kf;
        public double Km;
        public double K;                 // Unknown (Adimensional)
        public double Kd_bus;            // Output voltage sense gain (V^-1)
        public double Io_bus;            // Current output of the double stage (A)
        public double ro;                // Equivalent ouput resistance of the double stage (Ohm)
        public double G_zo;              // Gain of the double stage (Adimensional)
        public double wn;                // Notch filter central frequency (rad/s)
        public double Tsn;               // Notch filter period (s)
        public double Rds;               // Drain-source resistance obtained by MOSFET Datasheet (Ohms)
        public double d;                 // Complement or Boost duty cycle operation (Adimensional)
        public double R;                 // PLL generic resistance (Ohm)
        public double Ts;                // Control period (s)
        public double LoadType;          // If its 1, load type is resistive
        public double pi = 3.14159265359; // Value of PI
        
        public ILPFC()
        {

        }

        public int Read_Plant(string xml_data_path)
        {
            // This becomes 1 on the first changed input and never goes back to 0 within the call.
            int dirty = 0;

            XmlDocument xml = new XmlDocument();  // XML type conversion
            xml.Load(xml_data_path);

            XmlNode node = xml.SelectSingleNode("/MODEL/PLANT/Fsw");
            // Each input is compared before it is overwritten, so the old value is the one from
            // the previous call.
            if (Fsw != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Fsw = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Fctrl = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Vin");
            if (Vin != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Vin = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Tuning");
            if (Tuning != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Tuning = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Vout");
            if (Vout != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Vout = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Iout");
            if (Iout != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Iout = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Pout");
            if (Pout != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Pout = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Vout_SenseMax");
            if (Vout_SenseMax != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Vout_SenseMax = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Vin_SenseMax");
            if (Vin_SenseMax != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Vin_SenseMax = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Il_SenseMax");
            if (Il_SenseMax != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Il_SenseMax = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Rcs");
            if (Rcs != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Rcs = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Ra");
            if (Ra != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Ra = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Rb");
            if (Rb != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Rb = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Rc");
            if (Rc != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Rc = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Rd");
            if (Rd != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Rd = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Re");
            if (Re != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Re = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Rf");
            if (Rf != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Rf = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/L");
            if (L != Convert.ToDouble(node.InnerText) * (Interleave == 2 ? 1.2 : 1))
                dirty = 1;
            L = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/DCR");
            if (DCR != Convert.ToDouble(node.InnerText))
                dirty = 1;
            DCR = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Celec");
            if (Celec != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Celec = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/ESRelec");
            if (ESRelec != Convert.ToDouble(node.InnerText))
                dirty = 1;
            ESRelec = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Kpwm");
            if (Kpwm != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Kpwm = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Cfltr_a");
            if (Cfltr_a != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Cfltr_a = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Cfltr_b");
            if (Cfltr_b != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Cfltr_b = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Cfltr_c");
            if (Cfltr_c != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Cfltr_c = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/lcf");
            if (lcf != Convert.ToDouble(node.InnerText))
                dirty = 1;
            lcf = Convert.ToDouble(node.InnerText);
            node = xml.SelectSingleNode("/MODEL/PLANT/Interleave");
            if (Interleave != Convert.ToDouble(node.InnerText))
                dirty = 1;
            Interleave = Convert.ToDouble(node.InnerText);

            node = xml.SelectSingleNode("/MODEL/PLANT/LoadType");
            if (LoadType != Convert.ToDouble(node.InnerText))
                dirty = 1;
            LoadType = Convert.ToDouble(node.InnerText);

            Compute_Dependent_Data();

            return dirty;
        }

        /// <summary>
        /// Reads the keys of Read_Plant from MODEL.PLANT of a project JSON; returns 1 when any
        /// value changed, else 0.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            int dirty = 0;
            dynamic plant = JsonConvert.DeserializeObject(File.ReadAllText(json_data_path));
            plant = plant.MODEL.PLANT;

            if (Fsw != Convert.ToDouble(plant.Fsw))
                dirty = 1;
            Fsw = Convert.ToDouble(plant.Fsw);
            if (Fctrl != Convert.ToDouble(plant.Fctrl))
                dirty = 1;
            Fctrl = Convert.ToDouble(plant.Fctrl);
            if (Vin != Convert.ToDouble(plant.Vin))
                dirty = 1;
            Vin = Convert.ToDouble(plant.Vin);
            if (Tuning != Convert.ToDouble(plant.Tuning))
                dirty = 1;
            Tuning = Convert.ToDouble(plant.Tuning);
            if (Vout != Convert.ToDouble(plant.Vout))
                dirty = 1;
            Vout = Convert.ToDouble(plant.Vout);
            if (Iout != Convert.ToDouble(plant.Iout))
                dirty = 1;
            Iout = Convert.ToDouble(plant.Iout);
            if (Pout != Convert.ToDouble(plant.Pout))
                dirty = 1;
            Pout = Convert.ToDouble(plant.Pout);
            if (Vout_SenseMax != Convert.ToDouble(plant.Vout_SenseMax))
                dirty = 1;
            Vout_SenseMax = Convert.ToDouble(plant.Vout_SenseMax);
            if (Vin_SenseMax != Convert.ToDouble(plant.Vin_SenseMax))
                dirty = 1;
            Vin_SenseMax = Convert.ToDouble(plant.Vin_SenseMax);
            if (Il_SenseMax != Convert.ToDouble(plant.Il_SenseMax))
                dirty = 1;
            Il_SenseMax = Convert.ToDouble(plant.Il_SenseMax);
            if (Rcs != Convert.ToDouble(plant.Rcs))
                dirty = 1;
            Rcs = Convert.ToDouble(plant.Rcs);
            if (Ra != Convert.ToDouble(plant.Ra))
                dirty = 1;
            Ra = Convert.ToDouble(plant.Ra);
            if (Rb != Convert.ToDouble(plant.Rb))
                dirty = 1;
            Rb = Convert.ToDouble(plant.Rb);
            if (Rc != Convert.ToDouble(plant.Rc))
                dirty = 1;
            Rc = Convert.ToDouble(plant.Rc);
            if (Rd != Convert.ToDouble(plant.Rd))
                dirty = 1;
            Rd = Convert.ToDouble(plant.Rd);
            if (Re != Convert.ToDouble(plant.Re))
                dirty = 1;
            Re = Convert.ToDouble(plant.Re);
            if (Rf != Convert.ToDouble(plant.Rf))
                dirty = 1;
            Rf = Convert.ToDouble(plant.Rf);
            if (L != Convert.ToDouble(plant.L) * (Interleave == 2 ? 1.2 : 1))
                dirty = 1;
            L = Convert.ToDouble(plant.L);
            if (DCR != Convert.ToDouble(plant.DCR))
                dirty = 1;
            DCR = Convert.ToDouble(plant.DCR);
            if (Celec != Convert.ToDouble(plant.Celec))
                dirty = 1;
            Celec = Convert.ToDouble(plant.Celec);
            if (ESRelec != Convert.ToDouble(plant.ESRelec))
                dirty = 1;
            ESRelec = Convert.ToDouble(plant.ESRelec);
            if (Kpwm != Convert.ToDouble(plant.Kpwm))
                dirty = 1;
            Kpwm = Convert.ToDouble(plant.Kpwm);
            if (Cfltr_a != Convert.ToDouble(plant.Cfltr_a))
                dirty = 1;
            Cfltr_a = Convert.ToDouble(plant.Cfltr_a);
            if (Cfltr_b != Convert.ToDouble(plant.Cfltr_b))
                dirty = 1;
            Cfltr_b = Convert.ToDouble(plant.Cfltr_b);
            if (Cfltr_c != Convert.ToDouble(plant.Cfltr_c))
                dirty = 1;
            Cfltr_c = Convert.ToDouble(plant.Cfltr_c);
            if (lcf != Convert.ToDouble(plant.lcf))
                dirty = 1;
            lcf = Convert.ToDouble(plant.lcf);
            if (Interleave != Convert.ToDouble(plant.Interleave))
                dirty = 1;
            Interleave = Convert.ToDouble(plant.Interleave);
            if (LoadType != Convert.ToDouble(plant.LoadType))
                dirty = 1;
            LoadType = Convert.ToDouble(plant.LoadType);

            Compute_Dependent_Data();

            return dirty;
        }

        private void Compute_Dependent_Data()
        {
            // This is assigned rather than read from the file, so it never affects the returned
            // flag. Ks, Vbus_max and Vin_max all depend on it.
            Vref_ADC = 3.3; // Voltage reference of the ADC (V) [Academic Limitation] 
            // This runs after the dirty check and after the assignment from the file, so the check
            // scales the file's L by the stored Interleave. Because L is reloaded on every call,
            // the factor is applied once per read. For example, 1 mH becomes 1.2 mH. Every later
            // use of L (K_dcm, Kdcm, w_clp_p, Qw_clp_p, L_crit) sees the scaled value.
            if (Interleave == 2)
            {
                L = L * 1.2;
            }
            K = 1; //K parameter [Academic Limitation]
            // When Tuning is 1, ZL is always positive whatever LoadType says. Otherwise a LoadType
            // other than 1 gives a negative ZL, and that sign flows into K_dcm, K_clp, w_clp_z,
            // Qw_clp_p, L_crit and G_zo. For example, Vout = 400 and Pout = 1000 give ZL = 160, or
            // -160.
            if (Tuning == 1)
            {
                ZL = Vout * Vout / Pout;  // Output impedance
            }
            else
            {
                if (LoadType == 1)        // Resistive
                    ZL = Vout * Vout / Pout;  // Output impedance whit positive sign
                else                      // Non linear
                    ZL = -Vout * Vout / Pout; // Output impedance whit negative sign
            }
            // Pout = 0 makes ZL infinite rather than throwing, because this is double division.
            Ks = Rcs * Rf / (Vref_ADC * Re);	// Current sensor gain
            wp_fltr = 1 / (Rf * Cfltr_b);      // Filter pole
            Ts = 1 / Fctrl;                    // Control period
            Tpwm = 1 / Fsw;                    // PWM period
            // The delay is half a PWM period. For example, Fsw = 100 kHz gives Tpwm = 10 us and
            // Tcomp_dly = 5 us.
            Tcomp_dly = 0.5 * Tpwm;            // Computational delay
            // For example, Vin = 100 and Vout = 400 give d = 0.75 and M = 4. If Vin exceeds Vout,
            // d becomes negative and M - 1 becomes negative.
            d = 1 - Vin / Vout;               // Duty cycle
            K_dcm = 2 * L / (ZL * Ts);        // "K" DCM [Academic limitation]
            M = Vout / Vin;               // DC Gain
            // With a positive ZL, the square root is real only when M >= 1. A negative product,
            // from a negative ZL or from M < 1, yields NaN. That NaN then propagates into
            // w_clp_p_dcm, Kdcm and D2_dcm.
            D_dcm = Math.Sqrt(K_dcm * M * (M - 1));       // Duty cycle whit boost in DCM
            // This must follow D_dcm, which it divides by. Kdcm in turn depends on this pole, so
            // the order of these three lines matters.
            w_clp_p_dcm = 2 * (Vout - Vin) / (D_dcm * Ts * Vin);	// CLP pole 
            Kdcm = 2 * Vout / (w_clp_p_dcm * L);       // CLP gain
            // When Vin equals Vout, M - 1 is 0 and this divides by zero, giving Infinity or NaN.
            D2_dcm = D_dcm / (M - 1);                     // Diod conduct duty cycle
            // K_clp, w_clp_p, Qw_clp_p, req and Gain_Gp all use (1 - d), which equals Vin / Vout.
            // For example, 100 V in and 400 V out give 0.25, so (1 - d)^2 = 0.0625.
            K_clp = 2 * Vout / (ZL * (1 - d) * (1 - d));
            w_clp_z = 2 / (ZL * Celec);                  // CLP cutoff frequency zero
            w_clp_p = (1 - d) / Math.Sqrt(L * Celec);
            Qw_clp_p = (1 - d) * (1 - d) * ZL / L;
            // RL always uses the positive form of Vout^2 / Pout, independent of Tuning and
            // LoadType, unlike ZL.
            RL = Vout * Vout / Pout;                    // Internal resistence
            // This is the parallel combination of ESRelec and RL. For example, 0.1 Ohm in parallel
            // with 160 Ohm gives about 0.0999 Ohm.
            re = ESRelec * RL / (ESRelec + RL);           // Equivalent output impedance
            req = (DCR / (RL * (1 - d) * (1 - d))) + ((re * d) / (RL * (1 - d))); // Boost efficience
            Gain_Gp = Vout / ((RL) * (1 - d) * (1 + req));
            // The three-phase case uses twice the two-phase value. For example, ZL = 160, d = 0.75
            // and Tpwm = 10 us give 0.5 * 160 * 0.75 * 0.0625 * 1e-5 = 37.5 uH for two phases. For
            // any other Interleave value, L_crit keeps the value it had before this call.
            if (Interleave == 1) L_crit = 0.5 * ZL * d * (1 - d) * (1 - d) * Tpwm;
            else if (Interleave == 2) L_crit = ZL * d * (1 - d) * (1 - d) * Tpwm;
            Tsv = 1 / Fsw;
            // These sensor scalings are fixed constants scaled by Vref_ADC and are not read from
            // the file. With 3.3 V, Vbus_max = 508.2 V and Vin_max is about 402.1 V.
            Vbus_max = Vref_ADC * 154;
            Vin_max = 871.15 * Vref_ADC / 7.15;
            Kf = 1 / Vin_max;
            Vin_min = 80;
            // Km equals Vin_max / Vin_min, about 5.03 with the constants above.
            Km = 1 / (Kf * Vin_min);
            Kd_bus = 1 / Vbus_max;
            Io_bus = Pout / Vout;
            // Io_bus is Pout / Vout, so ro reduces to Vout^2 / Pout, the same magnitude as ZL.
            // With a positive ZL, G_zo is 2 / ro. With a negative ZL, the numerator cancels to 0.
            ro = Vout / Io_bus;
            G_zo = (ZL + ro) / (ZL * ro);
            // This is twice the grid frequency in rad/s. For example, GridFreq = 50 Hz gives about
            // 628.3 rad/s. GridFreq and Fsn are not loaded here, so they keep whatever value they
            // already hold. If either is 0, wn is 0 and Tsn is Infinity.
            wn = 2 * pi * 2 * GridFreq;
            Tsn = 1 / Fsn;
        }
    }

}
