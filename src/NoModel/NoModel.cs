/*
 * Holds a plant's switching frequency, control frequency and control period, loaded from either an
 * XML or a JSON file with the same MODEL/PLANT layout. Both readers overwrite the fields and
 * report whether either frequency differs from the value held before the call.
 */
using System;
using System.IO;
using System.Numerics;
using System.Xml;
using System.Windows.Controls;


namespace NoModel
{
    class NoModel
    {
        public double Fsw;
        public double Ts;
        public double Fctrl;
        public double pi = 3.14159265359;

        public NoModel() { }
            
        /// <summary>
        /// Returns 1 if Fsw or Fctrl read from the XML differs from the current field, otherwise 0.
        /// </summary>
        public int Read_Plant(String xml_data_path)
        {
            int parameter_changed = 0;
            XmlDocument xml_document = new XmlDocument();
            xml_document.Load(xml_data_path);

            XmlNode node = xml_document.SelectSingleNode("/MODEL/PLANT/Fsw");
            // The comparison must precede the assignment; since fields start at 0, a first read of
            // nonzero values returns 1.
            if(Fsw != Convert.ToDouble(node.InnerText))
                parameter_changed = 1;
            Fsw = Convert.ToDouble(node.InnerText);

            node = xml_document.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(node.InnerText))
                parameter_changed = 1;
            Fctrl = Convert.ToDouble(node.InnerText);

            // Ts is derived, so Fctrl 10000 gives 0.0001; Fctrl 0 yields infinity.
            Ts = 1.0 / Fctrl;
            return parameter_changed;

        }

        /// <summary>
        /// Applies the same change rule as Read_Plant, reading MODEL.PLANT values through a dynamic
        /// object.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            int parameter_changed = 0;
            string jsonData = File.ReadAllText(json_data_path);
            // Parse the JSON data
            dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonData);
            if (Fsw != Convert.ToDouble(data.MODEL.PLANT.Fsw))
            {
                parameter_changed = 1;
            }
            Fsw = Convert.ToDouble(data.MODEL.PLANT.Fsw);

            if (Fctrl != Convert.ToDouble(data.MODEL.PLANT.Fctrl))
            {
                parameter_changed = 1;
            }
            Fctrl = Convert.ToDouble(data.MODEL.PLANT.Fctrl);

            Ts = 1.0 / Fctrl;
            return parameter_changed;

        }

        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
            
        }
    }
}
