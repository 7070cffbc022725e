namespace QualeDex{
    using System;
    using System.IO;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Serialization;
    
    internal partial class WELLENIX_CCM_PFC
    {
        /// <summary>
        /// Reloads the plant model from a JSON design file and returns 1 if any loaded value
        /// differs from the one held, else 0. A missing file, bad JSON or a missing key throws
        /// before any later field is set.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            int json_read_ack = 0;
            String JSON_text = File.ReadAllText(json_data_path);
            // The dynamic result lets each field be read by path MODEL.PLANT.<name>, so key names
            // must match exactly.
            dynamic arrays = JsonConvert.DeserializeObject(JSON_text);

            // Each field is compared before it is overwritten, so the comparison sees the old
            // value; swapping the two steps would always report no change.
            if (Fsw != Convert.ToDouble(arrays.MODEL.PLANT.Fsw))
            {
                json_read_ack = 1;
            }
            Fsw = Convert.ToDouble(arrays.MODEL.PLANT.Fsw);
            if (Fctrl != Convert.ToDouble(arrays.MODEL.PLANT.Fctrl))
            {
                json_read_ack = 1;
            }
            Fctrl = Convert.ToDouble(arrays.MODEL.PLANT.Fctrl);
            if (Interleaving != Convert.ToDouble(arrays.MODEL.PLANT.Interleaving))
            {
                json_read_ack = 1;
            }
            Interleaving = Convert.ToDouble(arrays.MODEL.PLANT.Interleaving);
            if (Tuning != Convert.ToDouble(arrays.MODEL.PLANT.Tuning))
            {
                json_read_ack = 1;
            }
            Tuning = Convert.ToDouble(arrays.MODEL.PLANT.Tuning);
            if (Vin != Convert.ToDouble(arrays.MODEL.PLANT.Vin))
            {
                json_read_ack = 1;
            }
            Vin = Convert.ToDouble(arrays.MODEL.PLANT.Vin);
            if (Vout != Convert.ToDouble(arrays.MODEL.PLANT.Vout))
            {
                json_read_ack = 1;
            }
            Vout = Convert.ToDouble(arrays.MODEL.PLANT.Vout);
            if (Pout != Convert.ToDouble(arrays.MODEL.PLANT.Pout))
            {
                json_read_ack = 1;
            }
            Pout = Convert.ToDouble(arrays.MODEL.PLANT.Pout);
            if (Vout_SenseMax != Convert.ToDouble(arrays.MODEL.PLANT.Vout_SenseMax))
            {
                json_read_ack = 1;
            }
            Vout_SenseMax = Convert.ToDouble(arrays.MODEL.PLANT.Vout_SenseMax);
            if (Vin_SenseMax != Convert.ToDouble(arrays.MODEL.PLANT.Vin_SenseMax))
            {
                json_read_ack = 1;
            }
            Vin_SenseMax = Convert.ToDouble(arrays.MODEL.PLANT.Vin_SenseMax);
            if (I_SenseMax != Convert.ToDouble(arrays.MODEL.PLANT.I_SenseMax))
            {
                json_read_ack = 1;
            }
            I_SenseMax = Convert.ToDouble(arrays.MODEL.PLANT.I_SenseMax);
            if (Rfltr != Convert.ToDouble(arrays.MODEL.PLANT.Rfltr))
            {
                json_read_ack = 1;
            }
            Rfltr = Convert.ToDouble(arrays.MODEL.PLANT.Rfltr);
            if (Li != Convert.ToDouble(arrays.MODEL.PLANT.Li))
            {
                json_read_ack = 1;
            }
            Li = Convert.ToDouble(arrays.MODEL.PLANT.Li);
            if (Ri != Convert.ToDouble(arrays.MODEL.PLANT.Ri))
            {
                json_read_ack = 1;
            }
            Ri = Convert.ToDouble(arrays.MODEL.PLANT.Ri);
            if (Cf != Convert.ToDouble(arrays.MODEL.PLANT.Cf))
            {
                json_read_ack = 1;
            }
            Cf = Convert.ToDouble(arrays.MODEL.PLANT.Cf);
            if (Rcf != Convert.ToDouble(arrays.MODEL.PLANT.Rcf))
            {
                json_read_ack = 1;
            }
            Rcf = Convert.ToDouble(arrays.MODEL.PLANT.Rcf);
            if (Cfltr != Convert.ToDouble(arrays.MODEL.PLANT.Cfltr))
            {
                json_read_ack = 1;
            }
            Cfltr = Convert.ToDouble(arrays.MODEL.PLANT.Cfltr);
            // Derived values follow the loaded ones and are recomputed on every call, whether or
            // not anything changed.
            this.Vref_ADC = 3.3;
            // Sensor gain maps full scale to 1, e.g. Vout_SenseMax 500 gives 0.002.
            this.Kvo_gain = 1 / Vout_SenseMax;
            this.Kii_gain = 1 / I_SenseMax;
            // Load resistance from Vout²/Pout, e.g. 400 V at 1000 W gives 160 ohms. A zero Pout,
            // Fctrl or Fsw yields infinity rather than an exception.
            this.ZL = Vout * Vout / Pout;
            this.wp_fltr = 1;
            this.Ts = 1 / Fctrl;

            this.Tpwm = 1 / Fsw;
            // Computation delay is half a PWM period, e.g. Fsw 100000 gives Tpwm 10 µs and a 5 µs
            // delay.
            this.Tcomp_dly = 0.5 * Tpwm;

            return json_read_ack;

        }
    }

}
