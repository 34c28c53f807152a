/*
 * Turns a semicolon-separated logger CSV file into OxyPlot charts for twelve tabs: module currents
 * and voltages, summed and filtered currents, voltage and phase-current differences, and
 * temperatures, with fault markers and limit lines on some tabs. Open loads the file, passes it to
 * Calculation for the derived series, scans every row for fault-code changes in getFaults, builds
 * the limit lines in updateLimits and then calls updatePlot. updatePlot dispatches on the tab
 * index to one updateTab_N method, where tab n runs updateTab_{n+1}. Each tab method stacks its Y
 * axes using the layout fields that calcAxisSpacing sets, and publishes the new model through a
 * property that raises change notifications. Per-tab axis limits are kept in four lists:
 * updatePlot reads them, and saveZoom and restoreDefScaling write them through updateScaling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using OxyPlot;
using IView = Core.Lib.Interface.IView;
using OxyPlot.Axes;
using OxyPlot.Series;
using Core.Lib.Interface;
using PSL2DataViewerModule.Models;
using PSL2DataViewerModule.Services;
using PSL2DataViewerModule.Views;

namespace PSL2DataViewerModule.ViewModels
{

    /// <summary>
    /// View model behind the data viewer. It holds one PlotModel per tab and rebuilds a tab's model
    /// from scratch on every updatePlot call. The LineSeries objects held by Data and by the limit
    /// and fault lists are reused across rebuilds, so each rebuild moves them into the newest model
    /// via addSeries.
    /// </summary>
    public class Psl2DataViewModel : Observable
    {

        #region Private

        

        /// <summary>
        /// Backing fields for the per-tab plot models. Each is replaced whole by its updateTab_N
        /// method, never edited in place.
        /// </summary>
        private OxyPlot.PlotModel _BCtemps;
        private OxyPlot.PlotModel _difA_cur;
        private OxyPlot.PlotModel _difB_cur;
        private OxyPlot.PlotModel _difC_cur;
        private OxyPlot.PlotModel _diff_uc;
        /// <summary>
        /// When true, updateTab_1 leaves out the extra BAMU axis and its three series, even if Data
        /// reports BAMU data.
        /// </summary>
        private bool _hideBamu = false;
        private OxyPlot.PlotModel _IGBTtemp;
        private OxyPlot.PlotModel _mod_cur;
        private OxyPlot.PlotModel _ModuleTemps;
        private OxyPlot.PlotModel _sum_cur_filt;
        private OxyPlot.PlotModel _sum_cur_per;
        private OxyPlot.PlotModel _sum_cur_si;
        private OxyPlot.PlotModel _swi_sta;
        private OxyPlot.PlotModel _tot_cur;

       
       
        /// <summary>
        /// Default of 5 channels until Open sets the count from the file. The ChannelsUsed setter
        /// only accepts 1 to 12.
        /// </summary>
        private int _ChannelsUsed = 5;
        /// <summary>
        /// Limit levels that updateLimits turns into horizontal lines. Each is drawn against the
        /// series of the tab that shows it, in that series' units.
        /// </summary>
        private double _CurrentdifLim = 10;
        private double _CurrentLim = 50;
        /// <summary>
        /// Measurement ranges passed to Data.Calculate. The constructor also uses the current range
        /// to build the default Y limits of tabs 1 and 4.
        /// </summary>
        private int _CurrMeasRange = 2198;
        private int _DCMeasRange = 1500;
        private double _earthfaultLim = 5.0;
        /// <summary>
        /// Filter time and switch time are only passed on to Data.Calculate. Their setters reject
        /// negative values.
        /// </summary>
        private int _FiltTime = 7;
        /// <summary>
        /// Working axis limits for the tab being drawn. updatePlot overwrites them from the per-tab
        /// lists, and the tab methods read them when autoscale is off.
        /// </summary>
        private double _maxX = 20;
        private double _maxY= 100;
        private double _minX = -240;
        private double _minY = -100;
        /// <summary>
        /// Display switches read while a tab is built. Changing one has no effect until the next
        /// updatePlot.
        /// </summary>
        private bool _showFaults = true;
        private bool _showLimits = true;
        private double _SwitchTime = 10;
        private double _VoltageLim = 80;

        /// <summary>
        /// Plain field, so setting it raises no notification. When true, tab methods skip the fixed
        /// X and Y limits. With several links shown they compute a shared Y range; with one link
        /// they leave the axis range unset.
        /// </summary>
        public bool autoScale;

        /// <summary>
        /// Two lists filled by getFaults from the two BU fault columns. List 0 also receives the
        /// one-time message about gaps in the sample counter.
        /// </summary>
        public List<List<Fault>> buFaults;
        /// <summary>
        /// Loaded and derived series. Most lists are indexed by channel; index 11 of ia, ib and ic
        /// holds the BAMU series, and some sum lists keep the all-module total at index
        /// ChannelsUsed.
        /// </summary>
        public Calculation Data;
        /// <summary>
        /// Runs parallel to psFaults: faults[i][k] is the vertical marker line for psFaults[i][k].
        /// getFaults builds it after all rows are scanned.
        /// </summary>
        public List<List<LineSeries>> faults;

        /// <summary>
        /// One horizontal limit series per channel in each list. They are separate instances so
        /// each channel's copy can carry its own YAxisKey in stacked mode.
        /// </summary>
        public List<LineSeries> earthFaultLimit = new List<LineSeries>();
        public List<LineSeries> negCurrentDiffLimit = new List<LineSeries>();
        public List<LineSeries> negCurrentLimit = new List<LineSeries>();
        public List<LineSeries> posCurrentDiffLimit = new List<LineSeries>();
        public List<LineSeries> posCurrentLimit = new List<LineSeries>();
        public List<LineSeries> voltageLimit = new List<LineSeries>();
        /// <summary>
        /// Per-tab axis limits, indexed by tab number 0 to 11. updatePlot loads a tab's entries
        /// into MinX/MaxX/MinY/MaxY, and updateScaling writes them back.
        /// </summary>
        public List<double> maxXlist;
        public List<double> maxYlist;
        public List<double> minXlist;
        public List<double> minYlist;
        /// <summary>
        /// Outer list has one entry per channel. Open sizes it to ChannelsUsed before getFaults
        /// indexes it.
        /// </summary>
        public List<List<Fault>> psFaults; //scope fault table

        /// <summary>
        ///     List of titles for diagrams, this is diagram title under X-axis
        /// </summary>
        private readonly List<string> subtitle;

        // CommandMenu
        private DelegateCommand<object> closeFaultViewCommand;
        /// <summary>
        /// Control shown in the sub-view area. OnFaultViewCloseCommand clears it.
        /// </summary>
        private UserControl subView;
        /// <summary>
        /// Selects which view variant is shown. OnFaultViewCloseCommand resets it to 0.
        /// </summary>
        private int viewTypeSelector;

        /// <summary>
        /// Fifteen default limits used by restoreDefScaling. The entry at a tab index is that tab's
        /// default MaxY, and the last two entries are the default MinX and MaxX.
        /// </summary>
        private List<double> scaleDefs;
        /// <summary>
        /// Layout cursor for stacked Y axes, as fractions of the plot height. calcAxisSpacing
        /// resets it, and each axis a tab method creates moves it one slot down.
        /// </summary>
        private double startPos;
        private double endPos;
        private double spacing;
        private double height;
        /// <summary>
        /// xAxisTitle comes from the first CSV header; title combines file name, trigger time and
        /// revision. Open sets both, and every tab's model uses them.
        /// </summary>
        private string xAxisTitle;
        private string title;
        /// <summary>
        ///     psl2DataView View for PSL2DataVisulizationModule
        /// </summary>
        private Views.Psl2DataView psl2DataView;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets up the defaults that every later call depends on. Data must exist before Open, and
        /// the per-tab limit lists must have an entry for every tab updatePlot can be asked to
        /// draw.
        /// </summary>
        public Psl2DataViewModel()
        {
            Data = new Calculation();

            // These products are evaluated once, with the defaults 2198 and 5: 2198 * 5 = 10990
            // and 2198 * 0.1 = 219.8. A later change of ChannelsUsed or CurrMeasRange does not
            // update them.
            scaleDefs = new List<double> {100, CurrMeasRange*ChannelsUsed, 20, 20, CurrMeasRange*0.1, 5, 20, 20, 20, 6, 100, 100, 100, -240, 20};
            // Entry n becomes the subtitle of tab n in updatePlot, so the list needs one entry per
            // tab index, 0 to 11.
            subtitle = new List<string>
            {
                "Currents and DC voltages of all parallel modules in % of current and DC measurement range, and BAMU voltage measurements in % (if included)",
                "Summed total currents of all parallel modules in amperes and average DC voltage of all parallel modules in volts",
                "Summed currents (IA, IB, IC) of each module, and total summed current of all modules in % of current measurement range",
                "Filtered Summed currents (IA, IB, IC) of each module and filtered total summed current of all modules in % of current measurement range",
                "Summed currents (IA, IB, IC) of each module, and total summed current of all modules in amperes",
                "DC voltage difference of each module compared to the average of all parallel modules in % of DC measurement range",
                "Phase A current difference of each module compared to the average of all parallel modules in % of current measurement range",
                "Phase B current difference of each module compared to the average of all parallel modules in % of current measurement range",
                "Phase C current difference of each module compared to the average of all parallel modules in % of current measurement range",
                "IGBT NTC phase voltage temperatures of each module in celsius",
                "External, BINT and BDPS temperatures of each module in celsius",
                "Braking chopper temps of each module in celsius"
            };
            // Every tab starts with the X range -240 to 20.
            maxXlist = new List<double> {20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20};
            minXlist = new List<double> { -240, -240, -240, -240, -240, -240, -240, -240, -240, -240, -240, -240};
            // Default Y maxima per tab. Tab 1 uses 10990 and tab 4 uses 219.8, computed from the
            // defaults as above.
            maxYlist = new List<double> {100, CurrMeasRange*ChannelsUsed, 20, 20, CurrMeasRange*0.1, 5, 20, 20, 20, 100, 100, 100};
            // Mirrors maxYlist with negative values, except the temperature tabs: tab 9 starts at
            // 0 and tabs 10 and 11 at -50.
            minYlist = new List<double>
            {
                -100, CurrMeasRange*ChannelsUsed*-1, -20, -20, CurrMeasRange*-0.1, -5, -20, -20, -20, 0, -50, -50
            };

            // The can-execute check always returns true, so the command is always enabled.
            CloseFaultViewCommand = new DelegateCommand<object>(OnFaultViewCloseCommand, CanCloseFaultViewCommand);
        }
        #endregion




        #region View
        /// <summary>
        ///     Sub view property
        /// </summary>
        public UserControl SubView
        {
            get { return subView; }
            set
            {
                // Reference comparison: assigning the same control again raises no notification.
                if (subView == value)
                {
                    return;
                }
                subView = value;
                NotifyPropertyChanged("SubView");
            }
        }
        /// <summary>
        ///     Close fault view
        /// </summary>
        public DelegateCommand<object> CloseFaultViewCommand
        {
            get { return closeFaultViewCommand; }
            // Private setter, so only the constructor assigns the command.
            private set
            {
                if (closeFaultViewCommand == value)
                {
                    return;
                }
                closeFaultViewCommand = value;
                NotifyPropertyChanged("CloseFaultViewCommand");
            }
        }
        /// <summary>
        ///     View property
        /// </summary>
        public IView View
        {
            get { return psl2DataView; }
            set
            {
                // Compares through the getter, so a second assignment of the current view is
                // ignored.
                if (View == value)
                {
                    return;
                }
                // The cast throws InvalidCastException for any IView that is not a Psl2DataView;
                // null passes the cast.
                psl2DataView = (Psl2DataView) value;
                NotifyPropertyChanged("View");
            }
        }

        public int ViewTypeSelector
        {
            get { return viewTypeSelector; }
            set
            {
                if (viewTypeSelector == value)
                {
                    return;
                }
                viewTypeSelector = value;
                NotifyPropertyChanged("ViewTypeSelector");
            }
        }

        #endregion

        #region Public

        #region Properties
        /// <summary>
        /// Model for tab 11, published by updateTab_12.
        /// </summary>
        public OxyPlot.PlotModel BCtemps
        {
            get { return _BCtemps; }

            set
            {
                if (_BCtemps == value)
                    return;

                _BCtemps = value;

                // Change is announced twice, once by string name and once by expression. Every
                // plot-model setter here follows this pattern.
                NotifyPropertyChanged("BCtemps");

                RaisePropertyChanged(() => BCtemps);
            }

        }
        public int ChannelsUsed
        {
            get
            {
                return _ChannelsUsed;
            }
            set
            {
                // Values outside 1 to 12 are ignored without error, so setting 0 or 13 keeps the
                // previous count. The upper bound matches the twelve-slot arrays in getFaults.
                if (value != _ChannelsUsed && value <= 12 && value >= 1)
                {
                    _ChannelsUsed = value;
                    NotifyPropertyChanged("ChannelsUsed");
                }
            }
        }
        public double CurrentdifLim
        {
            get { return _CurrentdifLim; }
            set
            {
                if (_CurrentdifLim != value)
                {
                    _CurrentdifLim = value;
                    NotifyPropertyChanged("CurrentdifLim");
                }
            }
        }
        public double CurrentLim
        {
            get { return _CurrentLim; }
            set
            {
                if (_CurrentLim != value)
                {
                    _CurrentLim = value;
                    NotifyPropertyChanged("CurrentLim");
                }
            }
        }
        public int CurrMeasRange
        {
            get
            {
                return _CurrMeasRange;
            }
            set
            {
                if (_CurrMeasRange != value)
                {
                    _CurrMeasRange = value;
                    NotifyPropertyChanged("CurrMeasRange");
                }
            }
        }
        public int DCMeasRange
        {
            get
            {
                return _DCMeasRange;
            }
            set
            {
                if (_DCMeasRange != value)
                {
                    _DCMeasRange = value;
                    NotifyPropertyChanged("DCMeasRange");
                }
            }
        }
        /// <summary>
        /// Model for tab 6, published by updateTab_7.
        /// </summary>
        public OxyPlot.PlotModel DifA_cur
        {
            get { return _difA_cur; }

            set
            {
                if (_difA_cur == value)
                    return;

                _difA_cur = value;

                NotifyPropertyChanged("DifA_cur");

                RaisePropertyChanged(() => DifA_cur);
            }

        }
        /// <summary>
        /// Model for tab 7, published by updateTab_8.
        /// </summary>
        public OxyPlot.PlotModel DifB_cur
        {
            get { return _difB_cur; }

            set
            {
                if (_difB_cur == value)
                    return;

                _difB_cur = value;

                NotifyPropertyChanged("DifB_cur");

                RaisePropertyChanged(() => DifB_cur);
            }

        }
        /// <summary>
        /// Model for tab 8, published by updateTab_9.
        /// </summary>
        public OxyPlot.PlotModel DifC_cur
        {
            get { return _difC_cur; }

            set
            {
                if (_difC_cur == value)
                    return;

                _difC_cur = value;

                NotifyPropertyChanged("DifC_cur");

                RaisePropertyChanged(() => DifC_cur);
            }

        }
        /// <summary>
        /// Model for tab 5, published by updateTab_6.
        /// </summary>
        public OxyPlot.PlotModel Diff_uc
        {
            get { return _diff_uc; }

            set
            {
                if (_diff_uc == value)
                    return;

                _diff_uc = value;

                NotifyPropertyChanged("Diff_uc");

                RaisePropertyChanged(() => Diff_uc);
            }

        }
        /// <summary>
        /// Level of the earth-fault lines that updateLimits draws for tabs 2 and 3.
        /// </summary>
        public double earthfaultLim
        {
            get { return _earthfaultLim; }
            set
            {
                if (_earthfaultLim != value)
                {
                    _earthfaultLim = value;
                    NotifyPropertyChanged("earthfaultLim");
                }
            }
        }

        public int FiltTime
        {
            get {return _FiltTime;}
            set
            {
                // Negative filter times are ignored; zero is accepted.
                if(value!=_FiltTime && value>=0)
                {
                    _FiltTime = value;
                    NotifyPropertyChanged("FiltTime");
                }
            }
        }

        public bool hideBamu
        {
            get { return _hideBamu; }
            set
            {
                if (_hideBamu != value)
                {
                    // Notifies under both spellings of the name, so a binding to either is
                    // refreshed.
                    _hideBamu = value;
                    NotifyPropertyChanged("hideBamu");
                    NotifyPropertyChanged("HideBamu");
                }
            }
        }

        /// <summary>
        /// Model for tab 9, published by updateTab_10.
        /// </summary>
        public OxyPlot.PlotModel IGBTtemp
        {
            get { return _IGBTtemp; }
            set
            {
                if (_IGBTtemp == value)
                    return;

                _IGBTtemp = value;

                NotifyPropertyChanged("IGBTtemp");

                RaisePropertyChanged(() => IGBTtemp);
            }

        }
        /// <summary>
        /// MaxX, MinX, MaxY and MinY are overwritten by updatePlot, saveZoom and restoreDefScaling.
        /// They only persist per tab once updateScaling copies them into the lists.
        /// </summary>
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                if (_maxX != value)
                {
                    _maxX = value;
                    NotifyPropertyChanged("MaxX");
                }
            }
        }
        public double MaxY
        {
            get
            {
                return _maxY;
            }
            set
            {
                if (_maxY != value)
                {
                    _maxY = value;
                    NotifyPropertyChanged("MaxY");
                }
            }
        }
        public double MinX
        {
            get
            {
                return _minX;
            }
            set
            {
                if (_minX != value)
                {
                    _minX = value;
                    NotifyPropertyChanged("MinX");
                }
            }
        }
        public double MinY
        {
            get
            {
                return _minY;
            }
            set
            {
                if (_minY != value)
                {
                    _minY = value;
                    NotifyPropertyChanged("MinY");
                }
            }
        }

        /// <summary>
        /// Model for tab 0, published by updateTab_1.
        /// </summary>
        public OxyPlot.PlotModel Mod_cur
        {
            get { return _mod_cur; }

            set
            {
                if (_mod_cur == value)
                    return;

                _mod_cur = value;

                NotifyPropertyChanged("Mod_cur");

                RaisePropertyChanged(() => Mod_cur);
            }

        }
        /// <summary>
        /// Model for tab 10, published by updateTab_11.
        /// </summary>
        public OxyPlot.PlotModel ModuleTemps
        {
            get { return _ModuleTemps; }

            set
            {
                if (_ModuleTemps == value)
                    return;

                _ModuleTemps = value;

                NotifyPropertyChanged("ModuleTemps");

                RaisePropertyChanged(() => ModuleTemps);
            }

        }
        /// <summary>
        /// Read only by updateTab_1 when it decides whether to add the fault marker lines.
        /// </summary>
        public bool ShowFaults
        {
            get { return _showFaults; }
            set
            {
                if (_showFaults != value)
                {
                    _showFaults = value;
                    NotifyPropertyChanged("ShowFaults");
                }
            }
        }
        /// <summary>
        /// Read by tabs 0, 2, 3, 7 and 8 when adding limit lines.
        /// </summary>
        public bool ShowLimits
        {
            get { return _showLimits; }
            set
            {
                if (_showLimits != value)
                {
                    _showLimits = value;
                    NotifyPropertyChanged("ShowLimits");
                }
            }
        }
        /// <summary>
        /// Model for tab 3, published by updateTab_4.
        /// </summary>
        public OxyPlot.PlotModel Sum_cur_filt
        {
            get { return _sum_cur_filt; }

            set
            {
                if (_sum_cur_filt == value)
                    return;

                _sum_cur_filt = value;

                NotifyPropertyChanged("Sum_cur_filt");

                RaisePropertyChanged(() => Sum_cur_filt);
            }

        }
        /// <summary>
        /// Model for tab 2, published by updateTab_3.
        /// </summary>
        public OxyPlot.PlotModel Sum_cur_per
        {
            get { return _sum_cur_per; }

            set
            {
                if (_sum_cur_per == value)
                    return;

                _sum_cur_per = value;

                NotifyPropertyChanged("Sum_cur_per");

                RaisePropertyChanged(() => Sum_cur_per);
            }

        }
        /// <summary>
        /// Model for tab 4, published by updateTab_5.
        /// </summary>
        public OxyPlot.PlotModel Sum_cur_si
        {
            get { return _sum_cur_si; }

            set
            {
                if (_sum_cur_si == value)
                    return;

                _sum_cur_si = value;

                NotifyPropertyChanged("Sum_cur_si");

                RaisePropertyChanged(() => Sum_cur_si);
            }

        }
        public OxyPlot.PlotModel Swi_sta
        {
            get { return _swi_sta; }

            set
            {
                if (_swi_sta == value)
                    return;

                _swi_sta = value;

                NotifyPropertyChanged("Swi_sta");

                RaisePropertyChanged(() => Swi_sta);
            }

        }
        public double SwitchTime
        {
            set
            {
                // Negative switch times are ignored; zero is accepted.
                if (value != _SwitchTime && value>=0 )
                {
                    _SwitchTime = value;
                    NotifyPropertyChanged("SwitchTime");
                }
            }
            get
            {
                return _SwitchTime;
            }
        }
        /// <summary>
        /// Model for tab 1, published by updateTab_2.
        /// </summary>
        public OxyPlot.PlotModel Tot_cur
        {
            get { return _tot_cur; }

            set
            {
                if (_tot_cur == value)
                    return;

                _tot_cur = value;

                NotifyPropertyChanged("Tot_cur");

                RaisePropertyChanged(() => Tot_cur);
            }

        }
        public double VoltageLim
        {
            get { return _VoltageLim; }
            set
            {
                if (_VoltageLim != value)
                {
                    _VoltageLim = value;
                    NotifyPropertyChanged("VoltageLim");
                }
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {

        }
        
        //loop through all plc values and get the biggest one
        public double getAutoscaleMaxValue(List<LineSeries> values, int links)
        {
            // Seeds the running maximum with the first point of series 0, so values[0] must hold
            // at least one point. links must not exceed values.Count.
            double Max = values[0].Points[0].Y;

            // Scans series 0 to links-1, whatever link is selected. Every stacked subplot
            // therefore gets the same range.
            for (int j = 0; j < links; j++)
            {
                for (int i = 0; i < values[j].Points.Count - 1; i++)
                {
                    if (values[j].Points[i].Y > Max)
                    {
                        Max = values[j].Points[i].Y;
                    }
                }
            }
            // Rounds outward to a whole number: a peak of 47.3 gives 48, a peak of -3.2 gives -4.
            Max = RoundAwayFromZero(Max);
            return Max;
        }

        //loop through all plc values and get the smallest one
        public double getAutoscaleMinValue(List<LineSeries> values, int links)
        {
            // Mirror of getAutoscaleMaxValue, with the same precondition on values[0]. Floor is
            // used for negatives, so a low of -12.1 gives -13.
            double Min = values[0].Points[0].Y;
            
            for (int j = 0; j < links; j++)
            {
                for (int i = 0; i < values[j].Points.Count - 1; i++)
                {
                    if (values[j].Points[i].Y < Min)
                    {
                        Min = values[j].Points[i].Y;
                    }
                }
            }
            
            Min = RoundAwayFromZero(Min);
            return Min;

        }

        /// <summary>
        /// Entry point for loading a logger file. The order matters: the data and channel count
        /// must exist before the fault lists are sized and scanned, and the calculated series and
        /// limit lines must exist before updatePlot indexes them.
        /// </summary>
        public void Open(string file, int numberOfLinks, int selectedLink, bool singleAxis, int tab)
        {
            
            var document = new CsvDocument();
            // Parses the file with ';' as the field separator.
            document.Load(file, ';');
            
            // A file without a header row stops here, before Data or the fault lists change.
            if (document.Headers == null)
                throw new customException("Header not found");

            // Data is loaded before the channel count is read. GetNumberOfChannels may return a
            // value outside 1 to 12, in which case the ChannelsUsed setter keeps the old count.
            Data.Load_data(document, numberOfLinks);
            ChannelsUsed = Data.GetNumberOfChannels(document, numberOfLinks);
            
            // Fresh lists on every open, so faults from a previous file never carry over.
            psFaults = new List<List<Fault>>();
            buFaults = new List<List<Fault>>();
            faults = new List<List<LineSeries>>();
            
            // One psFaults list per channel, because getFaults indexes psFaults[i] for i below
            // ChannelsUsed.
            for(int i=0;i< ChannelsUsed ;i++)
            {
                psFaults.Add(new List<Fault>());
            }

            // Exactly two BU fault lists, matching the two BU fault columns that getFaults reads.
            for (int i = 0; i < 2; i++)
            {
                buFaults.Add(new List<Fault>());
            }

            // Runs before Calculate and before updatePlot. The fault marker heights therefore use
            // whatever MaxY and MinY hold at this moment.
            getFaults(document);

            // The first column header becomes the X-axis title of every tab.
            this.xAxisTitle = document.Headers[0];

            // Derives the remaining series from the current ranges, filter time, channel count and
            // switch time. Changing any of these later only takes effect on the next Open.
            Data.Calculate(CurrMeasRange, DCMeasRange, FiltTime, ChannelsUsed, SwitchTime);

            title = Path.GetFileName(file);
            // The revision is formatted in hex, so a revision value of 26 shows as "VAPS v1A".
            // getDateAndTimeString throws customException on an unparsable trigger date or time,
            // which aborts the open at this point.
            title = title + " - " + getDateAndTimeString(document.TriggerDate, document.TriggerTime) + " - VAPS v" + string.Format("{0:X}",Data.VAPSRevision);
            
            // Limit lines are rebuilt for the new channel count and X range before the tab methods
            // index them by channel.
            updateLimits();
            updatePlot(ChannelsUsed, selectedLink, singleAxis, tab);
        }

        /// <summary>
        /// Resets the axis limits of one tab to the defaults in scaleDefs and stores them with
        /// updateScaling. Example: for tab 2, MaxY becomes 20 and MinY -20; for tab 9, MaxY comes
        /// from scaleDefs[9] and MinY is 0.
        /// </summary>
        public void restoreDefScaling(int tab)
        {
            MaxY = scaleDefs[tab];
            // The tabs named here get a fixed floor instead of mirroring MaxY below zero.
            if (tab == 9 || tab == 10)
            {
                MinY = 0;
            }
            else if( tab == 11 || tab== 12)
            {
                MinY = -50;
            }
            else
            {
                MinY = -scaleDefs[tab];
            }
            // X defaults come from the last two scaleDefs entries: MaxX = 20 and MinX = -240.
            MaxX = scaleDefs[scaleDefs.Count - 1];
            MinX = scaleDefs[scaleDefs.Count - 2];

            // Writes the reset limits into the per-tab lists so the next updatePlot of this tab
            // uses them.
            updateScaling(tab);
        }

        // get double rounded up or down
        public double RoundAwayFromZero(double value)
        {
            
            // Ceiling for positives and Floor for zero and negatives: 3.2 gives 4, -3.2 gives -4,
            // 0 stays 0, and whole numbers are unchanged.
            if (value > 0)
            {
                value = Math.Ceiling(value);
            }
            else
            {
                value = Math.Floor(value);
            }

            return value;

        }


        /// <summary>
        /// Captures the axis range currently shown on a tab's plot and stores it as that tab's
        /// scaling. It reads Axes[0] as X, because updatePlot adds the X axis first, and Axes[1] as
        /// the first Y axis. The Y range is copied only when exactly one link is shown; otherwise
        /// the stored Y limits are kept.
        /// </summary>
        public void saveZoom( int tab , int numberoflinks)
        {
            
            if(tab == 0)
            {
                // ActualMaximum and ActualMinimum are the range OxyPlot last rendered, including
                // any user pan or zoom, so the tab's model must already exist and have been drawn.
                MaxX = Mod_cur.Axes[0].ActualMaximum;
                MinX = Mod_cur.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Mod_cur.Axes[1].ActualMaximum;
                    MinY = Mod_cur.Axes[1].ActualMinimum;
                }

                // Copies the captured values into the per-tab lists. The plot itself only changes
                // once updatePlot runs again.
                updateScaling(tab);
            }
            if (tab == 1)
            {
                MaxX = Tot_cur.Axes[0].ActualMaximum;
                MinX = Tot_cur.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Tot_cur.Axes[1].ActualMaximum;
                    MinY = Tot_cur.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 2)
            {
                MaxX = Sum_cur_per.Axes[0].ActualMaximum;
                MinX = Sum_cur_per.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Sum_cur_per.Axes[1].ActualMaximum;
                    MinY = Sum_cur_per.Axes[1].ActualMinimum;
                }


                updateScaling(tab);
            }
            if (tab == 3)
            {
                MaxX = Sum_cur_filt.Axes[0].ActualMaximum;
                MinX = Sum_cur_filt.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Sum_cur_filt.Axes[1].ActualMaximum;
                    MinY = Sum_cur_filt.Axes[1].ActualMinimum;

                }

                updateScaling(tab);
            }
            if (tab == 4)
            {
                MaxX = Sum_cur_si.Axes[0].ActualMaximum;
                MinX = Sum_cur_si.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Sum_cur_si.Axes[1].ActualMaximum;
                    MinY = Sum_cur_si.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 5)
            {
                MaxX = Diff_uc.Axes[0].ActualMaximum;
                MinX = Diff_uc.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = Diff_uc.Axes[1].ActualMaximum;
                    MinY = Diff_uc.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 6)
            {
                MaxX = DifA_cur.Axes[0].ActualMaximum;
                MinX = DifA_cur.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = DifA_cur.Axes[1].ActualMaximum;
                    MinY = DifA_cur.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 7)
            {
                MaxX = DifB_cur.Axes[0].ActualMaximum;
                MinX = DifB_cur.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = DifB_cur.Axes[1].ActualMaximum;
                    MinY = DifB_cur.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 8)
            {
                MaxX = DifC_cur.Axes[0].ActualMaximum;
                MinX = DifC_cur.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = DifC_cur.Axes[1].ActualMaximum;
                    MinY = DifC_cur.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }
            if (tab == 9)
            {
                MaxX = IGBTtemp.Axes[0].ActualMaximum;
                MinX = IGBTtemp.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = IGBTtemp.Axes[1].ActualMaximum;
                    MinY = IGBTtemp.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }

            if (tab == 10)
            {
                MaxX = ModuleTemps.Axes[0].ActualMaximum;
                MinX = ModuleTemps.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = ModuleTemps.Axes[1].ActualMaximum;
                    MinY = ModuleTemps.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }

            if (tab == 11)
            {
                MaxX = BCtemps.Axes[0].ActualMaximum;
                MinX = BCtemps.Axes[0].ActualMinimum;

                if (numberoflinks == 1)
                {
                    MaxY = BCtemps.Axes[1].ActualMaximum;
                    MinY = BCtemps.Axes[1].ActualMinimum;
                }

                updateScaling(tab);
            }

        }

        /// <summary>
        /// Rebuilds every limit line for all channels. Each line is a two-point horizontal series
        /// spanning the data's X range with 10 units of margin on both sides, so the lines reach
        /// the plot edges.
        /// </summary>
        public void updateLimits()
        {
            // Clearing first keeps each list at exactly ChannelsUsed entries, one per channel
            // index.
            negCurrentLimit.Clear();
            posCurrentLimit.Clear();
            voltageLimit.Clear();
            negCurrentDiffLimit.Clear();
            posCurrentDiffLimit.Clear();
            earthFaultLimit.Clear();
            // Every channel gets identical values but separate instances. In stacked mode each
            // instance is tied to its own channel axis through YAxisKey.
            for (int i = 0; i < ChannelsUsed; i++) {
                var nCurrLimit = new LineSeries
                {
                    Title = "Overcurrent limit"
                };
                // The span comes from channel 0's phase A series: the first X minus 10 to the last
                // X plus 10. With data from -240 to 20, the line runs from -250 to 30 at
                // -CurrentLim.
                nCurrLimit.Points.Add(new DataPoint((Data.ia[0].Points[0].X) - 10, -CurrentLim));
                nCurrLimit.Points.Add(new DataPoint((Data.ia[0].Points[Data.ia[0].Points.Count - 1].X) + 10, -CurrentLim));
                nCurrLimit.StrokeThickness = 1.5;
                nCurrLimit.Color = OxyColors.Black;
                nCurrLimit.LineStyle = LineStyle.Dot;
                negCurrentLimit.Add(nCurrLimit);

                // No Title on the positive partner, so only the negative line carries the
                // "Overcurrent limit" label.
                var pCurrLimit = new LineSeries();
                pCurrLimit.Points.Add(new DataPoint((Data.ia[0].Points[0].X) - 10, CurrentLim));
                pCurrLimit.Points.Add(new DataPoint((Data.ia[0].Points[Data.ia[0].Points.Count - 1].X) + 10, CurrentLim));
                pCurrLimit.StrokeThickness = 1.5;
                pCurrLimit.Color = OxyColors.Black;
                pCurrLimit.LineStyle = LineStyle.Dot;
                posCurrentLimit.Add(pCurrLimit);

                // The voltage limit is drawn only in the positive direction, at VoltageLim.
                var volLimit = new LineSeries
                {
                    Title = "Overvoltage limit"
                };
                volLimit.Points.Add(new DataPoint((Data.ia[0].Points[0].X) - 10, VoltageLim));
                volLimit.Points.Add(new DataPoint((Data.ia[0].Points[Data.ia[0].Points.Count - 1].X) + 10, VoltageLim));
                volLimit.StrokeThickness = 1.3;
                volLimit.Color = OxyColors.OrangeRed;
                volLimit.LineStyle = LineStyle.Dash;
                voltageLimit.Add(volLimit);

                // Difference limits take their X span from channel 0's phase A difference series.
                var nDifCurrLimit = new LineSeries
                {
                    Title = "Current difference limit",
                };
                nDifCurrLimit.Points.Add(new DataPoint((Data.phaseDifA[0].Points[0].X) - 10, -CurrentdifLim));
                nDifCurrLimit.Points.Add(new DataPoint((Data.phaseDifA[0].Points[Data.phaseDifA[0].Points.Count - 1].X) + 10, -CurrentdifLim));
                nDifCurrLimit.Color = OxyColors.Brown;
                nDifCurrLimit.StrokeThickness = 1.5;
                nDifCurrLimit.LineStyle = LineStyle.Dash;
                negCurrentDiffLimit.Add(nDifCurrLimit);

                var pDifCurrLimit = new LineSeries();
                pDifCurrLimit.Points.Add(new DataPoint((Data.phaseDifA[0].Points[0].X) - 10, CurrentdifLim));
                pDifCurrLimit.Points.Add(new DataPoint((Data.phaseDifA[0].Points[Data.phaseDifA[0].Points.Count - 1].X) + 10, CurrentdifLim));
                pDifCurrLimit.Color = OxyColors.Brown;
                pDifCurrLimit.StrokeThickness = 1.5;
                pDifCurrLimit.LineStyle = LineStyle.Dash;
                posCurrentDiffLimit.Add(pDifCurrLimit);

                // The earth-fault line takes its X span from channel 0's summed-percentage series
                // and has no negative partner.
                var earthFaultLim = new LineSeries
                {
                    Title = "Earth fault limit"
                };

                earthFaultLim.Points.Add(new DataPoint((Data.sum_per[0].Points[0].X) - 10, earthfaultLim));
                earthFaultLim.Points.Add(new DataPoint((Data.sum_per[0].Points[Data.sum_per[0].Points.Count - 1].X) + 10, earthfaultLim));
                earthFaultLim.StrokeThickness = 1.5;
                earthFaultLim.Color = OxyColors.Black;
                earthFaultLim.LineStyle = LineStyle.Dot;
                earthFaultLimit.Add(earthFaultLim);


            }
        }

        /// <summary>
        /// Rebuilds the model for one tab: it creates the model and X axis, loads the tab's stored
        /// limits into the working properties, then hands the model to that tab's updateTab method.
        /// The tab method publishes the finished model through its property.
        /// </summary>
        public void updatePlot(int numberOfLinks, int selectedLink,bool singleAxis,int tab)
        {
             // Nothing is drawn until the phase currents and DC voltages have at least one series
             // each, for example before any file is opened.
             if(Data.ia.Count<1 || Data.ib.Count<1 || Data.ic.Count<1 || Data.uc.Count< 1)
            {
                return;
            }
            // init model
            var tmp = new OxyPlot.PlotModel
            {
                Title = this.title,
                LegendPosition = LegendPosition.RightTop,
                LegendPlacement = LegendPlacement.Outside,
                PlotMargins = new OxyThickness(50, 0, 0, 40)
            };
            

            // The X axis is added first, so it sits at Axes[0], which saveZoom relies on.
            var x = new LinearAxis {Position = AxisPosition.Bottom, Title = this.xAxisTitle};

            tmp.Axes.Add(x);
            // subtitle must have an entry at this tab index, or an ArgumentOutOfRangeException is
            // thrown before any tab is built.
            tmp.Subtitle = subtitle[tab];

            //set X-scaling axis
            MinX = RoundAwayFromZero(minXlist[tab]);
            // Stored limits are rounded outward before use. A stored -219.8 becomes -220 and 219.8
            // becomes 220.
            MaxX = RoundAwayFromZero(maxXlist[tab]);

            // The tab methods read MinY and MaxY set here, so these assignments must stay before
            // the switch.
            MinY = RoundAwayFromZero(minYlist[tab]);
            MaxY = RoundAwayFromZero(maxYlist[tab]);
            

            // With autoscale on, the X axis keeps no fixed limits and OxyPlot fits it to the data.
            if (!autoScale)
            {
                tmp.Axes[0].Maximum = MaxX;
                tmp.Axes[0].Minimum = MinX;
            }
            // Tab numbers are zero-based while the method names start at 1: tab 0 runs updateTab_1
            // and tab 11 runs updateTab_12. Any other value leaves every model unchanged.
            switch(tab)
            {
                case 0: updateTab_1(tmp, numberOfLinks, selectedLink,singleAxis); break;
                case 1: updateTab_2(tmp, numberOfLinks,singleAxis); break;
                case 2: updateTab_3(tmp, numberOfLinks,selectedLink, singleAxis); break;
                case 3: updateTab_4(tmp, numberOfLinks,selectedLink, singleAxis); break;
                case 4: updateTab_5(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 5: updateTab_6(tmp, numberOfLinks,selectedLink, singleAxis); break;
                case 6: updateTab_7(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 7: updateTab_8(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 8: updateTab_9(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 9: updateTab_10(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 10: updateTab_11(tmp, numberOfLinks, selectedLink, singleAxis); break;
                case 11: updateTab_12(tmp, numberOfLinks, selectedLink, singleAxis); break;

            }
        }

        /// <summary>
        /// Stores the working limits as the remembered scaling of one tab. updatePlot reads them
        /// back the next time that tab is built.
        /// </summary>
        public void updateScaling(int tab)
        {

            maxXlist[tab] = MaxX;
            minXlist[tab] = MinX;
            maxYlist[tab] = MaxY;
            minYlist[tab] = MinY;


        }

        #endregion

        #endregion

        #region Internal

        #region Methods

        /// <summary>
        /// psl2DataView must have been set through View first; otherwise this throws
        /// NullReferenceException.
        /// </summary>
        internal void AttachToDrive(int channel, int drivenode)
        {
            this.psl2DataView.IsActive = true;
        }

        #endregion

        #endregion

        #region Private

        #region Methods

        /// <summary>
        ///     Calculates size of the axis
        /// </summary>
        /// <param name="numberOfAxis"></param>
        private void calcAxisSpacing(int numberOfAxis)
        {
            //0.02   30px / 1442px = 0.02080444
            //0.15   216px / 1442px = 0.149791945



            spacing = (0.15) / (numberOfAxis);
            // The gaps take 0.15 in total, shared by numberOfAxis, and 0.02 stays as outer margin.
            // For 3 axes: spacing 0.05, usable 1 - (2 * 0.05 + 0.02) = 0.88, height 0.2933.
            var heightWithoutSpaces = 1 - (((numberOfAxis - 1) * spacing) + 0.02);
            height = heightWithoutSpaces / (numberOfAxis);
            
            endPos = 0.99;
            // The first axis occupies 0.99 down to 0.99 - height. Each tab method then moves the
            // cursor down by spacing plus height per axis, so for 3 axes the slots are
            // 0.99-0.6967, 0.6467-0.3533 and 0.3033-0.01. For one axis the single slot runs from
            // 0.01 to 0.99.
            startPos = endPos - height;
        }

        private bool CanCloseFaultViewCommand(object window)
        {
            return true;
        }

        //get date and time
        private String getDateAndTimeString(string triggerDate, string triggerTime)
        {
            // Base date for the trigger fields: the day count is added to it, and a count of 1
            // gives the following day.
            var time = new DateTime(1979, 12, 31);

            try
            {
                time = time.AddDays(Convert.ToInt32(triggerDate));
                // triggerTime is divided by 10 before being added as milliseconds, so a value of
                // 10 adds one millisecond and 36000000 adds one hour.
                time = time.AddMilliseconds(Convert.ToDouble(triggerTime) / 10);
            }
            catch (Exception)
            {
                // Any parse or range error in either field surfaces as customException instead of
                // the original exception.
                throw new customException("Error creating date and time");
            }
            

            // Fixed Finnish culture, so the text is the same on every machine regardless of its
            // locale.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("fi-FI");

            return time.ToString("dd.MM.yyyy, HH:mm:ss",culture);
        }

        /// <summary>
        /// Scans every CSV row once and records fault events per channel and per BU. It then builds
        /// a dashed vertical marker series for each channel fault. An event is recorded only when a
        /// code changes to a new non-zero value. Communication, link and comm errors are reported
        /// at most once per channel per file.
        /// </summary>
        private void getFaults(CsvDocument doc)
        {
            faultClass faultClass = new faultClass();
            bool skipPrinting = false;
            // Twelve slots per array, the most channels ChannelsUsed allows. Each slot keeps the
            // state of one channel across rows.
            bool[] stationFaultInit = new bool[12];
            bool[] stationLinkErrInit = new bool[12];
            bool[] stationCommErrInit = new bool[12];
            int[] plcLastFault = new int[12];

            int[] stationLastFault = new int[12];

            int[] bamuLastFault = new int[12];

            // Last seen codes of the two BU fault columns.
            int[] buLastFault = new int[2];

            // Sample counter of the previous row and of the current row, used to detect skipped
            // rows.
            UInt32 tempCtrLast = 0;
            UInt32 tempCtrCurrent=0;
            int itemCtr = 0;

            
            // Items are the data rows. Column 0 holds the time that every fault in the row is
            // stamped with.
            foreach (String[] item in doc.Items)
            {
                var logTime = Data.ParseFloat(item[0]);

                for (int i = 0; i < ChannelsUsed; i++)
                {
                    
                    // Drops the first two characters of the cell and parses the rest as hex. For
                    // example, a cell whose remaining text is "1A" gives 26.
                    int faultOrCurrent = Convert.ToInt32(item[doc.plFaultIndex[i]].Remove(0, 2), 16);
                    // A zero code means no fault is active. The last code is reset to zero, so a
                    // later return to the same non-zero code is still seen as a change.
                    if (faultOrCurrent != 0)
                    {
                        // A repeated non-zero code in consecutive rows is the same fault still
                        // active, so only a change produces an entry.
                        if (faultOrCurrent != plcLastFault[i])
                        {
                            int temp = faultOrCurrent;
                            // The text lookup gets the difference from the previous code, not the
                            // raw code. Previous 4 and new 6 looks up 2; a previous code of 0
                            // looks up the full new code.
                            faultOrCurrent = faultOrCurrent - plcLastFault[i];
                            plcLastFault[i] = temp;

                            psFaults[i].Add(new Fault
                            {
                                faultText = faultClass.getPlFaultText(faultOrCurrent),
                                faultTime = logTime
                            });
                        }
                    }
                    else
                    {
                        plcLastFault[i] = 0;
                    }

                    // Station fault column: same change tracking as above, with its own last-code
                    // slot and text table.
                    int stationFault = Convert.ToInt32(item[doc.psFaultIndex[i]].Remove(0, 2), 16);
                    if (stationFault != 0)
                    {
                        if (stationFault != stationLastFault[i])
                        {
                            int temp = stationFault;
                            stationFault = stationFault - stationLastFault[i];
                            stationLastFault[i] = temp;
                            psFaults[i].Add(new Fault
                            {
                                faultText = faultClass.getPsFaultText(stationFault),
                                faultTime = logTime
                            });
                        }
                    }
                    else
                    {
                        stationLastFault[i] = 0;
                    }

                    // Third per-channel fault column, tracked in bamuLastFault with its own text
                    // table.
                    int pfFault = Convert.ToInt32(item[doc.pfFaultIndex[i]].Remove(0, 2), 16);
                    if (pfFault != 0)
                    {
                        if (pfFault != bamuLastFault[i])
                        {
                            int temp = pfFault;
                            pfFault = pfFault - bamuLastFault[i];
                            bamuLastFault[i] = temp;
                            psFaults[i].Add(new Fault
                            {
                                faultText = faultClass.getPfFaultText(pfFault),
                                faultTime = logTime
                            });
                        }
                    }
                    else
                    {
                        bamuLastFault[i] = 0;
                    }



                    // The latch cell is parsed as hex without removing any prefix. The first row
                    // where it equals 1 adds one entry, and later rows never add another for this
                    // channel.
                    if ((stationFaultInit[i] == false) && Convert.ToInt32(item[doc.noCommLatchIndex[i]], 16) == 1)
                    {
                        stationFaultInit[i] = true;
                        psFaults[i].Add(new Fault
                        {
                            faultText = "No communication (uplink)",
                            faultTime = logTime
                        });
                        
                    }

                    // Any non-zero link-error value adds a single entry for the channel, once per
                    // file.
                    if ((stationLinkErrInit[i] == false) && Convert.ToInt32(item[doc.linkErrIndex[i]], 16) != 0)
                    {
                        stationLinkErrInit[i] = true;
                        psFaults[i].Add(new Fault
                        {
                            faultText = "Link error (uplink)",
                            faultTime = logTime
                        });
                    }

                    // Same once-per-file rule for the communication error column.
                    if ((stationCommErrInit[i] == false) && Convert.ToInt32(item[doc.commErrIndex[i]], 16) != 0)
                    {
                        stationCommErrInit[i] = true;
                        psFaults[i].Add(new Fault
                        {
                            faultText = "Communication error (uplink)",
                            faultTime = logTime
                        });
                    }

                }


                // BU columns are read once per row, outside the channel loop, with the same change
                // and difference rule as the channel codes.
                int buFaultValue = Convert.ToInt32(item[doc.bu1FaultsIndex].Remove(0, 2), 16);
                if (buFaultValue != 0)
                {
                    if (buFaultValue != buLastFault[0])
                    {
                        int temp = buFaultValue;
                        buFaultValue = buFaultValue - buLastFault[0];
                        buLastFault[0] = temp;
                        buFaults[0].Add(new Fault
                        {
                            faultText = faultClass.getBUFaultText(buFaultValue),
                            faultTime = logTime
                        });
                    }
                }
                else
                {
                    buLastFault[0] = 0;
                }

                int buFaultValue2 = Convert.ToInt32(item[doc.bu2FaultsIndex].Remove(0, 2), 16);
                if (buFaultValue2 != 0)
                {
                    if (buFaultValue2 != buLastFault[1])
                    {
                        int temp = buFaultValue2;
                        buFaultValue2 = buFaultValue2 - buLastFault[1];
                        buLastFault[1] = temp;
                        buFaults[1].Add(new Fault
                        {
                            faultText = faultClass.getBUFaultText(buFaultValue2),
                            faultTime = logTime
                        });
                    }
                }
                else
                {
                    buLastFault[1] = 0;
                }


                // The counter check stops after the first gap, so at most one gap message is added
                // per file.
                if (skipPrinting == false)
                {
                    // The counter is parsed as a decimal unsigned value, unlike the hex fault
                    // columns.
                    tempCtrCurrent = Convert.ToUInt32(item[doc.sampleCtrIndex]);
                    if (itemCtr == 0)
                    {
                        tempCtrLast = tempCtrCurrent;
                    }
                    else
                    {
                        // Rows must count up by exactly one. Counters 100, 101, 103 add the gap
                        // message at the third row.
                        if (tempCtrCurrent != tempCtrLast + 1)
                        {
                            skipPrinting = true;
                            buFaults[0].Add(new Fault
                            {
                                faultText = "Logger file is missing link cycles. Only first occurrence is shown.",
                                faultTime = logTime
                            });
                        }
                        // The last counter is updated even on a gap, but the check does not run
                        // again once skipPrinting is set.
                        tempCtrLast = tempCtrCurrent;
                    }
                }

                itemCtr++;

            }

            // Builds faults in the same order as psFaults, so index k in both lists refers to the
            // same event.
            for (int j = 0; j < psFaults.Count; j++)
            {
                faults.Add(new List<LineSeries>());
                foreach (Fault faut in psFaults[j])
                {
                    var seriesCurrentFaults = new LineSeries();


                    // Hovering the line shows the time to four decimals and the fault text.
                    seriesCurrentFaults.TrackerFormatString = "t = " + (faut.faultTime).ToString("f4", faut.culture)
                                                              + "  " + faut.faultText;
                    // The line spans 50 beyond the working Y limits at scan time. With the
                    // defaults 100 and -100, it runs from 150 to -150.
                    seriesCurrentFaults.Points.Add(
                        new DataPoint(faut.faultTime, MaxY + 50));
                    seriesCurrentFaults.Points.Add(
                        new DataPoint(faut.faultTime, MinY - 50));
                    seriesCurrentFaults.Color = OxyColors.Black;
                    seriesCurrentFaults.StrokeThickness = 1.5;
                    seriesCurrentFaults.LineStyle = LineStyle.Dash;

                    faults[j].Add(seriesCurrentFaults);

                }
            }


        }

        

        /// <summary>
        /// Does nothing unless the argument is a visible fault view. Otherwise it closes the view,
        /// then resets the selector and clears the sub-view so the main view is shown again.
        /// </summary>
        private void OnFaultViewCloseCommand(object window)
        {
            var faultView = window as Psl2FaultView;
            if (faultView == null)
                return;
            if (!faultView.IsVisible)
                return;
            faultView.Closing();
            ViewTypeSelector = 0;
            SubView = null;
        }

        #endregion

        #endregion

        /// <summary>
        /// updates current measurements tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_1(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // One stacked slot per shown link, plus one for BAMU when BAMU data exists and is not
            // hidden. Single-axis mode uses one full-height slot.
            if (singleAxis)
                calcAxisSpacing(1);
            else if (Data.BAMU && !hideBamu)
                calcAxisSpacing(numberOfLinks + 1);
            else
                calcAxisSpacing(numberOfLinks);

            //y-axix can have only one reference data value but multiple series can have same value
            var yAxKeys = new SortedList<int, string>();
            
            // numberOfLinks is the count of stacked channels. With exactly one link, the loop runs
            // once for selectedLink instead of channel 0.
            for (var index= 0;index < numberOfLinks; index ++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }
                
                
                // Keys are the channel index as text, such as "0" or "3". Each index occurs once
                // per call, so SortedList.Add never sees a duplicate.
                yAxKeys.Add(i, i.ToString());

                // The axis takes the current slot, then the cursor moves one slot down for the
                // next axis.
                var y = new LinearAxis {EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;


                // Channel titles are one-based: index 0 is labeled "Ch1".
                if (!singleAxis)
                {
                    y.Title = "Ch" + (i + 1).ToString();
                }

                //If autoscale is off use the last chosen scaling
                if (!autoScale)
                {
                    // Fixed scaling from the tab's stored limits. The major step is half the
                    // larger magnitude, so -100 to 100 gives 50 and -20 to 100 also gives 50.
                    y.Maximum = MaxY;
                    y.Minimum = MinY;

                    if(Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }

                    
                }



                //Autoscale for every subgraph
                if (autoScale && (numberOfLinks != 1))
                {
                    // One common range over phase A, B and C currents and DC voltage of all shown
                    // channels. The same result is recomputed for each subplot, so all channel
                    // axes match.
                    var tmpMax = getAutoscaleMaxValue(Data.ia, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.ia, numberOfLinks);

                    if (tmpMax < getAutoscaleMaxValue(Data.ib, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.ib, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.ib, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.ib, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.ic, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.ic, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.ic, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.ic, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.uc, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.uc, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.uc, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.uc, numberOfLinks); }

                    

                    // With autoscale and a single link, this block is skipped and the axis has no
                    // limits, so OxyPlot fits it to its own series.
                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;

                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }

                }

                // add axes to only plot
                if (!singleAxis)
                {
                    // In stacked mode each axis is keyed so its channel's series can be bound to
                    // it below.
                    y.Key = yAxKeys[i];
                }

                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                
                // Stacked mode adds every axis; single-axis mode adds only the first one, which
                // then serves all series.
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                //Add series to graph
                addSeries(tmp, Data.ia[i], singleAxis);
                // addSeries detaches each series from the model it was in before, so the shared
                // Data series appear only in the newest model.
                addSeries(tmp, Data.ib[i], singleAxis);
                addSeries(tmp, Data.ic[i], singleAxis);
                addSeries(tmp, Data.uc[i], singleAxis);

                if (ShowFaults)
                {
                    var faultItt = 0;
                    // psFaults[i] is looped over only for its count; faults[i] holds the matching
                    // marker series in the same order.
                    foreach (var fault in psFaults[i])
                    {
                        addSeries(tmp, faults[i][faultItt], singleAxis);
                        faultItt++;
                    }
                }

                if (ShowLimits)
                {
                    // The limit lines are per channel, so channel i's copies follow channel i's
                    // axis.
                    addSeries(tmp, negCurrentLimit[i], singleAxis);
                    addSeries(tmp, posCurrentLimit[i], singleAxis);
                    addSeries(tmp, voltageLimit[i], singleAxis);
                }

                // if not same graph then set the specific axis to data elements
                if (!singleAxis)
                {
                    // Keys are set after addSeries. This is safe because addSeries clears a key
                    // only in single-axis mode, which this branch excludes.
                    if (ShowFaults)
                    {
                        var faultItt = 0;
                        foreach (var fault in psFaults[i])
                        {
                            faults[i][faultItt].YAxisKey = yAxKeys[i];
                            faultItt++;
                        }
                    }


                    // Binds the channel's four measurement series to the axis keyed with this
                    // channel index.
                    Data.ia[i].YAxisKey = yAxKeys[i];
                    Data.ib[i].YAxisKey = yAxKeys[i];
                    Data.ic[i].YAxisKey = yAxKeys[i];
                    Data.uc[i].YAxisKey = yAxKeys[i];

                    negCurrentLimit[i].YAxisKey = yAxKeys[i];
                    posCurrentLimit[i].YAxisKey = yAxKeys[i];
                    voltageLimit[i].YAxisKey = yAxKeys[i];
                }

            }
            //BAMU
            if (Data.BAMU && !hideBamu)
            {
                // The extra BAMU axis exists only in stacked mode; in single-axis mode the BAMU
                // series fall back to the shared default axis.
                if (!singleAxis)
                {
                    //add axis 
                    
                    var yl = new LinearAxis { Key = ChannelsUsed.ToString(), Title = "BAMU meas", EndPosition = endPos, StartPosition = startPos };
                    // The BAMU axis, keyed with ChannelsUsed as text, takes the slot below the
                    // last channel. For 5 channels the key is "5", which differs from the channel
                    // keys "0" to "4".
                    endPos = startPos - spacing;
                    startPos = endPos - height;

                    if (!autoScale)
                    {
                        yl.Maximum = MaxY;
                        yl.Minimum = MinY;

                        if (Math.Abs(MinY) > MaxY)
                        {
                            yl.MajorStep = Math.Abs(MinY) / 2;
                        }
                        else
                        {
                            yl.MajorStep = MaxY / 2;
                        }

                    }

                    yl.MajorGridlineStyle = LineStyle.Solid;
                    yl.MinorGridlineStyle = LineStyle.Solid;

                    // This axis is never autoscaled; with autoscale on, it has no limits and
                    // OxyPlot fits it to the BAMU series.
                    tmp.Axes.Add(yl);
                    
                    // Slot 11 of the phase lists holds the BAMU measurements, whatever the channel
                    // count.
                    Data.ia[11].YAxisKey = ChannelsUsed.ToString();
                    Data.ib[11].YAxisKey = ChannelsUsed.ToString();
                    Data.ic[11].YAxisKey = ChannelsUsed.ToString();
                }

                addSeries(tmp, Data.ia[11], singleAxis);
                addSeries(tmp, Data.ib[11], singleAxis);
                addSeries(tmp, Data.ic[11], singleAxis);
            }

            // Publishing the model through the property raises the notifications the view listens
            // for.
            Mod_cur = tmp;
        }


        /// <summary>
        /// updates IGBT NTC phase voltage temperatures tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_10(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Temperature tab: one slot per shown link, with no extra total or BAMU axis.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }
            
                

            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }
                // Same channel-index keys as the other tabs, such as "0" for the first channel.
                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis {EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;


                if (!singleAxis)
                {
                    y.Title = "CH" + (i + 1).ToString();
                }

                // Stored limits for this tab start at 0 to 100, giving a major step of 50.
                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the U, V and W temperature series of all shown
                    // channels.
                    var tmpMax = getAutoscaleMaxValue(Data.IGBTNTC_temp_U, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.IGBTNTC_temp_U, numberOfLinks);

                    if (tmpMax < getAutoscaleMaxValue(Data.IGBTNTC_temp_V, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.IGBTNTC_temp_V, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.IGBTNTC_temp_V, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.IGBTNTC_temp_V, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.IGBTNTC_temp_W, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.IGBTNTC_temp_W, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.IGBTNTC_temp_W, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.IGBTNTC_temp_W, numberOfLinks); }

         

                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;

                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                // Single-axis mode keeps only the first axis; all three phase series share it.
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                addSeries(tmp, Data.IGBTNTC_temp_U[i], singleAxis);
                addSeries(tmp, Data.IGBTNTC_temp_V[i], singleAxis);
                addSeries(tmp, Data.IGBTNTC_temp_W[i], singleAxis);

                // The three phase temperature series of channel i follow channel i's axis in
                // stacked mode.
                if (!singleAxis)
                {
                    Data.IGBTNTC_temp_U[i].YAxisKey = yAxKeys[i];
                    Data.IGBTNTC_temp_V[i].YAxisKey = yAxKeys[i];
                    Data.IGBTNTC_temp_W[i].YAxisKey = yAxKeys[i];
                }
            }

            // Published as the model of tab 9.
            IGBTtemp = tmp;
        }

        /// <summary>
        /// updates Braking chopper temps tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_11(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Module temperature tab: one slot per shown link.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }
            

            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "CH" + (i + 1).ToString();
                }

                // The stored default for this tab is -50 to 100, so the major step is 50.
                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // The autoscale range spans all five temperature series of the shown channels,
                    // so the range fits the widest of them.
                    var tmpMax = getAutoscaleMaxValue(Data.BINT_temp, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.BINT_temp, numberOfLinks);

                    if (tmpMax < getAutoscaleMaxValue(Data.BDPS_temp, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.BDPS_temp, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.BDPS_temp, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.BDPS_temp, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.External_temp_1, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.External_temp_1, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.External_temp_1, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.External_temp_1, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.External_temp_2, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.External_temp_2, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.External_temp_2, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.External_temp_2, numberOfLinks); }

                    if (tmpMax < getAutoscaleMaxValue(Data.External_temp_3, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.External_temp_3, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.External_temp_3, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.External_temp_3, numberOfLinks); }


                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;

                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }

                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // Five series per channel share one axis, or the only axis in single-axis mode.
                addSeries(tmp, Data.BINT_temp[i], singleAxis);
                addSeries(tmp, Data.BDPS_temp[i], singleAxis);
                addSeries(tmp, Data.External_temp_1[i], singleAxis);
                addSeries(tmp, Data.External_temp_2[i], singleAxis);
                addSeries(tmp, Data.External_temp_3[i], singleAxis);

                if (!singleAxis)
                {
                    Data.BINT_temp[i].YAxisKey = yAxKeys[i];
                    Data.BDPS_temp[i].YAxisKey = yAxKeys[i];
                    Data.External_temp_1[i].YAxisKey = yAxKeys[i];
                    Data.External_temp_2[i].YAxisKey = yAxKeys[i];
                    Data.External_temp_3[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 10.
            ModuleTemps = tmp;
        }

        /// <summary>
        /// updates BC temps temps tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_12(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            
            // Two-series temperature tab laid out like the other temperature tabs.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }
            
                var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "CH" + (i + 1).ToString();
                }

                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // The autoscale range covers both the IGBT and PCB temperature series of the
                    // shown channels.
                    var tmpMax = getAutoscaleMaxValue(Data.IGBT_temp, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.IGBT_temp, numberOfLinks);

                    if (tmpMax < getAutoscaleMaxValue(Data.PCB_temp, numberOfLinks)) { tmpMax = getAutoscaleMaxValue(Data.PCB_temp, numberOfLinks); }
                    if (tmpMin > getAutoscaleMinValue(Data.PCB_temp, numberOfLinks)) { tmpMin = getAutoscaleMinValue(Data.PCB_temp, numberOfLinks); }

                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;

                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }

                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // PCB temperature is added before IGBT temperature, which fixes their order in the
                // model's series list.
                addSeries(tmp, Data.PCB_temp[i], singleAxis);
                addSeries(tmp, Data.IGBT_temp[i], singleAxis);

                if (!singleAxis)
                {
                    Data.PCB_temp[i].YAxisKey = yAxKeys[i];
                    Data.IGBT_temp[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 11.
            BCtemps = tmp;
        }

        /// <summary>
        /// updates total current tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_2( OxyPlot.PlotModel tmp,int numberOfLinks,bool singleAxis)
        {
            //add axes

            if (singleAxis)
            {
                // One full-height slot in single-axis mode; otherwise two stacked slots, one for
                // the totals and one for the average DC.
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(2);
            }

            var yc = new LinearAxis();
            if (!singleAxis){
                 // Keys "1" and "2" are fixed here, because this tab never draws per-channel axes.
                 yc = new LinearAxis{ Key = "1", Title = "Total current", EndPosition = endPos, StartPosition = startPos };
            }
            else
            {
                 yc = new LinearAxis{ Title = "Total current and average DC",  EndPosition = endPos, StartPosition = startPos };
            }
           
            // Moves the cursor to the second slot; it is used only when the second axis is created
            // below.
            endPos = startPos - spacing;
            startPos = endPos - height;


            if (!autoScale)
            {
                yc.Maximum = MaxY;
                yc.Minimum = MinY;
                if (Math.Abs(MinY) > MaxY)
                {
                    yc.MajorStep = Math.Abs(MinY) / 2;
                }
                else
                {
                    yc.MajorStep = MaxY / 2;
                }
            }

            yc.MajorGridlineStyle = LineStyle.Solid;
            yc.MinorGridlineStyle = LineStyle.Solid;

            tmp.Axes.Add(yc);

            if (!singleAxis)
            {
                // The first three total series go on the top axis. Keys are set before addSeries,
                // which keeps them in stacked mode.
                Data.total[0].YAxisKey = "1";
                Data.total[1].YAxisKey = "1";
                Data.total[2].YAxisKey = "1";
            }

            addSeries(tmp, Data.total[0], singleAxis);
            addSeries(tmp, Data.total[1], singleAxis);
            addSeries(tmp, Data.total[2], singleAxis);
            

            if (!singleAxis)
            {
                // Second axis for the fourth total series. The same yc variable is reused, so the
                // scaling code below applies to this axis.
                var yv = new LinearAxis{ Key = "2", Title = "Average DC", EndPosition = endPos, StartPosition = startPos };
                yc = yv;

                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!autoScale)
                {
                    yc.Maximum = MaxY;
                    yc.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        yc.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        yc.MajorStep = MaxY / 2;
                    }
                }

                yc.MajorGridlineStyle = LineStyle.Solid;
                yc.MinorGridlineStyle = LineStyle.Solid;

                tmp.Axes.Add(yc);

                Data.total[3].YAxisKey = "2";
            }
            

            // In single-axis mode all four totals share the one axis, because addSeries clears
            // their keys.
            addSeries(tmp, Data.total[3], singleAxis);

            // Published as the model of tab 1.
            Tot_cur = tmp;
        }

        /// <summary>
        /// Updates sum current percentage tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_3( OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
           

            // The extra slot in stacked mode is for the all-module total axis added after the
            // loop.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks + 1);
            }
            

            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }
                
                // Keys are channel indices as text; the total axis uses ChannelsUsed as its key,
                // which never collides with them.
                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;


                if (!singleAxis)
                {
                    y.Title = "I sum " + (i + 1).ToString();
                }

                //If autoscale is off use the last chosen scaling
                if (!autoScale) {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }
                

                //group autoscale values to other graphs
                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the summed series of the shown channels. The
                    // total at index ChannelsUsed is not included.
                    var tmpMax = getAutoscaleMaxValue(Data.sum_per, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.sum_per, numberOfLinks);
                    
                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {

                    y.Key = yAxKeys[i];
                }
                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;

                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // The earth-fault line instances are shared with tab 3. Building this tab moves
                // them out of the tab 3 model.
                if (ShowLimits)
                {
                    addSeries(tmp, earthFaultLimit[i], singleAxis);
                }

                addSeries(tmp, Data.sum_per[i], singleAxis);

                if (!singleAxis)
                {


                    // Both the channel's sum series and its earth-fault line follow the channel's
                    // axis.
                    Data.sum_per[i].YAxisKey = yAxKeys[i];
                    earthFaultLimit[i].YAxisKey = yAxKeys[i];
                }

            }

            if (!singleAxis)
            {
                // Total axis in the slot after the last channel. For 5 channels its key is "5".
                var yk = new LinearAxis { Key = ChannelsUsed.ToString(), Title = "I sum tot", EndPosition = endPos, StartPosition = startPos };

                endPos = startPos - spacing;
                startPos = endPos - height;

                // The total axis uses fixed scaling only; with autoscale it has no limits and fits
                // its own series.
                if (!autoScale)
                {
                    yk.Maximum = MaxY;
                    yk.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        yk.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        yk.MajorStep = MaxY / 2;
                    }
                }

                yk.MajorGridlineStyle = LineStyle.Solid;
                yk.MinorGridlineStyle = LineStyle.Solid;

                tmp.Axes.Add(yk);

                Data.sum_per[ChannelsUsed].YAxisKey = ChannelsUsed.ToString();
            }
            


            // The total series sits at index ChannelsUsed, so sum_per must hold ChannelsUsed + 1
            // series. It is added in both modes.
            addSeries(tmp, Data.sum_per[ChannelsUsed], singleAxis);

            // Published as the model of tab 2.
            Sum_cur_per = tmp;
        }

        /// <summary>
        /// Updates filtered phase current tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_4(OxyPlot.PlotModel tmp,int numberOfLinks, int selectedLink, bool singleAxis)
        {

            // Same layout as tab 2: the channel slots plus one for the filtered total.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks + 1);
            }
            
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "I sum filt " + (i + 1).ToString();
                }

                if (!autoScale) {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // Autoscale uses the filtered sums of the shown channels only, not the
                    // filtered total.
                    var tmpMax = getAutoscaleMaxValue(Data.sum_filt, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.sum_filt, numberOfLinks);

                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }

                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;

                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // The series is added before its earth-fault line, so the line comes later in the
                // model's series list.
                addSeries(tmp, Data.sum_filt[i], singleAxis);

                if (ShowLimits)
                {
                    // Moves the shared earth-fault line out of the tab 2 model, if it was there,
                    // into this model.
                    addSeries(tmp, earthFaultLimit[i], singleAxis);
                }
                

                if (!singleAxis)
                {
                    Data.sum_filt[i].YAxisKey = yAxKeys[i];
                    earthFaultLimit[i].YAxisKey = yAxKeys[i];
                }
            }

            if (!singleAxis)
            {
                // The filtered total axis is keyed with ChannelsUsed as text, like the total axis
                // on tab 2.
                var yk = new LinearAxis { Key = ChannelsUsed.ToString(), Title = "I sum tot filt", EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!autoScale)
                {
                    yk.Maximum = MaxY;
                    yk.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        yk.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        yk.MajorStep = MaxY / 2;
                    }
                }

                yk.MajorGridlineStyle = LineStyle.Solid;
                yk.MinorGridlineStyle = LineStyle.Solid;

                tmp.Axes.Add(yk);

                Data.sum_filt[ChannelsUsed].YAxisKey = ChannelsUsed.ToString();
            }
            // The filtered total sits at index ChannelsUsed of sum_filt.
            addSeries(tmp, Data.sum_filt[ChannelsUsed], singleAxis);

            // Published as the model of tab 3.
            Sum_cur_filt = tmp;
        }

        /// <summary>
        /// Updates sum current tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_5(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Same layout as tab 2, with the extra slot for the total in amperes.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks + 1);
            }

            // add new Data with scaling
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }
                
                // Keys and one-based titles follow the same pattern as tab 2.
                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;


                if (!singleAxis)
                {
                    y.Title = "I sum " + (i + 1).ToString();
                }
                // Stored defaults for this tab are ±219.8, which updatePlot rounds to ±220. The
                // major step is then 110.
                if (!autoScale) {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }


                if (autoScale && (numberOfLinks != 1))
                {
                    // Autoscale spans the per-channel sums of the shown channels only.
                    var tmpMax = getAutoscaleMaxValue(Data.sum_si, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.sum_si, numberOfLinks);
                    
                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // No limit line is drawn on this tab.
                addSeries(tmp, Data.sum_si[i], singleAxis);

                if (!singleAxis)
                {
                    Data.sum_si[i].YAxisKey = yAxKeys[i];
                }
            }

            if (!singleAxis)
            {
                // Total axis keyed with the channel count, in the slot after the last channel.
                var yk = new LinearAxis { Key = ChannelsUsed.ToString(), Title = "I sum tot", EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                
                startPos = endPos - height;

                if (!autoScale)
                {
                    yk.Maximum = MaxY;
                    yk.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        yk.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        yk.MajorStep = MaxY / 2;
                    }
                }

                yk.MajorGridlineStyle = LineStyle.Solid;
                yk.MinorGridlineStyle = LineStyle.Solid;

                tmp.Axes.Add(yk);

                Data.sum_si[ChannelsUsed].YAxisKey = ChannelsUsed.ToString();
            }

            // The total series at index ChannelsUsed is added in both stacked and single-axis
            // modes.
            addSeries(tmp, Data.sum_si[ChannelsUsed], singleAxis);

            // Published as the model of tab 4.
            Sum_cur_si = tmp;
        }

        /// <summary>
        /// Updates U difference tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_6(OxyPlot.PlotModel tmp,int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Voltage-difference tab: one slot per shown link, with no total axis.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }

            // add new Data with scaling
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;


                if (!singleAxis)
                {
                    // Title shows the one-based channel number, so index 0 is labeled "UC1 diff".
                    y.Title = "UC" + (i + 1).ToString() + " diff";
                }
                // Stored defaults for this tab are -5 to 5, giving a major step of 2.5.
                if (!autoScale) {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }


                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the DC difference series of the shown channels.
                    var tmpMax = getAutoscaleMaxValue(Data.DCDiff, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.DCDiff, numberOfLinks);

                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // Only the channel's difference series is added; this tab draws no limit line.
                addSeries(tmp, Data.DCDiff[i], singleAxis);

                if (!singleAxis)
                {
                    Data.DCDiff[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 5.
            Diff_uc = tmp;
        }

        /// <summary>
        /// Updates A phase difference tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_7(OxyPlot.PlotModel tmp,int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Phase A difference tab: one slot per shown link.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }

            // add new Data with scaling
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "Phase A current " + (i + 1).ToString();
                }

                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the phase A difference series of the shown
                    // channels.
                    var tmpMax = getAutoscaleMaxValue(Data.phaseDifA, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.phaseDifA, numberOfLinks);


                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                // Only the phase series is added on this tab; the difference limit lines are added
                // by the phase B and C tabs.
                addSeries(tmp, Data.phaseDifA[i], singleAxis);


                if (!singleAxis)
                {
                    Data.phaseDifA[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 6.
            DifA_cur = tmp;
        }

        /// <summary>
        /// Updates B phase difference tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_8(OxyPlot.PlotModel tmp,int numberOfLinks, int selectedLink, bool singleAxis)
        {
           
            // Phase B difference tab, laid out like phase A.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }

            // add new Data with scaling
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "Phase B current " + (i + 1).ToString();
                }

                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the phase B difference series of the shown
                    // channels. The limit lines are not included.
                    var tmpMax = getAutoscaleMaxValue(Data.phaseDifB, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.phaseDifB, numberOfLinks);


                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }

                addSeries(tmp, Data.phaseDifB[i], singleAxis);

                if (ShowLimits)
                {
                    // The difference limit instances are shared with the phase C tab. Whichever of
                    // the two tabs is built last holds them.
                    addSeries(tmp, posCurrentDiffLimit[i], singleAxis);
                    addSeries(tmp, negCurrentDiffLimit[i], singleAxis);
                }

                if (!singleAxis)
                {
                    Data.phaseDifB[i].YAxisKey = yAxKeys[i];

                    // The limit lines are re-keyed to this tab's channel axis each time the tab is
                    // built.
                    posCurrentDiffLimit[i].YAxisKey = yAxKeys[i];
                    negCurrentDiffLimit[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 7.
            DifB_cur = tmp;
        }

        /// <summary>
        /// Updates C phase difference tab
        /// </summary>
        /// <param name="tmp"> current model </param>
        /// <param name="numberOfLinks">Number of units shown</param>
        /// <param name="selectedLink">Index of first unit</param>
        /// <param name="singleAxis">Units in one plot</param>
        public void updateTab_9(OxyPlot.PlotModel tmp, int numberOfLinks, int selectedLink, bool singleAxis)
        {
            // Phase C difference tab, laid out like phase B.
            if (singleAxis)
            {
                calcAxisSpacing(1);
            }
            else
            {
                calcAxisSpacing(numberOfLinks);
            }

            // add new Data with scaling
            var yAxKeys = new SortedList<int, string>();
            for (var index = 0; index < numberOfLinks; index++)
            {
                int i;
                //draw by user's selection
                if (numberOfLinks != 1)
                {
                    i = index;
                }
                else
                {
                    i = selectedLink;
                }

                yAxKeys.Add(i, i.ToString());

                var y = new LinearAxis { EndPosition = endPos, StartPosition = startPos };
                endPos = startPos - spacing;
                startPos = endPos - height;

                if (!singleAxis)
                {
                    y.Title = "Phase C current " + (i + 1).ToString();
                }

                if (!autoScale)
                {
                    y.Maximum = MaxY;
                    y.Minimum = MinY;
                    if (Math.Abs(MinY) > MaxY)
                    {
                        y.MajorStep = Math.Abs(MinY) / 2;
                    }
                    else
                    {
                        y.MajorStep = MaxY / 2;
                    }
                }

                if (autoScale && (numberOfLinks != 1))
                {
                    // Common autoscale range over the phase C difference series of the shown
                    // channels.
                    var tmpMax = getAutoscaleMaxValue(Data.phaseDifC, numberOfLinks);
                    var tmpMin = getAutoscaleMinValue(Data.phaseDifC, numberOfLinks);

                    y.Maximum = tmpMax;
                    y.Minimum = tmpMin;
                    if (Math.Abs(tmpMin) > tmpMax)
                    {
                        y.MajorStep = Math.Abs(tmpMin) / 2;
                    }
                    else
                    {
                        y.MajorStep = Math.Abs(tmpMax) / 2;
                    }
                }

                if (!singleAxis)
                {
                    y.Key = yAxKeys[i];
                }


                y.MajorGridlineStyle = LineStyle.Solid;
                y.MinorGridlineStyle = LineStyle.Solid;
                if (!singleAxis | (singleAxis && index == 0))
                {
                    tmp.Axes.Add(y);
                }
                    

                addSeries(tmp, Data.phaseDifC[i], singleAxis);

                if (ShowLimits)
                {
                    // Takes the shared limit lines from the phase B model, if they are there, into
                    // this model.
                    addSeries(tmp, posCurrentDiffLimit[i], singleAxis);
                    addSeries(tmp, negCurrentDiffLimit[i], singleAxis);
                }

                if (!singleAxis)
                {
                    Data.phaseDifC[i].YAxisKey = yAxKeys[i];
                    posCurrentDiffLimit[i].YAxisKey = yAxKeys[i];
                    negCurrentDiffLimit[i].YAxisKey = yAxKeys[i];
                }
            }
            // Published as the model of tab 8.
            DifC_cur = tmp;
        }

        /// <summary>
        /// Every tab adds its series through this helper, so one series instance belongs to at most
        /// one of these models at a time. A null series or null model is skipped without error.
        /// </summary>
        private void addSeries(PlotModel pm, LineSeries lineSeries, bool singleAxis)
        {
            if (lineSeries == null || pm == null)
            {
                return;
            }

            if (lineSeries.PlotModel != null)
            {
                // Detaches the series from the model that holds it before it joins the new one,
                // since the same series objects are reused across tabs and rebuilds.
                lineSeries.PlotModel.Series.Remove(lineSeries);
            }

            if (singleAxis)
            {
                // Clears any key left from an earlier stacked build, so the series binds to the
                // model's default Y axis, the only one added in single-axis mode.
                lineSeries.YAxisKey = null;
            }

            pm.Series.Add(lineSeries);
        }
    }
}
