/*
 * Runs the WPF window of a compensator design tool. It reads its settings and compensator
 * coefficients from the XML file named by the first application argument. It builds a frequency
 * grid either from the plant's control frequency or from an SFRA CSV file, and it draws Bode plots
 * of the plant, the compensator and the open loop with SciChart. UpdateGraph is the hub that the
 * constructor and the handlers call: it brings the combo boxes, labels and text boxes in line with
 * comp1, recomputes the responses through CreateResponseArrary, redraws through UpdatePlots and
 * places the pole and zero markers. The frequency array and the response arrays are shared fields
 * indexed by the same frequency point, so the paths that rebuild the grid resize them together.
 * Saving writes comp1 back into the same XML file, and in the powerSUITE case a two-second timer
 * re-reads the plant and redraws when it has changed.
 */
using System;
using Buck_Model;
using Compensation_Design;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Xml;
using System.Numerics;

using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Utility;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Model.DataSeries;
using System.Windows.Threading;


namespace BuckVMC_PowerStageModel {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// Selects the source of the plant model; the switch statements compare it against
        /// ID_Type.Standalone and ID_Type.powerSUITE, and only the powerSUITE case reads the plant
        /// and Fctrl.
        /// </summary>
        public int ID;
        /// <summary>
        /// One-based number of the compensator slot in the XML file; the combo box index is this
        /// value minus one.
        /// </summary>
        public int COMP_NUM;
        public int MODEL_STYLE;
        /// <summary>
        /// Full path of the SFRA CSV file; Read_SFRA_csv_Data reads it only when the file exists,
        /// and UpdateXML saves it back into the XML file.
        /// </summary>
        public string SFRAPATH;
        /// <summary>
        /// Control frequency in Hz taken from buck1; the model frequency grid runs up to just below
        /// half of it, and the Nyquist lines are drawn at half of it.
        /// </summary>
        public double Fctrl;
        /// <summary>
        /// Bound on the absolute value of each compensator coefficient; exceeding it shows the
        /// warning sign and makes saving ask for confirmation.
        /// </summary>
        public double COMP_ABS_LIMIT;

        /// <summary>
        /// A field initializer, so it runs before the constructor body; the constructor's
        /// File.Exists check is the first use of this path.
        /// </summary>
        public string Plant_XML_Data_path = App.mArgs[0];
        Buck buck1 = new Buck();
        Comp comp1 = new Comp();
        /*----------------------------------------------------------------*/

        private IAxis _xAxis_Log;
        /// <summary>
        /// A second log axis is needed because BodePlot and BodePlot2 each get their own axis
        /// instance in UpdatePlots.
        /// </summary>
        private IAxis _xAxis_Log2;

        /// <summary>
        /// Number of valid points in the frequency and response arrays: 1000 for the model grid, or
        /// the number of data rows in an SFRA file.
        /// </summary>
        public int array_length = 1000;
        /// <summary>
        /// Frequencies in Hz, ascending; every response array below is indexed by the same
        /// position.
        /// </summary>
        public double[] Freq_Array = new double[1000];
        /// <summary>
        /// Complex responses are used only on the model path, which always runs at length 1000, so
        /// unlike the other arrays these two are never resized.
        /// </summary>
        public Complex[] Frequency_Response_Plant = new Complex[1000];
        /// <summary>
        /// Magnitudes in dB and phases in degrees; on the SFRA path the plant values are read
        /// straight from the CSV columns.
        /// </summary>
        public double[] Mag_Response_Plant = new double[1000];
        public double[] Phase_Response_Plant = new double[1000];
        public Complex[] Frequency_Response_OL = new Complex[1000];
        public double[] Mag_Response_OL = new double[1000];
        public double[] Phase_Response_OL = new double[1000];

        /// <summary>
        /// Filled by the comp1 response methods in CreateCompResponseArrary for the first
        /// array_length points.
        /// </summary>
        public Complex[] Frequency_Response_Comp = new Complex[1000];
        public double[] Mag_Response_Comp = new double[1000];
        public double[] Phase_Response_Comp = new double[1000];
        /// <summary>
        /// Ratio between neighbouring grid frequencies, so the grid is evenly spaced on a log axis.
        /// </summary>
        public double FreqStep = 1.0;


        /// <summary>
        /// Created in the constructor and never stopped; its Tick polls the plant file only in the
        /// powerSUITE case.
        /// </summary>
        private DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Visibility flags for the curve groups: 1 shows a group, 0 leaves its series empty; the
        /// OL flag also hides the margin annotations and markers.
        /// </summary>
        private int ShowPlantCurves = 1;
        private int ShowOLCurves = 1;
        private int ShowCompCurves = 1;
        /* STYLE ID*/
        /* 0 : Stand alone 
           1 : From powerSUITE   */
        /*----------------------------------------------------------------*/
        /* MODEL_STYLE */
        /* 0 : Buck Model 
           1 : Imported FRA Data     */
        /*----------------------------------------------------------------*/
        /* TUNING */
        /* 1 : PID
           2 : Two Pole Two Zero
           3 : Three Pole Three Zero        
           4 : Two Pole Two Zero One CZ
           5 : Three Pole Three Zero One CP  
           6 : Three Pole Three Zero One CZ
           7 : Three Pole Three Zero One Cp One Cz
            */

        /* CONSTRUCTOR STARTS HERE */
        public MainWindow()
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");

            if (!(File.Exists(Plant_XML_Data_path)))
            {
                MessageBox.Show(Plant_XML_Data_path);
                MessageBox.Show("XML File not valid Application will quit!");
                // Shutdown does not end the constructor, so the return is needed to skip the rest
                // of the setup on a missing file.
                Application.Current.Shutdown();
                return;
            }

            SciChartDebugLogger.Instance.SetLogger(new OutputWindowLogger());
            SciChartDebugLogger.Instance.WriteLine("Hello World!");

            // Named controls such as PlantStyle and the annotations exist only after this call, so
            // everything below depends on it.
            InitializeComponent();            

            // UpdatePlots runs again once the window is loaded, so the axes and series are rebuilt
            // on the live chart surfaces.
            this.Loaded += MainWindowLoaded;       
           
            // Must run before the grid is built, because it sets MODEL_STYLE and, in the
            // powerSUITE case, Fctrl.
            ReadXML();
            if (MODEL_STYLE == 0)
            {
                PlantStyle.SelectedIndex = MODEL_STYLE;
                array_length = 1000;
                Freq_Array[0] = 1.0; //log10(Fctrl/2) Nyquist Frequency
                // The step is the 1000th root of Fctrl/2. Example: with Fctrl = 200000,
                // log10(100000) = 5, so the step is 10^0.005 ≈ 1.01158. The last point is 10^4.995
                // ≈ 98855 Hz, one step below the Nyquist frequency.
                FreqStep = Math.Pow(10, ((Math.Log10(Fctrl / 2)) * ((1.0) / array_length)));
                for (int i = 1; i < array_length; i++)
                {
                    Freq_Array[i] = Freq_Array[i - 1] * FreqStep;
                }
            }
            else
            {
                // On the SFRA path, the CSV file sets both the grid and the plant curves, and the
                // array lengths follow its row count.
                Read_SFRA_csv_Data();
                PlantStyle.SelectedIndex = 1;
            }

            /* Title of the Compensation Designer window*/
            switch (ID)
            {
                case (int)ID_Type.Standalone:
                    Title =                "C2000 Compensation Designer GUI : Standalone";
                    break;
                case (int)ID_Type.powerSUITE:
                    Title = "C2000 Compensation Designer GUI : Buck Voltage Mode Control Model from powerSUITE";
                    break;
            }

            // A 5-unit circle geometry is used for the zero markers, and the two crossed lines
            // below form an X used for the pole markers.
            EllipseGeometry thePath = new EllipseGeometry();
            thePath.Center = new System.Windows.Point(0, 0);
            thePath.RadiusX = 5;
            thePath.RadiusY = 5;

            LineGeometry thePath2 = new LineGeometry();
            thePath2.StartPoint = new System.Windows.Point(-5, -5);
            thePath2.EndPoint = new System.Windows.Point(5, 5);

            LineGeometry thePath3 = new LineGeometry();
            thePath3.StartPoint = new System.Windows.Point(-5, 5);
            thePath3.EndPoint = new System.Windows.Point(5, -5);

            GeometryGroup thePath4 = new GeometryGroup();
            thePath4.Children.Add(thePath2);
            thePath4.Children.Add(thePath3);

            // One GeometryGroup instance is shared by all three pole markers and one circle by all
            // three zero markers, so a change to either one changes every marker that uses it.
            Annot_P2_geometry.Data = thePath4;
            Annot_P1_geometry.Data = thePath4;
            Annot_P0_geometry.Data = thePath4;

            Annot_Z0_geometry.Data = thePath;
            Annot_Z1_geometry.Data = thePath;
            Annot_Z2_geometry.Data = thePath;

            /*Call UpdateGraph once */
            UpdateGraph();
            // ZoomExtentsX fits both charts to the new frequency range.
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();

            /*Timer code to read XML file*/
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(OnDispatcherTimer);
            // Two-second period between plant file checks.
            dispatcherTimer.Interval = new TimeSpan(0,0,2);
            StartDispatcher();            

        }


        private void StartDispatcher() {
            dispatcherTimer.Start();
        }
        /// <summary>
        /// On each tick in the powerSUITE case, the plant is re-read from the XML file and the
        /// plots are redrawn only when Read_Plant returns 1; the standalone case does nothing.
        /// </summary>
        private void OnDispatcherTimer(Object sender, EventArgs e)
        {
            {
                switch (ID)
                {
                    // if tool is Designed as standalone tool - Do not update graphs after 2 seconds
                    case (int)ID_Type.Standalone:
                        break;
                    // if tool is called from powerSUITE - keep updating the graphs every 2 seconds
                    // this is to keep checking if the powerSUITE Plant Model data has been updated
                    // if updated. detect change and get new data
                    case (int)ID_Type.powerSUITE:
                         int Plant_model_updated = buck1.Read_Plant(Plant_XML_Data_path);
                        if (Plant_model_updated == 1)
                        UpdateGraph();
                     
                        break;
                }
                
            }
        }
        /// <summary>
        /// Handles the window's Loaded event by rebuilding the series and axes from the arrays
        /// already computed in the constructor.
        /// </summary>
        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            UpdatePlots();

        }
        /*Used to check if the input from GUI textbox is valid*/
        public bool CheckValidity(TextBox txtBx) {
            // Only regex_not_double, regex_contains_number and regex_double_period decide the
            // result. The text must contain only digits and at most one period and at least one
            // digit, so a leading minus sign is rejected.
            Regex regex_double_period = new Regex("[.][0-9]*[.]");
            // Examples of the result: "2.5" and ".5" pass, while "-2", "1.2.3", "." and an empty
            // box fail.
            Regex regex_double_negative = new Regex("[-][0-9.]*[-]");
            Regex regex_negative_behind = new Regex("[0-9.]+[-]");
            Regex regex_invalid = new Regex("[^0-9.-]");
            Regex regex_not_double = new Regex("[^0-9.]");
            Regex regex_contains_number = new Regex("[0-9]");
            // Returns true only when the box text passes all three tests, and false otherwise.
            bool isValid = false;
            string myStr = txtBx.Text;

            if(!(regex_not_double.IsMatch(myStr) || !regex_contains_number.IsMatch(myStr) || regex_double_period.IsMatch(myStr)))
            {
                isValid = true;
                return isValid;
            }
            return isValid;
        }

        /// <summary>
        /// Saves comp1 into slot COMP_NUM of the XML file, together with MODEL_STYLE, COMP_NUM,
        /// SFRAPATH and the tuning style. Before saving, it applies the same coefficient limit test
        /// that UpdateGraph uses for the warning sign.
        /// </summary>
        public void UpdateXML() {
            // Stays 1 unless the user answers No to the warning, which skips both writes.
            int save_option= 1;
            if (Math.Abs(comp1.B0) > COMP_ABS_LIMIT || Math.Abs(comp1.B1) > COMP_ABS_LIMIT || Math.Abs(comp1.B2) > COMP_ABS_LIMIT
                || Math.Abs(comp1.B3) > COMP_ABS_LIMIT || Math.Abs(comp1.A1) > COMP_ABS_LIMIT || Math.Abs(comp1.A2) > COMP_ABS_LIMIT
                || Math.Abs(comp1.A3) > COMP_ABS_LIMIT)
            {
                var result = MessageBox.Show("Coefficients too large and may not be usable by the controller! \n \n Do you still want to save ?", "Warning!", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    save_option = 1;
                else
                    save_option = 0;
            }
            if (save_option == 1) {
                // 1. Update XML Node for Comp_Num's Compensator Coefficients 
                comp1.Write_Comp(Plant_XML_Data_path, COMP_NUM);

                // 2. write MODEL_STYLE, COMP_NUM, SFRAPATH and COMP_STYLE
                XmlDocument doc = new XmlDocument();
                // A null resolver stops XmlDocument from resolving external DTDs or entities while
                // it loads the file.
                doc.XmlResolver = null;
                // The file is loaded only after Write_Comp returns, so this document contains what
                // that call wrote, and saving it does not overwrite that data with an older copy.
                doc.Load(Plant_XML_Data_path);
                XmlNode node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/MODEL_STYLE");
                // These nodes must already exist; SelectSingleNode returns null for a
                // missing node and the assignment would throw.
                node.InnerText = Convert.ToString(MODEL_STYLE);
                node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_NUM");
                node.InnerText = Convert.ToString(COMP_NUM);
                node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/SFRAPATH");
                node.InnerText = Convert.ToString(SFRAPATH);
                node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_STYLE");
                // The tuning style is saved as its integer value, the same number used by
                // CompStyle's index plus one.
                node.InnerText = Convert.ToString(comp1.TUNING);
                doc.Save(Plant_XML_Data_path);
            }
        }
      

        /// <summary>
        /// Loads the ID, the compensator slot, the plant source, the SFRA path and the coefficient
        /// limit from the XML file. It then loads the plant in the powerSUITE case and the
        /// compensator for the chosen slot. A node that is missing makes InnerText throw, and
        /// non-numeric text makes the Convert calls throw.
        /// </summary>
        public void ReadXML()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Plant_XML_Data_path);

            XmlNode node = doc.SelectSingleNode("/MODEL/ID");
            // Convert.ToInt16 rejects values outside the 16-bit range before they are widened to
            // int.
            ID = Convert.ToInt16(node.InnerText);
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_NUM");
            COMP_NUM = Convert.ToInt16(node.InnerText);
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/MODEL_STYLE");
            MODEL_STYLE = Convert.ToInt16(node.InnerText);
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/SFRAPATH");
            SFRAPATH = node.InnerText;
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_ABS_LIMIT");
            COMP_ABS_LIMIT = Convert.ToDouble(node.InnerText);
            switch (ID)
            {
                case (int)ID_Type.Standalone:
                    // no need to read plant model in standalone case
                   break;
                case (int)ID_Type.powerSUITE:
                   buck1.Read_Plant(Plant_XML_Data_path);
                   // Fctrl is copied from buck1 only here, so in the standalone case it keeps
                   // whatever value it already had.
                   Fctrl = buck1.Fctrl;
                   break;
                default:
                   break;
            }

            // Read Comp number specific XML file
            // In all cases - we need to read Compensator data
            comp1.Read_Comp(Plant_XML_Data_path, COMP_NUM);
            // Converts the one-based slot number to the zero-based combo box index.
            CompNumOption.SelectedIndex = COMP_NUM-1;
        }

        /* Called when Read Data is pressed*/
        private void ButtonClick_ReadPlantXML(object sender, RoutedEventArgs e)
        {
            // Reloads everything from the XML file, which discards unsaved edits in comp1, and
            // then redraws.
            ReadXML();
            UpdateGraph();
        }
        /* Called when Save X is pressed*/
        private void ButtonClick_UpdateXML(object sender, RoutedEventArgs e)
        {
            UpdateXML();
        }
        /*create Response Array*/
        public void CreateResponseArrary() {
            // Works out the compensator response first, because both plant paths below combine it
            // with the plant.
            CreateCompResponseArrary();
            // On the model path, the plant and compensator are multiplied as complex numbers and
            // then converted to dB and degrees. On the SFRA path, the plant is already in dB and
            // degrees, so the open loop is formed by adding them.
            if (MODEL_STYLE == 0)
            {

                // Response
                switch (ID)
                {
                    case (int)ID_Type.Standalone:
                        break;
                    case (int)ID_Type.powerSUITE:
                        // In the standalone case the plant array is not recomputed here, so it
                        // keeps its current contents.
                        buck1.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);
                        break;
                    default:
                        break;
                }
                for (int i = 0; i < array_length; i++)
                {
                    Frequency_Response_OL[i] = Complex.Multiply(Frequency_Response_Plant[i], Frequency_Response_Comp[i]);
                    Mag_Response_Comp[i] = 20 * Math.Log10(Frequency_Response_Comp[i].Magnitude);
                    // 57.2957795 is 180/π; Complex.Phase lies in (−π, π], so these phases fall in
                    // (−180, 180] degrees.
                    Phase_Response_Comp[i] = Frequency_Response_Comp[i].Phase * 57.2957795;
                    Mag_Response_Plant[i] = 20 * Math.Log10(Frequency_Response_Plant[i].Magnitude);
                    Phase_Response_Plant[i] = Frequency_Response_Plant[i].Phase * 57.2957795;
                    Mag_Response_OL[i] = 20 * Math.Log10(Frequency_Response_OL[i].Magnitude);
                    Phase_Response_OL[i] = Frequency_Response_OL[i].Phase * 57.2957795;
                }
            }
            else {
                for (int i = 0; i < array_length; i++)
                {
                    Mag_Response_Comp[i] = 20 * Math.Log10(Frequency_Response_Comp[i].Magnitude);
                    Phase_Response_Comp[i] = Frequency_Response_Comp[i].Phase * 57.2957795;
                    // Adding dB values is the same as multiplying magnitudes, and adding phases is
                    // the same as multiplying the complex values.
                    Mag_Response_OL[i] = Mag_Response_Comp[i] + Mag_Response_Plant[i];
                    Phase_Response_OL[i] = Phase_Response_Comp[i] + Phase_Response_Plant[i];
                    // Both addends lie within ±180, so their sum lies within ±360, and a single
                    // 360-degree shift brings it back into range. Example: −200 becomes 180 +
                    // (−20) = 160, and 190 becomes −180 + 10 = −170.
                    if (Phase_Response_OL[i] < -180)
                    {
                        Phase_Response_OL[i] = 180 + (Phase_Response_OL[i] + 180);
                    }
                    else
                    {
                        if (Phase_Response_OL[i] > 180)
                        {
                            Phase_Response_OL[i] = -180 + (Phase_Response_OL[i] - 180);
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Calls the comp1 response method that matches TUNING, which is 1 to 7 in the order of
        /// Comp_Type. Any other value leaves Frequency_Response_Comp unchanged from the previous
        /// computation.
        /// </summary>
        public void CreateCompResponseArrary() {
            switch (comp1.TUNING) {
                case (int)Comp_Type.PID:
                    comp1.PID_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.TWOPTWOZ:
                    comp1.twopoletwozero_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.THREEPTHREEZ:
                    comp1.threepolethreezero_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.TWOPTWOZ_1CZ:
                    comp1.twopoletwozero_1cz_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CP:
                    comp1.threepolethreezero_1cp_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CZ:
                    comp1.threepolethreezero_1cz_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CP_1CZ:
                    comp1.threepolethreezero_1cz_1cp_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// If the dialog is cancelled, SFRAPATH is left as it was. Plant_Style_Option_Changed is
        /// called either way, so the current CSV is re-read when the SFRA option is selected.
        /// </summary>
        private void Click_BrowseSFRAData(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();
            open.DefaultExt = ".csv";
            open.Filter = "Comma Separated File (*.csv)|*.csv";
            bool? result = open.ShowDialog();
            if (result == true)
            {
                string filename = open.FileName;
                SFRAPATH = filename;
            }
            Plant_Style_Option_Changed(sender, e);
        }

        private void Comp_Num_Option_Changed(object sender, RoutedEventArgs e)
        {
            // Converts the zero-based combo box index back to the one-based slot and loads that
            // slot's coefficients from the XML file, which replaces the current values in comp1.
            COMP_NUM = CompNumOption.SelectedIndex+1;
            comp1.Read_Comp(Plant_XML_Data_path, COMP_NUM);
            UpdateGraph();
            return;
        }
        private void Comp_Style_Option_Changed(object sender, RoutedEventArgs e)
        {
            // update comp1.TUNING based on 
            comp1.TUNING = CompStyle.SelectedIndex + 1;
            UpdateGraph();
            return;
        }
        /// <summary>
        /// Switches between the SFRA data and the model grid, then redraws and re-fits both charts.
        /// Index 1 loads the CSV file, which on failure falls back to the model setting. Any other
        /// index rebuilds the 1000-point grid and resizes the arrays back to 1000.
        /// </summary>
        private void Plant_Style_Option_Changed(object sender, RoutedEventArgs e)
        {
            if (PlantStyle.SelectedIndex == 1)
            {
                Read_SFRA_csv_Data();
            }
            else
            {
                MODEL_STYLE = 0;
                int new_length = 1000;
                // Freq_Array must be resized before the loop fills it, because after an SFRA file
                // it may hold fewer than 1000 elements.
                Array.Resize(ref Freq_Array, new_length);
                array_length = 1000;
                Freq_Array[0] = 1.0; //log10(Fctrl/2) Nyquist Frequency
                FreqStep = Math.Pow(10, ((Math.Log10(Fctrl / 2)) * ((1.0) / array_length)));
                for (int i = 1; i < array_length; i++)
                {
                    Freq_Array[i] = Freq_Array[i - 1] * FreqStep;
                }
                // Array.Resize keeps the existing elements up to the new length and fills any new
                // ones with zero; the next UpdateGraph overwrites them all on the model path.
                Array.Resize(ref Phase_Response_Plant, new_length);
                Array.Resize(ref Mag_Response_Plant, new_length);
                Array.Resize(ref Phase_Response_OL, new_length);
                Array.Resize(ref Mag_Response_OL, new_length);
                Array.Resize(ref Phase_Response_Comp, new_length);
                Array.Resize(ref Mag_Response_Comp, new_length);
                Array.Resize(ref Frequency_Response_Comp, new_length);
            }
            UpdateGraph();
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();
            return;
        }
        /// <summary>
        /// Precondition: the CSV has one header row followed by data rows with at least five
        /// comma-separated fields and no blank lines, since every counted line after the header is
        /// parsed. Column 0 gives the frequency, column 3 the plant magnitude in dB and column 4
        /// the phase in degrees.
        /// </summary>
        private void Read_SFRA_csv_Data() {
            if (File.Exists(SFRAPATH)) {
                MODEL_STYLE = 1;
                int lines = File.ReadLines(SFRAPATH).Count();
                // Example: a file of 201 lines gives 200 points. An empty file gives −1 here, and
                // the resize below throws.
                lines = lines -1; // ignore first line of headers
                Array.Resize(ref Freq_Array, lines);
                Array.Resize(ref Phase_Response_Plant, lines);
                Array.Resize(ref Mag_Response_Plant, lines);
                Array.Resize(ref Phase_Response_OL, lines);
                Array.Resize(ref Mag_Response_OL, lines);
                Array.Resize(ref Phase_Response_Comp, lines);
                Array.Resize(ref Mag_Response_Comp, lines);
                // Frequency_Response_Comp must grow with the grid, because the comp1 methods fill
                // it for array_length points.
                Array.Resize(ref Frequency_Response_Comp, lines);
                array_length = lines;
                int i = 0;

                using (StreamReader sreader = new StreamReader(File.OpenRead(SFRAPATH)))
                {
                    // Reads and discards the header row, so the loop starts at the first data row.
                    string line = sreader.ReadLine();
                    string[] words = line.Split(',');
                    while (!sreader.EndOfStream)
                    {
                        line = sreader.ReadLine();
                        words = line.Split(',');
                        Freq_Array[i] = Convert.ToDouble(words[0]);
                        Phase_Response_Plant[i] = Convert.ToDouble(words[4]);
                        // The post-increment places each row at the next index, starting from 0.
                        Mag_Response_Plant[i++] = Convert.ToDouble(words[3]);                 

                    }
                }
            }
            else {
                // Without the file, the code falls back to the model plant and resets the combo
                // box to match.
                MODEL_STYLE = 0;
                PlantStyle.SelectedIndex = (int)MODEL_STYLE;
                MessageBox.Show("First browse to a valid SFRA Data File!");
            }

        }

        /// <summary>
        /// Applies a text box only when Return is pressed, so partial typing never reaches comp1.
        /// </summary>
        private void CheckIfEnter_TextChanged(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Read_Boxes(sender, e);
                UpdateGraph();
            }
        }
        /// <summary>
        /// Copies the edited box into the matching comp1 field. Frequencies are typed in kHz and
        /// stored in Hz and in rad/s, and gains and Q values are typed in dB. When a value is
        /// rejected, the box is refilled with the stored value so it shows what is in use.
        /// </summary>
        private void Read_Boxes(object sender, System.Windows.Input.KeyEventArgs e) {
            if (sender.Equals(z0_cz))
            {
                if (CheckValidity(z0_cz))
                {
                    // Example: "2.5" gives 2500 Hz and 2500·2π ≈ 15708 rad/s.
                    comp1.z0 = Convert.ToDouble(z0_cz.Text) * 1000;
                    comp1.z0_rad = (comp1.z0) * 2 * comp1.pi;

                    UpdateGraph();
                }
                else
                {
                    z0_cz.Text = Convert.ToString(comp1.z0 / 1000);
                }
            }
            else if (sender.Equals(z1_Q))
            {
                if (CheckValidity(z1_Q))
                {
                    comp1.z1 = Convert.ToDouble(z1_Q.Text) * 1000;
                    comp1.z1_rad = comp1.z1 * 2 * comp1.pi;
                    // The same text also sets Q_z0 as a dB value, because the box shows f_z1 or
                    // Q_z depending on the style. Example: "6" gives z1 = 6000 Hz and Q_z0 =
                    // 10^(6/20) ≈ 1.995.
                    comp1.Q_z0 = Math.Pow(10, (Convert.ToDouble(z1_Q.Text) / 20));
                    UpdateGraph();
                }
                else
                {
                    z1_Q.Text = Convert.ToString(comp1.z1 / 1000);
                }
            }
            else if (sender.Equals(z2))
            {
                if (CheckValidity(z2))
                {
                    comp1.z2 = Convert.ToDouble(z2.Text) * 1000;
                    comp1.z2_rad = comp1.z2 * 2 * comp1.pi;
                    UpdateGraph();
                }
                else
                {
                    z2.Text = Convert.ToString(comp1.z2 / 1000);
                }
            }
            else if (sender.Equals(p0))
            {
                if (CheckValidity(p0))
                {
                    comp1.p0 = Convert.ToDouble(p0.Text) * 1000;
                    comp1.p0_rad = comp1.p0 * 2 * comp1.pi;
                    UpdateGraph();
                }
                else
                {
                    p0.Text = Convert.ToString(comp1.p0 / 1000);
                }
            }
            else if (sender.Equals(p1_cp))
            {
                if (CheckValidity(p1_cp))
                {
                    comp1.p1 = Convert.ToDouble(p1_cp.Text) * 1000;
                    comp1.p1_rad = comp1.p1 * 2 * comp1.pi;
                    UpdateGraph();
                }
                else
                {
                    p1_cp.Text = Convert.ToString(comp1.p1 / 1000);
                }
            }
            else if (sender.Equals(p2_Q))
            {
                if (CheckValidity(p2_Q))
                {
                    comp1.p2 = Convert.ToDouble(p2_Q.Text) * 1000;
                    comp1.p2_rad = comp1.p2 * 2 * comp1.pi;
                    // As with z1_Q, the text is stored both as the p2 frequency and as Q_p1 in dB,
                    // and the style's labels decide which one the box shows.
                    comp1.Q_p1 = Math.Pow(10, (Convert.ToDouble(p2_Q.Text) / 20));
                    UpdateGraph();
                }
                else
                {
                    p2_Q.Text = Convert.ToString(comp1.p2 / 1000);
                }
            }
            else if (sender.Equals(Gain))
            {
                if (CheckValidity(Gain))
                {
                    // Converts dB to a linear gain. Example: "20" gives 10. CheckValidity rejects
                    // a minus sign, so gains below 0 dB cannot be entered here.
                    comp1.gain = Math.Pow(10, (Convert.ToDouble(Gain.Text) / 20));
                    UpdateGraph();
                }
                else
                {
                    // Shows the stored linear gain again in dB, the inverse of the conversion
                    // above.
                    Gain.Text = Convert.ToString(20 * Math.Log10(comp1.gain));
                }
            }
            else if (sender.Equals(Kp))
            {
                if (CheckValidity(Kp))
                {
                    comp1.Kp = Convert.ToDouble(Kp.Text);
                    UpdateGraph();

                }
                else
                {
                    Kp.Text = Convert.ToString(comp1.Kp);
                }
            }
            else if (sender.Equals(Ti))
            {
                if (CheckValidity(Ti))
                {
                    comp1.Ti = Convert.ToDouble(Ti.Text);
                    UpdateGraph();
                }
                else
                {
                    Ti.Text = Convert.ToString(comp1.Ti);
                }
            }
            else if (sender.Equals(Td))
            {
                if (CheckValidity(Td))
                {
                    comp1.Td = Convert.ToDouble(Td.Text);
                    UpdateGraph();

                }
                else
                {
                    Td.Text = Convert.ToString(comp1.Td);
                }
            }
        }

        /* Actual call to create updated plots*/
        private void UpdatePlots()
        {
            // Each call creates new series and axes, so the curves show only what the arrays hold
            // now. Append needs Freq_Array and each response array to be equally long, which the
            // resizing paths keep.
            var PlantMag_Data = new XyDataSeries<double, double> {SeriesName = "Plant" };
            var PlantPhase_Data = new XyDataSeries<double, double> { SeriesName = "Plant" };

            var OL_Mag_data = new XyDataSeries<double, double> { SeriesName = "OL" };
            var OL_Phase_data = new XyDataSeries<double, double> { SeriesName = "OL" };

            var Comp_Mag_data = new XyDataSeries<double, double> { SeriesName = "Comp" };
            var Comp_Phase_data = new XyDataSeries<double, double> { SeriesName = "Comp" };

            /* Mag Plot*/
            _xAxis_Log = new LogarithmicNumericAxis {
                TextFormatting = "",
                ScientificNotation = Abt.Controls.SciChart.ScientificNotation.Normalized,
                VisibleRange = new DoubleRange(2, Freq_Array[array_length - 1]),
                GrowBy = new DoubleRange(0.1, 0.1),
                DrawMajorBands = false,                
            };
            _xAxis_Log2 = new LogarithmicNumericAxis
            {
                TextFormatting = "",
                ScientificNotation = Abt.Controls.SciChart.ScientificNotation.Normalized,
                VisibleRange = new DoubleRange(2, Freq_Array[array_length - 1]),
                GrowBy = new DoubleRange(0.1, 0.1),
                DrawMajorBands = false,
                
            };
            BodePlot.XAxis = _xAxis_Log;
            BodePlot2.XAxis = _xAxis_Log2;

            /* Plant plot - Amp and Ph*/
            Plant_Mag.DataSeries = PlantMag_Data;
            Plant_Phase.DataSeries = PlantPhase_Data;
            PlantMag_Data.Clear();
            PlantPhase_Data.Clear();
            // When a curve group is turned off, its series stays empty, so the chart shows nothing
            // for it.
            if (ShowPlantCurves == 1)
            {
                PlantMag_Data.Append(Freq_Array, Mag_Response_Plant);
                PlantPhase_Data.Append(Freq_Array, Phase_Response_Plant);
            }
            else 
            {
            }

            /* OL plot - Amp and Ph*/
            OL_Mag.DataSeries = OL_Mag_data;
            OL_Phase.DataSeries = OL_Phase_data;
            OL_Mag_data.Clear();
            OL_Phase_data.Clear();
            if (ShowOLCurves == 1) {
                OL_Mag_data.Append(Freq_Array, Mag_Response_OL);
                OL_Phase_data.Append(Freq_Array, Phase_Response_OL);
            }
            else {
            }

            /*Comp plot - amp and ph*/

            Comp_Mag.DataSeries = Comp_Mag_data;
            Comp_Phase.DataSeries = Comp_Phase_data;
            Comp_Mag_data.Clear();
            Comp_Phase_data.Clear();
            if (ShowCompCurves == 1)
            {
                //----- comp amp
                Comp_Mag_data.Append(Freq_Array, Mag_Response_Comp);
                //----- comp phase
                Comp_Phase_data.Append(Freq_Array, Phase_Response_Comp);
            }
            
            /* PLOT MARKINGS */
            FindCriticalValues();

            /* Refresh both graphs*/
            BodePlot.XAxis.DrawMinorGridLines = true;
            BodePlot2.XAxis.DrawMinorGridLines = true;
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();
        }
        /* Called every time read/check/call value is changed to update the XYDatapoints and rewrite the plots*/

        private void UpdateGraph() {

            //place the combo box correctly
            CompStyle.SelectedIndex = comp1.TUNING - 1;
            PlantStyle.SelectedIndex = MODEL_STYLE;
            //place proper comp images            
            switch (comp1.TUNING) {
                case (int)Comp_Type.PID:
                    BitmapImage src = new BitmapImage();
                    src.BeginInit();
                    // The image is loaded from a relative URI that depends on the tuning style;
                    // styles outside 1 to 7 keep the previous image.
                    src.UriSource = new Uri("PID.png",UriKind.RelativeOrAbsolute);
                    src.EndInit();
                    CompStyleToolTip.Source = src;
                    break;
                case (int)Comp_Type.TWOPTWOZ:
                    BitmapImage src2 = new BitmapImage();
                    src2.BeginInit();
                    src2.UriSource = new Uri("TwoPTwoZ.png", UriKind.RelativeOrAbsolute);
                    src2.EndInit();
                    CompStyleToolTip.Source = src2;
                    break;
                case (int)Comp_Type.THREEPTHREEZ:
                    BitmapImage src3 = new BitmapImage();
                    src3.BeginInit();
                    src3.UriSource = new Uri("ThreePThreeZ.png", UriKind.RelativeOrAbsolute);
                    src3.EndInit();
                    CompStyleToolTip.Source = src3;
                    break;
                case (int)Comp_Type.TWOPTWOZ_1CZ:
                    BitmapImage src4 = new BitmapImage();
                    src4.BeginInit();
                    src4.UriSource = new Uri("TwoPTwoZ_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    src4.EndInit();
                    CompStyleToolTip.Source = src4;
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CP:
                    BitmapImage src5 = new BitmapImage();
                    src5.BeginInit();
                    src5.UriSource = new Uri("ThreePThreeZ_1CP.PNG", UriKind.RelativeOrAbsolute);
                    src5.EndInit();
                    CompStyleToolTip.Source = src5;
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CZ:
                    BitmapImage src6 = new BitmapImage();
                    src6.BeginInit();
                    src6.UriSource = new Uri("ThreePThreeZ_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    src6.EndInit();
                    CompStyleToolTip.Source = src6;
                    break;
                case (int)Comp_Type.THREEPTHREEZ_1CP_1CZ:
                    BitmapImage src7 = new BitmapImage();
                    src7.BeginInit();
                    src7.UriSource = new Uri("ThreePThreeZ_1Cp_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    src7.EndInit();
                    CompStyleToolTip.Source = src7;
                    break;
                default:
                    break;
            }
            
            //enable proper tuning text boxes for corresponding index
            if (comp1.TUNING == (int)Comp_Type.PID)
            {
                PID_Panel.IsEnabled=true;
                PoleZero_Panel.IsEnabled = false;
                z0_cz_Text.Text = "f";
                z0_cz_subscript.Text = "z0";
                z1_Q_Text.Text = "f";
                z1_Q_subscript.Text = "z1";
                p1_cp_Text.Text = "f";
                cp_subscript.Text = "p1";
                p2_Q_Text.Text = "f";
                p2_Q_subscript.Text = "p2";
            }
            else if (comp1.TUNING >= (int)Comp_Type.TWOPTWOZ && comp1.TUNING <= (int)Comp_Type.THREEPTHREEZ_1CP_1CZ)
            {
                PID_Panel.IsEnabled = false;
                PoleZero_Panel.IsEnabled = true;
                if (comp1.TUNING == (int)Comp_Type.TWOPTWOZ)
                { 
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";
                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";
                    // Two-pole two-zero styles have no third pole or zero, so the p2 and z2 boxes
                    // are turned off.
                    p2_Q.IsEnabled = false;
                    z2.IsEnabled = false;
                }
                else if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ)
                {
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";
                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";
                    p2_Q.IsEnabled = true;
                    z2.IsEnabled = true;
                }
                else if (comp1.TUNING == (int)Comp_Type.TWOPTWOZ_1CZ)
                {
                    z0_cz_Text.Text = "f";
                    // In the styles with one complex zero, the z0 box is labelled f_rz and the z1
                    // box Q_z, which matches Read_Boxes storing both a frequency and a Q from
                    // z1_Q.
                    z0_cz_subscript.Text = "rz";
                    z1_Q_Text.Text = "Q";
                    z1_Q_subscript.Text = "z";
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";
                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";
                    p2_Q.IsEnabled = false;
                    z2.IsEnabled = false;
                }
                else if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP)
                {
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";
                    p1_cp_Text.Text = "f";
                    // In the styles with one complex pole, the p1 box is labelled f_rp and the p2
                    // box Q_p, which matches Read_Boxes storing Q_p1 from p2_Q.
                    cp_subscript.Text = "rp";
                    p2_Q_Text.Text = "Q";
                    p2_Q_subscript.Text = "p";
                    p2_Q.IsEnabled = true;
                    z2.IsEnabled = true;
                }
                else if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CZ)
                {
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "rz";
                    z1_Q_Text.Text = "Q";
                    z1_Q_subscript.Text = "z";
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";
                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";
                    p2_Q.IsEnabled = true;
                    z2.IsEnabled = true;
                }
                else if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP_1CZ)
                {
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "rz";
                    z1_Q_Text.Text = "Q";
                    z1_Q_subscript.Text = "z";
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "rp";
                    p2_Q_Text.Text = "Q";
                    p2_Q_subscript.Text = "p";
                    p2_Q.IsEnabled = true;
                    z2.IsEnabled = true;
                }
            }

            //Display the numeric inputs in proper text boxes in Kilo (kHz) units
            Kp.Text = Convert.ToString(comp1.Kp);
            Ti.Text = Convert.ToString(comp1.Ti);
            Td.Text = Convert.ToString(comp1.Td);
            // The boxes are always refilled from the stored Hz values divided by 1000. Even in
            // complex modes, the Q boxes show the frequency fields, not Q_z0 or Q_p1.
            z0_cz.Text = Convert.ToString(comp1.z0 / 1000);
            z1_Q.Text = Convert.ToString(comp1.z1 / 1000);
            z2.Text = Convert.ToString(comp1.z2 / 1000);
            p0.Text = Convert.ToString(comp1.p0 / 1000);
            p1_cp.Text = Convert.ToString(comp1.p1 / 1000);
            p2_Q.Text = Convert.ToString(comp1.p2 / 1000);
            Gain.Text = Convert.ToString(20 * Math.Log10(comp1.gain));
            /* Create Response Array*/
            CreateResponseArrary();
            /* Update the Graphs*/
            UpdatePlots();
            // Runs after UpdatePlots so the markers are placed on the newly computed open-loop
            // magnitude.
            place_pole_zero_markers();
            BodePlot.ZoomExtentsY();
            //Compensation co efficients always in Hz units
            TxtCalc_Coeff.Text = "B0= " + comp1.B0.ToString("F7") + "\r\nB1= " + comp1.B1.ToString("F7") + "\r\nB2= " + comp1.B2.ToString("F7")
                + "\r\nB3= " + comp1.B3.ToString("F7")
               + "\r\nA1= " + comp1.A1.ToString("F7") + "\r\nA2= " + comp1.A2.ToString("F7") + "\r\nA3= " + comp1.A3.ToString("F7");
            SaveComp.Content = "Save COMP " + COMP_NUM.ToString();
            // Uses the same limit test as UpdateXML, so the warning sign shows exactly when saving
            // would ask for confirmation.
            if (Math.Abs(comp1.B0) > COMP_ABS_LIMIT || Math.Abs(comp1.B1) > COMP_ABS_LIMIT || Math.Abs(comp1.B2) > COMP_ABS_LIMIT
                || Math.Abs(comp1.B3) > COMP_ABS_LIMIT || Math.Abs(comp1.A1) > COMP_ABS_LIMIT || Math.Abs(comp1.A2) > COMP_ABS_LIMIT
                || Math.Abs(comp1.A3) > COMP_ABS_LIMIT)
            {
                WarningSign.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                WarningSign.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Each legend check box sets its visibility flag and then redraws everything; the OL flag
        /// also controls the margin annotations and pole-zero markers.
        /// </summary>
        private void LegendOptionChanged_Plant(object sender, RoutedEventArgs e) {
            if (PlantPlot_Visible_ChkBx.IsChecked == true)
                ShowPlantCurves = 1;
            else
                ShowPlantCurves = 0;
            UpdateGraph();
        }
        private void LegendOptionChanged_OL(object sender, RoutedEventArgs e)
        {
            if (OL_Visible_ChkBx.IsChecked == true)
                ShowOLCurves = 1;
            else
                ShowOLCurves = 0;
            UpdateGraph();
        }
        private void LegendOptionChanged_Comp(object sender, RoutedEventArgs e)
        {
            if (Comp_Visible_ChkBx.IsChecked == true)
                ShowCompCurves = 1;
            else
                ShowCompCurves = 0;
            UpdateGraph();
        }
        /// <summary>
        /// Returns at most maxLength characters and passes null or empty input back unchanged.
        /// Example: ("abcdef", 3) gives "abc", and ("ab", 3) gives "ab".
        /// </summary>
        public string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
        
        /// <summary>
        /// Works out the bandwidth, phase margin and gain margin from the open-loop arrays and
        /// updates the matching annotations and labels. The bandwidth is taken at the first 0 dB
        /// crossing, and the loop is labelled stable only when both a phase margin below 180 and a
        /// gain margin index are found.
        /// </summary>
        private void FindCriticalValues() {
            //--------------- Find BW -------------//
            int line_on_hz = FindFirstOccurance(0, Mag_Response_OL,array_length);
            NyquistLine.X1 = Fctrl / 2;
            NyquistLine2.X1 = Fctrl / 2;
            //if line_on_hz , find bandwidth and print arrow annotation
            if (line_on_hz > 0) {
                BWLine.X1 = Freq_Array[line_on_hz];
                // The bandwidth arrow runs from 1 Hz to the crossing, drawn at a fixed −50 on the
                // Y axis.
                BW_Arrow.X1 = 1;
                BW_Arrow.X2 = Freq_Array[line_on_hz];
                BW_Arrow.Y1 = -50;
                BW_Arrow.Y2 = -50;
                
                if (ShowOLCurves == 1)
                {
                    BW_Arrow.IsHidden = false;
                    BWLine.IsHidden = false;
                }
                else
                {
                    BW_Arrow.IsHidden = true;
                    BWLine.IsHidden = true;
                }
                // Shows the bandwidth in kHz with the "N" format, which uses two decimals under
                // en-US. Example: a crossing at 12345 Hz shows "12.35".
                double BW = (Freq_Array[line_on_hz] / 1000);
                Bandwidth_Value.Text = BW.ToString("N");
                //find Critical Phase Margin ------------//
                double phase_margin = Math.Abs(-180 - Phase_Response_OL[line_on_hz]);
                if (phase_margin < 180)
                {
                    PM_Line.X1 = Freq_Array[line_on_hz];
                    PM_Line.X2 = Freq_Array[line_on_hz];
                    PM_Line.Y1 = Phase_Response_OL[line_on_hz];
                    PM_Line.Y2 = -180;
                    if (ShowOLCurves == 1)
                    {
                        PM_Line.IsHidden = false;
                    }
                    else {
                        PM_Line.IsHidden = true;
                    }

                    Phase_Margin_Value.Text = phase_margin.ToString("N");


                    //find Gain Margin
                    int Critical_Gain_Index = FindGainMargin(array_length, Phase_Response_OL, line_on_hz);

                    if (Critical_Gain_Index != 0) {
                        // The gain margin is the negated open-loop magnitude at that index, shown
                        // in dB. Example: −8 dB there gives a margin of 8.
                        double gain_margin = (-1.0) * Mag_Response_OL[Critical_Gain_Index];

                        Gain_Margin_Value.Text = gain_margin.ToString("N");

                        GM_Arrow.X1 = Freq_Array[Critical_Gain_Index];
                        GM_Arrow.X2 = Freq_Array[Critical_Gain_Index];
                        // The arrow runs vertically from 0 dB down or up to the magnitude at the
                        // critical index.
                        GM_Arrow.Y1 = 0;
                        GM_Arrow.Y2 = Mag_Response_OL[Critical_Gain_Index];
                        if (ShowOLCurves == 1)
                        {
                            GM_Arrow.IsHidden = false;
                        }
                        else
                        {
                            GM_Arrow.IsHidden = true;
                        }

                        Stable_Unstable_Label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                        Stable_Unstable_Label.Text = "Stable Loop";
                    }
                    else {
                        Gain_Margin_Value.Text = "NA";
                        GM_Arrow.IsHidden = true;
                        Stable_Unstable_Label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                        Stable_Unstable_Label.Text = "Unstable Loop";
                    }
                }
                else {
                    //phase margin not defined , indicates unstable loop
                    Phase_Margin_Value.Text = "NA";
                    Gain_Margin_Value.Text = "NA";
                    PM_Line.IsHidden = true;
                    GM_Arrow.IsHidden = true;
                    Stable_Unstable_Label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                    Stable_Unstable_Label.Text = "Unstable Loop";

                }
            }
            else {
                //bandwidth not find , indicates unstable loop
                Bandwidth_Value.Text = "NA";
                Phase_Margin_Value.Text = "NA";
                Gain_Margin_Value.Text = "NA";            
                BWLine.IsHidden = true;
                BW_Arrow.IsHidden = true;
                PM_Line.IsHidden = true;
                GM_Arrow.IsHidden = true;

            }        

        }
        /// <summary>
        /// Scans forward from bw_index and returns the first index whose phase is above 0 degrees,
        /// or 0 when there is none. Setting i to arrayLength ends the loop on the first match.
        /// Example: phases [..., −150, −170, 175] starting at −150 return the index of 175.
        /// </summary>
        public int FindGainMargin(int arrayLength, double[] Phase_Vector, int bw_index)
        {
            int i = 0;
            int index = 0;
            double bw_phase;
            bw_phase = Phase_Vector[bw_index];
            i = bw_index;
            while (i < arrayLength)
            {
                if (Phase_Vector[i] > 0)
                {
                    index = i;
                    i = arrayLength; // break out of loop
                }
                i++;
            }
            return index;
        }
        /// <summary>
        /// Returns the first index where the comparison "element &gt; value" differs from its
        /// result at index 0, or −1 when it never differs within the first array_length elements.
        /// Example: magnitudes [20, 10, −3] with value 0 return 2. On the ascending Freq_Array it
        /// finds the first grid point above a pole or zero frequency, as long as that frequency is
        /// at least the first grid point.
        /// </summary>
        public int FindFirstOccurance(double value, double[] array_value, double array_length) {
            double sample = array_value[0];
            bool greater = (sample > value);
            
            int j = 0;
            while (((sample > value) == greater) && (j < (array_length - 1)))
            {
                j++;
                sample = array_value[j];
            }
            // This check is needed because the loop also stops at the last index without a change,
            // and in that case the result must be −1.
            if ((sample > value) == greater)
                j = -1;

            //j is the index in rad freq such that magnitude of open loop is less than 0 dB
            //this is the BW frequency = f
            return j;
        }
        /// <summary>
        /// Places the pole and zero markers on the open-loop magnitude curve at each pole and zero
        /// frequency that the current style uses. Each marker's Y value is found by linear
        /// interpolation between the two grid points around the frequency. Markers for frequencies
        /// outside the grid are hidden, and all markers are hidden for PID or when the OL curves
        /// are turned off.
        /// </summary>
        private void place_pole_zero_markers() {
            int location_index;
            double slope;
            if (ShowOLCurves == 1)
            {
                if (comp1.TUNING == (int)Comp_Type.PID)
                {
                    Annot_P0.IsHidden = true;
                    Annot_P1.IsHidden = true;
                    Annot_P2.IsHidden = true;
                    Annot_Z0.IsHidden = true;
                    Annot_Z1.IsHidden = true;
                    Annot_Z2.IsHidden = true;

                }
                if (comp1.TUNING > (int)Comp_Type.PID)
                {
                    // The P0 pole marker is pinned to the first grid point at 1 Hz and is hidden
                    // when the plant comes from SFRA data.
                    Annot_P0.X1 = 1;
                    Annot_P0.Y1 = Mag_Response_OL[0];
                    if (MODEL_STYLE == 1)
                        Annot_P0.IsHidden = true;
                    else
                        Annot_P0.IsHidden = false;
                    
                }
                if (comp1.TUNING == (int)Comp_Type.TWOPTWOZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ
                    || comp1.TUNING == (int)Comp_Type.TWOPTWOZ_1CZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP ||
                    comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP_1CZ)
                {
                    // Needs location_index ≥ 1 so that location_index − 1 is a valid point before
                    // the frequency.
                    location_index = FindFirstOccurance(comp1.p1, Freq_Array, array_length);
                    Annot_P1.X1 = 1;
                    Annot_P1.Y1 = Mag_Response_OL[0];
                    if (location_index > 0)
                    {
                        Annot_P1.X1 = comp1.p1;
                        // Linear interpolation. Example: points (1000 Hz, 10 dB) and (1100 Hz, 8
                        // dB) give a slope of −0.02 dB/Hz, so p1 = 1050 Hz is placed at 10 −
                        // 0.02·50 = 9 dB.
                        slope = (Mag_Response_OL[location_index] - Mag_Response_OL[location_index - 1]) / (Freq_Array[location_index] - Freq_Array[location_index - 1]);
                        Annot_P1.Y1 = Mag_Response_OL[location_index - 1] + slope * (comp1.p1 - Freq_Array[location_index - 1]);
                        Annot_P1.IsHidden = false;
                    }
                    else
                    {
                        Annot_P1.IsHidden = true;
                    }

                }
                else
                {
                    Annot_P1.IsHidden = true;
                }
                // P2 is drawn only for the three-pole styles where the p2 box holds a frequency;
                // in the complex-pole styles that box holds Q_p, so there is no P2 marker.
                if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CZ)
                {
                    location_index = FindFirstOccurance(comp1.p2, Freq_Array, array_length);
                    Annot_P2.X1 = 1;
                    Annot_P2.Y1 = Mag_Response_OL[0];
                    if (location_index > 0)
                    {
                        Annot_P2.X1 = comp1.p2;
                        slope = (Mag_Response_OL[location_index] - Mag_Response_OL[location_index - 1]) / (Freq_Array[location_index] - Freq_Array[location_index - 1]);
                        Annot_P2.Y1 = Mag_Response_OL[location_index - 1] + slope * (comp1.p2 - Freq_Array[location_index - 1]);
                        Annot_P2.IsHidden = false;
                    }
                    else
                    {
                        Annot_P2.IsHidden = true;
                    }

                }
                else
                {
                    Annot_P2.IsHidden = true;
                }
                if (comp1.TUNING == (int)Comp_Type.TWOPTWOZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ
                    || comp1.TUNING == (int)Comp_Type.TWOPTWOZ_1CZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP ||
                    comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP_1CZ)
                {
                    location_index = FindFirstOccurance(comp1.z0, Freq_Array, array_length);
                    Annot_Z0.X1 = 1;
                    Annot_Z0.Y1 = Mag_Response_OL[0];
                    if (location_index > 0)
                    {
                        Annot_Z0.X1 = comp1.z0;
                        slope = (Mag_Response_OL[location_index] - Mag_Response_OL[location_index - 1]) / (Freq_Array[location_index] - Freq_Array[location_index - 1]);
                        Annot_Z0.Y1 = Mag_Response_OL[location_index - 1] + slope * (comp1.z0 - Freq_Array[location_index - 1]);
                        Annot_Z0.IsHidden = false;
                    }
                    else
                    {
                        Annot_Z0.IsHidden = true;
                    }

                }
                else
                {
                    Annot_Z0.IsHidden = true;
                }
                // Z1 is drawn only for the styles where the z1 box holds a frequency; in the
                // complex-zero styles that box holds Q_z, so there is no Z1 marker.
                if (comp1.TUNING == (int)Comp_Type.TWOPTWOZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ ||
                    comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP)
                {
                    location_index = FindFirstOccurance(comp1.z1, Freq_Array, array_length);
                    Annot_Z1.X1 = 1;
                    Annot_Z1.Y1 = Mag_Response_OL[0];
                    if (location_index > 0)
                    {
                        Annot_Z1.X1 = comp1.z1;
                        slope = (Mag_Response_OL[location_index] - Mag_Response_OL[location_index - 1]) / (Freq_Array[location_index] - Freq_Array[location_index - 1]);
                        Annot_Z1.Y1 = Mag_Response_OL[location_index - 1] + slope * (comp1.z1 - Freq_Array[location_index - 1]);
                        Annot_Z1.IsHidden = false;
                    }
                    else
                    {
                        Annot_Z1.IsHidden = true;
                    }
                }
                else
                {
                    Annot_Z1.IsHidden = true;
                }
                if (comp1.TUNING == (int)Comp_Type.THREEPTHREEZ || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CZ 
                    || comp1.TUNING == (int)Comp_Type.THREEPTHREEZ_1CP_1CZ)
                {
                    location_index = FindFirstOccurance((comp1.z2), Freq_Array, array_length);
                    Annot_Z2.X1 = 1;
                    Annot_Z2.Y1 = Mag_Response_OL[0];
                    if (location_index > 0)
                    {
                        Annot_Z2.X1 = comp1.z2;
                        slope = (Mag_Response_OL[location_index] - Mag_Response_OL[location_index - 1]) / (Freq_Array[location_index] - Freq_Array[location_index - 1]);
                        Annot_Z2.Y1 = Mag_Response_OL[location_index - 1] + slope * (comp1.z2 - Freq_Array[location_index - 1]);
                        Annot_Z2.IsHidden = false;
                    }
                    else
                    {
                        Annot_Z2.IsHidden = true;
                    }
                }
                else
                {
                    Annot_Z2.IsHidden = true;
                }
            }
            else
            {
                Annot_Z2.IsHidden = true;
                Annot_Z1.IsHidden = true;
                Annot_Z0.IsHidden = true;
                Annot_P2.IsHidden = true;
                Annot_P1.IsHidden = true;
                Annot_P0.IsHidden = true;
            }
        }
        /// <summary>
        /// Sends SciChart's debug log to Debug.WriteLine, whose calls are compiled only into builds
        /// that define DEBUG.
        /// </summary>
        private class OutputWindowLogger : ISciChartLoggerFacade
        {
            public void Log(string formatString, params object[] args)
            {
                Debug.WriteLine(formatString, args);
            }
        }
    }
}
