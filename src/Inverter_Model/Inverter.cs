/*
 * Holds an inverter plant's operating values, sensing ranges, passive components and per-harmonic
 * controller gains as public fields, loads them from the MODEL/PLANT section of an XML or JSON
 * project file, and derives periods, sensor gains, load impedance and harmonic angular frequencies
 * from them. Both readers follow the same sequence: compare each incoming value with the current
 * field, store it, call Compute_Dependent_Data once the general keys are in, and only then read
 * the keys used when PLANT_MODE is 2. The returned flag tells a caller whether anything differs
 * from the previous load; since fields start at zero, a first load of nonzero data reports a
 * change.
 */
using System;
using System.IO;
using System.Xml;
using System.Numerics;
using Newtonsoft.Json;


namespace Inverter_Model
{
    partial class Inverter
    {
        /// <summary>
        /// Fsw and Fctrl are read from the file and become the periods Tpwm and Ts; Ts itself has
        /// no file key and is overwritten on every read that reaches Compute_Dependent_Data.
        /// </summary>
        public double Fsw;
        public double Ts;
        public double Fctrl;
        /// <summary>
        /// Vin is read in every mode, and in PLANT_MODE 2 its reciprocal also replaces Kvo_gain.
        /// </summary>
        public double Vin;
        public double Vout;
        /// <summary>
        /// Pout divides Vout squared to give ZL; a zero Pout makes ZL infinite rather than
        /// throwing, because the division is on doubles.
        /// </summary>
        public double Pout;
        /// <summary>
        /// Vref_ADC is not read from the file; Compute_Dependent_Data sets it to 3.3 on each load.
        /// </summary>
        public double Vref_ADC;
        /// <summary>
        /// Vout_SenseMax and I_SenseMax are full-scale sensing values whose reciprocals become
        /// Kvo_gain and Kii_gain.
        /// </summary>
        public double Vout_SenseMax;
        public double I_SenseMax;
        /// <summary>
        /// Li, Ri, Cf, Rcf, Cfltr and Rfltr are read on every load, whatever PLANT_MODE is.
        /// </summary>
        public double Li;
        public double Ri;
        /// <summary>
        /// Lg and Rg are loaded only when PLANT_MODE is 2, Rg from the DCR_Lg key; in any other
        /// mode they keep whatever value they held before.
        /// </summary>
        public double Lg;
        public double Rg;
        public double Cf;
        public double Rcf;
        /// <summary>
        /// The notch fields are also mode-2 only; notch_freq is filled from the lcl_res_freq key,
        /// not a key of its own name.
        /// </summary>
        public double notch_c1;
        public double notch_c2;
        public double notch_freq;
        public double Cfltr;
        public double Kpwm;
        /// <summary>
        /// ZL is derived, never read: Vout squared over Pout.
        /// </summary>
        public double ZL;
        public double Rfltr;
        public double Tuning;

        /// <summary>
        /// SensingOption and PLANT_MODE are stored as doubles; PLANT_MODE is compared exactly with
        /// 2 to decide whether the extra keys are read.
        /// </summary>
        public double SensingOption;
        /// <summary>
        /// wp_fltr, Tpwm and Tcomp_dly are all derived; wp_fltr is fixed at 1.
        /// </summary>
        public double wp_fltr;
        public double Tpwm;
        public double Tcomp_dly;

        /// <summary>
        /// Kvo_gain has two sources: Compute_Dependent_Data sets 1/Vout_SenseMax, and in PLANT_MODE
        /// 2 the later mode-2 block replaces it with 1/Vin.
        /// </summary>
        public double Kvo_gain;
        public double Kii_gain;

        /// <summary>
        /// ACFreq comes from the AC_Freq key and scales all five wo_ fields.
        /// </summary>
        public double ACFreq;
        /// <summary>
        /// Voltage-loop gains for the fundamental and harmonics 3, 5 and 7 are read in every mode.
        /// </summary>
        public double KpV_1H, KiV_1H, wrcV_1H;
        public double KiV_3H, wrcV_3H;
        public double KiV_5H, wrcV_5H;
        public double KiV_7H, wrcV_7H;
        public double KiV_9H, wrcV_9H;
        /// <summary>
        /// PI_gain and z0_freq are read only in PLANT_MODE 2.
        /// </summary>
        public double PI_gain, z0_freq;
        /// <summary>
        /// Current-loop gains for harmonics 1 through 9 are read only in PLANT_MODE 2.
        /// </summary>
        public double KpI_1H, KiI_1H, wrcI_1H;
        public double KiI_3H, wrcI_3H;
        public double KiI_5H, wrcI_5H;
        public double KiI_7H, wrcI_7H;
        public double KiI_9H, wrcI_9H;
        /// <summary>
        /// Each wo_ field is 2·pi·ACFreq times its harmonic number, recomputed on every load.
        /// </summary>
        public double wo_1H, wo_3H, wo_5H, wo_7H, wo_9H;
        public double PLANT_MODE;

        /// <summary>
        /// The sigma-delta fields are read from the SDFMFltrOrder, SDFMOSR and SDFMCLKFREQ keys,
        /// which differ from the field names.
        /// </summary>
        public double SDFM_FltrOrder;
        public double SDFM_OSR;
        public double SDFM_Freq;
        
        /// <summary>
        /// All wo_ values use this public, writable field rather than Math.PI; it matches Math.PI
        /// to eleven decimal places, and assigning it changes the harmonic frequencies on the next
        /// load.
        /// </summary>
        public double pi = 3.14159265359;

        //constructor
        public Inverter()
        {            
        }

        //Functions
        public int Read_Plant(string xml_data_path)
        {
            // Stays 0 unless some newly read value differs exactly from the field it replaces, so
            // reloading an unchanged file returns 0.
            int data_changed_flag=0;

            XmlDocument myXML = new XmlDocument();
            // With no resolver the loader does not fetch external resources such as DTDs
            // referenced by the file.
            myXML.XmlResolver = null;
            // A missing file or malformed XML throws here, before any field has been changed.
            myXML.Load(xml_data_path);

            // If an element is absent, SelectSingleNode returns null and the following InnerText
            // access throws NullReferenceException; fields assigned before that point keep their
            // new values, and Compute_Dependent_Data may not have run.
            XmlNode xml_node;

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Fsw");
            if (Fsw != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Fsw = Convert.ToDouble(xml_node.InnerText);


            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Fctrl = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Vin");
            if (Vin != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Vin = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Tuning");
            if (Tuning != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Tuning = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Vout");
            if (Vout != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Vout = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Pout");
            if (Pout != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Pout = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Vout_SenseMax");
            if (Vout_SenseMax != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Vout_SenseMax = Convert.ToDouble(xml_node.InnerText);
         

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/I_SenseMax");
            if (I_SenseMax != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            I_SenseMax = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Rfltr");
            if (Rfltr != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Rfltr = Convert.ToDouble(xml_node.InnerText);


            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Li");
            if (Li != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Li = Convert.ToDouble(xml_node.InnerText);


            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Ri");
            if (Ri != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Ri = Convert.ToDouble(xml_node.InnerText);

            

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Cf");
            if (Cf != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Cf = Convert.ToDouble(xml_node.InnerText);


            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Rcf");
            if (Rcf != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Rcf = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Cfltr");
            if (Cfltr != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            Cfltr = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/SensingOption");
            if (SensingOption != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            SensingOption = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/PLANT_MODE");
            if (PLANT_MODE != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            PLANT_MODE = Convert.ToDouble(xml_node.InnerText);

            // The element is AC_Freq while the field is ACFreq.
            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/AC_Freq");
            if (ACFreq != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            ACFreq = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KpV_1H");
            if (KpV_1H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            KpV_1H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiV_1H");
            if (KiV_1H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            KiV_1H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcV_1H");
            if (wrcV_1H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            wrcV_1H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiV_3H");
            if (KiV_3H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            KiV_3H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcV_3H");
            if (wrcV_3H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            wrcV_3H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiV_5H");
            if (KiV_5H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            KiV_5H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcV_5H");
            if (wrcV_5H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            wrcV_5H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiV_7H");
            if (KiV_7H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            KiV_7H = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcV_7H");
            if (wrcV_7H != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            wrcV_7H = Convert.ToDouble(xml_node.InnerText);


            //Sigma Delta Parameters
            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/SDFMFltrOrder");
            // The three SDFM elements use names without underscores and map onto the SDFM_ fields.
            if (SDFM_FltrOrder != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            SDFM_FltrOrder = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/SDFMOSR");
            if (SDFM_OSR != Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            SDFM_OSR = Convert.ToDouble(xml_node.InnerText);

            xml_node = myXML.SelectSingleNode("/MODEL/PLANT/SDFMCLKFREQ");
            if (SDFM_Freq!= Convert.ToDouble(xml_node.InnerText))
                data_changed_flag = 1;
            SDFM_Freq = Convert.ToDouble(xml_node.InnerText);




            // Runs after every general key is stored, so derived values use the new inputs, and
            // before the mode-2 block, so that block's Kvo_gain assignment is the one that
            // remains.
            Compute_Dependent_Data();
            // Exact double comparison: 2 or 2.0 selects the block, 2.5 does not. Outside mode 2
            // these keys are neither read nor compared, so they cannot raise the flag and may be
            // absent from the file.
            if (PLANT_MODE==2)
            {
                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/Lg");
                if (Lg != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                Lg = Convert.ToDouble(xml_node.InnerText);

                // Rg is filled from the DCR_Lg element.
                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/DCR_Lg");
                if (Rg != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                Rg = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/notch_c1");
                if (notch_c1 != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                notch_c1 = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/notch_c2");
                if (notch_c2 != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                notch_c2 = Convert.ToDouble(xml_node.InnerText);

                // notch_freq is filled from the lcl_res_freq element.
                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/lcl_res_freq");
                if (notch_freq != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                notch_freq = Convert.ToDouble(xml_node.InnerText);


              

                // The current-loop gains are compared and flagged like the voltage-loop ones
                // above.
                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KpI_1H");
                if (KpI_1H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KpI_1H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiI_1H");
                if (KiI_1H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KiI_1H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcI_1H");
                if (wrcI_1H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                wrcI_1H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiI_3H");
                if (KiI_3H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KiI_3H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcI_3H");
                if (wrcI_3H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                wrcI_3H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiI_5H");
                if (KiI_5H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KiI_5H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcI_5H");
                if (wrcI_5H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                wrcI_5H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiI_7H");
                if (KiI_7H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KiI_7H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcI_7H");
                if (wrcI_7H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                wrcI_7H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/KiI_9H");
                if (KiI_9H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                KiI_9H = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/wrcI_9H");
                if (wrcI_9H != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                wrcI_9H = Convert.ToDouble(xml_node.InnerText);



                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/PI_gain");
                if (PI_gain != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                PI_gain = Convert.ToDouble(xml_node.InnerText);

                xml_node = myXML.SelectSingleNode("/MODEL/PLANT/z0_freq");
                if (z0_freq != Convert.ToDouble(xml_node.InnerText))
                    data_changed_flag = 1;
                z0_freq = Convert.ToDouble(xml_node.InnerText);

             



                // Replaces the 1/Vout_SenseMax value set by Compute_Dependent_Data; for example
                // Vin 400 gives 0.0025. A zero Vin gives infinity, not an exception.
                Kvo_gain = 1.0 / Vin;
            }


            // Returns 1 when at least one compared value changed, else 0; derived fields are not
            // compared.
            return data_changed_flag;
        }

        /// <summary>
        /// Reads the keys of Read_Plant from MODEL.PLANT of a project JSON, those of PLANT_MODE 2
        /// only in that mode; returns 1 when any value changed, else 0.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            // Same meaning as in Read_Plant: exact comparison of each read value against the field
            // it replaces.
            int data_changed_flag = 0;
            // The whole file is read as text and parsed by Newtonsoft.Json into a dynamic object,
            // so key names are resolved only at run time and a misspelled key still compiles.
            dynamic plant = JsonConvert.DeserializeObject(File.ReadAllText(json_data_path));
            // Rebinds plant to the PLANT object so that every key below is looked up inside
            // MODEL.PLANT.
            plant = plant.MODEL.PLANT;

            // Same keys, order and compare-then-assign pattern as Read_Plant, so an XML and a JSON
            // project holding the same values leave the same fields.
            if (Fsw != Convert.ToDouble(plant.Fsw))
                data_changed_flag = 1;
            Fsw = Convert.ToDouble(plant.Fsw);
            if (Fctrl != Convert.ToDouble(plant.Fctrl))
                data_changed_flag = 1;
            Fctrl = Convert.ToDouble(plant.Fctrl);
            if (Vin != Convert.ToDouble(plant.Vin))
                data_changed_flag = 1;
            Vin = Convert.ToDouble(plant.Vin);
            if (Tuning != Convert.ToDouble(plant.Tuning))
                data_changed_flag = 1;
            Tuning = Convert.ToDouble(plant.Tuning);
            if (Vout != Convert.ToDouble(plant.Vout))
                data_changed_flag = 1;
            Vout = Convert.ToDouble(plant.Vout);
            if (Pout != Convert.ToDouble(plant.Pout))
                data_changed_flag = 1;
            Pout = Convert.ToDouble(plant.Pout);
            if (Vout_SenseMax != Convert.ToDouble(plant.Vout_SenseMax))
                data_changed_flag = 1;
            Vout_SenseMax = Convert.ToDouble(plant.Vout_SenseMax);
            if (I_SenseMax != Convert.ToDouble(plant.I_SenseMax))
                data_changed_flag = 1;
            I_SenseMax = Convert.ToDouble(plant.I_SenseMax);
            if (Rfltr != Convert.ToDouble(plant.Rfltr))
                data_changed_flag = 1;
            Rfltr = Convert.ToDouble(plant.Rfltr);
            if (Li != Convert.ToDouble(plant.Li))
                data_changed_flag = 1;
            Li = Convert.ToDouble(plant.Li);
            if (Ri != Convert.ToDouble(plant.Ri))
                data_changed_flag = 1;
            Ri = Convert.ToDouble(plant.Ri);
            if (Cf != Convert.ToDouble(plant.Cf))
                data_changed_flag = 1;
            Cf = Convert.ToDouble(plant.Cf);
            if (Rcf != Convert.ToDouble(plant.Rcf))
                data_changed_flag = 1;
            Rcf = Convert.ToDouble(plant.Rcf);
            if (Cfltr != Convert.ToDouble(plant.Cfltr))
                data_changed_flag = 1;
            Cfltr = Convert.ToDouble(plant.Cfltr);
            if (SensingOption != Convert.ToDouble(plant.SensingOption))
                data_changed_flag = 1;
            SensingOption = Convert.ToDouble(plant.SensingOption);
            if (PLANT_MODE != Convert.ToDouble(plant.PLANT_MODE))
                data_changed_flag = 1;
            PLANT_MODE = Convert.ToDouble(plant.PLANT_MODE);
            // The key is AC_Freq while the field is ACFreq.
            if (ACFreq != Convert.ToDouble(plant.AC_Freq))
                data_changed_flag = 1;
            ACFreq = Convert.ToDouble(plant.AC_Freq);
            if (KpV_1H != Convert.ToDouble(plant.KpV_1H))
                data_changed_flag = 1;
            KpV_1H = Convert.ToDouble(plant.KpV_1H);
            if (KiV_1H != Convert.ToDouble(plant.KiV_1H))
                data_changed_flag = 1;
            KiV_1H = Convert.ToDouble(plant.KiV_1H);
            if (wrcV_1H != Convert.ToDouble(plant.wrcV_1H))
                data_changed_flag = 1;
            wrcV_1H = Convert.ToDouble(plant.wrcV_1H);
            if (KiV_3H != Convert.ToDouble(plant.KiV_3H))
                data_changed_flag = 1;
            KiV_3H = Convert.ToDouble(plant.KiV_3H);
            if (wrcV_3H != Convert.ToDouble(plant.wrcV_3H))
                data_changed_flag = 1;
            wrcV_3H = Convert.ToDouble(plant.wrcV_3H);
            if (KiV_5H != Convert.ToDouble(plant.KiV_5H))
                data_changed_flag = 1;
            KiV_5H = Convert.ToDouble(plant.KiV_5H);
            if (wrcV_5H != Convert.ToDouble(plant.wrcV_5H))
                data_changed_flag = 1;
            wrcV_5H = Convert.ToDouble(plant.wrcV_5H);
            if (KiV_7H != Convert.ToDouble(plant.KiV_7H))
                data_changed_flag = 1;
            KiV_7H = Convert.ToDouble(plant.KiV_7H);
            if (wrcV_7H != Convert.ToDouble(plant.wrcV_7H))
                data_changed_flag = 1;
            wrcV_7H = Convert.ToDouble(plant.wrcV_7H);
            // The SDFM keys drop the underscore used in the field names.
            if (SDFM_FltrOrder != Convert.ToDouble(plant.SDFMFltrOrder))
                data_changed_flag = 1;
            SDFM_FltrOrder = Convert.ToDouble(plant.SDFMFltrOrder);
            if (SDFM_OSR != Convert.ToDouble(plant.SDFMOSR))
                data_changed_flag = 1;
            SDFM_OSR = Convert.ToDouble(plant.SDFMOSR);
            if (SDFM_Freq != Convert.ToDouble(plant.SDFMCLKFREQ))
                data_changed_flag = 1;
            SDFM_Freq = Convert.ToDouble(plant.SDFMCLKFREQ);

            // Same placement as in Read_Plant: derived values use the new general inputs, and the
            // mode-2 Kvo_gain assignment below still wins.
            Compute_Dependent_Data();
            // Mode-2 keys are looked up only in this branch, so other modes neither need them nor
            // let them raise the flag.
            if (PLANT_MODE == 2)
            {
                if (Lg != Convert.ToDouble(plant.Lg))
                    data_changed_flag = 1;
                Lg = Convert.ToDouble(plant.Lg);
                // Rg is filled from the DCR_Lg key.
                if (Rg != Convert.ToDouble(plant.DCR_Lg))
                    data_changed_flag = 1;
                Rg = Convert.ToDouble(plant.DCR_Lg);
                if (notch_c1 != Convert.ToDouble(plant.notch_c1))
                    data_changed_flag = 1;
                notch_c1 = Convert.ToDouble(plant.notch_c1);
                if (notch_c2 != Convert.ToDouble(plant.notch_c2))
                    data_changed_flag = 1;
                notch_c2 = Convert.ToDouble(plant.notch_c2);
                // notch_freq is filled from the lcl_res_freq key.
                if (notch_freq != Convert.ToDouble(plant.lcl_res_freq))
                    data_changed_flag = 1;
                notch_freq = Convert.ToDouble(plant.lcl_res_freq);
                if (KpI_1H != Convert.ToDouble(plant.KpI_1H))
                    data_changed_flag = 1;
                KpI_1H = Convert.ToDouble(plant.KpI_1H);
                if (KiI_1H != Convert.ToDouble(plant.KiI_1H))
                    data_changed_flag = 1;
                KiI_1H = Convert.ToDouble(plant.KiI_1H);
                if (wrcI_1H != Convert.ToDouble(plant.wrcI_1H))
                    data_changed_flag = 1;
                wrcI_1H = Convert.ToDouble(plant.wrcI_1H);
                if (KiI_3H != Convert.ToDouble(plant.KiI_3H))
                    data_changed_flag = 1;
                KiI_3H = Convert.ToDouble(plant.KiI_3H);
                if (wrcI_3H != Convert.ToDouble(plant.wrcI_3H))
                    data_changed_flag = 1;
                wrcI_3H = Convert.ToDouble(plant.wrcI_3H);
                if (KiI_5H != Convert.ToDouble(plant.KiI_5H))
                    data_changed_flag = 1;
                KiI_5H = Convert.ToDouble(plant.KiI_5H);
                if (wrcI_5H != Convert.ToDouble(plant.wrcI_5H))
                    data_changed_flag = 1;
                wrcI_5H = Convert.ToDouble(plant.wrcI_5H);
                if (KiI_7H != Convert.ToDouble(plant.KiI_7H))
                    data_changed_flag = 1;
                KiI_7H = Convert.ToDouble(plant.KiI_7H);
                if (wrcI_7H != Convert.ToDouble(plant.wrcI_7H))
                    data_changed_flag = 1;
                wrcI_7H = Convert.ToDouble(plant.wrcI_7H);
                if (KiI_9H != Convert.ToDouble(plant.KiI_9H))
                    data_changed_flag = 1;
                KiI_9H = Convert.ToDouble(plant.KiI_9H);
                if (wrcI_9H != Convert.ToDouble(plant.wrcI_9H))
                    data_changed_flag = 1;
                wrcI_9H = Convert.ToDouble(plant.wrcI_9H);
                if (PI_gain != Convert.ToDouble(plant.PI_gain))
                    data_changed_flag = 1;
                PI_gain = Convert.ToDouble(plant.PI_gain);
                if (z0_freq != Convert.ToDouble(plant.z0_freq))
                    data_changed_flag = 1;
                z0_freq = Convert.ToDouble(plant.z0_freq);

                // Overrides Kvo_gain exactly as Read_Plant does in mode 2.
                Kvo_gain = 1.0 / Vin;
            }

            // Returns 1 when any compared value changed, else 0.
            return data_changed_flag;
        }

        /// <summary>
        /// Both readers call this after the general keys and before the mode-2 keys; it reads only
        /// general fields, so its results never depend on that ordering of mode-2 data. Zero inputs
        /// yield infinite results, not exceptions. Example: Vout 120 and Pout 1000 give ZL 14.4
        /// ohms.
        /// </summary>
        private void Compute_Dependent_Data()
        {
            //ADC closed-loop gains
            Vref_ADC = 3.30;  //We assume that the ADC outputs range from 0 to the ADC reference of 3.3
            // Example: Vout_SenseMax 400 gives 0.0025; Kii_gain follows the same pattern with
            // I_SenseMax.
            Kvo_gain = 1.0 / Vout_SenseMax;
            Kii_gain = 1.0 / I_SenseMax;

            //Filter Inductor Load
            ZL = Vout * Vout / Pout;

            //Low pass filter cutoff frequency - 1 rad/s for normalization
            wp_fltr = 1.0;      

            //Compensator
            Ts = 1.0 / Fctrl;
            // Example: Fsw 10 kHz gives Tpwm 100 µs and Tcomp_dly 50 µs; Fctrl 20 kHz gives Ts 50
            // µs on the line above.
            Tpwm = 1.0 / Fsw;
            Tcomp_dly = 0.5 * Tpwm;


            // Example: ACFreq 50 gives wo_1H about 314.16 rad/s, wo_3H about 942.48 and wo_9H
            // about 2827.43.
            wo_1H = 2.0 * pi * ACFreq;
            wo_3H = 2.0 * pi * ACFreq * 3;
            wo_5H = 2.0 * pi * ACFreq * 5;
            wo_7H = 2.0 * pi * ACFreq * 7;
            wo_9H = 2.0 * pi * ACFreq * 9;
        }
    }
}
