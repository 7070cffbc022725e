/*
 * Holds the converter plant parameters as public fields and fills them from an XML file.
 * Read_Plant reads each input under /MODEL/PLANT and flags whether any input differs from its
 * previous value. It then derives the sampling gains, operating-point load and timing values from
 * those inputs. Read_Plant must run before the derived fields are used, since nothing else sets
 * them.
 */
using System;
using System.Xml;


namespace ViennaRectifier_Model
{
    internal partial class Vienna
    {
        #region PLANT VARIABLES
        public double Fsw;                      // 低频开关频率  [Hz]
        public double Ts;                       // 控制器采样周期
        public double Fctrl;                    // 控制器采样频率
        public double Vin;                      // 输入电压
        public double Vout;                     // 输出电压
        public double Pout;                     // 输出功率
        public double Vref_ADC;                 // ADC模块基准电压
        public double Vout_SenseMax;            // 电压采样最大值
        public double I_SenseMax;               // 电流采样最大值
        public double Li;                       // 滤波电感
        public double Ri;                       // 滤波电感的串联电阻
        public double Cf;                       // 谐振电容
        public double Rcf;                      // 谐振电容的串联电阻
        public double Rfltr;                    // 高频高通滤波电阻
        public double Cfltr;                    // 高频高通滤波电容
        public double ZL;                       // 自定义工作点的ZL
        public double Tuning;                   // 设计参数, 整定时间
        public double wp_fltr;                  // 高通滤波器结点
        public double Tpwm;                     // [s]
        public double Tcomp_dly;                // [s]
        public double Kvo_gain;                 // RMS电压采样增益
        public double Kii_gain;                 // RMS电流采样增益
        public double PI_gain;                  // PI增益
        public double z0_freq;                  // [Hz]
        public double pi = 3.14159265359;       // π
        #endregion


        /// <summary>
        /// All fields except pi stay at 0 here. The first Read_Plant call therefore reports a
        /// change for any nonzero value in the file.
        /// </summary>
        public Vienna()
        {
        }


        /// <summary>
        /// Returns 1 if at least one of the 14 values read from XML differs exactly from the field
        /// it replaces, and 0 otherwise. The derived fields are recomputed on every call, whether
        /// or not anything changed.
        /// </summary>
        public int Read_Plant(string xml_data_path)
        {
            // Once set to 1, this flag stays 1 for the rest of the call. A later matching value
            // cannot clear it.
            int changed = 0;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities that the file
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xml_data_path);

            XmlNode Fsw_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Fsw");
            if (Fsw != Convert.ToDouble(Fsw_node.InnerText)) changed = 1;
            Fsw = Convert.ToDouble(Fsw_node.InnerText);                    // 低频开关频率  [Hz]

            XmlNode Fctrl_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(Fctrl_node.InnerText)) changed = 1;
            Fctrl = Convert.ToDouble(Fctrl_node.InnerText);                // 控制器采样频率

            XmlNode Vin_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vin");
            if (Vin != Convert.ToDouble(Vin_node.InnerText)) changed = 1;
            Vin = Convert.ToDouble(Vin_node.InnerText);                    // 输入电压

            XmlNode Tuning_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Tuning");
            if (Tuning != Convert.ToDouble(Tuning_node.InnerText)) changed = 1;
            Tuning = Convert.ToDouble(Tuning_node.InnerText);              // 整定时间

            XmlNode Vout_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vout");
            if (Vout != Convert.ToDouble(Vout_node.InnerText)) changed = 1;
            Vout = Convert.ToDouble(Vout_node.InnerText);                  // 输出电压

            XmlNode Pout_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Pout");
            if (Pout != Convert.ToDouble(Pout_node.InnerText)) changed = 1;
            Pout = Convert.ToDouble(Pout_node.InnerText);                  // 输出功率

            XmlNode Vout_SenseMax_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vout_SenseMax");
            if (Vout_SenseMax != Convert.ToDouble(Vout_SenseMax_node.InnerText)) changed = 1;
            Vout_SenseMax = Convert.ToDouble(Vout_SenseMax_node.InnerText); // 电压采样最大值

            XmlNode I_SenseMax_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/I_SenseMax");
            if (I_SenseMax != Convert.ToDouble(I_SenseMax_node.InnerText)) changed = 1;
            I_SenseMax = Convert.ToDouble(I_SenseMax_node.InnerText);      // 电流采样最大值

            XmlNode Rfltr_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Rfltr");
            if (Rfltr != Convert.ToDouble(Rfltr_node.InnerText)) changed = 1;
            Rfltr = Convert.ToDouble(Rfltr_node.InnerText);                // 高频高通滤波电阻

            XmlNode Li_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Li");
            if (Li != Convert.ToDouble(Li_node.InnerText)) changed = 1;
            Li = Convert.ToDouble(Li_node.InnerText);                      // 滤波电感Li
            
            XmlNode Ri_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Ri");
            if (Ri != Convert.ToDouble(Ri_node.InnerText)) changed = 1;
            Ri = Convert.ToDouble(Ri_node.InnerText);                      // 滤波电感Li的串联电阻Ri

            XmlNode Cf_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Cf");
            if (Cf != Convert.ToDouble(Cf_node.InnerText)) changed = 1;
            Cf = Convert.ToDouble(Cf_node.InnerText);                      // 谐振电容

            XmlNode Rcf_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Rcf");
            if (Rcf != Convert.ToDouble(Rcf_node.InnerText)) changed = 1;
            Rcf = Convert.ToDouble(Rcf_node.InnerText);                    // 谐振电容Cf的串联电阻Rcf

            XmlNode Cfltr_node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Cfltr");
            if (Cfltr != Convert.ToDouble(Cfltr_node.InnerText)) changed = 1;
            Cfltr = Convert.ToDouble(Cfltr_node.InnerText);                // 高频高通滤波电容

            // The values from here down are computed, not read. This means they never affect the
            // returned flag.
            Vref_ADC = 3.3;                                     // ADC模块基准电压
            // Each gain is the reciprocal of the sense maximum. For example, Vout_SenseMax = 1000
            // gives Kvo_gain = 0.001. A zero maximum yields infinity rather than an exception,
            // because this is double division.
            Kvo_gain = 1 / Vout_SenseMax;                       // RMS电压采样增益
            Kii_gain = 1 / I_SenseMax;                          // RMS电流采样增益
            // The load resistance at the rated point is V²/P. For example, Vout = 800 and Pout =
            // 10000 give ZL = 64.
            ZL = Math.Pow(Vout, 2) / Pout;                      // 工作点的ZL
            wp_fltr = 1;                                        // 高通滤波器结点
            // The periods are the reciprocals of the read frequencies. For example, Fsw = 20000 Hz
            // gives Tpwm = 50 µs.
            Ts = 1 / Fctrl;
            Tpwm = 1 / Fsw;
            // The delay is half a PWM period. With Tpwm = 50 µs, Tcomp_dly = 25 µs.
            Tcomp_dly = 0.5 * Tpwm;
            return changed;
        }

    }

}
