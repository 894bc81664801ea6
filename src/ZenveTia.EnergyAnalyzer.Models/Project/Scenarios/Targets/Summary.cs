/*
 * Copies the network targets from a data source's HeatExchangerNetAlgorithm into flat properties
 * for display, and derives the hot and cold pinch temperatures from the pinch temperature and
 * DTmin. With a null data source every number stays zero and both pinch arrays stay null.
 */
using System;
using ZenvetiaAtlas.Global.EnergyAnaly.Model;

namespace ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Targets
{
    [Serializable]
    public class Summary
    {
        public Summary(AnalysisImportDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }
            var henAl = dataSource.HeatExchangerNetAlgorithm;
            EnergyTarget_Heating = henAl.HotUtility;
            EnergyTarget_Cooling = henAl.ColdUtility;
            AreaTarget_CounterCurrent = henAl.CounterCurrentArea;
            AreaTargets_ShellAndTube = henAl.ShellTube12Area;
            NumberOfUnitsTargets_TotalMinimum = henAl.TotalMinimumUnits;
            NumberOfUnitsTargets_MinimumForMER = henAl.MinimumUnitsForMER;
            NumberOfUnitsTargets_Shells = henAl.Shells;
            CostIndexTargets_Capital = henAl.CapitalCost;
            CostIndexTargets_Operating = henAl.OperatingCost;
            CostIndexTargets_TotalAnnual = henAl.TotalAnnualCost;
            // The pinch is split by half of DTmin each way, so PinchTemp 100 and DTmin 10 give a
            // hot pinch of 105 and a cold pinch of 95. Each array holds a single value.
            var halfDTmin = henAl.DTmin / 2;
            PinchTemp_Hot = new double[] { henAl.PinchTemp + halfDTmin };
            PinchTemp_Cold = new double[] { henAl.PinchTemp - halfDTmin };

        }

        public double EnergyTarget_Heating { get; set; }

        public double EnergyTarget_Cooling { get; set; }

        public double AreaTarget_CounterCurrent { get; set; }

        public double AreaTargets_ShellAndTube { get; set; }

        public double NumberOfUnitsTargets_TotalMinimum { get; set; }

        public double NumberOfUnitsTargets_MinimumForMER { get; set; }

        public double NumberOfUnitsTargets_Shells { get; set; }

        public double CostIndexTargets_Capital { get; set; }

        public double CostIndexTargets_Operating { get; set; }

        public double CostIndexTargets_TotalAnnual { get; set; }

        public double[] PinchTemp_Hot { get; set; }

        public double[] PinchTemp_Cold { get; set; }

    }
}
