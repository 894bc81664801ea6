/*
 * Holds one heat-exchanger network design: a list of work sheets, each with its own heat exchanger
 * result, plus design-wide totals summed from them. A design is built empty through the
 * data-source constructor, or filled from the data source through
 * CreateInstanceWithOriginalDataSource. Sheets added through its methods or read back by Json.NET
 * are wired so that their HeatExchangerResultChanged event first runs the sheet net's
 * ReflashStreamsCompletedRange and then RefreshData. RefreshData recomputes the sums, rebuilds the
 * PerformanceSummary from them and sets IsCompleted from EnergyStreams. Adding or deleting a sheet
 * raises WorkSheetsChanged so outside listeners can follow the collection.
 */
using EnergyNet;
using Newtonsoft.Json;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Designs;
using ZenvetiaAtlas.Global.EnergyAnaly.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;


namespace ZenveTia.EnergyAnalyzer.Models.Project.Scenarios
{
    [Serializable]
    public class Design
    {
        /// <summary>
        /// Public delegate field left out of Json.NET output, so any listener must be attached
        /// again after a design is read back; it receives the affected sheet and whether it was
        /// added or removed.
        /// </summary>
        [JsonIgnore]
        public Action<WorkSheet, CollectionOprationTypes> WorkSheetsChanged;

        private AnalysisImportDataSource _DataSource;
        public ObservableCollection<EnergyStream> EnergyStreams { get; set; } = new ObservableCollection<EnergyStream>();
        private string _Name = "SimulationBaseCase";
        public List<HeatExchangerNet> _heatExchangerNets = new List<HeatExchangerNet>();

        /// <summary>
        /// Leaves WorkSheets null, so it must be assigned before RefreshData or any sheet method
        /// runs.
        /// </summary>
        public Design() { }

        public Design(AnalysisImportDataSource dataSource)
        {
            _DataSource = dataSource;
            // Starts with an empty sheet list and refreshes once, so the totals are zero and a
            // PerformanceSummary exists.
            initWithoutWorkSheet();
        }

        public static Design CreateInstanceWithOriginalDataSource(AnalysisImportDataSource dataSource)
        {
            var result = new Design(dataSource);
            // The constructor has already set an empty list and refreshed; this replaces the list
            // with sheets read from the data source, wires them and refreshes again.
            result.initFormDataSource();
            return result;
        }
        public bool StreamAndHeatChangerInited = false;

        private void initWithoutWorkSheet()
        {
            WorkSheets = new List<WorkSheet>();
            RefreshData();
        }

        private void initFormDataSource()
        {
            WorkSheets = WorkSheet.GetWorkSheetsFromDataSource(_DataSource);
            foreach (var workSheet in WorkSheets)
            {
                // Multicast delegates run handlers in subscription order, so the net's stream
                // update runs before the totals are recalculated.
                workSheet.HeatExchangerResultChanged += workSheet.HeatExchangerNet.ReflashStreamsCompletedRange;
                workSheet.HeatExchangerResultChanged += RefreshData;

            }
            RefreshData();
        }

        /// <summary>
        /// Events are not saved: subscribe the work sheets again when Json.NET reads the design back.
        /// </summary>
        [OnDeserialized]
        private void onDeserialized(StreamingContext context)
        {
            foreach (var workSheet in WorkSheets)
            {
                workSheet.HeatExchangerResultChanged += workSheet.HeatExchangerNet.ReflashStreamsCompletedRange;
                workSheet.HeatExchangerResultChanged += RefreshData;
            }
        }

        public AnalysisImportDataSource DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                _DataSource = value;
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
            }
        }

        public double TotalCostIndex { get; set; }

        public double Area { get; set; }

        public int Units { get; set; }

        public int Shells { get; set; }

        public double CapCostIndex { get; set; }

        public double Heating { get; set; }

        public double Cooling { get; set; }

        public double OpCostIndex { get; set; }

        public bool? IsCompleted { get; set; }

        public PerformanceSummary PerformanceSummary { get; set; }

        private List<WorkSheet> _WorkSheets = null;
        /// <summary>
        /// 换热器分组
        /// </summary>
        public List<WorkSheet> WorkSheets
        {
            get
            {
                return _WorkSheets;
            }
            set
            {
                _WorkSheets = value;
            }
        }

        public WorkSheet AddNewWorkSheet(string Name, double coldExportTempRef, double coldImportTempRef, string coldSideLiquidName, double coldSplit,
            double hotExportTempRef, double hotImportTempRef, string hotSideLiquidName, double hotSplit)
        {
            // Import and export temperatures start null, and the passed values go only into the
            // reference properties, with each import reference as In and each export reference as
            // Out; the sheet uses this design's data source.
            var newSheet = new WorkSheet(_DataSource)
            {
                HeatExchanger = Name,
                ColdExportTemp = null,
                ColdImportTemp = null,
                ColdSideLiquid = coldSideLiquidName,
                ColdStreamSplit = coldSplit,
                HotExportTemp = null,
                HotImportTemp = null,
                HotSideLiquid = hotSideLiquidName,
                HotStreamSplit = hotSplit,
                HotStreamInRef = hotImportTempRef,
                HotStreamOutRef = hotExportTempRef,
                ColdStreamInRef = coldImportTempRef,
                ColdStreamOutRef = coldExportTempRef
            };
            newSheet.SetTieStatus();
            AddWorkSheetWithRefreshEvent(newSheet);
            return newSheet;
        }

        public bool DeleteWorkSheet(WorkSheet workSheet)
        {
            // The net is disconnected before the sheet is dropped. The sheet is then removed from
            // both lists and the totals are recomputed before listeners are told, so they see the
            // updated figures; the method always returns true.
            workSheet.HeatExchangerNet.DisConnect();
            WorkSheets.Remove(workSheet);
            _heatExchangerNets.Remove(workSheet.HeatExchangerNet);
            RefreshData();
            WorkSheetsChanged?.Invoke(workSheet, CollectionOprationTypes.Remove);
            return true;
        }

        public bool UpdataWorkSheet(WorkSheet workSheet)
        {
            return true;
        }

        /// <summary>
        /// Recursive search upward from E followed by index: with E100 and E101 taken and the
        /// default start, it tries E100, then E101, and returns E102.
        /// </summary>
        public string GetNewHeatExchangerName(int index = 100)
        {
            string newHeatExchangerName = "E" + index.ToString();
            if (WorkSheets.Where(w => w.HeatExchanger == newHeatExchangerName).Count() > 0)
            {
                index++;
                newHeatExchangerName = GetNewHeatExchangerName(index);
            }
            return newHeatExchangerName;
        }

        /// <summary>
        /// Wires the sheet and announces it but does not recalculate totals; they change only when
        /// the sheet's result event fires or RefreshData is called.
        /// </summary>
        public void AddWorkSheetWithRefreshEvent(WorkSheet newWorkSheet)
        {
            newWorkSheet.HeatExchangerResultChanged += newWorkSheet.HeatExchangerNet.ReflashStreamsCompletedRange;
            newWorkSheet.HeatExchangerResultChanged += RefreshData;
            WorkSheets.Add(newWorkSheet);
            WorkSheetsChanged?.Invoke(newWorkSheet, CollectionOprationTypes.Add);
        }

        public void RefreshData()
        {
            // Each total is a plain sum over all sheets' results, and Units is the sheet count, so
            // an empty list gives zeros.
            TotalCostIndex = WorkSheets.Sum(d => d.HeatExchangerResult.TotalCostIndex);
            Area = WorkSheets.Sum(d => d.HeatExchangerResult.Area);
            Units = WorkSheets.Count;
            Shells = WorkSheets.Sum(d => d.HeatExchangerResult.TotalNumOfShells);
            CapCostIndex = WorkSheets.Sum(d => d.HeatExchangerResult.CapitalCost);
            Heating = WorkSheets.Sum(d => d.HeatExchangerResult.Heating);
            Cooling = WorkSheets.Sum(d => d.HeatExchangerResult.Cooling);
            OpCostIndex = WorkSheets.Sum(d => d.HeatExchangerResult.OperatingCostIndex);
            // Must follow the sums, because the summary copies Heating, Cooling, Units, Shells and
            // Area from this design.
            PerformanceSummary = new PerformanceSummary(this, _DataSource);
            IsCompleted = doesAllStreamHeatExchangeCompleted();
        }

        private bool doesAllStreamHeatExchangeCompleted()
        {
            // False as soon as any stream is not completed; with no streams at all the result is
            // true.
            if (this.EnergyStreams.Where(es => !es.IsCompletedHeatExchange).Count() > 0)
            {
                return false;
            }
            return true;
        }
    }
}
