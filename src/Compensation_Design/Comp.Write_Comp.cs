/*
 * Writes this compensator's tuning mode, coefficients, zeros, poles, gain and controller
 * parameters into an existing XML model file, overwriting one COMP block in place. The whole file
 * is loaded, each child element under /MODEL/COMP/COMP{num} is found by path and its text is
 * replaced with the matching field's ToString(), and then the file is saved back to the same path.
 */
using System.Xml;

namespace Compensation_Design
{
    partial class Comp
    {
        public void Write_Comp(string xml_data_path, int num)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it loads.
            doc.XmlResolver = null;
            doc.Load(xml_data_path);
            // num picks the block: num = 2 gives "/MODEL/COMP/COMP2/TUNING". Every element written
            // below must already exist, because a missing one makes SelectSingleNode return null
            // and the InnerText assignment then throws.
            XmlNode node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/TUNING");
            node.InnerText = TUNING.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/A0");
            node.InnerText = A0.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/A1");
            node.InnerText = A1.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/A2");
            node.InnerText = A2.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/A3");
            node.InnerText = A3.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/B0");
            node.InnerText = B0.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/B1");
            node.InnerText = B1.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/B2");
            node.InnerText = B2.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/B3");
            node.InnerText = B3.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/z0");
            node.InnerText = z0.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/Qz0");
            // This changes the Q_z0 field itself, not just the text written, so the object still
            // holds 0 after the call when TUNING is 12.
            if (TUNING == 12)
            {
                Q_z0 = 0;
            }
            node.InnerText = Q_z0.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/z1");
            node.InnerText = z1.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/z2");
            node.InnerText = z2.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/p0");
            node.InnerText = p0.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/p1");
            node.InnerText = p1.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/Qp1");
            node.InnerText = Q_p1.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/p2");
            node.InnerText = p2.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/gain");
            node.InnerText = gain.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/Kp");
            node.InnerText = Kp.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/Ti");
            node.InnerText = Ti.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/Td");
            node.InnerText = Td.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/DCL_Kp");
            node.InnerText = DCL_Kp.ToString();
            node = doc.SelectSingleNode("/MODEL/COMP/COMP" + num + "/DCL_Ki");
            node.InnerText = DCL_Ki.ToString();
            // Saving happens only after every field is set, so an exception partway through leaves
            // the file on disk unchanged.
            doc.Save(xml_data_path);
        }
    }
}
