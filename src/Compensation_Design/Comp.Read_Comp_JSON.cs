/*
 * Loads one compensator's settings from a JSON file into this object's fields, then derives
 * angular versions of its zero and pole frequencies. The file is parsed dynamically, so key names
 * are resolved only at run time. The tuning style comes from a section shared by the whole model,
 * while every other value comes from the entry in the MODEL.COMP array chosen by the zero-based
 * index num.
 */
using System;

namespace Compensation_Design
{
    internal partial class Comp
    {

        public void Read_Comp_JSON(string json_data_path, int num)
        {
            
            string json_text = System.IO.File.ReadAllText(json_data_path);
            dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(json_text);


            // TUNING is read from COMP_OPTIONS, not from the chosen entry, so it does not depend
            // on num.
            this.TUNING = Convert.ToInt32(data.MODEL.COMP_OPTIONS.COMP_STYLE);

            this.A0 = Convert.ToDouble(data.MODEL.COMP[num].A0);
            this.A1 = Convert.ToDouble(data.MODEL.COMP[num].A1);
            this.A2 = Convert.ToDouble(data.MODEL.COMP[num].A2);
            this.A3 = Convert.ToDouble(data.MODEL.COMP[num].A3);

            this.B0 = Convert.ToDouble(data.MODEL.COMP[num].B0);
            this.B1 = Convert.ToDouble(data.MODEL.COMP[num].B1);
            this.B2 = Convert.ToDouble(data.MODEL.COMP[num].B2);
            this.B3 = Convert.ToDouble(data.MODEL.COMP[num].B3);

            this.z0 = Convert.ToDouble(data.MODEL.COMP[num].z0);
            // The JSON key Qz0 fills the Q_z0 field, and Qp1 fills Q_p1 below.
            this.Q_z0 = Convert.ToDouble(data.MODEL.COMP[num].Qz0);
            this.z1 = Convert.ToDouble(data.MODEL.COMP[num].z1);
            this.z2 = Convert.ToDouble(data.MODEL.COMP[num].z2);

            this.p0 = Convert.ToDouble(data.MODEL.COMP[num].p0);
            this.Q_p1 = Convert.ToDouble(data.MODEL.COMP[num].Qp1);
            this.p1 = Convert.ToDouble(data.MODEL.COMP[num].p1);
            this.p2 = Convert.ToDouble(data.MODEL.COMP[num].p2);

            this.gain = Convert.ToDouble(data.MODEL.COMP[num].gain);

            this.Kp = Convert.ToDouble(data.MODEL.COMP[num].Kp);
            this.Ti = Convert.ToDouble(data.MODEL.COMP[num].Ti);
            this.Td = Convert.ToDouble(data.MODEL.COMP[num].Td);

            this.DCL_Kp = Convert.ToDouble(data.MODEL.COMP[num].DCL_Kp);
            this.DCL_Ki = Convert.ToDouble(data.MODEL.COMP[num].DCL_Ki);

            // These derived values use the fields loaded above, so they must stay after those
            // reads.
            z0_rad = z0 * 2.0 * pi;
            z1_rad = z1 * 2.0 * pi;
            z2_rad = z2 * 2.0 * pi;

            p0_rad = p0 * 2.0 * pi;
            p1_rad = p1 * 2.0 * pi;
            p2_rad = p2 * 2.0 * pi;

        }

    }
}
