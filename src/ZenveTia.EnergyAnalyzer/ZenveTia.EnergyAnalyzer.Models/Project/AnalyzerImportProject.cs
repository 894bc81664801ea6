/*
 * Loads imported energy-analysis data from a JSON file, wraps it in a project that holds
 * scenarios, and saves or restores the whole project through a file beside it whose name has "Prj"
 * appended. CreateFormFilePath tries the saved project file first. If that file is absent, cannot
 * be read, or is not marked as saved, it builds a fresh project from the data file. A fresh build
 * deserializes the import data, makes sure the heat exchanger network algorithm and calculator
 * objects exist, and adds one Scenario. Units and the calculation interface are static and shared
 * by every instance. The nested Calculater runs worksheet, DTmin and range-target calculations
 * against a Scenario.
 */
using DWSIM.SharedClasses.SystemsOfUnits;
using Newtonsoft.Json;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Designs;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.RangeTargets;
using ZenveTia.EnergyAnalyzer.Models.Project.Scenarios.Targets;
using ZenveTia.EnergyAnalyzer.Models.ModelInterfaces;
using ZenveTia.EnergyAnalyzer.Models.Scenarios;
using ZenveTia.HeatExchangerNetAlgorithm;
using ZenvetiaAtlas.Global.EnergyAnaly.Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenveTia.EnergyAnalyzer.Models.Project
{
    [Serializable]
    public class AnalyzerImportProject
    {
        /// <summary>
        /// Backing field for CalculateInterface; it is created on first read and shared by all
        /// projects.
        /// </summary>
        [JsonIgnore]
        static ICalculate _CalculateInterface;

        /// <summary>
        /// Save sets this to true before writing, so the file carries true; CreateFormFilePath
        /// throws away a loaded project whose flag is false.
        /// </summary>
        public bool IsSaved{ get; set; } = false;
        private AnalysisImportDataSource _ImportedData = null;

        /// <summary>
        /// 多个设计，之前的Model从Model文件中转移过来
        /// </summary>
        public List<Scenario> Scenarios { get; set; } = new List<Scenario>();
        /// <summary>
        /// 默认构造
        /// </summary>
        public AnalyzerImportProject()
        {

        }
        /// <summary>
        /// Used by CreateFormFilePath when no usable saved project exists; the path must be set
        /// first because InitWithImpData reads it.
        /// </summary>
        private AnalyzerImportProject(string path)
        {
            DataSourcePath = path;
            InitWithImpData();
        }
        public string PrjName
        {
            get
            {
                // Example: a data source path of "D:\data\plant.json" gives the name "plant".
                return Path.GetFileNameWithoutExtension( Path.GetFileName( DataSourcePath));
            }
        }
        /// <summary>
        /// 设计数据（来自导入工具）
        /// </summary>
        public string DataSourcePath
        {
            get;
            set;
        }
        /// <summary>
        /// 设计数据（来自导入工具）
        /// </summary>
        public AnalysisImportDataSource  ImportedData
        {
            get
            {
                return _ImportedData;
            }
            set
            {
                _ImportedData = value;
                if (_ImportedData != null)
                {
                    // Units is static, so the most recent non-null data source assigned to any
                    // project decides the units seen by all of them.
                    Units = _ImportedData.Units;
                }
            }
        }
        public static Units Units
        {
            get;
            set;
        }
        /// <summary>
        /// Does nothing when no path is set. It reads the file only when ImportedData is still
        /// null, so data already present is kept. Each call appends one more Scenario, so calling
        /// it twice leaves two.
        /// </summary>
        public void InitWithImpData()
        {
            if (!string.IsNullOrEmpty(DataSourcePath))
            {
                if (ImportedData == null)
                {
                    try
                    {
                    ImportedData = JsonConvert.DeserializeObject<ZenvetiaAtlas.Global.EnergyAnaly.Model.AnalysisImportDataSource>(System.IO.File.ReadAllText(DataSourcePath));

                    }
                    catch(Exception e)
                    {
                        // File-read and JSON errors reach the caller; CreateFormFilePath builds
                        // the fresh project outside its try block, so they escape from there too.
                        throw e;
                    }
                }
                // The algorithm must exist before the Scenario constructor runs, because that
                // constructor reads its curves through SetCurveDataFromDataSource.
                SetHeatExchangerNetAlgorithm(ImportedData);
                Scenarios.Add(new Scenario(this));
            }
        }
        /// <summary>
        /// Fills in only the missing objects, so an algorithm or calculator already on the data
        /// source is left as it is. Building the calculator needs PrjSetting and at least one
        /// HeatExchangeCost entry.
        /// </summary>
        public static void SetHeatExchangerNetAlgorithm(ZenvetiaAtlas.Global.EnergyAnaly.Model.AnalysisImportDataSource dataSource)
        {
            //做热网络计算替换
            if (dataSource.HeatExchangerNetAlgorithm == null)
            {
                dataSource.HeatExchangerNetAlgorithm = CreateNewNetAlgorithm(dataSource);
            }
            if(dataSource.HeatExchangerCalc ==null)
            {
                // The cost coefficients A, B and C are taken from the first HeatExchangeCost entry
                // only.
                dataSource.HeatExchangerCalc = new ZenveTia.HeatExchangerNetAlgorithm.HeatExchangerCalc(500,
                    new double[3]{ dataSource.PrjSetting.HeatExchangeCost[0].A, dataSource.PrjSetting.HeatExchangeCost[0].B, dataSource.PrjSetting.HeatExchangeCost[0].C},
                    dataSource.PrjSetting.CostAnnualizedFactor,
                    dataSource.PrjSetting.OperrationTimePerYear
                    );
            }
        }
        /// <summary>
        /// Builds the algorithm from streams, utilities and project settings, then runs Calculate
        /// at once so that its curves are filled when it is returned. It reads HeatExchangeCost
        /// entries 0 and 1, so both must exist. Each call creates a separate instance.
        /// </summary>
        public static HeatExchangerNetAlgorithm.HeatExchangerNetAlgorithm CreateNewNetAlgorithm(AnalysisImportDataSource dataSource)
        {
            HeatExchangerNetAlgorithm.HeatExchangerNetAlgorithm algorithm =
                new ZenveTia.HeatExchangerNetAlgorithm.HeatExchangerNetAlgorithm(dataSource.Streams, dataSource.Utilities,
                dataSource.PrjSetting.MinApproachHeat, dataSource.PrjSetting.MaxAreaForEachSheel, 
                new double[3] { dataSource.PrjSetting.HeatExchangeCost[0].A , dataSource.PrjSetting.HeatExchangeCost[0].B, dataSource.PrjSetting.HeatExchangeCost[0].C },
                new double[3] { dataSource.PrjSetting.HeatExchangeCost[1].A , dataSource.PrjSetting.HeatExchangeCost[1].B, dataSource.PrjSetting.HeatExchangeCost[1].C },
                dataSource.PrjSetting.RateOfReturn, dataSource.PrjSetting.FactoryServiceLife,
                dataSource.PrjSetting.CostAnnualizedFactor,
                dataSource.PrjSetting.OperrationTimePerYear);
            algorithm.Calculate();
            return algorithm;
        }

        /// <summary>
        /// 需要存储热网络数据和换热器
        /// </summary>
        public void Save()
        {
            IsSaved = true;
            // Objects reference handling writes $id/$ref markers, so an object that is reachable
            // from several places is restored as a single instance. CreateFormFilePath must read
            // with the same settings.
            var setting = new JsonSerializerSettings()
            {
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            var serializer = JsonSerializer.Create(setting);
            // The project is written beside the data source and never over it; StreamWriter
            // replaces any earlier project file.
            string path = GetPrjSavePath(DataSourcePath);
            using (TextWriter writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, this);
            }
        }
        public static string GetPrjSavePath(string oripath)
        {
            // Example: "D:\data\plant.json" becomes "D:\data\plantPrj.json".
            return Path.Combine(Path.GetDirectoryName(oripath), Path.GetFileNameWithoutExtension(oripath) + "Prj" + Path.GetExtension(oripath));
        }

        /// <summary>
        /// 计算类
        /// </summary>
        [JsonIgnore]
        public static ICalculate CalculateInterface
        {
            get
            {
                if (_CalculateInterface == null)
                {
                    // The setter lets another ICalculate replace this default for every project,
                    // because the field is static.
                    _CalculateInterface = new Calculater();
                }
                return _CalculateInterface;
            }
            set
            {
                _CalculateInterface = value;
            }
        }
        /// <summary>
        /// 先返回给出的地址
        /// 如果找不到则检查Current Folder的DataSource文件夹下是否有同名的文件，有则返回，没有原样返回
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetDefaultFilePath(string fileName)
        {
            // Example: if "C:\x\a.json" does not exist but "<current directory>\DataSource\a.json"
            // does, the second path is returned. If neither exists, the input is returned as
            // given.
            if (!File.Exists(fileName))
            {
                // Uses the process's current directory at the moment of the call, so the result
                // depends on the working directory.
                string dataSourceFilePath = Path.Combine(Environment.CurrentDirectory, "DataSource", Path.GetFileName(fileName));
                if (!File.Exists(dataSourceFilePath))
                {
                    return fileName;
                }
                else
                {
                    return dataSourceFilePath;
                }
            }
            else
            {
                return fileName;
            }
        }
        /// <summary>
        /// Any failure while reading or deserializing the saved project is swallowed, and a fresh
        /// build is used in its place. The fresh project is not written until Save is called.
        /// </summary>
        public static AnalyzerImportProject CreateFormFilePath(string path)
        {
            AnalyzerImportProject project = null;
            try
            {
                string prjPath = GetPrjSavePath(path);
                if (File.Exists(prjPath))
                {
                    string fileJson = File.ReadAllText(prjPath);
                    var setting = new JsonSerializerSettings()
                    {
                        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    };

                    var serializer = JsonSerializer.Create(setting);
                    JsonReader reader = new JsonTextReader(new StringReader(fileJson));
                    //反序列化
                    project = serializer.Deserialize<AnalyzerImportProject>(reader);
                }
            }
            catch(Exception e)
            {
            }
            // A deserialized project skips InitWithImpData; its scenarios come back from the file
            // exactly as they were saved.
            if(project==null ||!project.IsSaved)
            {
                project = new AnalyzerImportProject(path);
            }
            return project;
        }
        /// <summary>
        /// 折线计算类
        /// </summary>
        [Serializable]
        public class Calculater : ICalculate
        {
            /// <summary>
            /// 当前操作仅当修改时发生，修改后就立即计算
            /// Client推荐从数据文件中复制数据来创建
            /// 
            /// </summary>
            /// <param name="design"></param>
            /// <param name="workSheet"></param>
            /// <param name="lastChangedTempSide"></param>
            /// <param name="isCalculateSucceed"></param>
            /// <param name="msg"></param>
            public Design Calculate(Design design, WorkSheet workSheet, WorkSheet.LastChangedTempSide lastChangedTempSide,out bool isCalculateSucceed,out string msg)
            {
                // The calculation result is stored in the worksheet that the caller passes in; the
                // design is returned unchanged, and msg comes from the worksheet.
                isCalculateSucceed = workSheet.Calculate(out msg, lastChangedTempSide);
                return  design;
            }
            /// <summary>
            /// 当切换Compsite曲线或Designs中的任何风格，或Scenario发生变化时执行刷新
            /// 由PPT文件中的推荐数据结构进行重构，输出，给折线曲线服务
            /// 
            /// 复合曲线（多组）
            ///可变化的DTMINS
            ///TargetCalcular传入DTMIN再算。
            ///修改的部分是清除ExportData再创建，没有辅助物流
            ///传入的对象包含Options.DTmins数组
            ///EnergyTargets.TargetCalcular(输入)
            ///summary和utilityTarget ：请合并后输出（不以数组形式输出）
            /// </summary>
            /// <param name="dTMin"></param>
            /// <param name="designs"></param>
            /// <param name="summary"></param>
            /// <param name="utilityTarget"></param>
            public void DTMin_Calculate(Scenario scenario,double dTMin,
                out List<Design> designs,out Summary summary,out UtilityTarget utilityTarget,
                 out List<Curve> compositeCurves,
                 out List<Curve> balanceCompCurves,
                 out List<Curve> utilityCurves,
                 out List<Curve> grandCompositeCurves,
                 out List<KeyValuePair<string, double[]>> poketCurveData
                )
            {
                // The order matters. The algorithm is recalculated first, then the designs are
                // refreshed, then a new Target is built from the updated data, and finally the
                // curves are copied again so that the returned lists reflect the new DTmin.
                scenario.CalcWithDTmin(dTMin);
                foreach (var item in scenario.Designs)
                {
                    item.RefreshData();
                }
                scenario.Targets = new Models.Scenarios.Target(scenario.DataSource, scenario.Data);
                designs = scenario.Designs;
                summary = scenario.Targets.Summary;
                utilityTarget = scenario.Targets.UtilityTarget;

                scenario.SetCurveDataFromDataSource();
                compositeCurves = scenario.CompositeCurves;
                balanceCompCurves = scenario.BalanceCompCurves;
                utilityCurves = scenario.UtilityCurves;
                grandCompositeCurves = scenario.GrandCompositeCurves;
                poketCurveData = scenario.PoketCurveData;
            }
            /// <summary>
            /// 计算并更新Range Targets的对象的数据
            /// </summary>
            /// <param name="Model"></param>
            /// <param name="LowerDTmin"></param>
            /// <param name="UpperDTmin"></param>
            /// <param name="StepSize"></param>
            public Plot Range_Target_Calculate(Scenario Model,double LowerDTmin,double UpperDTmin,double StepSize)
            {
                // The bounds are written into the scenario's own stored plot, so they persist on
                // the Scenario; the same plot object is returned.
                Model.RangeTargets.Plot.LowerDTmin = LowerDTmin;
                Model.RangeTargets.Plot.UpperDTmin = UpperDTmin;
                Model.RangeTargets.Plot.StepSize = StepSize;
                Model.RangeTargets.Plot.Calculate();
                return Model.RangeTargets.Plot;
            }
        }
    }
}
