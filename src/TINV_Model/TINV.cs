/*
 * Holds inverter plant parameters as public fields of a partial class and loads them from a
 * project JSON file. Read_Plant_JSON parses the file and walks to MODEL.PLANT. It compares each
 * read field with its old value before overwriting it, then recomputes the derived periods,
 * sensing gains and load resistance from the new values. The returned flag reports whether any
 * read value differs from what the fields held before.
 */
using System;
using System.IO;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace TINV_Model
{
    /// <summary>
    /// The class that holds the model.
    /// </summary>
    internal partial class TINV
    {
        #region Fields

        /// <summary>
        /// Switching, sample-period and control-rate fields are stored independently; only
        /// Read_Plant_JSON derives Ts from Fctrl, so whoever sets one field must update the others.
        /// </summary>
        public double Fsw;
        public double Ts;
        public double Fctrl;

        public double Vbus;
        public double Vgrid_rms;
        public double Pout;
        public double Vref_ADC;
        public double Vbus_SenseMax;
        public double Vg_SenseMax;
        public double Iinv_SenseMax;

        public double Li;
        public double Ri;
        public double Lg;
        public double Rg;
        public double Cf;
        public double Rf;
        public double Co;
        public double Ro;
        public double Rfltr;
        public double Cfltr;
        public double RL;
        public double ZL;
        public double Tuning;
        public double wp_fltr;

        /// <summary>
        /// Set by Read_Plant_JSON to 1/Fsw; for example, Fsw = 20000 gives 50e-6 s.
        /// </summary>
        public double Tpwm;

        public double Tcomp_dly;
        /// <summary>
        /// Kvbus_gain and Ki_gain are reciprocals of Vbus_SenseMax and Iinv_SenseMax, recomputed on
        /// every Read_Plant_JSON call.
        /// </summary>
        public double Kvbus_gain;
        public double Kvg_gain;
        public double Ki_gain;
        public double PI_gain;
        public double z0_freq;
        public double pi = 3.14159265359;
        #endregion

        /// <summary>
        /// Reads the plant from MODEL.PLANT of a project JSON and derives what CreatePlantFRA
        /// reads; returns 1 when any value changed since the last read, else 0.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            // Starts at 0 and can only be raised to 1, so a single changed value is enough to
            // report a change.
            int flag = 0;
            // The parse is dynamic, so the MODEL.PLANT path and each property name are resolved
            // only at runtime, when they are accessed.
            dynamic plant = JsonConvert.DeserializeObject(File.ReadAllText(json_data_path));
            plant = plant.MODEL.PLANT;

            // The comparison must come before the assignment, or every test would compare a value
            // with itself and the flag would stay 0. The test is exact double equality. On a fresh
            // instance every field starts at 0, so the first read returns 1 unless all values are
            // 0.
            if (Fsw != Convert.ToDouble(plant.Fsw))
                flag = 1;
            Fsw = Convert.ToDouble(plant.Fsw);
            if (Fctrl != Convert.ToDouble(plant.Fctrl))
                flag = 1;
            Fctrl = Convert.ToDouble(plant.Fctrl);
            if (Tuning != Convert.ToDouble(plant.Tuning))
                flag = 1;
            Tuning = Convert.ToDouble(plant.Tuning);
            if (Vbus != Convert.ToDouble(plant.Vbus))
                flag = 1;
            Vbus = Convert.ToDouble(plant.Vbus);
            if (Vgrid_rms != Convert.ToDouble(plant.Vgrid_rms))
                flag = 1;
            Vgrid_rms = Convert.ToDouble(plant.Vgrid_rms);
            if (Pout != Convert.ToDouble(plant.Pout))
                flag = 1;
            Pout = Convert.ToDouble(plant.Pout);
            if (Vbus_SenseMax != Convert.ToDouble(plant.Vbus_SenseMax))
                flag = 1;
            Vbus_SenseMax = Convert.ToDouble(plant.Vbus_SenseMax);
            if (Iinv_SenseMax != Convert.ToDouble(plant.Iinv_SenseMax))
                flag = 1;
            Iinv_SenseMax = Convert.ToDouble(plant.Iinv_SenseMax);
            if (Li != Convert.ToDouble(plant.Li))
                flag = 1;
            Li = Convert.ToDouble(plant.Li);
            if (Ri != Convert.ToDouble(plant.Ri))
                flag = 1;
            Ri = Convert.ToDouble(plant.Ri);
            if (Lg != Convert.ToDouble(plant.Lg))
                flag = 1;
            Lg = Convert.ToDouble(plant.Lg);
            if (Rg != Convert.ToDouble(plant.Rg))
                flag = 1;
            Rg = Convert.ToDouble(plant.Rg);
            if (Cf != Convert.ToDouble(plant.Cf))
                flag = 1;
            Cf = Convert.ToDouble(plant.Cf);
            if (Rf != Convert.ToDouble(plant.Rf))
                flag = 1;
            Rf = Convert.ToDouble(plant.Rf);
            if (Co != Convert.ToDouble(plant.Co))
                flag = 1;
            Co = Convert.ToDouble(plant.Co);
            if (Ro != Convert.ToDouble(plant.Ro))
                flag = 1;
            Ro = Convert.ToDouble(plant.Ro);
            if (Rfltr != Convert.ToDouble(plant.Rfltr))
                flag = 1;
            Rfltr = Convert.ToDouble(plant.Rfltr);
            if (Cfltr != Convert.ToDouble(plant.Cfltr))
                flag = 1;
            Cfltr = Convert.ToDouble(plant.Cfltr);

            // Derived values are recomputed on every call, even when the flag is 0. For example,
            // Fctrl = 20000 gives Ts = 50e-6 s, and Vbus_SenseMax = 500 gives Kvbus_gain = 0.002.
            Ts = 1.0 / Fctrl;
            Tpwm = 1.0 / Fsw;
            Kvbus_gain = 1.0 / Vbus_SenseMax;
            Ki_gain = 1.0 / Iinv_SenseMax;
            // Equivalent load resistance from bus voltage and output power: 400 V and 2000 W give
            // 80 ohms. Because this is double division, a zero Pout yields infinity or NaN rather
            // than an exception.
            RL = Vbus * Vbus / Pout;

            // Returns 1 if any of the listed JSON values differed from the stored field, otherwise
            // 0.
            return flag;
        }
    }
}
