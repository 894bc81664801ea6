/*
 * Process stream that keeps heat-capacity flow rate (MCp), enthalpy and flowrate consistent. Each
 * ReCalc method derives one value from the others using the absolute temperature difference, so
 * hot and cold streams both give positive values. Marking a stream as segmented clears MCp.
 */
using DWSIM.SharedClasses.SystemsOfUnits;
using System;

namespace ZenveTia.EnergyAnalyzer.Models.Project.ScenarioSub.Data
{
    /// <summary>
    /// 工艺物料
    /// </summary>
    [Serializable]
    public class ProcessStream : Stream
    {
        public ProcessStream()
        {
        }
        /// <summary>
        /// 热容流率
        /// </summary>
        public double? MCp { get; set; }
        public bool isSegm
        {
            get { return _isSegm; }
            set
            {
                _isSegm = value;
                if (value)
                {
                    // A segmented stream has no single MCp, so any stored value is dropped.
                    MCp = null;                    
                }
            }
        }
        private bool _isSegm;
        /// <summary>
        /// 流量
        /// </summary>
        public double Flowrate
        {
            get;
            set;
        }
        public void ReCalcEnthalpyWhileInOutTempChanged()
        {
            //流量和比热容设置数据改变，会触发相关联的热焓值改变
            double deltaTemp = Math.Abs(InletT - OutletT);
            // Example: inlet 150, outlet 50 and MCp 2 give an enthalpy of 200; a null MCp makes
            // Enthalpy null.
            Enthalpy = deltaTemp * MCp;
        }
        public void ReCalcMCpWhileEnthalpyChanged()
        {
            // Guards the division below against a zero temperature span.
            if (InletT == OutletT)
            {
                throw new Exception("进出口温度相等无法计算MCp");
            }
            MCp = Enthalpy / (Math.Abs(InletT - OutletT));
        }
        public void ReCalcMCpAndEnthalpyWhileFlowrateChanged()
        {
            // A null EffectiveCp makes both MCp and Enthalpy null.
            MCp = EffectiveCp * Flowrate ;
            ReCalcEnthalpyWhileInOutTempChanged();
        }
    }
}
