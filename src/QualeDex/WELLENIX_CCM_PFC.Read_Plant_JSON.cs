/*
 * Loads a converter plant's parameters from a JSON file into this object's fields and recomputes
 * the quantities derived from them. Read_Plant_JSON parses the file and reads each value under
 * MODEL.PLANT as a double. It compares that value with the field's current value before
 * overwriting the field, so the return value tells the caller whether any parameter differed from
 * what was held before. The derived gains, load and timing values are then recalculated from the
 * newly stored fields on every call.
 */
namespace QualeDex{
    using System;
    using System.IO;
    using Newtonsoft.Json;
    
    internal partial class WELLENIX_CCM_PFC
    {
        public int Read_Plant_JSON(string json_data_path)
        {
            // Once any parameter differs this stays 1, and there is no record of which field
            // changed. Comparisons use exact double equality, so re-reading an unchanged file
            // returns 0.
            int changed = 0;
            String JSON_text = File.ReadAllText(json_data_path);
            // The dynamic result lets each field be read by path MODEL.PLANT.<name>, so key names
            // must match exactly.
            dynamic data = JsonConvert.DeserializeObject(JSON_text);

            // Each comparison must run before its assignment. If the two were swapped, every
            // comparison would see equal values and no change would ever be flagged.
            if (Fsw != Convert.ToDouble(data.MODEL.PLANT.Fsw))
            {
                changed = 1;
            }
            Fsw = Convert.ToDouble(data.MODEL.PLANT.Fsw);
            if (Fctrl != Convert.ToDouble(data.MODEL.PLANT.Fctrl))
            {
                changed = 1;
            }
            Fctrl = Convert.ToDouble(data.MODEL.PLANT.Fctrl);
            if (Interleaving != Convert.ToDouble(data.MODEL.PLANT.Interleaving))
            {
                changed = 1;
            }
            Interleaving = Convert.ToDouble(data.MODEL.PLANT.Interleaving);
            if (Tuning != Convert.ToDouble(data.MODEL.PLANT.Tuning))
            {
                changed = 1;
            }
            Tuning = Convert.ToDouble(data.MODEL.PLANT.Tuning);
            if (Vin != Convert.ToDouble(data.MODEL.PLANT.Vin))
            {
                changed = 1;
            }
            Vin = Convert.ToDouble(data.MODEL.PLANT.Vin);
            if (Vout != Convert.ToDouble(data.MODEL.PLANT.Vout))
            {
                changed = 1;
            }
            Vout = Convert.ToDouble(data.MODEL.PLANT.Vout);
            if (Pout != Convert.ToDouble(data.MODEL.PLANT.Pout))
            {
                changed = 1;
            }
            Pout = Convert.ToDouble(data.MODEL.PLANT.Pout);
            if (Vout_SenseMax != Convert.ToDouble(data.MODEL.PLANT.Vout_SenseMax))
            {
                changed = 1;
            }
            Vout_SenseMax = Convert.ToDouble(data.MODEL.PLANT.Vout_SenseMax);
            if (Vin_SenseMax != Convert.ToDouble(data.MODEL.PLANT.Vin_SenseMax))
            {
                changed = 1;
            }
            Vin_SenseMax = Convert.ToDouble(data.MODEL.PLANT.Vin_SenseMax);
            if (I_SenseMax != Convert.ToDouble(data.MODEL.PLANT.I_SenseMax))
            {
                changed = 1;
            }
            I_SenseMax = Convert.ToDouble(data.MODEL.PLANT.I_SenseMax);
            if (Rfltr != Convert.ToDouble(data.MODEL.PLANT.Rfltr))
            {
                changed = 1;
            }
            Rfltr = Convert.ToDouble(data.MODEL.PLANT.Rfltr);
            if (Li != Convert.ToDouble(data.MODEL.PLANT.Li))
            {
                changed = 1;
            }
            Li = Convert.ToDouble(data.MODEL.PLANT.Li);
            if (Ri != Convert.ToDouble(data.MODEL.PLANT.Ri))
            {
                changed = 1;
            }
            Ri = Convert.ToDouble(data.MODEL.PLANT.Ri);
            if (Cf != Convert.ToDouble(data.MODEL.PLANT.Cf))
            {
                changed = 1;
            }
            Cf = Convert.ToDouble(data.MODEL.PLANT.Cf);
            if (Rcf != Convert.ToDouble(data.MODEL.PLANT.Rcf))
            {
                changed = 1;
            }
            Rcf = Convert.ToDouble(data.MODEL.PLANT.Rcf);
            if (Cfltr != Convert.ToDouble(data.MODEL.PLANT.Cfltr))
            {
                changed = 1;
            }
            Cfltr = Convert.ToDouble(data.MODEL.PLANT.Cfltr);
            this.Vref_ADC = 3.3;
            // The derived values are recomputed even when nothing changed. These are double
            // divisions, so a zero sense maximum or frequency gives an infinite result here rather
            // than an exception.
            this.Kvo_gain = 1 / Vout_SenseMax;
            this.Kii_gain = 1 / I_SenseMax;
            // This is the resistance that draws Pout at Vout. For example, Vout 400 and Pout 3200
            // give 400*400/3200 = 50.
            this.ZL = Vout * Vout / Pout;
            this.wp_fltr = 1;
            // The control sample period comes from the control frequency and is kept separate from
            // the PWM period below.
            this.Ts = 1 / Fctrl;

            this.Tpwm = 1 / Fsw;
            // The delay is half a PWM period. For example, Fsw 100000 gives Tpwm 1e-5 and a delay
            // of 5e-6.
            this.Tcomp_dly = 0.5 * Tpwm;

            // Returns 1 if any of the file's plant values differed from the fields before the
            // call, otherwise 0.
            return changed;

        }
    }

}
