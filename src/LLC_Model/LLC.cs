/*
 * Holds the switching and control frequencies of the LLC plant, read from a project file in XML or
 * JSON form. Each read also derives the control period Ts from Fctrl. Both readers report whether
 * Fsw or Fctrl changed since the last read, so a caller that polls the file can redraw only when
 * one of them differs.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Xml;
using System.Xml.XPath;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using System.Numerics;
using System.Windows.Controls;
using System.Windows;

namespace LLC_Model
{
    class LLC
    {
        /// <summary>
        /// Stay 0.0 until the first read, so that read returns 1 unless the file also holds 0 for
        /// both.
        /// </summary>
        public double Fsw;
        public double Ts;
        public double Fctrl;

        public double pi = 3.14159265359;

        public LLC()
        {
        }

        /// <summary>
        /// Returns 1 if either value in the file differs from the stored one, else 0.
        /// SelectSingleNode returns null for a missing node, so reading its InnerText then throws.
        /// </summary>
        public int Read_Plant(string xml_data_path)
        {
            int flag = 0;

            XmlDocument xml_file = new XmlDocument();
            xml_file.Load(xml_data_path);
            // Read <PLANT></PLANT> lines
            XmlNode node_PLANT = xml_file.SelectSingleNode("/MODEL/PLANT/Fsw");
            if (Fsw != Convert.ToDouble(node_PLANT.InnerText))
                flag = 1;
            Fsw = Convert.ToDouble(node_PLANT.InnerText);
            node_PLANT = xml_file.SelectSingleNode("/MODEL/PLANT/Fctrl");
            if (Fctrl != Convert.ToDouble(node_PLANT.InnerText))
                flag = 1;
            Fctrl = Convert.ToDouble(node_PLANT.InnerText);
            // Ts is the control period: Fctrl = 50e3 gives Ts = 20e-6. A zero Fctrl gives infinity
            // rather than an exception, because this is double division.
            Ts = 1.0 / Fctrl;


            return flag;
        }

        /// <summary>
        /// Performs the same change test as Read_Plant on MODEL.PLANT in a JSON file. Access goes
        /// through a dynamic object, so a wrong member path fails only at run time.
        /// </summary>
        public int Read_Plant_JSON(string json_data_path)
        {
            int flag = 0;

            string json = File.ReadAllText(json_data_path);
            dynamic json_file = JsonConvert.DeserializeObject(json);
            if (Fsw != Convert.ToDouble(json_file.MODEL.PLANT.Fsw))
                flag = 1;
            Fsw = Convert.ToDouble(json_file.MODEL.PLANT.Fsw);
            if (Fctrl != Convert.ToDouble(json_file.MODEL.PLANT.Fctrl))
                flag = 1;
            Fctrl = Convert.ToDouble(json_file.MODEL.PLANT.Fctrl);
            Ts = 1.0 / Fctrl;

            return flag;
        }

        public void CreatePlantFRA(int array_length, double[] Freq_Array, Complex[] Freq_Response_Plant)
        {
        }


    }
}
