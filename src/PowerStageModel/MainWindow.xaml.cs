/*
 * Runs the main window of a compensator design tool. It picks one of three modes from a
 * command-line project path, from a Comp.xml or Comp.json in the working folder, or from neither.
 * It then loads plant, compensator options and control frequency, and draws Bode plots of plant,
 * compensator and open loop. The frequency sweep comes either from a computed array or from a
 * measured SFRA CSV that resizes the response arrays. UpdateGraph is the central redraw that every
 * edit, selection and timer tick goes through, and the save methods write coefficients and options
 * back into the project file.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Model.DataSeries;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Utility;

using Buck_Model;
using ILPFC_Model;
using Inverter_Model;
using LLC_Model;
using Compensation_Design;
using ViennaRectifier_Model;
using Newtonsoft.Json;
using QualeDex;
using NoModel;
using TINV_Model;
using System.Diagnostics;


namespace PowerStageModel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Size of the frequency and response arrays for computed sweeps. Read_SFRA_csv_Data
        /// resizes most of them to the CSV row count, and Plant_Style_Option_Changed resizes them
        /// back to this length.
        /// </summary>
        public const int ARRAY_LENGTH = 2500;

        /// <summary>
        /// Plant identifiers as stored in MODEL/ID of the project file. ID holds one of them and
        /// selects which plant object is read, polled, modelled and named in the window title.
        /// </summary>
        private enum enumPowerSUITE_PLantID
        {
            NO_PLANT = 0,
            BUCK_VMC = 1,
            ILPFC = 2,
            INV_1PH_GCI_VSI = 3,
            VIENNA_RECT = 4,
            LLC = 5,
            CCM_WELLENIX_PFC = 6,
            NO_MODEL = 7,
            TINV = 8,
        }

        /// <summary>
        /// MATH_MODEL uses a plant object's computed response and NO_MATH_MODEL uses measured SFRA
        /// data. The values double as PlantStyle list indexes, because UpdateGraph assigns
        /// MODEL_STYLE straight to PlantStyle.SelectedIndex.
        /// </summary>
        private enum enumModelStyle
        {
            MATH_MODEL = 0,
            NO_MATH_MODEL = 1,
        }

        /// <summary>
        /// The three start-up modes. The constructor chooses one from the command line or from
        /// project files in the working folder, and Read_SFRA_csv_Data can later switch to
        /// COMPENSATOR_DESIGN_ONLY.
        /// </summary>
        private enum enumCompDesignerGUIMode
        {
            POWERSUITE_MODE = 1,
            SFRA_TUNING_MODE = 2,
            COMPENSATOR_DESIGN_ONLY = 3, 
        }


        /// <summary>
        /// Compensator style codes held in COMP_STYLE and Designed_Comp.TUNING. Their order matters
        /// because several tests compare ranges. A TUNING below CNTL_LEAD_LAG makes the Gain box
        /// hold decibels, and the 2..7 range selects several pole and zero markers.
        /// </summary>
        private enum enumCompStyle
        {
            PID = 1,
            CNTL_2P2Z = 2,
            CNTL_3P3Z = 3,
            CNTL_2P2Z_1CZ = 4,
            CNTL_3P3Z_1CP = 5,
            CNTL_3P3Z_1CZ = 6,
            CNTL_3P3Z_1CZ_1CP = 7,
            CNTL_LEAD_LAG = 8,
            GAIN = 9,
            DCL_PI_C1 = 10,
            DCL_PI_C3 = 11,
            DCL_DF22 = 12,
            DCL_DF22_LEADLAG = 13,
            DCL_DF23_3P3Z = 14,
        }
        /// <summary>
        /// Positions of the six DCL-family styles and GAIN in the CompStyle list. Only these can be
        /// picked there, and the two mapping methods below convert between these indexes and
        /// enumCompStyle codes.
        /// </summary>
        private enum enumCompStyleListIndex
        {
            StyleList_GAIN = 0,
            StyleList_DCL_PI_C1 = 1,
            StyleList_DCL_PI_C3 = 2,
            StyleList_DCL_DF22 = 3,
            StyleList_DCL_DF22_LEADLAG = 4,
            StyleList_DCL_DF23_3P3Z = 5,
        }

        /// <summary>
        /// One object per plant type is created up front. ID decides which one is read and
        /// modelled, and the others stay unused.
        /// </summary>
        Buck my_buck = new Buck();
        ILPFC my_ILPFC = new ILPFC();
        Inverter my_Inverter = new Inverter();
        Vienna my_Vienna = new Vienna();
        LLC my_LLC = new LLC();
        WELLENIX_CCM_PFC my_ccm_pfc = new WELLENIX_CCM_PFC();
        NoModel.NoModel my_NoModel = new NoModel.NoModel();
        TINV my_TINV = new TINV();
        /// <summary>
        /// Plant identifier from the project file, compared with enumPowerSUITE_PLantID throughout.
        /// Design-only mode sets it to NO_PLANT.
        /// </summary>
        public int ID;
        /// <summary>
        /// Project file paths. A non-null Plant_JSON_Data_path makes the timer, the save button and
        /// the compensator-number list use JSON, and otherwise XML is used.
        /// </summary>
        public string Plant_XML_Data_path;
        public string Plant_JSON_Data_path;
        /// <summary>
        /// Read from ProjectNonModifiable. Any value other than 0 makes the save buttons show a
        /// message instead of writing.
        /// </summary>
        public int PROJNONMODIFIABLE;
        /// <summary>
        /// The values are those of enumCompDesignerGUIMode.
        /// </summary>
        public int CompensationDesignerMode;    // 1 PowerSUITE
                                                // 2 SFRA Based Tuning
                                                // 3 Compensator Design Only - No plant model no SFRA Based Tuning Mode 
        Comp Designed_Comp = new Comp();
        /// <summary>
        /// One-based compensator number. JSON calls pass COMP_NUM − 1 and XML calls pass COMP_NUM,
        /// and the CompNumOption index is COMP_NUM − 1.
        /// </summary>
        public int COMP_NUM;
        public int COMP_STYLE;
        /// <summary>
        /// Magnitude above which a B or A coefficient shows the warning sign and makes saving ask
        /// for confirmation. The value from the project file replaces the default of 300.
        /// </summary>
        public double COMP_ABS_LIMIT = 300;
        public int MODEL_STYLE;
        /// <summary>
        /// Count of valid entries in the frequency and response arrays. It is ARRAY_LENGTH for
        /// computed sweeps and the CSV data-row count after Read_SFRA_csv_Data.
        /// </summary>
        public int array_length = ARRAY_LENGTH;
        public double[] Freq_Array = new double[ARRAY_LENGTH];
        public System.Numerics.Complex[] Frequency_Response_Plant = new System.Numerics.Complex[ARRAY_LENGTH];
        /// <summary>
        /// Response of the inner compensator that CreateResponseArray passes to the inverter plant
        /// model as an input.
        /// </summary>
        public System.Numerics.Complex[] Frequency_Response_IComp = new System.Numerics.Complex[ARRAY_LENGTH];
        /// <summary>
        /// Compensator read from JSON slot 0 and evaluated only for the inverter plant model.
        /// </summary>
        Comp Icomp = new Comp();
        /// <summary>
        /// Path of the measured SFRA CSV. File.Exists on this path decides in several places
        /// whether measured plant data and open-loop sums are used.
        /// </summary>
        public string SFRAPATH;

        /// <summary>
        /// Plant magnitude in dB and phase in degrees. The model loop fills them from
        /// Frequency_Response_Plant, or columns 3 and 4 of the CSV fill them directly.
        /// </summary>
        public double[] Mag_Response_Plant = new double[ARRAY_LENGTH];
        public double[] Phase_Response_Plant = new double[ARRAY_LENGTH];

        /// <summary>
        /// Open-loop response. With the model it is the complex product of plant and compensator;
        /// with CSV data only the dB and degree arrays are filled, as sums.
        /// </summary>
        public System.Numerics.Complex[] Frequency_Response_OL = new System.Numerics.Complex[ARRAY_LENGTH];
        public double[] Mag_Response_OL = new double[ARRAY_LENGTH];
        public double[] Phase_Response_OL = new double[ARRAY_LENGTH];

        /// <summary>
        /// Control frequency in Hz. The computed sweeps end near Fctrl/2, the Nyquist line sits
        /// there, and the ControlFreq box shows it in kHz.
        /// </summary>
        public double Fctrl;

        public System.Numerics.Complex[] Frequency_Response_Comp = new System.Numerics.Complex[ARRAY_LENGTH];
        public double[] Mag_Response_Comp = new double[ARRAY_LENGTH];
        public double[] Phase_Response_Comp = new double[ARRAY_LENGTH];

        /// <summary>
        /// Logarithmic x axes of the two Bode charts, recreated on every UpdatePlots call.
        /// </summary>
        IAxis _xAxis_Log;
        IAxis _xAxis_Log2;

        /// <summary>
        /// Step of the latest sweep. It is a ratio between neighbours for log sweeps and an added
        /// number of Hz for the linear tail of the inverter sweep.
        /// </summary>
        public double FreqStep = 1.0f;

        /// <summary>
        /// Polls the project file for plant changes and is created at the end of the constructor.
        /// </summary>
        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// 1 shows a curve group and 0 hides it. The legend check boxes and mode changes set these,
        /// and UpdatePlots, FindCriticalValues and place_pole_zero_markers read them.
        /// </summary>
        private int ShowPlantCurves = 1;
        private int ShowOLCurves = 1;
        private int ShowCompCurves = 1;

        /// <summary>
        /// The order of steps matters here. The mode and paths are fixed first, the project is read
        /// before the sweep because Fctrl, ID and MODEL_STYLE come from it, and the sweep must
        /// exist before the first UpdateGraph draws.
        /// </summary>
        public MainWindow()
        {


            // Makes en-US the default thread culture, so number text uses a dot as decimal
            // separator, matching CheckValidity, which accepts only digits and dots.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");


            // A command-line argument is taken as the project file and stored as both the XML and
            // the JSON path. Because the JSON path is then non-null, the JSON readers and the JSON
            // timer handler are used.
            if (App.mArgs != null)
            {
                Plant_XML_Data_path = App.mArgs[0];
                Plant_JSON_Data_path = App.mArgs[0];
                CompensationDesignerMode = (int) (enumCompDesignerGUIMode.POWERSUITE_MODE);
            }
            else 
            {
                // Without an argument the working folder is checked. Comp.xml wins when both files
                // exist, and finding neither means design-only mode.
                if(System.IO.File.Exists("Comp.xml"))
                {
                     CompensationDesignerMode = (int) (enumCompDesignerGUIMode.SFRA_TUNING_MODE);
                     Plant_XML_Data_path = "Comp.xml";
                }
                else if (System.IO.File.Exists("Comp.json"))
                {
                     CompensationDesignerMode = (int) (enumCompDesignerGUIMode.SFRA_TUNING_MODE);
                     Plant_JSON_Data_path = "Comp.json";
                }
                else
                {
                     CompensationDesignerMode = (int)(enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY);
                }
            }

            // Routes the chart library's debug messages to the debug output through the nested
            // OutputWindowLogger.
            SciChartDebugLogger.Instance.SetLogger(new OutputWindowLogger());
            SciChartDebugLogger.Instance.WriteLine("Hello World!");

            InitializeComponent();

            // MainWindowLoaded runs UpdatePlots once more when the window is loaded, after the
            // UpdateGraph call below has already drawn once.
            Loaded += MainWindowLoaded;

            // Project-backed modes, PowerSUITE or SFRA tuning: load plant, compensator and control
            // frequency from the project file, then enable plant and open-loop curves and saving.
            // Only a Comp.xml found at start leaves the JSON path empty; it is read as XML.
            if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY != CompensationDesignerMode)
            {

                // ReadJSON and ReadXML set ID, COMP_NUM, COMP_STYLE, MODEL_STYLE, SFRAPATH,
                // COMP_ABS_LIMIT and Fctrl, and the rest of the constructor relies on all of them.
                if (Plant_JSON_Data_path != null)
                    ReadJSON();
                else
                    ReadXML();

                // Project modes start with the plant and open-loop curves shown and their check
                // boxes usable.
                ShowOLCurves = 1;
                ShowPlantCurves = 1;
           

                PlantPlot_Visible_ChkBx.IsChecked = true;
                OL_Visible_ChkBx.IsChecked = true;
                PlantPlot_Visible_ChkBx.IsEnabled = true;
                OL_Visible_ChkBx.IsEnabled  = true;

        
                // Saving and choosing a compensator number are enabled only when a project file is
                // present.
                SaveComp.IsEnabled = true;
                CompNumOption.IsEnabled = true;
            }

            // Defaults for working without a project: no plant, the DF22 style, the measured-data
            // plant style and a control frequency of 100 kHz.
            if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY == CompensationDesignerMode)
            {
                //project non modifiable
                ID = (int)enumPowerSUITE_PLantID.NO_PLANT;
                // 0 lets the save handlers reach UpdateXML, which itself writes nothing in this
                // mode.
                PROJNONMODIFIABLE = 0;

                COMP_NUM = 1;
                // COMP_NUM 1 goes through the style mapping, which has no case for 1 and returns
                // its default of 0, so the first list entry is selected.
                CompNumOption.SelectedIndex = getCompStyleIndexForCompStyle(COMP_NUM);

                //Style of Compensator
                COMP_STYLE = (int)(enumCompStyle.DCL_DF22);
                // DCL_DF22 maps to list index 3.
                CompStyle.SelectedIndex = getCompStyleIndexForCompStyle(COMP_STYLE);

                MODEL_STYLE = (int)enumModelStyle.NO_MATH_MODEL;
                // Index 1 is NO_MATH_MODEL, matching MODEL_STYLE above.
                PlantStyle.SelectedIndex = 1;

                CompensationDesignerMode = (int) (enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY);

                // With 100e3 the log sweep below ends just under 50 kHz, and ControlFreq shows
                // 100.
                Fctrl = 100e3;

                PlantPlot_Visible_ChkBx.IsChecked = false;
                OL_Visible_ChkBx.IsChecked = false;
                PlantPlot_Visible_ChkBx.IsEnabled = false;
                OL_Visible_ChkBx.IsEnabled = false;


                SaveComp.IsEnabled= false;
                CompNumOption.IsEnabled = false;

                // Design-only mode has no plant, so only the compensator curves are drawn until a
                // CSV is loaded.
                ShowOLCurves = 0;
                ShowPlantCurves = 0;
            }


            // The model starts its sweep at 1 Hz. An inverter with Tuning 2 or PLANT_MODE 2 gets a
            // sweep that is dense around the AC frequency and its odd harmonics, and every other
            // model gets an even log sweep.
            if (MODEL_STYLE == (int)enumModelStyle.MATH_MODEL)
            {
                PlantStyle.SelectedIndex = 0;

                Freq_Array[0] = 1.0f;
                array_length = ARRAY_LENGTH;
                if (((ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI) && (my_Inverter.Tuning == 2))
                    || ((ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI) && (my_Inverter.PLANT_MODE == 2)))
                {
                    // j is the next free slot, and each loop extends from the last value written.
                    // Coarse steps run up to a band just below a harmonic, 0.025 Hz steps cross
                    // the band, and coarse steps resume. With ACFreq = 50 the first loop writes 3,
                    // 5, … 45, ending at j = 23.
                    int j = 1;
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq - 5))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 2;
                        j++;
                    }

                    // The band around the fundamental spans ±5 Hz, about 400 points of 0.025 Hz.
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq + 5))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 0.025;
                        j++;
                    }

                    // From the third harmonic on the bands span ±3 Hz, about 240 points each at
                    // 0.025 Hz. Between bands the steps are 2 Hz up to the third harmonic and 5 Hz
                    // after it. For a 50 Hz fundamental the bands use more than half of the 2,500
                    // slots.
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*3 - 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 2;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*3 + 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 0.025;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*5 - 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 5;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*5 + 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 0.025;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*7 - 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 5;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*7 + 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 0.025;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*9 - 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 5;
                        j++;
                    }
                    while (Freq_Array[j-1] < (my_Inverter.ACFreq*9 + 3))
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + 0.025;
                        j++;
                    }

                    // The remaining slots, up to array_length, are filled with equal linear steps
                    // that end at Fctrl/2. The divisor array_length − j is the number of slots
                    // left.
                    FreqStep = ((Fctrl / 2) - Freq_Array[j - 1] )/(array_length - j);
                    // Example: if the bands end at 453 Hz with j = 1,490 and Fctrl = 20e3,
                    // FreqStep = (10,000 − 453) / 1,010 ≈ 9.45 Hz, and index 2,499 lands on 10
                    // kHz.
                    while (j < array_length)
                    {
                        Freq_Array[j] = Freq_Array[j - 1] + FreqStep;
                        j++;
                    }

                }
                else
                {
                    // Create Frequency Array
                    FreqStep = Math.Pow(10.0, Math.Log10((Fctrl) / 2) * (1.0 / array_length));
                    for (int j = 1; j < array_length; j++)
                    {
                        Freq_Array[j] = Freq_Array[j - 1] * FreqStep;
                    }

                }
            }
            else
            {

                // Without a model, project modes load the measured plant from SFRAPATH, and
                // design-only mode builds the same log sweep for the compensator alone.
                if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY != CompensationDesignerMode)
                {
                    // Resizes the arrays to the CSV length. If the file is missing it falls back
                    // to the model in POWERSUITE_MODE and to design-only mode otherwise.
                    Read_SFRA_csv_Data();
                    PlantStyle.SelectedIndex = 1;
                }
                else
                {
                    Freq_Array[0] = 1.0f;
                    // Create Frequency Array
                    FreqStep = Math.Pow(10.0, Math.Log10((Fctrl) / 2) * (1.0 / array_length));
                    for (int j = 1; j < array_length; j++)
                    {
                        Freq_Array[j] = Freq_Array[j - 1] * FreqStep;
                    }
                }


            }

            // The title names the plant and, where a plant has several loops, the loop picked by
            // its Tuning value. An unknown ID or Tuning leaves the title set in XAML.
            switch (ID)
            {
                case (int)enumPowerSUITE_PLantID.NO_PLANT:
                    if ((int) enumCompDesignerGUIMode.SFRA_TUNING_MODE == CompensationDesignerMode)
                    {
                        Title = "C2000 Compensation Designer GUI : Standalone SFRA Based Tuning";
                    }
                    else
                    {
                        Title = "C2000 Compensation Designer GUI : Compensator Design";
                    }
                    break;
                case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                    Title = "C2000 Compensation Designer GUI : Buck Voltage Mode Control Model from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.ILPFC:
                    if (my_ILPFC.Tuning == 1)
                    {
                        Title = "C2000 Compensation Designer GUI: PFC Current Loop from powerSUITE";
                    }
                    else if (my_ILPFC.Tuning == 2)
                    {
                        Title = "C2000 Compensation Designer GUI: PFC Voltage Loop from powerSUITE";
                    }
                    break;
                case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:
                    if (my_Inverter.Tuning == 1)
                        Title = "C2000 Compensation Designer GUI: Inverter Current Loop from powerSUITE";
                    else if (my_Inverter.Tuning == 2)
                        Title = "C2000 Compensation Designer GUI: Inverter Voltage Loop from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.VIENNA_RECT:
                    if (my_Vienna.Tuning == 1)
                        Title = "C2000 Compensation Designer GUI: Vienna Rectifier Current Loop from powerSUITE";
                    else if (my_Vienna.Tuning == 2)
                        Title = "C2000 Compensation Designer GUI: Vienna Rectifier Voltage Loop from powerSUITE";
                    else if (my_Vienna.Tuning == 3)
                        Title = "C2000 Compensation Designer GUI: Vienna Rectifier Balance Loop from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.LLC:
                    Title = "C2000 Compensation Designer GUI: LLC from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                    // Any Tuning other than 1 is titled as the voltage loop.
                    if (my_ccm_pfc.Tuning == 1)
                        Title = "C2000 Compensation Designer GUI: WELLENIX CCM PFC Current Loop from powerSUITE";
                    else
                        Title = "C2000 Compensation Designer GUI: WELLENIX CCM PFC Voltage Loop from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.NO_MODEL:
                    Title = "C2000 Compensation Designer GUI: SFRA Based Tuning from powerSUITE";
                    break;
                case (int)enumPowerSUITE_PLantID.TINV:
                    if (my_TINV.Tuning == 1)
                        Title = "C2000 Compensation Designer GUI: TINV Current Loop from powerSUITE";
                    else if (my_TINV.Tuning == 2)
                        Title = "C2000 Compensation Designer GUI: TINV Voltage Loop from powerSUITE";
                    break;
                default:
                    break;
            }


            // Shown in kHz. Read_Boxes multiplies the entry by 1000 to get Hz back.
            ControlFreq.Text = Convert.ToString(Fctrl / 1000);

            // POWERSUITE_MODE locks compensator number, style and control frequency to the
            // project. The other two modes unlock style and frequency and fix the plant style to
            // measured data.
            if (CompensationDesignerMode == (int)(enumCompDesignerGUIMode.POWERSUITE_MODE))
            {
                CompNumOption.IsEnabled = false;
                CompStyle.IsEnabled = false;
                ControlFreq.IsEnabled = false;
                PlantStyle.IsEnabled = true;
            }

            else if (CompensationDesignerMode == (int)(enumCompDesignerGUIMode.SFRA_TUNING_MODE))
            {
                // SFRA tuning is the only mode in which the compensator number can be changed, so
                // several stored compensators can be tuned.
                CompNumOption.IsEnabled = true;
                CompStyle.IsEnabled = true;
                ControlFreq.IsEnabled = true;
                PlantStyle.SelectedIndex = 1;
                PlantStyle.IsEnabled = false;
            }
            else
            {
                CompNumOption.IsEnabled = false;
                CompStyle.IsEnabled = true;
                ControlFreq.IsEnabled = true;
                PlantStyle.SelectedIndex = 1;
                PlantStyle.IsEnabled = false;
            }

            // Marker shapes for the Bode annotations: a circle of radius 5 for the Z markers and a
            // cross of two diagonals spanning ±5 for the P markers. One geometry instance is
            // shared by the three markers of each kind.
            EllipseGeometry eg = new EllipseGeometry();

            eg.Center = new Point(0, 0);
            eg.RadiusX = 5;
            eg.RadiusY = 5;

            LineGeometry lg1 = new LineGeometry();

            lg1.StartPoint = new Point(-5, -5);
            lg1.EndPoint = new Point(5, 5);


            LineGeometry lg2 = new LineGeometry();

            lg2.StartPoint = new Point(-5, 5);
            lg2.EndPoint = new Point(5, -5);

            GeometryGroup lg = new GeometryGroup();
            lg.Children.Add(lg1); lg.Children.Add(lg2);

            Annot_P2_geometry.Data = lg;
            Annot_P1_geometry.Data = lg;
            Annot_P0_geometry.Data = lg;

            Annot_Z0_geometry.Data = eg;
            Annot_Z1_geometry.Data = eg;
            Annot_Z2_geometry.Data = eg;
            // First draw. It needs the sweep, MODEL_STYLE and the curve flags set above.
            UpdateGraph();
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();


            // The timer polls the project file every 2 seconds so that changes made by another
            // tool are picked up. It fires only after Start is called.
            dispatcherTimer = new DispatcherTimer();
            // The JSON handler is chosen whenever a JSON path is set, which includes every start
            // with a command-line argument.
            if (Plant_JSON_Data_path != null)
                dispatcherTimer.Tick += new EventHandler(OnDispatcherTimer_JSON);
            else
                dispatcherTimer.Tick += new EventHandler(OnDispatcherTimer);
            // The interval is 2 seconds.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);

            // Polling starts in every mode. In design-only mode ID is NO_PLANT, so each tick
            // simply redraws.
            StartDispatcher();
        }


        /// <summary>
        /// Maps a style code to its CompStyle list index. Any code outside GAIN and the five DCL
        /// styles, including PID and every CNTL_ style, returns 0, the GAIN entry.
        /// </summary>
        private int getCompStyleIndexForCompStyle(int comp_style_value)
        {

            int comp_style_index = 0;

            switch (comp_style_value)
            {
                case ((int)(enumCompStyle.GAIN)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_GAIN));
                    break;
                case ((int)(enumCompStyle.DCL_PI_C1)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_DCL_PI_C1));
                    break;
                case ((int)(enumCompStyle.DCL_PI_C3)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_DCL_PI_C3));
                    break;
                case ((int)(enumCompStyle.DCL_DF22)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_DCL_DF22));
                    break;
                case ((int)(enumCompStyle.DCL_DF22_LEADLAG)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_DCL_DF22_LEADLAG));
                    break;
                case ((int)(enumCompStyle.DCL_DF23_3P3Z)):
                    comp_style_index = ((int)(enumCompStyleListIndex.StyleList_DCL_DF23_3P3Z));
                    break;
            }

            return comp_style_index;
        }


        /// <summary>
        /// Inverse of getCompStyleIndexForCompStyle. An index outside 0–5, such as −1 for no
        /// selection, returns 0, which matches no enumCompStyle value.
        /// </summary>
        private int getCompStyleForCompStyleIndex(int comp_style_index)
        {

            int comp_style_value = 0;

            switch (comp_style_index)
            {
                case ((int)(enumCompStyleListIndex.StyleList_GAIN)):
                    comp_style_value = ((int)(enumCompStyle.GAIN));
                    break;
                case ((int)(enumCompStyleListIndex.StyleList_DCL_PI_C1)):
                    comp_style_value = ((int)(enumCompStyle.DCL_PI_C1));
                    break;
                case ((int)(enumCompStyleListIndex.StyleList_DCL_PI_C3)):
                    comp_style_value = ((int)(enumCompStyle.DCL_PI_C3));
                    break;
                case ((int)(enumCompStyleListIndex.StyleList_DCL_DF22)):
                    comp_style_value = ((int)(enumCompStyle.DCL_DF22));
                    break;
                case ((int)(enumCompStyleListIndex.StyleList_DCL_DF22_LEADLAG)):
                    comp_style_value = ((int)(enumCompStyle.DCL_DF22_LEADLAG));
                    break;
                case ((int)(enumCompStyleListIndex.StyleList_DCL_DF23_3P3Z)):
                    comp_style_value = ((int)(enumCompStyle.DCL_DF23_3P3Z));
                    break;

            }

            return comp_style_value;
        }

        private void StartDispatcher()
        {
            dispatcherTimer.Start();
        }



        /// <summary>
        /// Each tick asks the current plant object to re-read the XML project and redraws only when
        /// that reader returns 1. For LLC, 1 means Fsw or Fctrl changed. NO_PLANT redraws on every
        /// tick.
        /// </summary>
        private void OnDispatcherTimer(object sender, EventArgs e)
        {
            switch (ID)
            {
                case (int)enumPowerSUITE_PLantID.NO_PLANT:
                    UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                    if (my_buck.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.ILPFC:
                    if (my_ILPFC.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:
                    if (my_Inverter.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();

                    break;
                case (int)enumPowerSUITE_PLantID.VIENNA_RECT:
                    if (my_Vienna.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.LLC:
                    if (my_LLC.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                    if (my_ccm_pfc.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.NO_MODEL:
                    if (my_NoModel.Read_Plant(Plant_XML_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.TINV:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Does the same as OnDispatcherTimer but reads the JSON path, and here TINV is polled as
        /// well.
        /// </summary>
        private void OnDispatcherTimer_JSON(object sender, EventArgs e)
        {

            switch (ID)
            {
                case (int)enumPowerSUITE_PLantID.NO_PLANT:
                    UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                    if (my_buck.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.ILPFC:
                    if (my_ILPFC.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:
                    if (my_Inverter.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();

                    break;
                case (int)enumPowerSUITE_PLantID.VIENNA_RECT:
                    if (my_Vienna.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.LLC:
                    if (my_LLC.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                    if (my_ccm_pfc.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.NO_MODEL:
                    if (my_NoModel.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                case (int)enumPowerSUITE_PLantID.TINV:
                    if (my_TINV.Read_Plant_JSON(Plant_JSON_Data_path) == 1)
                        UpdateGraph();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Runs after the window has loaded and rebuilds the axes and series once the chart
        /// controls are ready.
        /// </summary>
        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            UpdatePlots();
        }

        /// <summary>
        /// Accepts text made only of digits and at most one dot that contains at least one digit. A
        /// minus sign, exponent notation, spaces and empty text are all rejected, so negative
        /// frequencies or gains cannot be entered.
        /// </summary>
        public bool CheckValidity(TextBox txtBx)
        {
            // The three patterns reject any character that is not a digit or dot, require a digit,
            // and reject two dots with only digits between them. "12.5" passes, while "1.2.3", "."
            // and "-3" fail.
            Regex regex_not_double = new Regex(@"[^0-9.]");
            Regex regex_double_period = new Regex(@"[.][0-9]*[.]");
            Regex regex_contains_number = new Regex(@"[0-9]");


            bool ret = false;


            string curString = txtBx.Text;
            if (!regex_not_double.IsMatch(curString)  && regex_contains_number.IsMatch(curString) && !regex_double_period.IsMatch(curString))
            {

                ret = true;
                return ret;
            }
            else

                return ret;

        }

        /// <summary>
        /// Writes the designed compensator and the compensator options into the XML project.
        /// Coefficients whose magnitude exceeds COMP_ABS_LIMIT need a Yes from the user first, and
        /// design-only mode never writes because it has no project file.
        /// </summary>
        public void UpdateXML()
        {
            // 1 saves, 0 cancels.
            var save = 1;

            // Uses the same limit test that shows the warning sign in UpdateGraph.
            if ((System.Math.Abs(Designed_Comp.B0) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B1) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.B2) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B3) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A1) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.A2) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A3) > COMP_ABS_LIMIT) )
            {
                MessageBoxResult result = MessageBox.Show("Coefficients too large and may not be usable by the controller! \n \n Do you still want to save ?", "Warning!", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    save= 1;
                else
                    save = 0;
            }

            if (save==1)
            {

                if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY != CompensationDesignerMode)
                {
                    // The XML file is loaded only after Write_Comp returns, so this document
                    // reflects the file as that call left it.
                    Designed_Comp.Write_Comp(Plant_XML_Data_path, COMP_NUM);

                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, external references in the project file are
                    // not resolved while loading.
                    doc.XmlResolver = null;
                    doc.Load(Plant_XML_Data_path);

                    XmlNode node;
                    node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/MODEL_STYLE");
                    node.InnerText = Convert.ToString(MODEL_STYLE);

                    node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_NUM");
                    node.InnerText = Convert.ToString(COMP_NUM);

                    node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_STYLE");
                    // COMP_STYLE is written from Designed_Comp.TUNING, which the style handler
                    // keeps equal to COMP_STYLE.
                    node.InnerText = Convert.ToString(Designed_Comp.TUNING);

                    node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/SFRAPATH");
                    node.InnerText = Convert.ToString(SFRAPATH);

                    // Only SFRA tuning lets the user change Fctrl, so only then is it written
                    // back. In POWERSUITE_MODE the ControlFreq box is disabled.
                    if ((int)enumCompDesignerGUIMode.SFRA_TUNING_MODE == CompensationDesignerMode)
                    {
                        node = doc.SelectSingleNode("/MODEL/PLANT/Fctrl");
                        node.InnerText = Convert.ToString(Fctrl);
                    }

                    doc.Save(Plant_XML_Data_path);
                }

            }
        }

        /// <summary>
        /// JSON counterpart of UpdateXML, with the same confirmation step. The compensator slot is
        /// zero-based, hence COMP_NUM − 1.
        /// </summary>
        public void UpdateJSON()
        {
            var save = 1;

            if ((System.Math.Abs(Designed_Comp.B0) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B1) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.B2) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B3) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A1) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.A2) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A3) > COMP_ABS_LIMIT))
            {
                MessageBoxResult result = MessageBox.Show("Coefficients too large and may not be usable by the controller! \n \n Do you still want to save ?", "Warning!", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                    save = 1;
                else
                    save = 0;
            }

            if (save == 1)
            {

                if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY != CompensationDesignerMode)
                {
                    // The file is read after Write_Comp_JSON returns, so the options below are
                    // added to the file as that call left it.
                    Designed_Comp.Write_Comp_JSON(Plant_JSON_Data_path, COMP_NUM - 1);
                    string json = File.ReadAllText(Plant_JSON_Data_path);
                    dynamic jsonObj = JsonConvert.DeserializeObject(json);


                    // Values are stored as JSON strings, so MODEL_STYLE 1 becomes "1". ReadJSON
                    // converts them back with Convert.ToInt16.
                    jsonObj["MODEL"]["COMP_OPTIONS"]["MODEL_STYLE"] = Convert.ToString(MODEL_STYLE);

                    jsonObj["MODEL"]["COMP_OPTIONS"]["COMP_NUM"] = Convert.ToString(COMP_NUM);

                    jsonObj["MODEL"]["COMP_OPTIONS"]["COMP_STYLE"] = Convert.ToString(Designed_Comp.TUNING);

                    jsonObj["MODEL"]["COMP_OPTIONS"]["SFRAPATH"] = Convert.ToString(SFRAPATH);

                    if ((int)enumCompDesignerGUIMode.SFRA_TUNING_MODE == CompensationDesignerMode)
                    {
                        jsonObj["MODEL"]["PLANT"]["Fctrl"] = Convert.ToString(Fctrl);
                    }


                    // The whole document is serialised again with indentation and written back, so
                    // members not set here are kept but the file's layout follows the serializer.
                    string output = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);

                    File.WriteAllText(Plant_JSON_Data_path, output);
                }

            }
        }

        /// <summary>
        /// Reads ID, options and limit from MODEL, then lets the matching plant object read its own
        /// section and copies its Fctrl. Finally it loads the chosen compensator into Designed_Comp
        /// and selects it in CompNumOption. An ID outside the enum leaves Fctrl unchanged.
        /// </summary>
        public void ReadJSON()
        {
            string json = File.ReadAllText(Plant_JSON_Data_path);
            dynamic jsonObj = JsonConvert.DeserializeObject(json);

            // Convert.ToInt16 limits these fields to the range of a short, and non-numeric text
            // throws.
            ID = Convert.ToInt16(jsonObj["MODEL"]["ID"]);

            PROJNONMODIFIABLE = Convert.ToInt16(jsonObj["MODEL"]["PLANT"]["ProjectNonModifiable"]);

            // Get the number of compensator
            COMP_NUM = Convert.ToInt16(jsonObj["MODEL"]["COMP_OPTIONS"]["COMP_NUM"]);

            // Style of Compensator
            COMP_STYLE = Convert.ToInt16(jsonObj["MODEL"]["COMP_OPTIONS"]["COMP_STYLE"]);

            // Style of Model
            MODEL_STYLE = Convert.ToInt16(jsonObj["MODEL"]["COMP_OPTIONS"]["MODEL_STYLE"]);

            // SFRA Data file path
            SFRAPATH = jsonObj["MODEL"]["COMP_OPTIONS"]["SFRAPATH"];

            // The project's limit replaces the default of 300 used by the warning sign and the
            // save check.
            COMP_ABS_LIMIT = Convert.ToDouble(jsonObj["MODEL"]["COMP_OPTIONS"]["COMP_ABS_LIMIT"]);


            switch (ID)
            {
                case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                    my_buck.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_buck.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.ILPFC:
                    my_ILPFC.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_ILPFC.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:
                    my_Inverter.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_Inverter.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.VIENNA_RECT:
                    my_Vienna.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_Vienna.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.LLC:
                    my_LLC.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_LLC.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                    my_ccm_pfc.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_ccm_pfc.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.NO_MODEL:
                    my_NoModel.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_NoModel.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.TINV:
                    my_TINV.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_TINV.Fctrl;
                    break;
                // NO_PLANT projects are read through the NoModel object, which also supplies
                // Fctrl.
                case (int)enumPowerSUITE_PLantID.NO_PLANT:
                    my_NoModel.Read_Plant_JSON(Plant_JSON_Data_path);
                    Fctrl = my_NoModel.Fctrl;
                    break;
                default:
                    break;
            }

            // The JSON compensator slot is zero-based.
            Designed_Comp.Read_Comp_JSON(Plant_JSON_Data_path, COMP_NUM-1);
            // The list index is COMP_NUM − 1, so COMP_NUM 2 selects the second entry.
            CompNumOption.SelectedIndex = COMP_NUM-1;
        }

        /// <summary>
        /// XML counterpart of ReadJSON. Nodes are found by absolute paths under /MODEL, and a
        /// missing node makes the InnerText read throw.
        /// </summary>
        public void ReadXML()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Plant_XML_Data_path);

            XmlNode node;


            node = doc.SelectSingleNode("/MODEL/ID");
            ID = Convert.ToInt16(node.InnerText);
            
            node = doc.SelectSingleNode("/MODEL/PLANT/ProjectNonModifiable");
            PROJNONMODIFIABLE = Convert.ToInt16(node.InnerText);

            // Get the number of compensator
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_NUM");
            COMP_NUM = Convert.ToInt16(node.InnerText);

            // Style of Compensator
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_STYLE");
            COMP_STYLE = Convert.ToInt16(node.InnerText);

            // Style of Model
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/MODEL_STYLE");
            MODEL_STYLE = Convert.ToInt16(node.InnerText);

            // SFRA Data file path
            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/SFRAPATH");
            SFRAPATH = node.InnerText;

            node = doc.SelectSingleNode("/MODEL/COMP_OPTIONS/COMP_ABS_LIMIT");
            COMP_ABS_LIMIT = Convert.ToDouble(node.InnerText);


            switch (ID)
            {
                case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                    my_buck.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_buck.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.ILPFC:
                    my_ILPFC.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_ILPFC.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:
                    my_Inverter.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_Inverter.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.VIENNA_RECT:
                    my_Vienna.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_Vienna.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.LLC:
                    my_LLC.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_LLC.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                    my_ccm_pfc.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_ccm_pfc.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.NO_MODEL:
                    my_NoModel.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_NoModel.Fctrl;
                    break;
                case (int)enumPowerSUITE_PLantID.TINV:
                    break;
                case (int)enumPowerSUITE_PLantID.NO_PLANT: 
                     my_NoModel.Read_Plant(Plant_XML_Data_path);
                    Fctrl = my_NoModel.Fctrl;
                    break;
                default:
                    break;
            }




            // Read_Comp takes the one-based COMP_NUM, unlike Read_Comp_JSON.
            Designed_Comp.Read_Comp(Plant_XML_Data_path, COMP_NUM);
            CompNumOption.SelectedIndex = COMP_NUM-1;
        }


        //----------Read/Update XML and JSON Event handlers-------------------------------


        private void ButtonClick_ReadPlantXML(object sender, RoutedEventArgs e)
        {
            ReadXML();
            UpdateGraph();
        }
        private void ButtonClick_ReadPlantJSON(object sender, RoutedEventArgs e)
        {
            ReadJSON();
            UpdateGraph();
        }
        private void ButtonClick_UpdateXML(object sender, RoutedEventArgs e)
        {
            // Saving is blocked with a message for projects marked non-modifiable.
            if (PROJNONMODIFIABLE == 0)
                UpdateXML();
            else
                MessageBox.Show("To change coefficient, please select the solution from the Solution Adapter");
        }

        /// <summary>
        /// Falls back to the XML save when no JSON path is set, so one button serves both formats.
        /// </summary>
        private void ButtonClick_UpdateJSON(object sender, RoutedEventArgs e)
        {
            if (Plant_JSON_Data_path == null)
                ButtonClick_UpdateXML(sender, e);
            else if (PROJNONMODIFIABLE == 0)
                UpdateJSON();
            else
                MessageBox.Show("To change coefficient, please select the solution from the Solution Adapter");
        }




        /// <summary>
        /// Fills the compensator response first. With the model it then builds the plant response
        /// and multiplies them point by point. With measured data it adds dB and degree values
        /// instead. The plant array is filled by whichever plant object ID selects, and IDs without
        /// a model case leave it as it was.
        /// </summary>
        public void CreateResponseArray()
        {
            CreateCompResponseArray();

            if (MODEL_STYLE == (int)enumModelStyle.MATH_MODEL)
            {
                switch (ID)
                {
                    case (int)enumPowerSUITE_PLantID.BUCK_VMC:
                        my_buck.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);

                        break;
                    case (int)enumPowerSUITE_PLantID.ILPFC:
                        my_ILPFC.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);
                        break;
                    case (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI:

                        // The inverter model takes the inner compensator's response as an input.
                        // Icomp is read from JSON slot 0 and evaluated as a DCL_PI_C1 controller
                        // before the plant model runs.
                        Icomp.Read_Comp_JSON(Plant_JSON_Data_path, 0);
                        Icomp.DCL_PI_C1_Comp(array_length, Freq_Array, Frequency_Response_IComp, Fctrl);

                        my_Inverter.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant , Frequency_Response_IComp );
                        
                        break;
                    case (int)enumPowerSUITE_PLantID.VIENNA_RECT:

                        // The Vienna balance loop, Tuning 3, has no model. MODEL_STYLE switches to
                        // measured data, and UpdateGraph applies that to PlantStyle on its next
                        // pass.
                        if (my_Vienna.Tuning == 3)
                        {
                            MODEL_STYLE = (int)enumModelStyle.NO_MATH_MODEL;
                        }
                        else
                        {
                            my_Vienna.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);
                        }
                        break;
                    case (int)enumPowerSUITE_PLantID.LLC:
                        break;
                    case (int)enumPowerSUITE_PLantID.CCM_WELLENIX_PFC:
                        my_ccm_pfc.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);
                        break;
                    case (int)enumPowerSUITE_PLantID.NO_MODEL:
                        break;
                    case (int)enumPowerSUITE_PLantID.TINV:
                        my_TINV.CreatePlantFRA(array_length, Freq_Array, Frequency_Response_Plant);
                        break;
                    default:      //No_Plant, No_Model
                        break;
                }

                // For each point the open loop is the complex product. Magnitude becomes
                // 20·log10|H| dB and phase goes from radians to degrees, so |H| = 0.1 gives −20 dB
                // and −π/2 gives −90°. Complex.Phase keeps the phase within ±180°, which
                // FindGainMargin and the stability check rely on.
                for (int i = 0; i < array_length; i++)
                {        
                        Frequency_Response_OL[i] = Complex.Multiply(Frequency_Response_Plant[i], Frequency_Response_Comp[i]);
                        // Plot Results
                        Mag_Response_Comp[i] = 20 * Math.Log10(Frequency_Response_Comp[i].Magnitude);
                        Phase_Response_Comp[i] = Frequency_Response_Comp[i].Phase * 57.2957795;

                        Mag_Response_Plant[i] = 20 * Math.Log10(Frequency_Response_Plant[i].Magnitude);
                        Phase_Response_Plant[i] = Frequency_Response_Plant[i].Phase * 57.2957795;

                        Mag_Response_OL[i] = 20 * Math.Log10(Frequency_Response_OL[i].Magnitude);
                        Phase_Response_OL[i] = Frequency_Response_OL[i].Phase * 57.2957795;
                }
            }
            else
            {

                // Design-only mode rebuilds the log sweep on every redraw so that a changed Fctrl
                // moves the top of the sweep, but only while no SFRA CSV has been read: the
                // CSV's frequencies stay, so plant, compensator and open loop share them.
                // This runs after CreateCompResponseArray, so without a CSV the compensator was
                // evaluated on the previous sweep.
                if ((int) enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY == CompensationDesignerMode && !System.IO.File.Exists(SFRAPATH))
                {

                    Freq_Array[0] = 1.0f;
                    // Create Frequency Array
                    FreqStep = Math.Pow(10.0, Math.Log10((Fctrl) / 2) * (1.0 / array_length));
                    for (int j = 1; j < array_length; j++)
                    {
                        Freq_Array[j] = Freq_Array[j - 1] * FreqStep;
                    }

                }

                // Without a CSV only the compensator arrays are refreshed, and the open-loop
                // arrays keep whatever they held.
                for (int i = 0; i < array_length; i++)
                {
  
                        // Plot Results
                        Mag_Response_Comp[i] = 20 * Math.Log10(Frequency_Response_Comp[i].Magnitude);
                        Phase_Response_Comp[i] = Frequency_Response_Comp[i].Phase * 57.2957795;

                    // Adding is valid because the open loop is the product of plant and
                    // compensator, so dB and degrees add. The sum is wrapped into ±180° with one
                    // shift of 360°, so −200° becomes 160° and 250° becomes −110°. One shift is
                    // enough while the CSV phase stays within ±180°.
                    if ((System.IO.File.Exists(SFRAPATH) )) 
                        {
                            Mag_Response_OL[i] = Mag_Response_Comp[i] + Mag_Response_Plant[i];
                            Phase_Response_OL[i] = Phase_Response_Comp[i] + Phase_Response_Plant[i];

                            if (Phase_Response_OL[i] < -180)
                            {
                                Phase_Response_OL[i] = 180 + ((Phase_Response_OL[i]) + 180);
                            }
                            else if (Phase_Response_OL[i] > 180)
                            {
                                Phase_Response_OL[i] = -180 + ((Phase_Response_OL[i]) - 180);
                            }
                        }
                }
            }

        }


        /// <summary>
        /// Evaluates the designed compensator at every Freq_Array point into
        /// Frequency_Response_Comp, chosen by TUNING. For the inverter, PR_Controller and
        /// Notch_Filter are then called on the same array. PLANT_MODE 1 with Tuning 2 passes the
        /// voltage-loop set without the ninth harmonic, and PLANT_MODE 2 passes the current-loop
        /// set with the notch.
        /// </summary>
        public void CreateCompResponseArray()
        {
           
            switch (Designed_Comp.TUNING)
            {
                case (int)enumCompStyle.PID:
                    Designed_Comp.PID_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_2P2Z:
                    Designed_Comp.twopoletwozero_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_3P3Z:
                    Designed_Comp.threepolethreezero_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_2P2Z_1CZ:
                    Designed_Comp.twopoletwozero_1cz_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CP:
                    Designed_Comp.threepolethreezero_1cp_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CZ:
                    Designed_Comp.threepolethreezero_1cz_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CZ_1CP:
                    Designed_Comp.threepolethreezero_1cz_1cp_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                case (int)enumCompStyle.CNTL_LEAD_LAG:
                    Designed_Comp.LeadLag_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    // Inverter extras in this branch and the DF22 lead-lag branch also pass
                    // PI_gain and z0_freq. The GAIN and PI branches pass 0 for those two
                    // arguments.
                    if (ID == ((int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI))
                    {
                        if ((my_Inverter.PLANT_MODE == 1)
                            && (my_Inverter.Tuning == 2))
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.ACFreq,
                                    my_Inverter.KpV_1H, my_Inverter.KiV_1H, my_Inverter.wrcV_1H,
                                    my_Inverter.KiV_3H, my_Inverter.wrcV_3H,
                                    my_Inverter.KiV_5H, my_Inverter.wrcV_5H,
                                    my_Inverter.KiV_7H, my_Inverter.wrcV_7H,
                                    0, 0, 0, 0);
                        }
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.ACFreq,
                                    my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                    my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                    my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                    my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                    my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                    my_Inverter.PI_gain, my_Inverter.z0_freq);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                case (int)enumCompStyle.GAIN:
                    Designed_Comp.scalar_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    if (ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI)
                    {
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                   Fctrl, my_Inverter.ACFreq,
                                   my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                   my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                   my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                   my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                   my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                   0, 0);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                case (int)enumCompStyle.DCL_PI_C1:
                    Designed_Comp.DCL_PI_C1_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    if (ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI)
                    {
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                   Fctrl, my_Inverter.ACFreq,
                                   my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                   my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                   my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                   my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                   my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                   0, 0);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                case (int)enumCompStyle.DCL_PI_C3:
                    Designed_Comp.DCL_PI_C3_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    if (ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI)
                    {
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                   Fctrl, my_Inverter.ACFreq,
                                   my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                   my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                   my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                   my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                   my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                   0, 0);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                case (int)enumCompStyle.DCL_DF22:
                    Designed_Comp.DCL_DF22_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    if (ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI)
                    {
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                   Fctrl, my_Inverter.ACFreq,
                                   my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                   my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                   my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                   my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                   my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                   0, 0);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                case (int)enumCompStyle.DCL_DF22_LEADLAG:
                    Designed_Comp.DCL_DF22_LeadLag_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    if (ID == (int)enumPowerSUITE_PLantID.INV_1PH_GCI_VSI)
                    {
                        if ((my_Inverter.PLANT_MODE == 1)
                            && (my_Inverter.Tuning == 2))
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.ACFreq,
                                    my_Inverter.KpV_1H, my_Inverter.KiV_1H, my_Inverter.wrcV_1H,
                                    my_Inverter.KiV_3H, my_Inverter.wrcV_3H,
                                    my_Inverter.KiV_5H, my_Inverter.wrcV_5H,
                                    my_Inverter.KiV_7H, my_Inverter.wrcV_7H,
                                    0, 0, 0, 0);
                        }
                        if (my_Inverter.PLANT_MODE == 2)
                        {
                            Designed_Comp.PR_Controller(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.ACFreq,
                                    my_Inverter.KpI_1H, my_Inverter.KiI_1H, my_Inverter.wrcI_1H,
                                    my_Inverter.KiI_3H, my_Inverter.wrcI_3H,
                                    my_Inverter.KiI_5H, my_Inverter.wrcI_5H,
                                    my_Inverter.KiI_7H, my_Inverter.wrcI_7H,
                                    my_Inverter.KiI_9H, my_Inverter.wrcI_9H,
                                    my_Inverter.PI_gain, my_Inverter.z0_freq);
                            Designed_Comp.Notch_Filter(array_length, Freq_Array, Frequency_Response_Comp,
                                    Fctrl, my_Inverter.notch_c1, my_Inverter.notch_c2, my_Inverter.notch_freq);
                        }
                    }
                    break;
                // DF23 has no inverter extras.
                case (int)enumCompStyle.DCL_DF23_3P3Z:
                    Designed_Comp.DCL_DF23_3P3Z_Comp(array_length, Freq_Array, Frequency_Response_Comp, Fctrl);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lets the user pick an SFRA CSV, and cancelling keeps the old SFRAPATH. In both cases the
        /// RoutedEventArgs overload of the plant style handler runs, which reloads the file when
        /// measured data is selected.
        /// </summary>
        private void Click_BrowseSFRAData(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".csv";
            dlg.Filter = "Comma Separated File (*.csv)|*.csv";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            // Use the selected file as the SFRA data path
            if (result == true)
            {
                string filename = dlg.FileName;
                SFRAPATH = filename;
            }
            Plant_Style_Option_Changed(sender, e);

        }

        /// <summary>
        /// COMP_NUM follows the list as index + 1. Project modes then reload that compensator from
        /// the project file and take its style, while design-only mode keeps the current
        /// Designed_Comp.
        /// </summary>
        private void Comp_Num_Option_Changed(object sender, RoutedEventArgs e)
        {

            COMP_NUM = CompNumOption.SelectedIndex + 1 ;
            if ((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY != CompensationDesignerMode)
            {
                if (Plant_JSON_Data_path != null)
                    Designed_Comp.Read_Comp_JSON(Plant_JSON_Data_path, COMP_NUM-1);
                else
                    Designed_Comp.Read_Comp(Plant_XML_Data_path, COMP_NUM);
                COMP_STYLE = Designed_Comp.TUNING;
            }
            UpdateGraph();
        }

        /// <summary>
        /// Only GAIN and the DCL styles are reachable from the list. UpdateGraph then rebuilds the
        /// panels and curves for the new style.
        /// </summary>
        private void Comp_Style_Option_Changed(object sender, RoutedEventArgs e)
        {

            Designed_Comp.TUNING = getCompStyleForCompStyleIndex(CompStyle.SelectedIndex);
            COMP_STYLE = Designed_Comp.TUNING;
            UpdateGraph();
        }

        /// <summary>
        /// Called from Click_BrowseSFRAData. LLC and NO_MODEL plants, and the Vienna balance loop
        /// when the model is chosen, are forced to measured data with a message. Choosing the model
        /// restores arrays of ARRAY_LENGTH and the log sweep before redrawing.
        /// </summary>
        private void Plant_Style_Option_Changed(object sender, RoutedEventArgs e)
        {
            if ((ID == (int)enumPowerSUITE_PLantID.VIENNA_RECT) && (PlantStyle.SelectedIndex == 0) && (my_Vienna.Tuning == 3))
            {
                PlantStyle.SelectedIndex = 1;
                MessageBox.Show("Model for balance loop is not available in powerSUITE for Vienna Rectifier, use SFRA Data to do emperical tuning!");
            }
            else if (ID == ((int)enumPowerSUITE_PLantID.LLC))
            {
                PlantStyle.SelectedIndex = 1;
                MessageBox.Show("Model for LLC is not available in powerSUITE, use SFRA Data to do emperical tuning!");
            }
            else if (ID == (int)enumPowerSUITE_PLantID.NO_MODEL)
            {
                PlantStyle.SelectedIndex = 1;
                MessageBox.Show("SFRA Based Tuning , please browse to SFRA Data.csv file to begin compensation design");
            }

            // A missing CSV means nothing is loaded here and MODEL_STYLE keeps its value.
            if (PlantStyle.SelectedIndex == ((int)enumModelStyle.NO_MATH_MODEL))
            {
                if (System.IO.File.Exists(SFRAPATH))
                {
                    Read_SFRA_csv_Data();
                }
            }
            else
            {
                MODEL_STYLE = (int)enumModelStyle.MATH_MODEL;
                // Array.Resize keeps existing values up to the new length and fills new slots with
                // zero. After a short CSV the upper entries of the resized arrays start at zero
                // until recomputed.
                Array.Resize(ref Freq_Array, ARRAY_LENGTH);
                array_length = ARRAY_LENGTH;
                Freq_Array[0] = 1.0f;
                // Create Frequency Array
                FreqStep = Math.Pow(10.0, Math.Log10((Fctrl) / 2) * (1.0 / array_length));
                for (int j = 1; j < array_length; j++)
                {
                    Freq_Array[j] = Freq_Array[j - 1] * FreqStep;
                }
                Array.Resize(ref Phase_Response_Plant, ARRAY_LENGTH);
                Array.Resize(ref Mag_Response_Plant, ARRAY_LENGTH);
                Array.Resize(ref Phase_Response_OL, ARRAY_LENGTH);
                Array.Resize(ref Mag_Response_OL, ARRAY_LENGTH);
                Array.Resize(ref Phase_Response_Comp, ARRAY_LENGTH);
                Array.Resize(ref Mag_Response_Comp, ARRAY_LENGTH);
                Array.Resize(ref Frequency_Response_Comp, ARRAY_LENGTH);
            }

            UpdateGraph();
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();
        }

        /// <summary>
        /// Loads measured plant data from the SFRA CSV and resizes Freq_Array, the Mag/Phase arrays
        /// and Frequency_Response_Comp to the data length. The other Complex arrays keep
        /// ARRAY_LENGTH; only the math model fills them.
        /// </summary>
        private void Read_SFRA_csv_Data()
        {

            // Any missing file takes the fallback branch, including an empty or null SFRAPATH.
            if (System.IO.File.Exists(SFRAPATH))
            {
                MODEL_STYLE = (int)enumModelStyle.NO_MATH_MODEL;
                // File.ReadLines counts lines without loading the whole file, and the header line
                // is subtracted, so 201 lines give 200 data rows.
                int line_count = (File.ReadLines(SFRAPATH).Count());
                line_count--;
 
                    Array.Resize(ref Freq_Array, line_count);
                    Array.Resize(ref Phase_Response_Plant, line_count);
                    Array.Resize(ref Mag_Response_Plant, line_count);
                    Array.Resize(ref Phase_Response_OL, line_count);
                    Array.Resize(ref Mag_Response_OL, line_count);
                    Array.Resize(ref Phase_Response_Comp, line_count);
                    Array.Resize(ref Mag_Response_Comp, line_count);
                    Array.Resize(ref Frequency_Response_Comp, line_count);

                array_length = line_count;
                int i = 0;
                using (StreamReader csvreader = new StreamReader(File.OpenRead(SFRAPATH)))
                {
                    // The header row is read and discarded. Each data row gives frequency from
                    // column 0, magnitude from column 3 and phase from column 4, stored
                    // unconverted in the dB and degree arrays. Other columns are ignored.
                    var line = csvreader.ReadLine();  //first line is column names 
                    string[] items = line.Split(',');


                    while (!csvreader.EndOfStream)
                    {
                        line = csvreader.ReadLine();
                        items = line.Split(',');
                        Freq_Array[i] = Convert.ToDouble(items[0]);
                        Phase_Response_Plant[i] = Convert.ToDouble(items[4]);
                        // i advances only after the magnitude is stored, so the three arrays share
                        // one row index.
                        Mag_Response_Plant[i++] = Convert.ToDouble(items[3]);
                    }
                }

                // Loaded plant data makes the plant and open-loop curves meaningful, even in
                // design-only mode.
                ShowOLCurves = 1;
                ShowPlantCurves = 1;

                PlantPlot_Visible_ChkBx.IsChecked = true;
                OL_Visible_ChkBx.IsChecked = true;
                PlantPlot_Visible_ChkBx.IsEnabled = true;
                OL_Visible_ChkBx.IsEnabled = true;

            }
            else
            {
                // Without a readable CSV, POWERSUITE_MODE falls back to the model plant and asks
                // for a file. The other modes switch to design-only and hide the plant and
                // open-loop curves.
                if ((int)enumCompDesignerGUIMode.POWERSUITE_MODE == CompensationDesignerMode)
                {
                    MODEL_STYLE = (int)enumModelStyle.MATH_MODEL;
                    PlantStyle.SelectedIndex = 0;


                    MessageBox.Show("First browse to a valid SFRA Data File!");

                    ShowOLCurves = 1;
                    ShowPlantCurves = 1;

                    PlantPlot_Visible_ChkBx.IsChecked = true;
                    OL_Visible_ChkBx.IsChecked = true;
                    PlantPlot_Visible_ChkBx.IsEnabled = true;
                    OL_Visible_ChkBx.IsEnabled = true;

                }
                else
                {
                    // Nothing in this window sets the mode back. From here on saving writes
                    // nothing, and CreateResponseArray rebuilds the log sweep on each redraw.
                    CompensationDesignerMode = (int)(enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY);
                    ShowOLCurves = 0;
                    ShowPlantCurves = 0;

                    PlantPlot_Visible_ChkBx.IsChecked = false;
                    OL_Visible_ChkBx.IsChecked = false;
                    PlantPlot_Visible_ChkBx.IsEnabled = false;
                    OL_Visible_ChkBx.IsEnabled = false;


                }
            }
        }


        /// <summary>
        /// Only Enter commits a box. UpdateGraph then refills every box from Designed_Comp, so
        /// uncommitted text in other boxes is lost.
        /// </summary>
        private void CheckIfEnter_TextChanged(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Read_Boxes(sender, e);
                UpdateGraph();
            }
        }

        /// <summary>
        /// Picks the branch by the sending box. Valid text goes into Designed_Comp and the graph
        /// redraws, and invalid text is replaced by the stored value. Frequency boxes hold a
        /// thousandth of the stored value: entering 2.5 stores 2500, and the matching _rad field
        /// becomes that times 2·pi.
        /// </summary>
        private void Read_Boxes(object sender, KeyEventArgs e)
        {
            if (sender.Equals(z0_cz))
            {
                if (CheckValidity(z0_cz))
                {
                    Designed_Comp.z0 = Convert.ToDouble(z0_cz.Text) * 1000;
                    Designed_Comp.z0_rad = Designed_Comp.z0 * 2 * Designed_Comp.pi;
                    UpdateGraph();
                }
                else
                {
                    z0_cz.Text = Convert.ToString(Designed_Comp.z0 / 1000);
                    return;
                }
            }
            else if (sender.Equals(z1_Q))
            {
                if (CheckValidity(z1_Q))
                {
                    Designed_Comp.z1 = Convert.ToDouble(z1_Q.Text) * 1000;
                    Designed_Comp.z1_rad = Designed_Comp.z1 * 2 * Designed_Comp.pi;
                    // The same entry also sets Q_z0 as 10^(x/20), treating the text as decibels,
                    // so 6 gives about 2.0. The labels set in UpdateGraph decide which reading
                    // applies to the style.
                    Designed_Comp.Q_z0 = Math.Pow(10, Convert.ToDouble(z1_Q.Text) / 20);
                    UpdateGraph();
                }
                else
                {
                    z1_Q.Text = Convert.ToString(Designed_Comp.z1 / 1000);
                    return;
                }
            }
            else if (sender.Equals(z2))
            {
                if (CheckValidity(z2))
                {
                    Designed_Comp.z2 = Convert.ToDouble(z2.Text) * 1000;
                    Designed_Comp.z2_rad = Designed_Comp.z2 * 2 * Designed_Comp.pi;
                    UpdateGraph();
                }
                else
                {
                    z2.Text = Convert.ToString(Designed_Comp.z2 / 1000);
                    return;
                }
            }
            else if (sender.Equals(p0))
            {
                if (CheckValidity(p0))
                {
                    Designed_Comp.p0 = Convert.ToDouble(p0.Text) * 1000;
                    Designed_Comp.p0_rad = Designed_Comp.p0 * 2 * Designed_Comp.pi;
                    UpdateGraph();
                }
                else
                {
                    p0.Text = Convert.ToString(Designed_Comp.p0 / 1000);
                    return;
                }
            }
            else if (sender.Equals(p1_cp))
            {
                if (CheckValidity(p1_cp))
                {
                    // A zero entry is refused and Designed_Comp keeps its value.
                    if (Convert.ToDouble(p1_cp.Text) == 0)
                    {
                        MessageBox.Show("p1 being zero is not supported");
                        p1_cp.Text = Convert.ToString(Designed_Comp.p1);
                    }
                    else { 
                        Designed_Comp.p1 = Convert.ToDouble(p1_cp.Text) * 1000;
                        Designed_Comp.p1_rad = Designed_Comp.p1 * 2 * Designed_Comp.pi;
                        }
                    UpdateGraph();

                }
                else
                {
                    p1_cp.Text = Convert.ToString(Designed_Comp.p1 / 1000);
                    return;
                }
            }
            else if (sender.Equals(p2_Q))
            {
                if (CheckValidity(p2_Q))
                {
                    Designed_Comp.p2 = Convert.ToDouble(p2_Q.Text) * 1000;
                    Designed_Comp.p2_rad = Designed_Comp.p2 * 2 * Designed_Comp.pi;
                    // As with z1_Q, the entry also sets Q_p1 as 10^(x/20).
                    Designed_Comp.Q_p1 = Math.Pow(10, Convert.ToDouble(p2_Q.Text) / 20);
                    UpdateGraph();
                }
                else
                {
                    p2_Q.Text = Convert.ToString(Designed_Comp.p2 / 1000);
                    return;
                }
            }
            else if (sender.Equals(Gain))
            {
                if (CheckValidity(Gain))
                {
                    // Below CNTL_LEAD_LAG the box holds dB, converted with 10^(x/20), so 20 gives
                    // 10. From CNTL_LEAD_LAG on the number is used as typed. CheckValidity rejects
                    // a minus sign, so a dB entry cannot go below 0 dB, a gain of 1.
                    if (Designed_Comp.TUNING < (int)enumCompStyle.CNTL_LEAD_LAG )
                        Designed_Comp.gain = Math.Pow(10, Convert.ToDouble(Gain.Text) / 20);
                    else 
                        Designed_Comp.gain = Convert.ToDouble(Gain.Text);
                    UpdateGraph();
                }
                else
                {
                    // The restored text uses the same unit rule as the branch above, converting
                    // back with 20·log10.
                    if (Designed_Comp.TUNING < (int)enumCompStyle.CNTL_LEAD_LAG )
                        Gain.Text = Convert.ToString(20 * Math.Log10(Designed_Comp.gain));
                    else 
                         Gain.Text = Convert.ToString(Designed_Comp.gain) ;

                    return;
                }
            }
            else if (sender.Equals(Kp))
            {
                if (CheckValidity(Kp))
                {
                    Designed_Comp.Kp = Convert.ToDouble(Kp.Text);
                    UpdateGraph();
                }
                else
                {
                    Kp.Text = Convert.ToString(Designed_Comp.Kp);
                    return;
                }
            }
            else if (sender.Equals(Ti))
            {
                if (CheckValidity(Ti))
                {
                    Designed_Comp.Ti = Convert.ToDouble(Ti.Text);
                    UpdateGraph();
                }
                else
                {
                    Ti.Text = Convert.ToString(Designed_Comp.Ti);
                    return;
                }
            }
            else if (sender.Equals(Td))
            {
                if (CheckValidity(Td))
                {
                    Designed_Comp.Td = Convert.ToDouble(Td.Text);
                    UpdateGraph();
                }
                else
                {
                    Td.Text = Convert.ToString(Designed_Comp.Td);
                    return;
                }
            }
            else if (sender.Equals(ControlFreq))
            {

                if (CheckValidity(ControlFreq))
                {
                    // A new Fctrl moves the Nyquist line at once. The sweep is rebuilt on redraw
                    // only in design-only mode without a CSV, and otherwise when the plant style
                    // changes to the model.
                    Fctrl = Convert.ToDouble(ControlFreq.Text) * 1000;
                    UpdateGraph();
                }

                else
                {
                    ControlFreq.Text = Convert.ToString(Fctrl / 1000);
                    return;
                }

            }
        }

        /// <summary>
        /// Rebuilds both log x axes from 2 Hz to the last frequency, then new data series for each
        /// curve group. Plant and open-loop series, margins and the stability label appear in
        /// project modes, or in design-only mode once a CSV exists. The compensator series is drawn
        /// unless its check box hides it.
        /// </summary>
        private void UpdatePlots()
        {
            _xAxis_Log = new LogarithmicNumericAxis
            {
                TextFormatting = "",
                ScientificNotation = ScientificNotation.Normalized,
                VisibleRange = new DoubleRange(2.0, Freq_Array[array_length - 1]),
                GrowBy = new DoubleRange(0.1, 0.1),
                DrawMajorBands = false
            };

            _xAxis_Log2 = new LogarithmicNumericAxis
            {
                TextFormatting = "",
                ScientificNotation = ScientificNotation.Normalized,
                VisibleRange = new DoubleRange(2.0, Freq_Array[array_length - 1]),
                GrowBy = new DoubleRange(0.1, 0.1),
                DrawMajorBands = false
            };

            BodePlot.XAxis = _xAxis_Log;
            BodePlot2.XAxis = _xAxis_Log2;


            //Need to reinitialize with data to get color dot
            if (((int)enumCompDesignerGUIMode.POWERSUITE_MODE == CompensationDesignerMode)
                || ((int)enumCompDesignerGUIMode.SFRA_TUNING_MODE == CompensationDesignerMode)
                || (((int)enumCompDesignerGUIMode.COMPENSATOR_DESIGN_ONLY == CompensationDesignerMode) && System.IO.File.Exists(SFRAPATH)))
            {
                var PlantMagSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "Plant"
                };
                var PlantPhaseSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "Plant"
                };

                var OLMagSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "OL"
                };
                var OLPhaseSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "OL"
                };

                Plant_Mag.DataSeries = PlantMagSeries;
                Plant_Phase.DataSeries = PlantPhaseSeries;


                PlantMagSeries.Clear();
                PlantPhaseSeries.Clear();
                if (ShowPlantCurves == 1)
                {
                    // The arrays are passed whole, so Freq_Array and each response array must hold
                    // the same number of points. The resizes in Read_SFRA_csv_Data and
                    // Plant_Style_Option_Changed keep them in step.
                    PlantMagSeries.Append(Freq_Array, Mag_Response_Plant);
                    PlantPhaseSeries.Append(Freq_Array, Phase_Response_Plant);
                }



                OL_Mag.DataSeries = OLMagSeries;
                OL_Phase.DataSeries = OLPhaseSeries;

                OLMagSeries.Clear();
                OLPhaseSeries.Clear();
                if (ShowOLCurves == 1)
                {
                    OLMagSeries.Append(Freq_Array, Mag_Response_OL);
                    OLPhaseSeries.Append(Freq_Array, Phase_Response_OL);
                }

                // Margins are computed from the open-loop arrays that CreateResponseArray just
                // filled.
                FindCriticalValues();
                Stable_Unstable_Label.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                Stable_Unstable_Label.Visibility = System.Windows.Visibility.Hidden;
            }

                var CompMagSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "Comp"
                };
                var CompPhaseSeries = new XyDataSeries<double, double>()
                {
                    SeriesName = "Comp"
                };

                Comp_Mag.DataSeries = CompMagSeries;
                Comp_Phase.DataSeries = CompPhaseSeries;


                CompMagSeries.Clear();
                CompPhaseSeries.Clear();

            if (ShowCompCurves == 1)
            {
                CompMagSeries.Append(Freq_Array, Mag_Response_Comp);
                CompPhaseSeries.Append(Freq_Array, Phase_Response_Comp);
            }


            BodePlot.XAxis.DrawMinorGridLines = true;
            BodePlot2.XAxis.DrawMinorGridLines = true;
            // Fits both charts to the new data horizontally.
            BodePlot.ZoomExtentsX();
            BodePlot2.ZoomExtentsX();
        }

        /// <summary>
        /// Central redraw. It forces CompStyle and PlantStyle to match Designed_Comp.TUNING and
        /// MODEL_STYLE, then relabels and shows the parameter boxes for the style and refills every
        /// box. It then recomputes responses, redraws, places markers, prints coefficients and sets
        /// the warning sign.
        /// </summary>
        private void UpdateGraph()
        {

            // Styles outside GAIN and the DCL family map to index 0, the GAIN entry.
            CompStyle.SelectedIndex = getCompStyleIndexForCompStyle(Designed_Comp.TUNING);

            // Relies on MODEL_STYLE values equalling PlantStyle indexes.
            PlantStyle.SelectedIndex = MODEL_STYLE;
            switch (Designed_Comp.TUNING)
            {

                // PID and the CNTL_ styles change only images, labels and enabled state. GAIN and
                // the DCL styles also switch between the PID and pole/zero panels and set each
                // box's visibility.
                case (int)(enumCompStyle.PID): //case 1
                    BitmapImage myBitmapImage = new BitmapImage();
                    myBitmapImage.BeginInit();
                    myBitmapImage.UriSource = new Uri("PID.png", UriKind.RelativeOrAbsolute);
                    myBitmapImage.EndInit();

                    CompStyleToolTip.Source = myBitmapImage;

                    PID_Panel_Text.Text = "PID";
                    break;
                case (int)enumCompStyle.CNTL_2P2Z: //case 2
                    BitmapImage myBitmapImage1 = new BitmapImage();
                    myBitmapImage1.BeginInit();
                    myBitmapImage1.UriSource = new Uri("TwoPTwoZ.png", UriKind.RelativeOrAbsolute);
                    myBitmapImage1.EndInit();

                    CompStyleToolTip.Source = myBitmapImage1;

                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";

                    p2_Q.IsEnabled = false;
                    z2.IsEnabled = false;

                    z0_cz.IsEnabled = true;

                    break;
                case (int)enumCompStyle.CNTL_3P3Z: //case 3
                    BitmapImage myBitmapImage2 = new BitmapImage();
                    myBitmapImage2.BeginInit();
                    myBitmapImage2.UriSource = new Uri("ThreePThreeZ.png", UriKind.RelativeOrAbsolute);
                    myBitmapImage2.EndInit();

                    CompStyleToolTip.Source = myBitmapImage2;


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

                    z0_cz.IsEnabled = true;
                    break;
                case (int)enumCompStyle.CNTL_2P2Z_1CZ: //case 4
                    BitmapImage myBitmapImage3 = new BitmapImage();
                    myBitmapImage3.BeginInit();
                    myBitmapImage3.UriSource = new Uri("TwoPTwoZ_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage3.EndInit();

                    CompStyleToolTip.Source = myBitmapImage3;

                    // In the 1CZ and 1CP variants the z0 and z1 boxes are relabelled rz and Q z,
                    // and the p1 and p2 boxes rp and Q p.
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "rz";

                    z1_Q_Text.Text = "Q";
                    z1_Q_subscript.Text = "z";

                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";

                    p2_Q.IsEnabled = false;
                    z2.IsEnabled = false;

                    z0_cz.IsEnabled = true;
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CP: //case 5
                    BitmapImage myBitmapImage4 = new BitmapImage();
                    myBitmapImage4.BeginInit();
                    myBitmapImage4.UriSource = new Uri("ThreePThreeZ_1CP.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage4.EndInit();

                    CompStyleToolTip.Source = myBitmapImage4;

                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "rp";

                    p2_Q_Text.Text = "Q";
                    p2_Q_subscript.Text = "p";

                    p2_Q.IsEnabled = true;
                    z2.IsEnabled = true;

                    z0_cz.IsEnabled = true;
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CZ: //case 6
                    BitmapImage myBitmapImage5 = new BitmapImage();
                    myBitmapImage5.BeginInit();
                    myBitmapImage5.UriSource = new Uri("ThreePThreeZ_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage5.EndInit();

                    CompStyleToolTip.Source = myBitmapImage5;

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

                    z0_cz.IsEnabled = true;
                    break;
                case (int)enumCompStyle.CNTL_3P3Z_1CZ_1CP: //case 7
                    BitmapImage myBitmapImage6 = new BitmapImage();
                    myBitmapImage6.BeginInit();
                    myBitmapImage6.UriSource = new Uri("ThreePThreeZ_1Cp_1CZ.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage6.EndInit();

                    CompStyleToolTip.Source = myBitmapImage6;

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

                    z0_cz.IsEnabled = true;
                    break;
                case (int)enumCompStyle.CNTL_LEAD_LAG: //case 8
                    BitmapImage myBitmapImage7 = new BitmapImage();
                    myBitmapImage7.BeginInit();
                    myBitmapImage7.UriSource = new Uri("LeadLag.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage7.EndInit();

                    CompStyleToolTip.Source = myBitmapImage7;

                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";

                    p2_Q.IsEnabled = false;
                    z2.IsEnabled = false;

                    z0_cz.IsEnabled = false;
                    break;
                case (int)enumCompStyle.GAIN: //case 9
                    BitmapImage myBitmapImage9 = new BitmapImage();
                    myBitmapImage9.BeginInit();
                    myBitmapImage9.UriSource = new Uri("scalar.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage9.EndInit();

                    CompStyleToolTip.Source = myBitmapImage9;
                    // GAIN uses the PID panel with only Kp visible.
                    PID_Panel.Visibility = System.Windows.Visibility.Visible;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Collapsed;

                    Ti.Visibility = System.Windows.Visibility.Collapsed;
                    Td.Visibility = System.Windows.Visibility.Collapsed;

                    Ti_Text.Visibility = System.Windows.Visibility.Collapsed;
                    Td_Text.Visibility = System.Windows.Visibility.Collapsed;

                    PID_Panel_Text.Text = "Proportional Gain";
                    break;
                case (int)enumCompStyle.DCL_PI_C1: //case 10
                    BitmapImage myBitmapImage10 = new BitmapImage();
                    myBitmapImage10.BeginInit();
                    myBitmapImage10.UriSource = new Uri("DCL_PI_C1.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage10.EndInit();

                    CompStyleToolTip.Source = myBitmapImage10;
                    // Each style sets visibility control by control, and any control not touched
                    // keeps its state from the previous style.
                    PID_Panel.Visibility = System.Windows.Visibility.Collapsed;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Visible;

                    z0_cz.IsEnabled = true;
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z0_cz.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_Text.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_subscript.Visibility = System.Windows.Visibility.Visible;

                    z1_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z1_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    z1_Q.Visibility = System.Windows.Visibility.Collapsed;

                    z2_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z2.Visibility = System.Windows.Visibility.Collapsed;
                    z2_subscript.Visibility = System.Windows.Visibility.Collapsed;

                    p0.Visibility = System.Windows.Visibility.Visible;
                    p0_subscript.Visibility = System.Windows.Visibility.Visible;
                    p0_Text.Visibility = System.Windows.Visibility.Visible;

                    p1_cp_Text.Visibility = System.Windows.Visibility.Collapsed;
                    cp_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p1_cp.Visibility = System.Windows.Visibility.Collapsed;

                    p2_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q.Visibility = System.Windows.Visibility.Collapsed;

                    dB_text.Visibility = System.Windows.Visibility.Collapsed;
                    TuningComments.Text = "Enter Zero Location in kHz";
                    break;
                case (int)enumCompStyle.DCL_PI_C3: //case 11
                    BitmapImage myBitmapImage11 = new BitmapImage();
                    myBitmapImage11.BeginInit();
                    // DCL_PI_C3 reuses the DCL_PI_C1 image and box layout.
                    myBitmapImage11.UriSource = new Uri("DCL_PI_C1.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage11.EndInit();

                    CompStyleToolTip.Source = myBitmapImage11;
                    PID_Panel.Visibility = System.Windows.Visibility.Collapsed;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Visible;

                    z0_cz.IsEnabled = true;
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z0_cz.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_Text.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_subscript.Visibility = System.Windows.Visibility.Visible;

                    z1_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z1_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    z1_Q.Visibility = System.Windows.Visibility.Collapsed;

                    z2_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z2.Visibility = System.Windows.Visibility.Collapsed;
                    z2_subscript.Visibility = System.Windows.Visibility.Collapsed;

                    p0.Visibility = System.Windows.Visibility.Visible;
                    p0_subscript.Visibility = System.Windows.Visibility.Visible;
                    p0_Text.Visibility = System.Windows.Visibility.Visible;

                    p1_cp_Text.Visibility = System.Windows.Visibility.Collapsed;
                    cp_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p1_cp.Visibility = System.Windows.Visibility.Collapsed;

                    p2_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q.Visibility = System.Windows.Visibility.Collapsed;
                    dB_text.Visibility = System.Windows.Visibility.Collapsed;
                    TuningComments.Text = "Enter Zero Location in kHz";
                    break;
                case (int)enumCompStyle.DCL_DF22: //case 12
                    BitmapImage myBitmapImage12 = new BitmapImage();
                    myBitmapImage12.BeginInit();
                    myBitmapImage12.UriSource = new Uri("DCL_DF22.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage12.EndInit();

                    CompStyleToolTip.Source = myBitmapImage12;

                    PID_Panel.Visibility = System.Windows.Visibility.Collapsed;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Visible;

                    z0_cz.IsEnabled = true;
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z0_cz.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_Text.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_subscript.Visibility = System.Windows.Visibility.Visible;

                    z1_Q.IsEnabled = true;
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    z1_Q_Text.Visibility = System.Windows.Visibility.Visible;
                    z1_Q_subscript.Visibility = System.Windows.Visibility.Visible;
                    z1_Q.Visibility = System.Windows.Visibility.Visible;

                    z2_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z2.Visibility = System.Windows.Visibility.Collapsed;
                    z2_subscript.Visibility = System.Windows.Visibility.Collapsed;

                    p0.Visibility = System.Windows.Visibility.Visible;
                    p0_subscript.Visibility = System.Windows.Visibility.Visible;
                    p0_Text.Visibility = System.Windows.Visibility.Visible;

                    p1_cp.IsEnabled = true;
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p1_cp_Text.Visibility = System.Windows.Visibility.Visible;
                    cp_subscript.Visibility = System.Windows.Visibility.Visible;
                    p1_cp.Visibility = System.Windows.Visibility.Visible;

                    p2_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q.Visibility = System.Windows.Visibility.Collapsed;
                    dB_text.Visibility = System.Windows.Visibility.Collapsed;
                    TuningComments.Text = "Enter Zero Location in kHz";
                    break;
                case (int)enumCompStyle.DCL_DF22_LEADLAG: //case 13
                    BitmapImage myBitmapImage13 = new BitmapImage();
                    myBitmapImage13.BeginInit();
                    myBitmapImage13.UriSource = new Uri("LeadLag.PNG", UriKind.RelativeOrAbsolute);
                    myBitmapImage13.EndInit();

                    CompStyleToolTip.Source = myBitmapImage13;

                    PID_Panel.Visibility = System.Windows.Visibility.Collapsed;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Visible;

                    // The DF22 lead-lag hides the z0 and p0 boxes and uses only z1 and p1.
                    z0_cz.Visibility = System.Windows.Visibility.Collapsed;
                    z0_cz_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z0_cz_subscript.Visibility = System.Windows.Visibility.Collapsed;

                    z1_Q.IsEnabled = true;
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    z1_Q_Text.Visibility = System.Windows.Visibility.Visible;
                    z1_Q_subscript.Visibility = System.Windows.Visibility.Visible;
                    z1_Q.Visibility = System.Windows.Visibility.Visible;

                    z2_Text.Visibility = System.Windows.Visibility.Collapsed;
                    z2.Visibility = System.Windows.Visibility.Collapsed;
                    z2_subscript.Visibility = System.Windows.Visibility.Collapsed;

                    p0.Visibility = System.Windows.Visibility.Collapsed;
                    p0_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p0_Text.Visibility = System.Windows.Visibility.Collapsed;

                    p1_cp.IsEnabled = true;
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p1_cp_Text.Visibility = System.Windows.Visibility.Visible;
                    cp_subscript.Visibility = System.Windows.Visibility.Visible;
                    p1_cp.Visibility = System.Windows.Visibility.Visible;

                    p2_Q_Text.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q_subscript.Visibility = System.Windows.Visibility.Collapsed;
                    p2_Q.Visibility = System.Windows.Visibility.Collapsed;
                    dB_text.Visibility = System.Windows.Visibility.Collapsed;
                    TuningComments.Text = "Enter Zero Location in kHz";
                    break;
                case (int)enumCompStyle.DCL_DF23_3P3Z: //case 14
                    BitmapImage myBitmapImage14 = new BitmapImage();
                    myBitmapImage14.BeginInit();
                    myBitmapImage14.UriSource = new Uri("ThreePThreeZ.png", UriKind.RelativeOrAbsolute);
                    myBitmapImage14.EndInit();

                    CompStyleToolTip.Source = myBitmapImage14;
                    PID_Panel.Visibility = System.Windows.Visibility.Collapsed;
                    PoleZero_Panel.Visibility = System.Windows.Visibility.Visible;

                    z0_cz.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_Text.Visibility = System.Windows.Visibility.Visible;
                    z0_cz_subscript.Visibility = System.Windows.Visibility.Visible;
                    z0_cz.IsEnabled = true;
                    z0_cz_Text.Text = "f";
                    z0_cz_subscript.Text = "z0";

                    z1_Q.IsEnabled = true;
                    z1_Q_Text.Text = "f";
                    z1_Q_subscript.Text = "z1";

                    z1_Q_Text.Visibility = System.Windows.Visibility.Visible;
                    z1_Q_subscript.Visibility = System.Windows.Visibility.Visible;
                    z1_Q.Visibility = System.Windows.Visibility.Visible;

                    z2_Text.Visibility = System.Windows.Visibility.Visible;
                    z2.Visibility = System.Windows.Visibility.Visible;
                    z2_subscript.Visibility = System.Windows.Visibility.Visible;
                    z2.IsEnabled = true;
                    z2_Text.Text = "f";
                    z2_subscript.Text = "z2";

                    p0.Visibility = System.Windows.Visibility.Visible;
                    p0_subscript.Visibility = System.Windows.Visibility.Visible;
                    p0_Text.Visibility = System.Windows.Visibility.Visible;
                    // DF23 shows p0 but leaves it disabled.
                    p0.IsEnabled = false;
                    p0_subscript.Text = "p0";
                    p0_Text.Text = "f";

                    p1_cp.IsEnabled = true;
                    p1_cp_Text.Text = "f";
                    cp_subscript.Text = "p1";

                    p1_cp_Text.Visibility = System.Windows.Visibility.Visible;
                    cp_subscript.Visibility = System.Windows.Visibility.Visible;
                    p1_cp.Visibility = System.Windows.Visibility.Visible;

                    p2_Q_Text.Visibility = System.Windows.Visibility.Visible;
                    p2_Q_subscript.Visibility = System.Windows.Visibility.Visible;
                    p2_Q.Visibility = System.Windows.Visibility.Visible;
                    p2_Q.IsEnabled = true;
                    p2_Q_Text.Text = "f";
                    p2_Q_subscript.Text = "p2";

                    dB_text.Visibility = System.Windows.Visibility.Collapsed;
                    TuningComments.Text = "Enter Zero Location in kHz";
                    break;

            }

            // Every box is refilled from Designed_Comp. Frequency boxes show the stored value
            // divided by 1000, the inverse of Read_Boxes.
            Kp.Text = Convert.ToString(Designed_Comp.Kp);
            Ti.Text = Convert.ToString(Designed_Comp.Ti);
            Td.Text = Convert.ToString(Designed_Comp.Td);

            z0_cz.Text = Convert.ToString(Designed_Comp.z0 / 1000);
            z1_Q.Text = Convert.ToString(Designed_Comp.z1 / 1000);
            z2.Text = Convert.ToString(Designed_Comp.z2 / 1000);
            p0.Text = Convert.ToString(Designed_Comp.p0 / 1000);
            p1_cp.Text = Convert.ToString(Designed_Comp.p1 / 1000);
            p2_Q.Text = Convert.ToString(Designed_Comp.p2 / 1000);

            // For GAIN and the DCL styles the Gain box shows the stored gain as is. For PID and
            // the CNTL_ styles it keeps the text already there.
            if ((Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22) 
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C1 ) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C3 ) 
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22_LEADLAG ) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z ) 
                || (Designed_Comp.TUNING == (int)enumCompStyle.GAIN )  )
            {
                Gain.Text = Convert.ToString(Designed_Comp.gain);
            }


            // Responses are computed first, then plots and margins, then markers, because the
            // markers read the magnitude arrays just computed.
            CreateResponseArray();
            UpdatePlots();

            place_pole_zero_markers();
            BodePlot.ZoomExtentsY();

            // Coefficient text shows B and A up to order 3 for DF23 and order 2 for DF22 and the
            // remaining styles. The PI styles show Kp and Ki and GAIN shows Kp, each to seven
            // decimals.
            if (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z) // C2000 GUI 
            {
                TxtCalc_Coeff.Text = "DCL_DF23/DF13 Coeff " +
                                     "\r\nB0= " + Designed_Comp.B0.ToString("F7") +
                                     "\r\nB1= " + Designed_Comp.B1.ToString("F7") +
                                     "\r\nB2= " + Designed_Comp.B2.ToString("F7") +
                                     "\r\nB3= " + Designed_Comp.B3.ToString("F7") +
                                     "\r\nA1= " + Designed_Comp.A1.ToString("F7") +
                                     "\r\nA2= " + Designed_Comp.A2.ToString("F7") +
                                     "\r\nA3= " + Designed_Comp.A3.ToString("F7");
            }
            else if (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22) //C2000 GUI 
            {
                TxtCalc_Coeff.Text = "DCL_DF22 Coeff " +
                                     "\r\nB0= " + Designed_Comp.B0.ToString("F7") +
                                     "\r\nB1= " + Designed_Comp.B1.ToString("F7") +
                                     "\r\nB2= " + Designed_Comp.B2.ToString("F7") +
                                     "\r\nA1= " + Designed_Comp.A1.ToString("F7") +
                                     "\r\nA2= " + Designed_Comp.A2.ToString("F7");
            }
            else if (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C1) //C2000 GUI 
            {
                TxtCalc_Coeff.Text = "\r\nDCL_PI_C1/C2/L1 Coeff " +
                                     "\r\n\r\nKp= " + Designed_Comp.DCL_Kp.ToString("F7") +
                                     "\r\nKi= " + Designed_Comp.DCL_Ki.ToString("F7") + "\r\n\r\n";
            }
            else if (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C3) //C2000 GUI 
            {
                TxtCalc_Coeff.Text = "\r\nDCL_PI_C3/C4/L2 Coeff " +
                                     "\r\n\r\nKp= " + Designed_Comp.DCL_Kp.ToString("F7") +
                                     "\r\nKi= " + Designed_Comp.DCL_Ki.ToString("F7") + "\r\n\r\n";
            }
            else if (Designed_Comp.TUNING == (int)enumCompStyle.GAIN) //C2000 GUI 
            {
                TxtCalc_Coeff.Text = "\r\nProportional Gain " +
                                     "\r\n\r\nKp= " + Designed_Comp.Kp.ToString("F7") + "\r\n\r\n\r\n";
            }
            else
            {
                TxtCalc_Coeff.Text = "DCL_DF11/DF22 Coeff  \r\n mapped as Lead Lag" +
                     "\r\n\r\nB0= " + Designed_Comp.B0.ToString("F7") +
                     "\r\nB1= " + Designed_Comp.B1.ToString("F7") +
                     "\r\nB2= " + Designed_Comp.B2.ToString("F7") +
                     "\r\nA1= " + Designed_Comp.A1.ToString("F7") +
                     "\r\nA2= " + Designed_Comp.A2.ToString("F7");
            }


            SaveComp.Content = "Save COMP";

            // Same limit test as the save methods: the sign shows whenever any B or A
            // coefficient's magnitude exceeds COMP_ABS_LIMIT.
            if ((System.Math.Abs(Designed_Comp.B0) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B1) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.B2) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.B3) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A1) > COMP_ABS_LIMIT) || (System.Math.Abs(Designed_Comp.A2) > COMP_ABS_LIMIT)
                       || (System.Math.Abs(Designed_Comp.A3) > COMP_ABS_LIMIT))
            {
                WarningSign.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                WarningSign.Visibility = System.Windows.Visibility.Hidden;

            }


        }
        /// <summary>
        /// Each legend box toggles its curve group and redraws. Hiding the open loop also hides the
        /// bandwidth and margin annotations and moves the markers onto the compensator curve.
        /// </summary>
        private void LegendOptionChanged_Plant(object sender, RoutedEventArgs e)
        {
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
        /// Returns at most maxLength characters, and null or empty text comes back unchanged. A
        /// negative maxLength makes Substring throw.
        /// </summary>
        public string Truncate(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }


        /// <summary>
        /// Takes the crossover as the first point where the open-loop magnitude changes sign
        /// against 0 dB and shows it in kHz. Phase margin is the distance from −180° there. Gain
        /// margin is the negated magnitude at the first positive phase above that point. Finally
        /// any phase jump over 180° above 0 dB marks the loop unstable.
        /// </summary>
        private void FindCriticalValues()
        {
            // FindFirstOccurance returns −1 when no crossing exists, and then every figure reads
            // NA.
            int BW_Index = FindFirstOccurance(0, Mag_Response_OL, array_length);

            NyquistLine.X1 = Fctrl / 2;
            NyquistLine2.X1 = Fctrl / 2;
            if (BW_Index > 0)
            {
                BWLine.X1 = Freq_Array[BW_Index];

                // The bandwidth arrow is drawn at −50 dB from 1 Hz to the crossover.
                BW_Arrow.X1 = 1;
                BW_Arrow.X2 = Freq_Array[BW_Index];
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

                // Rounds the bandwidth in kHz to five significant digits. For 1.234567, digits = 1
                // and factor = 10, so 0.1234567 rounds to 0.12346, giving 1.2346.
                var bwStr = Freq_Array[BW_Index] / 1000;

                double digits = Math.Floor(Math.Log10(Math.Abs(bwStr))) + 1;
                double factor = Math.Pow(10, digits);
                var rounded = Math.Round(bwStr / factor, 5)*factor;

                Bandwidth_Value.Text = rounded.ToString("G");

                // Phase margin at the crossover frequency
                double pm_value = Math.Abs(-180 - Phase_Response_OL[BW_Index]);

                // The margin is |−180 − phase|: −135° gives 45, while +135° gives 315 and is shown
                // as NA.
                if (pm_value < 180)
                {

                    PM_Line.X1 = Freq_Array[BW_Index];
                    PM_Line.X2 = Freq_Array[BW_Index];
                    PM_Line.Y1 = Phase_Response_OL[BW_Index];
                    PM_Line.Y2 = -180;
                    if (ShowOLCurves == 1)
                    {
                        PM_Line.IsHidden = false;
                    }
                    else
                    {
                        PM_Line.IsHidden = true;
                    }


                    Phase_Margin_Value.Text = pm_value.ToString("N");

                    // Searches upward from the crossover.
                    int zeroMagRespArrayIndex = FindGainMargin(array_length, Phase_Response_OL, BW_Index);

                    // 0 means none was found. A real hit can never be 0, because the search starts
                    // at BW_Index ≥ 1.
                    if (zeroMagRespArrayIndex != 0)
                    {
                        // The gain margin is the negated open-loop magnitude there, so −12 dB
                        // gives 12.
                        var gm = -1 * Mag_Response_OL[zeroMagRespArrayIndex];

                        Gain_Margin_Value.Text = gm.ToString("N");

                        GM_Arrow.X1 = Freq_Array[zeroMagRespArrayIndex];
                        GM_Arrow.X2 = Freq_Array[zeroMagRespArrayIndex];
                        GM_Arrow.Y1 = 0;
                        GM_Arrow.Y2 = Mag_Response_OL[zeroMagRespArrayIndex];

                        if (ShowOLCurves == 1)
                        {
                            GM_Arrow.IsHidden = false;
                        }
                        else
                        {
                            GM_Arrow.IsHidden = true;
                        }
                    }
                    else
                    {
                        Gain_Margin_Value.Text = "NA";
                        GM_Arrow.IsHidden = true;
                    }
                }
                else
                {
                    Phase_Margin_Value.Text = "NA";
                    Gain_Margin_Value.Text = "NA";
                    PM_Line.IsHidden = true;
                    GM_Arrow.IsHidden = true;
                }
            }
            else
            {
                Bandwidth_Value.Text = "NA";
                Phase_Margin_Value.Text = "NA";
                Gain_Margin_Value.Text = "NA";
                BWLine.IsHidden = true;
                BW_Arrow.IsHidden = true;
                PM_Line.IsHidden = true;
                GM_Arrow.IsHidden = true;
            }

            //Stability Check: 

            //a phase jump of more than 180 degrees while the loop gain is above 0 dB is interpreted as unstable
            Stable_Unstable_Label.Foreground = new SolidColorBrush(Colors.Green);
            Stable_Unstable_Label.Text = "Stable Loop";
            // Every neighbouring pair is checked, and once any pair trips, the label stays red.
            // The 0 dB test uses the left point of each pair.
            for (var ii = 0; ii < array_length - 1; ii++)
            {
                if (Math.Abs(Phase_Response_OL[ii] - Phase_Response_OL[ii + 1]) > 180 && Mag_Response_OL[ii] > 0)
                {
                    Stable_Unstable_Label.Foreground = new SolidColorBrush(Colors.Red);
                    Stable_Unstable_Label.Text = "Unstable Loop";
                }
            }


        }

        /// <summary>
        /// Returns the first index from bw_index on with a phase above 0°, or 0 if none; setting i
        /// to arrayLength ends the loop at the first hit. With phase kept within ±180°, a phase
        /// falling past −180° reappears near +180°, so the first positive value marks that
        /// crossing.
        /// </summary>
        public int FindGainMargin(int arrayLength, double[] Phase_Vector, int bw_index)
        {
            int i = 0;
            int ret_index = 0;
            for (i = bw_index; i < arrayLength; i++)
            {
                if (Phase_Vector[i] > 0)
                {
                    ret_index = i;
                    i = arrayLength;
                }
            }

            return ret_index;
        }

        /// <summary>
        /// Returns the first index whose value lies on the other side of value than array_value[0],
        /// or −1. Magnitudes 10, 5, −2 against 0 give 2. On the rising Freq_Array it finds the
        /// first point above a frequency, and a target below 1 Hz gives −1.
        /// </summary>
        public int FindFirstOccurance(double value, double[] array_value, double array_length)
        {

            double sample = array_value[0];
            bool greater = (sample > value);
            int i = 0;
            while ((sample > value) == greater && (i < (array_length - 1)))
            {
                i++;
                sample = array_value[i];
            }
            if ((sample > value) == greater)
            {
                i = -1;
            }

            return i;
        }

        /// <summary>
        /// Places the P and Z markers on the compensator curve, or on the open loop when it is
        /// shown, at x values held in Designed_Comp. Magnitude is interpolated linearly between the
        /// two neighbouring sweep points, and a marker whose x lies outside the sweep is hidden.
        /// </summary>
        private void place_pole_zero_markers()
        {
            if (Designed_Comp.TUNING == (int)enumCompStyle.PID) // if PID style 
            {
                Annot_P0.IsHidden = true;
                Annot_P1.IsHidden = true;
                Annot_P2.IsHidden = true;

                Annot_Z0.IsHidden = true;
                Annot_Z1.IsHidden = true;
                Annot_Z2.IsHidden = true;
            }


            // Annot_P0 sits at x 0.001 with the first point's magnitude, and is hidden whenever
            // measured data is used.
            if (((Designed_Comp.TUNING > (int)enumCompStyle.PID) && (Designed_Comp.TUNING < (int)enumCompStyle.CNTL_LEAD_LAG))
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C1) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C3)
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22)
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
            {
                Annot_P0.X1 = 0.001; // add an offset 0.001 so the curser can see the plot
                if (ShowOLCurves == 0)
                {
                    Annot_P0.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_P0.Y1 = Mag_Response_OL[0];
                }

                if (MODEL_STYLE == (int)enumModelStyle.NO_MATH_MODEL)
                    Annot_P0.IsHidden = true;
                else
                    Annot_P0.IsHidden = false;
            }
            else
            {
                Annot_P0.IsHidden = true;
            }

            if (((Designed_Comp.TUNING >= (int)enumCompStyle.CNTL_2P2Z) && (Designed_Comp.TUNING <= (int)enumCompStyle.CNTL_LEAD_LAG)) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22_LEADLAG) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
            {
                // Index of the first sweep point above Designed_Comp.p1.
                int p2_index = FindFirstOccurance(Designed_Comp.p1, Freq_Array, array_length);
                Annot_P1.X1 = 1;

                if (ShowOLCurves == 0)
                {
                    Annot_P1.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_P1.Y1 = Mag_Response_OL[0];
                }

                if (p2_index > 0)
                {
                    Annot_P1.X1 = Designed_Comp.p1;
                    if (ShowOLCurves == 0)
                    {
                        // Linear interpolation: between (1000 Hz, −10 dB) and (1100 Hz, −12 dB), x
                        // = 1050 gives a slope of −0.02 dB/Hz and Y1 = −11 dB.
                        double delY_Comp = ((Mag_Response_Comp[p2_index] - Mag_Response_Comp[p2_index - 1])) / ((Freq_Array[p2_index] - Freq_Array[p2_index - 1]));
                        Annot_P1.Y1 = (Mag_Response_Comp[p2_index - 1] + (delY_Comp) * (Designed_Comp.p1 - Freq_Array[p2_index - 1]));
                        Annot_P1.IsHidden = false;
                    }
                    else
                    {
                        double delY_Comp = ((Mag_Response_OL[p2_index] - Mag_Response_OL[p2_index - 1])) / ((Freq_Array[p2_index] - Freq_Array[p2_index - 1]));
                        Annot_P1.Y1 = (Mag_Response_OL[p2_index - 1] + (delY_Comp) * (Designed_Comp.p1 - Freq_Array[p2_index - 1]));
                        Annot_P1.IsHidden = false;
                    }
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
            if ((Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z) || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z_1CZ) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
            {
                int p3_index = FindFirstOccurance(Designed_Comp.p2, Freq_Array, array_length);
                // The default X1 of 1 and the first point's magnitude stay only when the index
                // test below fails, and the marker is then hidden.
                Annot_P2.X1 = 1;

                if (ShowOLCurves == 0)
                {
                    Annot_P2.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_P2.Y1 = Mag_Response_OL[0];
                }

                if (p3_index > 0)
                {
                    Annot_P2.X1 = Designed_Comp.p2;
                    if (ShowOLCurves == 0)
                    {
                        double delY_Comp = ((Mag_Response_Comp[p3_index] - Mag_Response_Comp[p3_index - 1])) / ((Freq_Array[p3_index] - Freq_Array[p3_index - 1]));
                        Annot_P2.Y1 = (Mag_Response_Comp[p3_index - 1] + (delY_Comp) * (Designed_Comp.p2 - Freq_Array[p3_index - 1]));
                    }
                    else
                    {
                        double delY_Comp = ((Mag_Response_OL[p3_index] - Mag_Response_OL[p3_index - 1])) / ((Freq_Array[p3_index] - Freq_Array[p3_index - 1]));
                        Annot_P2.Y1 = (Mag_Response_OL[p3_index - 1] + (delY_Comp) * (Designed_Comp.p2 - Freq_Array[p3_index - 1]));
                    }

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
            if (((Designed_Comp.TUNING >= (int)enumCompStyle.CNTL_2P2Z) && (Designed_Comp.TUNING <= (int)enumCompStyle.CNTL_3P3Z_1CZ_1CP)) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C1) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_PI_C3) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
            {

                int z1_index = FindFirstOccurance(Designed_Comp.z0, Freq_Array, array_length);
                Annot_Z0.X1 = 1;

                if (ShowOLCurves == 0)
                {
                    Annot_Z0.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_Z0.Y1 = Mag_Response_OL[0];
                }

                if (z1_index > 0)
                {
                    Annot_Z0.X1 = Designed_Comp.z0;
                    if (ShowOLCurves == 0)
                    {
                        double delY_Comp = ((Mag_Response_Comp[z1_index] - Mag_Response_Comp[z1_index - 1])) / ((Freq_Array[z1_index] - Freq_Array[z1_index - 1]));
                        Annot_Z0.Y1 = (Mag_Response_Comp[z1_index - 1] + (delY_Comp) * (Designed_Comp.z0 - Freq_Array[z1_index - 1]));
                        Annot_Z0.IsHidden = false;
                    }
                    else
                    {
                        double delY_Comp = ((Mag_Response_OL[z1_index] - Mag_Response_OL[z1_index - 1])) / ((Freq_Array[z1_index] - Freq_Array[z1_index - 1]));
                        Annot_Z0.Y1 = (Mag_Response_OL[z1_index - 1] + (delY_Comp) * (Designed_Comp.z0 - Freq_Array[z1_index - 1]));
                        Annot_Z0.IsHidden = false;
                    }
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
            if ((Designed_Comp.TUNING == (int)enumCompStyle.CNTL_2P2Z) || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z_1CP) || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_LEAD_LAG) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22) || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF22_LEADLAG) ||
                (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
            {
                int z2_index = FindFirstOccurance(Designed_Comp.z1, Freq_Array, array_length);
                Annot_Z1.X1 = 1;

                if (ShowOLCurves == 0)
                {
                    Annot_Z1.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_Z1.Y1 = Mag_Response_OL[0];
                }

                if (z2_index > 0)
                {
                    Annot_Z1.X1 = Designed_Comp.z1;
                    if (ShowOLCurves == 0)
                    {
                        double delY_Comp = ((Mag_Response_Comp[z2_index] - Mag_Response_Comp[z2_index - 1])) / ((Freq_Array[z2_index] - Freq_Array[z2_index - 1]));
                        Annot_Z1.Y1 = (Mag_Response_Comp[z2_index - 1] + (delY_Comp) * (Designed_Comp.z1 - Freq_Array[z2_index - 1]));
                    }
                    else
                    {
                        double delY_Comp = ((Mag_Response_OL[z2_index] - Mag_Response_OL[z2_index - 1])) / ((Freq_Array[z2_index] - Freq_Array[z2_index - 1]));
                        Annot_Z1.Y1 = (Mag_Response_OL[z2_index - 1] + (delY_Comp) * (Designed_Comp.z1 - Freq_Array[z2_index - 1]));
                    }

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
            if ((Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z) || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z_1CP)
                || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z_1CZ) || (Designed_Comp.TUNING == (int)enumCompStyle.CNTL_3P3Z_1CZ_1CP)
                || (Designed_Comp.TUNING == (int)enumCompStyle.DCL_DF23_3P3Z))
                {
                    
                int z3_index = FindFirstOccurance(Designed_Comp.z2, Freq_Array, array_length);
                Annot_Z2.X1 = 1;

                if (ShowOLCurves == 0)
                {
                    Annot_Z2.Y1 = Mag_Response_Comp[0];
                }
                else
                {
                    Annot_Z2.Y1 = Mag_Response_OL[0];
                }
                if (z3_index > 0)
                {
                    Annot_Z2.X1 = Designed_Comp.z2;
                    if (ShowOLCurves == 0)
                    {
                        double delY_Comp = ((Mag_Response_Comp[z3_index] - Mag_Response_Comp[z3_index - 1])) / ((Freq_Array[z3_index] - Freq_Array[z3_index - 1]));
                        Annot_Z2.Y1 = (Mag_Response_Comp[z3_index - 1] + (delY_Comp) * (Designed_Comp.z2 - Freq_Array[z3_index - 1]));
                    }
                    else
                    {
                        double delY_Comp = ((Mag_Response_OL[z3_index] - Mag_Response_OL[z3_index - 1])) / ((Freq_Array[z3_index] - Freq_Array[z3_index - 1]));
                        Annot_Z2.Y1 = (Mag_Response_OL[z3_index - 1] + (delY_Comp) * (Designed_Comp.z2 - Freq_Array[z3_index - 1]));
                    }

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

        /// <summary>
        /// Handles selection changes in PlantStyle. Choosing the model sets MODEL_STYLE and redraws
        /// on the current sweep. Choosing measured data reloads the CSV when it exists and redraws
        /// either way.
        /// </summary>
        private void Plant_Style_Option_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (PlantStyle.SelectedIndex == ((int)enumModelStyle.MATH_MODEL))
            {
                MODEL_STYLE = (int)enumModelStyle.MATH_MODEL;
                UpdateGraph();
            }
            else
            {
                if (System.IO.File.Exists(SFRAPATH))
                {
                    Read_SFRA_csv_Data();
                }

                UpdateGraph();
            }
        }


        /// <summary>
        /// Adapter for the chart library's logger interface. It writes each message to the debug
        /// output through Debug.WriteLine with its format arguments.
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
