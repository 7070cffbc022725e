/*
 * Loads a converter's plant parameters from an XML model file into public fields and derives
 * gains, load impedance and timing values from them. Read_Plant reads each child of /MODEL/PLANT
 * in turn, notes whether the new value differs from the field's current one, then overwrites it.
 * The derived fields are computed only after all reads, so they reflect the file just loaded.
 */
using System;
using System.Xml;

namespace QualeDex
{
    partial class WELLENIX_CCM_PFC
    {
        //Global Analog Blocks Parameter
        public double Fsw = 0, Ts = 0;
        public double Fctrl = 0, Interleaving = 0;
        public double Vin = 0, Vout = 0, Pout = 0;
        public double Vref_ADC=0;
        public double Vout_SenseMax = 0;
        public double Vin_SenseMax = 0;
        public double I_SenseMax = 0;
        /// <summary>
        /// Cfltr has no initializer but, as a field, still starts at 0 like the others.
        /// </summary>
        public double Li = 0, Ri = 0, Cf = 0, Rcf=0, Rfltr=0, Cfltr;

        //Global Digital Block Parameter
        public double pi = 3.14159265359;
        public double Tuning;
        public double wp_fltr;

        //Further Parameter
        public double ZL, Tpwm, Tcomp_dly, Kvo_gain, Kii_gain;

        public WELLENIX_CCM_PFC()
        {

        }

        /// <summary>
        /// Returns 1 if any of the sixteen values read from the file differs from what the object
        /// held before, else 0. On a new instance every field is 0, so the first call returns 1
        /// unless every value in the file is zero.
        /// </summary>
        public int Read_Plant(string xml_data_path)
        {
            int xml_update = 0;

            XmlDocument loader_data = new XmlDocument();
            // Load throws on a missing file or malformed XML before any field is changed.
            loader_data.Load(xml_data_path);

            XmlNode node = loader_data.SelectSingleNode("/MODEL/PLANT/Fsw");
            // The exact double comparison runs before the assignment so that it sees the old
            // value. If the node is absent, SelectSingleNode returns null and reading InnerText
            // throws.
            if (Fsw != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Fsw = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Fctrl = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Interleaving");
            if (Interleaving != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Interleaving = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Vin");
            if (Vin != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Vin = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Tuning");
            if (Tuning != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Tuning = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Vout");
            if (Vout != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Vout = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Pout");
            if (Pout != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Pout = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Vout_SenseMax");
            if (Vout_SenseMax != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Vout_SenseMax = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Vin_SenseMax");
            if (Vin_SenseMax != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Vin_SenseMax = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/I_SenseMax");
            if (I_SenseMax != Convert.ToDouble(node.InnerText)) xml_update = 1;
            I_SenseMax = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Rfltr");
            if (Rfltr != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Rfltr = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Li");
            if (Li != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Li = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Ri");
            if (Ri != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Ri = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Cf");
            if (Cf != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Cf = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Rcf");
            if (Rcf != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Rcf = Convert.ToDouble(node.InnerText);

            node = loader_data.SelectSingleNode("/MODEL/PLANT/Cfltr");
            if (Cfltr != Convert.ToDouble(node.InnerText)) xml_update = 1;
            Cfltr = Convert.ToDouble(node.InnerText);

            // The ADC reference is fixed here, not read from the file.
            Vref_ADC = 3.3;

            // Example: a Vout_SenseMax of 500 gives Kvo_gain 0.002. A zero sense maximum gives
            // infinity under double division, not an exception.
            Kvo_gain = 1.0 / Vout_SenseMax;
            Kii_gain = 1.0 / I_SenseMax;
            // Example: Vout 400 and Pout 800 give ZL = 160000 / 800 = 200.
            ZL = (Vout * Vout) / (Pout);
            wp_fltr = 1;

            // Example: Fctrl 20000 gives Ts = 50e-6, and Fsw 100000 gives Tpwm = 10e-6 and
            // Tcomp_dly = 5e-6.
            Ts = 1 / (Fctrl);
            Tpwm = 1 / (Fsw);
            Tcomp_dly = 0.5 * Tpwm;

            return xml_update;
        }

    }

}
