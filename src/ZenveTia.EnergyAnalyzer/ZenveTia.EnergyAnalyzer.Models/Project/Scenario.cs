/*
 * A scenario holds, for one imported data source, its stream data, energy targets, range targets,
 * designs and the curves taken from the data source's network algorithm. The constructor that
 * takes a project builds all of these, creates two designs, and builds each design's energy
 * streams before linking its worksheets to them. CalcWithDTmin reruns the shared algorithm but
 * does not copy the curves. SetCurveDataFromDataSource must be called afterwards, as
 * Calculater.DTMin_Calculate does. The parameterless constructor leaves everything null so that
 * deserialization can fill it.
 */
using EnergyNet;
using Newtonsoft.Json;
using ZenveTia.EnergyAnalyzer.Models.Project.ScenarioSub.Data;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Designs;
using ZenveTia.EnergyAnalyzer.Models.Scenarios;
using ZenveTia.HeatExchangerNetAlgorithm;
using ZenvetiaAtlas.Global.EnergyAnaly.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenveTia.EnergyAnalyzer.Models.Project
{
    /// <summary>
    /// 场景类（继承关系：《经济性》《增加股流后的计算》（继承了工作表模块）       《增加股流后的计算》（继承了工作表模块）    
    ///                  并------》  《流股数据》（来自导入工具）
    ///                  发（每个数据是MVVM集合,固定出似有4个策略，换句话说，按现实操作也只能建4个，不能继续增加）  《温度策略1》《温度策略2》《温度策略3》《温度策略4》
    ///           设计 ------Designs(Design列表)-------  换热网络数据
    ///                  串
    ///                  |----- 温度策略1 ----- WorkSheets(设计列表)-------------- 数据工作表1
    ///                  |     《DTMIN》       -----最大面积限制
    ///                  |     《自动匹配换热器个数用到的流股温度选择》
    ///                  |----- 温度策略2 ----- WorkSheets(设计列表)-------------- 数据工作表2
    ///                  |     《DTMIN》       -----最大面积限制
    ///                  |     《自动匹配换热器个数用到的流股温度选择   》第二次选择决定
    ///                  |----- 温度策略3 ----- WorkSheets(设计列表)-------------- 数据工作表3
    ///                  |     《DTMIN》       -----最大面积限制
    ///                  |     《自动匹配换热器个数用到的流股温度选择   》第一次选择决定
    ///                  |----- 温度策略4 ----- WorkSheets(设计列表)-------------- 数据工作表4
    ///                  |     《DTMIN》       -----最大面积限制
    ///                  |     《自动匹配换热器个数用到的流股温度选择   》第一次选择决定
    ///                  |----- 目标 ----- 目标1（PocketDiagram曲线）
    ///                  |                 目标2（PocketDiagram曲线）
    ///           用户自定义选项
    ///           备注
    /// </summary>

    [Serializable]
    public class Scenario
    {
        /// <summary>
        /// Backing field for DataSource; CreateNewDesign and CalcWithDTmin use it directly.
        /// </summary>
        private AnalysisImportDataSource _dataSource = null;
        private string _ScenarioName = "Scenario1";
        /// <summary>
        /// 默认创建
        /// </summary>
        public Scenario()
        {


        }

        /// <summary>
        /// 只创建数据
        /// </summary>
        public Scenario(AnalyzerImportProject project)
        {

            // A null project leaves every property null.
            if (project == null)
                return;
            _dataSource = project.ImportedData;
            Data = new Models.Scenarios.Data(project.ImportedData);
            Targets = new Target(project.ImportedData, Data);
            // RangeTarget receives a separately built and calculated algorithm object, so
            // CalcWithDTmin, which changes only the data source's own algorithm, does not touch
            // it.
            RangeTargets = new RangeTarget(AnalyzerImportProject.CreateNewNetAlgorithm(project.ImportedData));
            // The user's DTmin starts at the project's minimum approach temperature.
            DTMin = project.ImportedData.PrjSetting.MinApproachHeat;

            Designs = new List<Design>();
            
            // One design is built from the original data source and a second is named "Design1"; a
            // design that already reports StreamAndHeatChangerInited skips InitStreams.
            Designs.Add(Design.CreateInstanceWithOriginalDataSource(project.ImportedData));
            Designs.Add(new Design(project.ImportedData) { Name = "Design1" });

            foreach (var design in Designs)
            {
                if (!design.StreamAndHeatChangerInited)
                {
                    InitStreams(design);
                }
            }
            // Needs DataSource.HeatExchangerNetAlgorithm to be non-null;
            // AnalyzerImportProject.InitWithImpData sets it before it constructs a scenario.
            SetCurveDataFromDataSource();
        }
        public void SetCurveDataFromDataSource()
        {
            // These properties point at the algorithm's own objects; the grand composite curve and
            // the utility curve are each wrapped in a one-element list.
            CompositeCurves = DataSource.HeatExchangerNetAlgorithm.CompositeCurve;
            GrandCompositeCurves = new List<Curve>() { DataSource.HeatExchangerNetAlgorithm.GrandCompositeCurve };
            PoketCurveData = DataSource.HeatExchangerNetAlgorithm.PocketData;
            BalanceCompCurves = DataSource.HeatExchangerNetAlgorithm.BalanceCompCurve;
            UtilityCurves = new List<Curve>() { DataSource.HeatExchangerNetAlgorithm.UtilityCurve };
        }
        /// <summary>
        /// 设计数据（来自导入工具）
        /// </summary>
        public AnalysisImportDataSource DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
            }
        }
        public string ScenarioName
        {
            get
            {
                return _ScenarioName;
            }
            set
            {
                _ScenarioName = value;
            }
        }
        public bool Save()
        {
            // Always returns true; the scenario is written to disk as part of
            // AnalyzerImportProject.Save.
            return true;
        }
        /// <summary>
        /// 多个设计
        /// </summary>
        public List<Design> Designs
        {
            get;
            set;
        }
        /// <summary>
        /// 流股数据（来自设计数据导入工具）
        /// </summary>
        public Models.Scenarios.Data Data
        {
            get;
            set;
        }
        /// <summary>
        /// 目标1的数据或称Target1.UtilityDesign
        /// </summary>
        public Models.Scenarios.Target Targets
        {
            get;
            set;
        }
        /// <summary>
        /// 存储Range Target范围分析已得到的数据
        /// </summary>
        public RangeTarget RangeTargets
        {
            get;
            set;
        }
        /// <summary>
        /// 用户自定义选项
        /// </summary>
        public Option Options
        {
            get;
            set;
        }
        /// <summary>
        /// 备注
        /// </summary>
        public Note Notes
        {
            get;
            set;
        }
        /// <summary>
        /// 用户的DTMIN选择
        /// </summary>
        public double DTMin
        {
            get;
            set;
        }
        /// <summary>
        /// DTMIN改变或能量流图刷新等各种情况刷新，显示与最后的Design无关
        /// </summary>
        public List<Curve> CompositeCurves
        {
            get;
            set;
        }
        /// <summary>
        /// 另外算获取
        /// </summary>
        public List<Curve> GrandCompositeCurves
        {
            get;
            set;
        }
        /// <summary>
        /// DTMIN改变或能量流图刷新等各种情况刷新，
        /// </summary>
        public List<Curve> BalanceCompCurves
        {
            get;
            set;
        }
        /// <summary>
        /// 另外算获取
        /// </summary>
        public List<Curve> UtilityCurves
        {
            get;
            set;
        }
        /// <summary>
        /// 额外得到的口袋图的曲线数据
        /// </summary>
        public List<KeyValuePair<string,double[]>> PoketCurveData
        {
            get;
            set;
        }
        public class PoketCurves
        {
            public List<PoketCurve> Curves
            {
                get;
                set;
            }
        }
        public class PoketCurve
        {
            public double KeyFirst
            {
                get; set;
            }
            public double KeySecond
            { 
                get; set;
            }
            public string Value
            {
                get; set;
            }
        }

        /// <summary>
        /// Needs Designs and Data to be set, which only the project constructor does. The new
        /// design is appended and then built with InitStreams.
        /// </summary>
        public Design CreateNewDesign()
        {
            Design newDesign = new Design(_dataSource);
            Designs.Add(newDesign);
            InitStreams(newDesign);
            return newDesign;
        }
        /// <summary>
        /// 每个算法的前提是DataSource的数据变化
        /// </summary>
        public void CalcWithDTmin(double dtMin)
        {
            DTMin = dtMin;
            _dataSource.HeatExchangerNetAlgorithm.DTmin = DTMin;
            _dataSource.HeatExchangerNetAlgorithm.Calculate();
        }
        private void InitStreams(Design design)
        {
            // Clearing first means that running this again rebuilds the list instead of adding
            // duplicates.
            design.EnergyStreams.Clear();
            List<EnergyStream> coldUtilities = new List<EnergyStream>();
            List<EnergyStream> hotStreams = new List<EnergyStream>();
            List<EnergyStream> coldStreams = new List<EnergyStream>();
            List<EnergyStream> hotUtilities = new List<EnergyStream>();


            foreach (ProcessStream item in Data.ProcessStreams)
            {
                // A stream whose inlet is hotter than its outlet is hot; equal inlet and outlet
                // temperatures count as cold.
                if (item.InletT > item.OutletT)
                {
                    hotStreams.Add(new EnergyStream()
                    {
                        In = item.InletT,
                        Out = item.OutletT,
                        Name = item.Name,
                        StreamType = EnergyNet.EnumStreamType.Hot
                    });
                }
                else
                {
                    coldStreams.Add(new EnergyStream()
                    {
                        In = item.InletT,
                        Out = item.OutletT,
                        Name = item.Name,
                        StreamType = EnergyNet.EnumStreamType.Cool
                    });
                }
            }
            foreach (UtilityStream utility in Data.UtilityStreams)
            {
                if (utility.InletT > utility.OutletT)
                {
                    hotUtilities.Add(new EnergyStream()
                    {
                        isUtiStream = true,
                        In = utility.InletT,
                        Out = utility.OutletT,
                        Name = utility.Name,
                        StreamType = EnergyNet.EnumStreamType.Hot
                    });
                }
                else
                {
                    coldUtilities.Add(new EnergyStream() {
                        isUtiStream = true,
                        In = utility.InletT,
                        Out = utility.OutletT,
                        Name = utility.Name,
                        StreamType = EnergyNet.EnumStreamType.Cool
                    });
                }
            }

            // Each group is sorted ascending by inlet temperature, and the groups are appended in
            // the order cold utilities, hot streams, cold streams, hot utilities.
            coldUtilities.Sort((a, b) => { return a.In.CompareTo(b.In); });
            hotStreams.Sort((a, b) => { return a.In.CompareTo(b.In); });
            coldStreams.Sort((a, b) => { return a.In.CompareTo(b.In); });
            hotUtilities.Sort((a, b) => { return a.In.CompareTo(b.In); });
            foreach (var coldStreamItem in coldUtilities)
            {
                // Utilities are marked completed over their whole temperature range; process
                // streams are not.
                coldStreamItem.AddCompletedRange(coldStreamItem.In, coldStreamItem.Out.Value);
                design.EnergyStreams.Add(coldStreamItem);
            }
            foreach (var hotStreamItem in hotStreams)
            {
                //热流不补
                design.EnergyStreams.Add(hotStreamItem);
            }
            foreach (var coldStreamItem in coldStreams)
            {
                design.EnergyStreams.Add(coldStreamItem);
            }
            foreach (var hotStreamItem in hotUtilities)
            {
                hotStreamItem.AddCompletedRange(hotStreamItem.In, hotStreamItem.Out.Value);
                design.EnergyStreams.Add(hotStreamItem);
            }

            //链接Datasource的换热网络和流股
            design._heatExchangerNets.Clear();
            // Worksheet sides are matched to streams by name. With duplicate names the first match
            // in EnergyStreams wins, and a name with no match passes null to ConnectTwoStreams.
            foreach (WorkSheet heatExchanger in design.WorkSheets)
            {
                //链接
                EnergyStream coldStream = design.EnergyStreams.Where(es => es.Name == heatExchanger.ColdSideLiquid).FirstOrDefault();
                EnergyStream hotStream = design.EnergyStreams.Where(es => es.Name == heatExchanger.HotSideLiquid).FirstOrDefault();
                heatExchanger.HeatExchangerNet.ConnectTwoStreams(hotStream, coldStream);
                design._heatExchangerNets.Add(heatExchanger.HeatExchangerNet);
                // Only worksheets that have no result yet are calculated, with all sides treated
                // as changed; the message is discarded.
                if (heatExchanger.HeatExchangerResult == null)
                {
                    string msg;
                    heatExchanger.Calculate(out msg, WorkSheet.LastChangedTempSide.All);
                }
                heatExchanger.HeatExchangerNet.ReflashStreamsCompletedRange();
            }
            design.RefreshData();
            // The constructor checks this flag so that an initialized design is not built a second
            // time.
            design.StreamAndHeatChangerInited = true;


        }


    }
}
