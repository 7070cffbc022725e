/*
 * Loads the plant parameters under MODEL.PLANT of a JSON file into the fields of Vienna and
 * reports whether any of them changed. The file is read whole and parsed with Json.NET into a
 * dynamic tree. Each of the fourteen values is converted to double, compared with the field's
 * current value and then stored, so each comparison sees the value from before the call. The
 * gains, load resistance and timing values are computed only after all fields are set, because
 * they read the new values.
 */
using System;
using Newtonsoft.Json;

namespace ViennaRectifier_Model
{
    partial class Vienna
    {
        /// <summary>
        /// Reads MODEL.PLANT from the JSON file, returns 1 if any field differs from the value held
        /// before the call and 0 if all match, then recomputes the derived values from the new
        /// fields.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            // Stays 0 unless a comparison below finds a difference, and never goes back to 0 once
            // set.
            int status = 0;

            string i_data = System.IO.File.ReadAllText(json_data_path);

            dynamic data = JsonConvert.DeserializeObject(i_data);

            // This is an exact double comparison, so any change in the value, however small, sets
            // status.
            if (Fsw != Convert.ToDouble(data.MODEL.PLANT.Fsw))
            {
                status = 1;
            }
            Fsw = Convert.ToDouble(data.MODEL.PLANT.Fsw);

            if (Fctrl != Convert.ToDouble(data.MODEL.PLANT.Fctrl))
            {
                status = 1;
            }
            Fctrl = Convert.ToDouble(data.MODEL.PLANT.Fctrl);

            if (Vin != Convert.ToDouble(data.MODEL.PLANT.Vin))
            {
                status = 1;
            }
            Vin = Convert.ToDouble(data.MODEL.PLANT.Vin);

            if (Tuning != Convert.ToDouble(data.MODEL.PLANT.Tuning))
            {
                status = 1;
            }
            Tuning = Convert.ToDouble(data.MODEL.PLANT.Tuning);

            if (Vout != Convert.ToDouble(data.MODEL.PLANT.Vout))
            {
                status = 1;
            }
            Vout = Convert.ToDouble(data.MODEL.PLANT.Vout);

            if (Pout != Convert.ToDouble(data.MODEL.PLANT.Pout))
            {
                status = 1;
            }
            Pout = Convert.ToDouble(data.MODEL.PLANT.Pout);

            if (Vout_SenseMax != Convert.ToDouble(data.MODEL.PLANT.Vout_SenseMax))
            {
                status = 1;
            }
            Vout_SenseMax = Convert.ToDouble(data.MODEL.PLANT.Vout_SenseMax);

            if (I_SenseMax != Convert.ToDouble(data.MODEL.PLANT.I_SenseMax))
            {
                status = 1;
            }
            I_SenseMax = Convert.ToDouble(data.MODEL.PLANT.I_SenseMax);

            if (Rfltr != Convert.ToDouble(data.MODEL.PLANT.Rfltr))
            {
                status = 1;
            }
            Rfltr = Convert.ToDouble(data.MODEL.PLANT.Rfltr);

            if (Li != Convert.ToDouble(data.MODEL.PLANT.Li))
            {
                status = 1;
            }
            Li = Convert.ToDouble(data.MODEL.PLANT.Li);

            if (Ri != Convert.ToDouble(data.MODEL.PLANT.Ri))
            {
                status = 1;
            }
            Ri = Convert.ToDouble(data.MODEL.PLANT.Ri);

            if (Cf != Convert.ToDouble(data.MODEL.PLANT.Cf))
            {
                status = 1;
            }
            Cf = Convert.ToDouble(data.MODEL.PLANT.Cf);

            if (Rcf != Convert.ToDouble(data.MODEL.PLANT.Rcf))
            {
                status = 1;
            }
            Rcf = Convert.ToDouble(data.MODEL.PLANT.Rcf);

            if (Cfltr != Convert.ToDouble(data.MODEL.PLANT.Cfltr))
            {
                status = 1;
            }
            Cfltr = Convert.ToDouble(data.MODEL.PLANT.Cfltr);


            Vref_ADC = 3.3;
            // Each gain is the reciprocal of its sense full scale; a zero full scale yields
            // infinity rather than an exception, since this is double division.
            Kvo_gain = 1.0 / Vout_SenseMax;
            Kii_gain = 1.0 / I_SenseMax;

            // Load resistance comes from output voltage and power: for example, 800 V and 10000 W
            // give 64 ohms.
            ZL = Vout * Vout / Pout;
            wp_fltr = 1.0 / 1;
            Ts = 1 / Fctrl;
            Tpwm = 1 / Fsw;
            // The delay is half a PWM period: for example, an Fsw of 40000 gives a Tpwm of 25 µs
            // and a delay of 12.5 µs.
            Tcomp_dly = 0.5 * Tpwm;

            return status;
        }
    }
}
