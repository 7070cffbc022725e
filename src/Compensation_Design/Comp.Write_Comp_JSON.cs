/*
 * Saves this compensator's current coefficients, zeros, poles, gain and PID terms into one entry
 * of a JSON model file and rewrites that file in place. The file is read whole and parsed into a
 * dynamic tree. Then MODEL.COMP[num] is overwritten field by field, and the tree is written back.
 * Each value is stored as its ToString text, so numbers land in the file as strings.
 */
using System.IO;
using Newtonsoft.Json;

namespace Compensation_Design
{
    partial class Comp
    {
        /// <summary>
        /// num is a zero-based index into the existing COMP array, so the file must already hold
        /// MODEL.COMP with at least num+1 entries.
        /// </summary>
        public void Write_Comp_JSON(string json_data_path, int num)
        {
            string json_text = File.ReadAllText(json_data_path);
            dynamic objData = JsonConvert.DeserializeObject(json_text);

            objData.MODEL.COMP[num].TUNING = TUNING.ToString();
            objData.MODEL.COMP[num].A0 = A0.ToString();
            objData.MODEL.COMP[num].A1 = A1.ToString();
            objData.MODEL.COMP[num].A2 = A2.ToString();
            objData.MODEL.COMP[num].A3 = A3.ToString();
            objData.MODEL.COMP[num].B0 = B0.ToString();
            objData.MODEL.COMP[num].B1 = B1.ToString();
            objData.MODEL.COMP[num].B2 = B2.ToString();
            objData.MODEL.COMP[num].B3 = B3.ToString();
            objData.MODEL.COMP[num].z0 = z0.ToString();
            if (TUNING == 12)
            {
                // This resets the object's own Q_z0 field, not just the saved copy, so after a
                // save with TUNING 12 the field stays 0.
                Q_z0 = 0;
            }
            objData.MODEL.COMP[num].Qz0 = Q_z0.ToString();
            objData.MODEL.COMP[num].z1 = z1.ToString();
            objData.MODEL.COMP[num].z2 = z2.ToString();
            objData.MODEL.COMP[num].p0 = p0.ToString();
            objData.MODEL.COMP[num].p1 = p1.ToString();
            objData.MODEL.COMP[num].p2 = p2.ToString();
            objData.MODEL.COMP[num].Qp1 = Q_p1.ToString();
            objData.MODEL.COMP[num].gain = gain.ToString();
            objData.MODEL.COMP[num].Kp = Kp.ToString();
            objData.MODEL.COMP[num].Ti = Ti.ToString();
            objData.MODEL.COMP[num].Td = Td.ToString();
            objData.MODEL.COMP[num].DCL_Kp = DCL_Kp.ToString();
            objData.MODEL.COMP[num].DCL_Ki = DCL_Ki.ToString();
            // The rest of the parsed tree is serialized back along with the updated entry.
            string json_out = JsonConvert.SerializeObject(objData, Formatting.Indented);
            File.WriteAllText(json_data_path, json_out);
        }


    }
}
