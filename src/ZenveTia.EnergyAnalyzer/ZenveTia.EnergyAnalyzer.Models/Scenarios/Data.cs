/*
 * Turns an imported data source into ProcessStream and UtilityStream lists plus an Economics
 * object. A null source leaves both lists empty and Economics null. A process stream takes the
 * first inlet temperature, the last outlet temperature and the summed enthalpy of its entries;
 * segmented streams have Cp, MCp and HTC cleared. A utility uses its first entries and gets a
 * computed target flow rate.
 */
using DWSIM.SharedClasses.SystemsOfUnits;
using Newtonsoft.Json;
using ZenveTia.EnergyAnalyzer.Models.Project;
using ZenveTia.EnergyAnalyzer.Models.Project.ScenarioSub.Data;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios;
using ZenveTia.HeatExchangerNetAlgorithm;
using ZenvetiaAtlas.Global.EnergyAnaly.Model;
using ZenvetiaAtlas.Global.Model.PrjSetting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenveTia.EnergyAnalyzer.Models.Scenarios
{
    /// <summary>
    /// 流股数据类（全部用国际单位值）
    /// </summary>
    [Serializable]
    public class Data
    {
        /// <summary>
        /// 工艺物流
        /// </summary>
        public List<ProcessStream> ProcessStreams = new List<ProcessStream>();
        /// <summary>
        /// 公用工程物流
        /// </summary>
        public List<UtilityStream> UtilityStreams = new List<UtilityStream>();
        public Data()
        {
        }
        public Data(AnalysisImportDataSource dataSource)
        {
            Init(dataSource);
        }
        void Init(AnalysisImportDataSource dataSource)
        {
            if (dataSource == null)
                return;

            foreach (var item in dataSource.Streams)
            {
                bool flowrateEnable = string.IsNullOrEmpty(item.FlowRate.ToString());
                //流量欄位：黑字代表數字可以操作，該流股有段流股時無法變更。紅字代表數字不可操作。
                bool? isFlowRateEnable = item.Segment ? (bool?)null : !flowrateEnable;
                //EffectiveCp、MCp、HTC不可操作項目：
                //流股上有StreamSegment時（有分段性質時）EffectiveCp、MCp、HTC變成紅色字體內容自動跟StreamSegment的參數同步，無法人工調整
                double? effectiveCp = item.EffectiveCp.FirstOrDefault();
                double? mcp = item.MCp.FirstOrDefault();
                double? htc = item.HTC.FirstOrDefault();

                if (item.Segment)
                {
                    effectiveCp = null;
                    mcp = null;
                    htc = null;
                }
                ProcessStreams.Add(new ProcessStream()
                {
                    DataSource = item,
                    Name = item.Name,
                    EffectiveCp = effectiveCp,
                    IsEffectiveCpEnable = isFlowRateEnable,
                    Enthalpy = item.Enthlapy.Sum(),
                    IsEnthalpyEnable = flowrateEnable,
                    Flowrate = item.FlowRate,
                    HTC = htc,
                    IsHTCEnable = !item.Segment || !string.IsNullOrEmpty(item.HTC.FirstOrDefault().ToString()),
                    InletT = item.InletT.FirstOrDefault(),
                    MCp = mcp,
                    OutletT = item.OutletT.LastOrDefault(),
                    isSegm = item.Segment
                });
            }
            foreach (var item in dataSource.Utilities)
            {
                double inletT = item.InletT.FirstOrDefault();
                double outletT = item.OutletT.FirstOrDefault();
                //计算目标流量
                double ep = item.EffectiveCp.FirstOrDefault();
                double enthalpy = item.Enthlapy.FirstOrDefault();

                // Example: an enthalpy of 1000 over 250→240 with Cp 2 gives 1000/(10*2) = 50.
                // Equal temperatures or a zero Cp give infinity or NaN; double division does not
                // throw.
                double targetFlowRate = enthalpy / (Math.Abs(inletT - outletT) * ep);

                UtilityStreams.Add(new UtilityStream()
                {
                    DataSource = item,
                    Name = item.Name,
                    EffectiveCp = ep,
                    HTC = item.HTC.FirstOrDefault(),
                    InletT = inletT,
                    OutletT = outletT,
                    CostIndex = item.CostIndex,
                    DTCont = item.DTCont,
                    TargetFlowRate = targetFlowRate,
                    Enthalpy = enthalpy,
                });
            }
            // Economics is built from the project settings.
            Economics = new Project.ScenarioSub.Data.Economics(dataSource.PrjSetting);
        }

        public Project.ScenarioSub.Data.Economics Economics
        {
            get;
            set;
        }
    }
}
