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
        /// Switching, sample-period and control-rate fields are stored independently; nothing here
        /// keeps Ts, Fsw and Fctrl consistent, so whoever sets one must update the others.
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

        public double Tpwm;

        public double Tcomp_dly;
        public double Kvbus_gain;
        public double Kvg_gain;
        public double Ki_gain;
        public double PI_gain;
        public double z0_freq;
        /// <summary>
        /// Pi is a mutable instance field with a fixed literal, so any code reading it gets this
        /// value unless reassigned.
        /// </summary>
        public double pi = 3.14159265359;
        #endregion
    }
}
