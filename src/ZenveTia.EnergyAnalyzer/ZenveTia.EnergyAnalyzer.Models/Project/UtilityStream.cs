/*
 * Utility stream that adds a cost index, a target flow rate and DTCont; Cost is derived from
 * enthalpy and is not serialized.
 */
using System;
using Newtonsoft.Json;
using ZenveTia.EnergyAnalyzer.Models.Project;

namespace ZenveTia.EnergyAnalyzer.Models.Project.ScenarioSub.Data
{
    /// <summary>
    /// 公共工程物料
    /// </summary>
    [Serializable]
    public class UtilityStream : Stream
    {
        public double CostIndex { get; set; }

        public double TargetFlowRate { get; set; }

        public double DTCont { get; set; }

        [JsonIgnore]
        public double Cost {
            get {
                if (Enthalpy.HasValue)
                {
                    // Example: a CostIndex of 0.1 and an enthalpy of 7200 give 0.2; a null
                    // enthalpy gives 0.
                    return CostIndex * Enthalpy.Value / 3600.0;
                }
                return 0;
            }
        }
    }
}
