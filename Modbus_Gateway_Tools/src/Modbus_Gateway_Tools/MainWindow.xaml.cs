/*
 * Main window of a Modbus gateway configuration tool. The constructor builds localized selector
 * labels and fills a process-wide table of status-code messages once. It then calls InitData,
 * which loads table data sources for the HART, DP, PA and FF-H1 gateway types from data services
 * and a MyDataService instance, and then calls InitControl. It hides some controls, binds the help
 * text to the language pack and subscribes to Loaded. Background-worker, search, bulk-download and
 * print fields hold state shared across the window's members, and UpdatGWSCallbackFunc stores a
 * status callback for later use.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LogToFile;
using Modbus_Gateway_Tools.Models;
using System.IO.Ports;
using LoadingMask_Demo;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using TabControl = System.Windows.Controls.TabControl;
using Modbus_Gateway_Tools.Data;
using MultiLang;
using Grid = System.Windows.Controls.Grid;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Modbus_Gateway_Tools
{

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private UpdatePASwitchCallback _UpdatePASwitchCallback;
        private UpdateGWSCallback _UpdateGWSCallback;
        private UpdateMDInputDataCallback _UpdateMDInputDatasCallback;
        private UpdateMDOutputDataCallback _UpdateMDOutputDatasCallback;
        private UpdateSetOutputDatasStatusCallback _UpdateSetOutputDatasStatusCallback;

        /// <summary>
        /// Public and mutable, so code outside this class can add or remove ModbusModel entries
        /// directly.
        /// </summary>
        public Dictionary<string, ModbusModel> _SerialPortManageDic = new Dictionary<string, ModbusModel>();

        /// <summary>
        /// Each window instance creates its own logger, tagged "MainWindow"; WriteExceptionLog
        /// writes through it.
        /// </summary>
        LogToFile.CLogToFile m_LogToFile = new CLogToFile("MainWindow");

        /// <summary>
        /// Field initializers run before the constructor body, so this lookup happens first;
        /// because of "as", a missing or mistyped "LangPack" resource leaves this null, and the
        /// constructor's first LangText access then throws.
        /// </summary>
        private MultiLang.APLangPack LanguageSource = App.Current.Resources["LangPack"] as MultiLang.APLangPack;

        #region Modbus与Agent传输的状态码
        /// <summary>
        /// Static, so every MainWindow instance shares one table; the constructor fills it only
        /// when it is still null, storing the message text of the language active at that moment.
        /// </summary>
        private static Dictionary<byte, string> _StatusCodeDic = null;
        #endregion

        #region 声明局部变量
        private ushort _WorkMode = 0x0001;

        private string _SelectedFileFullName = String.Empty;

        private string loadLibName = String.Empty;

        private string _CurrentPortName = "";

        private BackgroundWorker bgMeet;

        // 保存FileLibsConfig.xml的路径
        private string FileLibsSavePath = String.Empty;

        private FilesLibrariesModel _FileLib;

        private ModbusPrintTable _MdPrintTable;

        private HT_PrintTableData _HT_PrintTableData;

        private DP_PrintTableDatas _DP_PrintTableDatas;

        public MyDataService Data = new MyDataService();

        // 串口下拉列表框的数据源
        public ObservableCollection<Modbus_Gateway_Tools.PortInfo> _SelectedPortsList = new ObservableCollection<Modbus_Gateway_Tools.PortInfo>();
        /// <summary>
        /// This collection uses the namespace-level PortInfo type, not the nested PortInfo struct
        /// declared in this class.
        /// </summary>
        private object _LockObj = new object();


        private int _TotalProgressCount = 0;
        private int _CurrentProgressCount = 0;
        private bool _ProgressStart = false;

        Status _Status;

        private List<string> _CBSourceList;
        private List<string> _FFH1ToModbusCbList;
        private List<string> _PAToModbusCbList;
        private List<string> _HARTToModbusCbList;
        private List<string> _DPToModbusCbList;

        #region HART to Modbus
        public List<HMModbusCfgDatas> HT_ModbusCfgDatasSource;
        public List<HMHARTCfgParam> HT_HARTCfgDatasSource;
        private CustomCMD HMCustomCMDSource;
        #endregion

        #region DP to Modbus
        public List<DPPublicInfo> DP_PublicDataSource;
        public List<DPExclusiveParameters> DP_ExclusiveParametersDataSource;
        /// <summary>
        /// DP配置工具的Loop通道的数据源
        /// </summary>
        public ViewModels.DP_LoopModbusVM DP_LoopModbusVMDataSource;

        /// <summary>
        /// DP配置工具的协议转换表格的数据源
        /// </summary>
        public ViewModels.DP_ParametricModbusVM DP_ParametricModbusDataSource;
        #endregion

        #region PA
        private ViewModels.PA_ExclusiveParamsViewModel PA_ExclusiveParamsSource;
        private ViewModels.PA_GSDFileViewModel _GSDFileViewModel;
        #endregion

        #region FF-H1 to Modbus
        // *************************** 通用 ***************************
        public List<DgInfo1> PublicDataSource;
        public List<DgInfo2> AnalogInputDataSource;
        public List<DgInfo2> AnalogOutputDataSource;
        public List<DgInfo2> DigitalInputDataSource;
        public List<DgInfo2> DigitalOutputDataSource;
        public List<DgInfo2> FloatDataSource;
        public List<DgInfo2> UNSIGN32DataSource;
        public List<DgInfo2> UNSIGN16DataSource;
        public List<DgInfo2> UNSIGN8DataSource;
        public List<DgInfo2> OctetStrDataSource;
        // *************************** 通用 ***************************
        #endregion

        private byte _StatusCode;

        #region 搜索选中的串口线程相关的变量
        private BackgroundWorker _SearchAllDevWorker;
        /// <summary>
        /// Static, so its value is shared by all MainWindow instances, unlike the other search
        /// fields.
        /// </summary>
        private static bool _RtlFlag = false;
        private bool _SearchFlag = false;
        private int _SearchCount = 0;
        private bool _CancelSearch = false;
        private object _CancelSearchProtectOb = new object();
        /// <summary>
        /// Created signaled, so the first WaitOne on it returns at once and later waits block until
        /// Set is called.
        /// </summary>
        private System.Threading.AutoResetEvent _SearchAutoReset = new System.Threading.AutoResetEvent(true);

        // 批量连接，批量读取版本和设备类，批量读取协议相关的变量
        private BackgroundWorker _BulkDownloadWorker;
        private bool _BulkDownloadFlag = false;
        private int _BulkDownloadCount = 0;
        private object _BulkDownloadCountLock = new object();
        /// <summary>
        /// Created unsignaled, unlike the search event, so a WaitOne blocks until some code calls
        /// Set.
        /// </summary>
        private AutoResetEvent _BulkDownloadAutoReset = new AutoResetEvent(false);
        private bool cancelBulkFlag = false;
        private object _BulkProtectOb = new object();
        #endregion

        #region 打印线程相关的变量
        private BackgroundWorker _PrintWorker;
        #endregion

        private Thread PrintWorkerThread;

        private bool _SetCurrentPageFlag = false;
        /// <summary>
        /// This nested struct is distinct from Modbus_Gateway_Tools.PortInfo used by
        /// _SelectedPortsList.
        /// </summary>
        public struct PortInfo
        {
            public string PortName;
            public string PortInfor;
        }
        #endregion

        public MainWindow()
        {
            InitializeComponent();

            if (_MdPrintTable == null)
            {
                _MdPrintTable = new ModbusPrintTable();
            }

            // The labels are read from the language pack once and stored as plain strings, so they
            // keep the language active at construction.
            _FFH1ToModbusCbList = new List<string> { LanguageSource.LangText["DGcb_PublicParameter"], LanguageSource.LangText["DGcb_AnalogInput"], LanguageSource.LangText["DGcb_AnalogOutput"], LanguageSource.LangText["DGcb_DigitalInput"], LanguageSource.LangText["DGcb_DigitalOutput"], LanguageSource.LangText["DGcb_FloatDatas"], LanguageSource.LangText["DGcb_USIGN32Datas"], LanguageSource.LangText["DGcb_USIGN16Datas"], LanguageSource.LangText["DGcb_USIGN8Datas"], LanguageSource.LangText["DGcb_OctetDatas"] };
            // Holds the ten FF-H1 labels in the same order, followed by two PA-only entries,
            // making twelve.
            _PAToModbusCbList = new List<string> { LanguageSource.LangText["DGcb_PublicParameter"], LanguageSource.LangText["DGcb_AnalogInput"], LanguageSource.LangText["DGcb_AnalogOutput"], LanguageSource.LangText["DGcb_DigitalInput"], LanguageSource.LangText["DGcb_DigitalOutput"], LanguageSource.LangText["DGcb_FloatDatas"], LanguageSource.LangText["DGcb_USIGN32Datas"], LanguageSource.LangText["DGcb_USIGN16Datas"], LanguageSource.LangText["DGcb_USIGN8Datas"], LanguageSource.LangText["DGcb_OctetDatas"], LanguageSource.LangText["PA_ExclusiveParamTable"], LanguageSource.LangText["PA_OutputGSDFile"] };
            // Three HART labels and, below, four DP labels, each in the order given here.
            _HARTToModbusCbList = new List<string> { LanguageSource.LangText["HT_ModbusCfg"], LanguageSource.LangText["HT_HARTCfg"], LanguageSource.LangText["HT_CustomCMDCfg"] };
            _DPToModbusCbList = new List<string> { LanguageSource.LangText["DP_PublicParamTable"], LanguageSource.LangText["DP_ExclusiveParamTable"], LanguageSource.LangText["DP_ParametricModbusParamTable"], LanguageSource.LangText["DP_OutputGSDFile"] };

            _Status = new Status();

            // Only the first window to be built fills the table with keys 0 to 8; any later window
            // reuses those strings.
            if (_StatusCodeDic == null)
            {
                _StatusCodeDic = new Dictionary<byte, string>();
                _StatusCodeDic[0] = LanguageSource.LangText["E_SUCCESS"];
                _StatusCodeDic[1] = LanguageSource.LangText["E_FUNCTION"];
                _StatusCodeDic[2] = LanguageSource.LangText["E_ADDRESS"];
                _StatusCodeDic[3] = LanguageSource.LangText["E_VALUE"];
                _StatusCodeDic[4] = LanguageSource.LangText["E_SLAVE"];
                _StatusCodeDic[5] = LanguageSource.LangText["E_CRC"];
                _StatusCodeDic[6] = LanguageSource.LangText["E_TIME"];
                _StatusCodeDic[7] = LanguageSource.LangText["E_COMMUNICATION"];
                _StatusCodeDic[8] = LanguageSource.LangText["E_UNKNOWN"];
            }

            // InitData assigns the data-source fields before InitControl runs.
            InitData(Data);
            InitControl();

            // 设置为空白，正规流程不会走到左侧菜单"高级功能"和"Status Monitor"两个按钮
            CbSelectModel.SelectedIndex = -1;
            EnableHMButtonVisible(false);

            #region 顶部底部栏的提示信息的Binding
            // Unlike the selector lists, this is a binding to the language pack indexer rather
            // than a copied string.
            HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_Init]") { Source = LanguageSource });
            #endregion
            // The handler runs once the window has loaded, after the constructor has finished.
            this.Loaded += MainWindow_Loaded;
            btnRestoreFactory.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds one text block from the exception's message, data, stack trace and source, and
        /// writes it to the log.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            // Any failure while formatting or writing is swallowed, so logging never throws back
            // into the caller's catch block.
            try
            {
                string logstr = "UnhandledException:\n";
                logstr += "Message: \n" + ex.Message + "\n\n";
                logstr += "Data: \n" + ex.Data + "\n\n";
                logstr += "Call Stack: \n" + ex.StackTrace + "\n\n";
                logstr += "Source: \n" + ex.Source;
                m_LogToFile.Writelog(logstr);
            }
            catch (Exception)
            {
            }
        }

        #region 数据初始化界面控件初始化
        /// <summary>
        /// 文件初始化数据的加载，总数据源Data，__init__.hmc文件已经改成中文名保存，通用组件直接加载即可
        /// </summary>
        /// <param name="Data"></param>
        public void InitData(MyDataService Data)
        {
            // The sources are assigned one after another; if one service call throws, the fields
            // after it stay unassigned and the exception is only logged.
            try
            {
                #region HART to Modbus
                // HART sources come from the static HARTToModbusDatasService, and the custom
                // command source starts as a new CustomCMD.
                HT_ModbusCfgDatasSource = HARTToModbusDatasService.GetModbusCfgList();
                HT_HARTCfgDatasSource = HARTToModbusDatasService.GetHARTCfgInfoList();
                HMCustomCMDSource = new CustomCMD();
                #endregion

                #region DP to Modbus
                // 写死了，DP强烈依赖i18n语言，为了稳定，先不做data binding
                DP_PublicDataSource = DPInitDatasService.GetPublicInfo1List();
                // The DP parametric and loop view models are created fresh, not loaded from a
                // service.
                DP_ExclusiveParametersDataSource = DPInitDatasService.GetExclusiveParametersList();
                DP_ParametricModbusDataSource = new ViewModels.DP_ParametricModbusVM();
                DP_LoopModbusVMDataSource = new ViewModels.DP_LoopModbusVM();
                #endregion

                #region PA
                PA_ExclusiveParamsSource = new ViewModels.PA_ExclusiveParamsViewModel();
                #endregion

                // ************************ FF-H1 to Modbus   与工作协议无关  ************************
                PublicDataSource = Data.GetDgInfo1List();//初始化基本参数设置配置信息
                // All FF-H1 tables come from the MyDataService argument, not the Data field,
                // although the constructor passes the field itself.
                AnalogInputDataSource = Data.GetAnalogInputInitDatas();//初始化模拟量输入表格的配置信息
                AnalogOutputDataSource = Data.GetAnalogOutputInitDatas();//初始化模拟量输出表格配置信息
                DigitalInputDataSource = Data.GetDigitalInputInitDatas();//初始化离散量输入表格配置信息
                DigitalOutputDataSource = Data.GetDigitalOutputInitDatas();//初始化离散量输出表格配置信息
                FloatDataSource = Data.GetFloatInitDatas();//初始化浮点数表格配置信息
                UNSIGN32DataSource = Data.GetUNSIGN32InitDatas();//初始化32位无符号数表格配置信息
                UNSIGN16DataSource = Data.GetUNSIGN16InitDatas();//初始化16位无符号数表格配置信息
                UNSIGN8DataSource = Data.GetUNSIGN8InitDatas();//初始化8位无符号数表格配置信息
                OctetStrDataSource = Data.GetOctetStrInitDatas();//初始化字符表格配置信息

                // Each call to InitData adds another handler, and any property change raised by
                // the language pack refreshes the FF-H1 table text.
                LanguageSource.PropertyChanged += (s1, e1) =>
                {
                    UpdateDGDatasLanguageDisp();
                };
                // ************************ FF-H1 to Modbus   与工作协议无关  ************************
            }
            catch (SystemException se)
            {
                // Only SystemException and types derived from it are caught here; other exceptions
                // propagate to the caller.
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 注册AgentLite状态变更回调函数
        /// </summary>
        public void UpdatGWSCallbackFunc(UpdateGWSCallback _UpdateGWSCallback)
        {
            try
            {
                // The parameter has the same name as the field, so "this." is what makes this
                // store into the field instead of assigning the parameter to itself.
                this._UpdateGWSCallback = _UpdateGWSCallback;
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }
        #endregion
    }
}
