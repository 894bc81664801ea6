/*
 * Compares a design's results with the targets held by the data source's
 * HeatExchangerNetAlgorithm. The constructor sums cost indexes from the design's sheets and copies
 * the network totals the design has already computed. It then expresses each value as a percentage
 * of its matching target. Each value has a fixed label property for display, and with a null
 * design or data source every number stays at zero.
 */
using ZenvetiaAtlas.Global.EnergyAnaly.Model;
using System;
using System.Linq;

namespace ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Designs
{
    [Serializable]
    public class PerformanceSummary
    {
        /// <summary>
        /// Leaves every value at zero.
        /// </summary>
        public PerformanceSummary() { }

        public PerformanceSummary(Design design, AnalysisImportDataSource dataSource)
        {
            if (design == null || dataSource == null)
            {
                return;
            }
            // Runs before any target on dataSource.HeatExchangerNetAlgorithm is read below.
            AnalyzerImportProject.SetHeatExchangerNetAlgorithm(dataSource);
            // A sheet enters the heating sum only when its Heating is above zero, and the cooling
            // sum only when its Cooling is above zero. A sheet with both counts in each sum and
            // one with neither counts in none, so CostIndexesOperating can differ from the
            // design's OpCostIndex.
            var heatingWs = design.WorkSheets.Where(h => h.HeatExchangerResult.Heating > 0);
            var coolingWs = design.WorkSheets.Where(h => h.HeatExchangerResult.Cooling > 0);
            CostIndexesHeating = heatingWs.Sum(h => h.HeatExchangerResult.OperatingCostIndex);
            CostIndexesCooling = coolingWs.Sum(h => h.HeatExchangerResult.OperatingCostIndex);
            CostIndexesOperating = CostIndexesHeating + CostIndexesCooling;
            CostIndexesCapital = design.WorkSheets.Sum(h => h.HeatExchangerResult.CapitalCost);
            CostIndexesTotalCost = design.WorkSheets.Sum(h => h.HeatExchangerResult.TotalCostIndex);

            // Percent of target: a heating cost index of 50 against a HeatingCost target of 200
            // gives 50 / 200 * 100 = 25. The division is done in double, so a zero target gives
            // infinity, or NaN when the value is also zero.
            CostIndexesHeatingPerOfTarget = CostIndexesHeating / dataSource.HeatExchangerNetAlgorithm.HeatingCost * 100;
            CostIndexesCoolingPerOfTarget = CostIndexesCooling / dataSource.HeatExchangerNetAlgorithm.CoolingCost * 100;
            CostIndexesOperatingPerOfTarget = CostIndexesOperating / dataSource.HeatExchangerNetAlgorithm.OperatingCost * 100;
            CostIndexesCapitalPerOfTarget = CostIndexesCapital / dataSource.HeatExchangerNetAlgorithm.CapitalCost * 100;
            CostIndexesTotalCostPerOfTarget = CostIndexesTotalCost / dataSource.HeatExchangerNetAlgorithm.TotalAnnualCost * 100;
            // Copied rather than recomputed, so the design's totals must be current when this
            // runs, as RefreshData ensures by summing first.
            HENHeating = design.Heating;
            HENCooling = design.Cooling;
            HENNumOfUnits = design.Units;
            HENNumOfShells = design.Shells;
            HENTotalArea = design.Area;
            HENHeatingPerOfTarget = HENHeating / dataSource.HeatExchangerNetAlgorithm.HotUtility * 100;
            HENCoolingPerOfTarget = HENCooling / dataSource.HeatExchangerNetAlgorithm.ColdUtility * 100;
            // HENNumOfUnits and HENNumOfShells are doubles, so these ratios are not cut down by
            // integer division.
            HENNumOfUnitsPerOfTarget = HENNumOfUnits / dataSource.HeatExchangerNetAlgorithm.TotalMinimumUnits * 100;
            HENNumOfShellsPerOfTarget = HENNumOfShells / dataSource.HeatExchangerNetAlgorithm.Shells * 100;
            HENTotalAreaPerOfTarget = HENTotalArea / dataSource.HeatExchangerNetAlgorithm.ShellTube12Area * 100;
        }

        /// <summary>
        /// Fixed display labels paired with each value; they have only getters and hold no state.
        /// </summary>
        public string CostIndexesHeatingName { get { return "Heating [Cost/s]"; } }

        public double CostIndexesHeating { get; set; }

        public string CostIndexesCoolingName { get { return "Cooling [Cost/s]"; } }

        public double CostIndexesCooling { get; set; }

        public string CostIndexesOperatingName { get { return "Operating [Cost/s]"; } }

        public double CostIndexesOperating { get; set; }

        public string CostIndexesCapitalName { get { return "Capital [Cost]"; } }

        public double CostIndexesCapital { get; set; }

        public string CostIndexesTotalCostName { get { return "Total Cost [Cost/s]"; } }

        public double CostIndexesTotalCost { get; set; }

        public double CostIndexesHeatingPerOfTarget { get; set; }

        public double CostIndexesCoolingPerOfTarget { get; set; }

        public double CostIndexesOperatingPerOfTarget { get; set; }

        public double CostIndexesCapitalPerOfTarget { get; set; }

        public double CostIndexesTotalCostPerOfTarget { get; set; }

        public string HENHeatingName { get { return "Heating [kJ/h]"; } }

        public double HENHeating { get; set; }

        public string HENCoolingName { get { return "Cooling [kJ/h]"; } }

        public double HENCooling { get; set; }

        public string HENNumOfUnitsName { get { return "Number of Units"; } }

        public double HENNumOfUnits { get; set; }

        public string HENNumOfShellsName { get { return "Number of Shells"; } }

        public double HENNumOfShells { get; set; }

        public string HENTotalAreaName { get { return "Total Area [m2]"; } }

        public double HENTotalArea { get; set; }

        public double HENHeatingPerOfTarget { get; set; }

        public double HENCoolingPerOfTarget { get; set; }

        public double HENNumOfUnitsPerOfTarget { get; set; }

        public double HENNumOfShellsPerOfTarget { get; set; }

        public double HENTotalAreaPerOfTarget { get; set; }
    }
}
