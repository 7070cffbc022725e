/*
 * Holds the parameters of one compensator: polynomial coefficients, zero and pole frequencies in
 * Hz with Q factors, their angular equivalents, a gain, PID terms, DCL_Kp and DCL_Ki, and a TUNING
 * style code. The constructor loads a fixed default set. Read_Comp then replaces every value from
 * an XML file, reading the section for the numbered compensator. The *_rad fields are derived from
 * the Hz fields, so any code that changes a Hz field must recompute the matching *_rad field to
 * keep them consistent.
 */
using System;
using System.Numerics;

namespace Compensation_Design
{
    partial class Comp
    {
        #region transfer function parameters
        //Transfer Function Parameters
        public double A0 = 1;
        public double A1 = 1;
        public double A2 = 1;
        public double A3 = 1;

        public double B0 = 1;
        public double B1 = 1;
        public double B2 = 1;
        public double B3 = 1;

        /// <summary>
        /// Zero and pole locations in Hz. Q_z0 and Q_p1 sit beside z0 and p1 and are never
        /// converted to rad/s.
        /// </summary>
        public double z0 = 10;
        public double Q_z0 = 10;


        public double z1 = 10;
        public double z2 = 10;

        public double p0 = 10;
        public double p1 = 10;
        public double Q_p1 = 10;
        public double p2 = 10;


        /// <summary>
        /// Angular frequencies in rad/s, equal to the Hz value times 2π. The initial values here
        /// are replaced in the constructor.
        /// </summary>
        public double z0_rad = 10;
        public double z1_rad = 100;
        public double z2_rad = 100;

        public double p0_rad = 100;
        public double p1_rad = 12;
        public double p2_rad = 100;


        public double gain = 1;

        public double Kp = 1;
        public double Ti = 0;
        public double Td = 0;

        public double DCL_Kp = 1;
        public double DCL_Ki = 0;
        #endregion

        /// <summary>
        /// A literal value of π. Every Hz-to-rad/s conversion in this class uses it rather than
        /// Math.PI.
        /// </summary>
        public double pi = 3.14159265359;

        public int TUNING = 12;

        /// <summary>
        /// Field initializers run before this body, so these assignments are the defaults a new
        /// instance actually has. For example, z0 starts at 100 Hz, not 10.
        /// </summary>
        public Comp()
        {
            A0 = 0;
            A1 = 0;
            A2 = 0;
            A3 = 0;

            B0 = 0;
            B1 = 0;
            B2 = 0;
            B3 = 0;

            z0 = 100;
            Q_z0 = 0;
            z1 = 200;
            z2 = 2000;

            p0 = 0;
            p1 = 1000;
            Q_p1 = 0;
            p2 = 5000;

            // Written directly as multiples of π so they match the Hz defaults above. For example,
            // 200π is about 628.3 rad/s for 100 Hz.
            z0_rad = 200 * pi;   //100Hz * 2 * pi.
            z1_rad = 400 * pi;     //200Hz
            z2_rad = 4000 * pi;   //2kHz

            p0_rad = 0;     //0Hz
            p1_rad = 2000 * pi;  //1kHz
            p2_rad = 10000 * pi;  //5kHz

            gain = 1;

            Kp = 1;
            Ti = 0;
            Td = 0;

            TUNING = 12;
        }

        /// <summary>
        /// Loads all values for compensator num from /MODEL/COMP/COMP{num}. A missing element makes
        /// SelectSingleNode return null, so reading InnerText throws. Text that cannot be parsed
        /// makes Convert throw. In either case, fields assigned before the failure keep their new
        /// values and the rad fields are not recomputed.
        /// </summary>
        public void Read_Comp(string xml_data_path, int num)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, the document's external references are not fetched while it loads.
            doc.XmlResolver = null;
            doc.Load(xml_data_path);       //路径要加上文件类型

            // COMP_STYLE sits outside the numbered COMP sections, so every num reads the same
            // TUNING value.
            System.Xml.XmlNode node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_STYLE");
            TUNING = Convert.ToInt32(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/A0");
            A0 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/A1");
            A1 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/A2");
            A2 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/A3");
            A3 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/B0");
            B0 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/B1");
            B1 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/B2");
            B2 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/B3");
            B3 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/z0");
            z0 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/Qz0");
            Q_z0 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/z1");
            z1 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/z2");
            z2 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/p0");
            p0 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/p1");
            p1 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/Qp1");
            Q_p1 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/p2");
            p2 = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/gain");
            gain = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/Kp");
            Kp = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/Ti");
            Ti = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/Td");
            Td = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/DCL_Kp");
            DCL_Kp = Convert.ToDouble(node.InnerText);

            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num.ToString() + "/DCL_Ki");
            DCL_Ki = Convert.ToDouble(node.InnerText);


            // Recomputed only after all reads succeed. For example, p1 = 1000 Hz gives p1_rad ≈
            // 6283.2 rad/s.
            z0_rad = z0 * 2.0 * pi;
            z1_rad = z1 * 2.0 * pi;
            z2_rad = z2 * 2.0 * pi;

            p0_rad = p0 * 2.0 * pi;
            p1_rad = p1 * 2.0 * pi;
            p2_rad = p2 * 2.0 * pi;
        }
    }
}
