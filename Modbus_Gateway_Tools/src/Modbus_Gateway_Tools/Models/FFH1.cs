/*
 * Drives one serial Modbus gateway device. It builds function 0x03 read and 0x10 write frames from
 * a fixed register map, sends them through the port model, decodes each reply into the display
 * lists loaded from MyDataService, and reports every outcome through the state callback. Each
 * request stores its internal code in _FuncCode and starts a one-second timer; RcvDatasHandleFunc
 * stops that timer, checks the CRC and the exception bit, then routes the reply by the code the
 * port module hands back. Batch reads and writes run on background workers that send one request
 * per AutoResetEvent signal, and the reply handlers raise those signals. The public-info reply has
 * to be decoded before any table reply, because the table entry counts and enable flags come from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Collections;

using Modbus_Gateway_Tools.Data;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// FFH1设备处理类
    /// </summary>
    public class FFH1
    {
        #region 变量声明

        /// <summary>
        /// Log文件配置
        /// </summary>
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("FFH1");

        /// <summary>
        /// Internal code of the last request sent. A timeout resends by this code, and CRC errors,
        /// exception replies and missing frames are reported under it. A good reply is routed and
        /// reported by the code the port module passes back instead.
        /// </summary>
        private byte _FuncCode;
        /// <summary>
        /// Consecutive timeouts of the current request. Any non-null frame sets it back to 0, and
        /// so does the third timeout when it gives up.
        /// </summary>
        private byte _TimeOutCount;
        /// <summary>
        /// Status reporter, called on every outcome without a null check, so it has to be
        /// registered through StateInfoleCallbackFunc before the first request is sent or the first
        /// frame arrives.
        /// </summary>
        protected StateInfoleCallback _StateInfoleCallback;
        public DeviceInfoleCallback _DeviceInfoleCallback;
        /// <summary>
        /// Asked to refresh one tab after its reply is decoded. Every call is guarded by a null
        /// check, so leaving it unregistered only skips the refresh.
        /// </summary>
        public UpdateDatasDispCallback _UpdateDatasDispCallback;
        /// <summary>
        /// Port model that sends the frames and calls RcvDatasHandleFunc back. It also supplies the
        /// port name that every log line and status report carries.
        /// </summary>
        private SerialPortModel _CommSerial;

        /// <summary>
        /// 存放所有读设备数据的委托；
        /// </summary>
        public ReadAllDatasDelegate[] _ReadFunctionsDelegate;

        /// <summary>
        /// 存放所有写设备数据的委托；
        /// </summary>
        public WriteAllDatasDelegate[] _WriteAllDatasDelegate;

        /// <summary>
        /// 当前设备的属性信息；
        /// </summary>
        public DeviceInfo _DevInfo { get; set; }

        /// <summary>
        /// Outcome of the latest exchange. It is 0 after a good reply, 5 after a CRC failure, 6
        /// after three timeouts, 7 for a missing frame or a port fault, the device's exception
        /// code, or E_UNKNOWN when a write could not be built. The batch workers report whatever
        /// value it holds when they finish.
        /// </summary>
        private byte _StatusCode;
        public bool _AllReadFlag = false;

        public object DataHandleModule;

        /// <summary>
        /// 保存公共对象链表
        /// </summary>
        public List<DgInfo1> _PublicInfoList;

        /// <summary>
        /// 保存设备对象链表
        /// </summary>
        public List<DgInfo2> _DeviceInfoList;

        /// <summary>
        /// 保存模拟量输入标签对象链表
        /// </summary>
        public List<DgInfo2> _AnalogInputInfoList;

        /// <summary>
        /// 保存模拟量输出标签对象链表
        /// </summary>
        public List<DgInfo2> _AnalogOutputInfoList;

        /// <summary>
        /// 保存开关量输入标签对象链表
        /// </summary>
        public List<DgInfo2> _DigitalInputInfoList;

        /// <summary>
        /// 保存开关量输出标签对象链表
        /// </summary>
        public List<DgInfo2> _DigitalOutputInfoList;

        /// <summary>
        /// 保存浮点数标签对象链表
        /// </summary>
        public List<DgInfo2> _FloatDatasInfoList;

        /// <summary>
        /// 保存USIGN32Int标签对象链表
        /// </summary>
        public List<DgInfo2> _USIGN32DatasInfoList;

        /// <summary>
        /// 保存USIGN16Int标签对象链表
        /// </summary>
        public List<DgInfo2> _USIGN16DatasInfoList;

        /// <summary>
        /// 保存USIGN8Int标签对象链表
        /// </summary>
        public List<DgInfo2> _USIGN8DatasInfoList;

        /// <summary>
        /// 保存八位字符串标签对象链表
        /// </summary>
        public List<DgInfo2> _OctetInfoList;

        /// <summary>
        /// 保存公共对象属性选择启用状态
        /// </summary>
        public List<ushort> _IsCheckedList;

        /// <summary>
        /// Created by the first GetAllDeviceDatas and kept for later calls. As a background thread
        /// it does not keep the process alive, and between batches it stays blocked on
        /// m_ReadAllThreadPause.
        /// </summary>
        private Thread ReadAllWorkerThread;

        /// <summary>
        /// Created by the first SetAllDeviceDatas and kept afterwards. Between batches it stays
        /// blocked on m_WriteAllThreadPause.
        /// </summary>
        private Thread WriteAllWorkerThread;


        /// <summary>
        /// One-shot timer started after each send. Each time it elapses it counts one timeout and
        /// resends the request named by _FuncCode.
        /// </summary>
        private System.Timers.Timer _FFH1TimeOutTimer;  //通讯处理超时Timer；

        /// <summary>
        /// Supplies the starting contents of every display list. InitDatas asks it once, during
        /// construction.
        /// </summary>
        private MyDataService myService;    //数据接口服务；

        //获取设备信息和标签信息属性值；
        private byte Address = 0x01;                //地址域;
        /// <summary>
        /// Modbus "read holding registers" code. It goes into byte 1 of every frame built by
        /// EncodingModbusReadDatas.
        /// </summary>
        private byte ReadFunctionCode = 0x03;       //读功能码;
        /// <summary>
        /// Modbus "write multiple registers" code. It goes into byte 1 of every frame built by
        /// EncodingModbusWriteDatas.
        /// </summary>
        private byte WriteFunctionCode = 0x10;      //写功能码;

        //以下两个参数控制全部读取的次数
        private int _ReadIndex = 0;
        /// <summary>
        /// True while a batch read runs. Each read handler signals the worker only while this is
        /// set, so a single-page read never moves _ReadIndex.
        /// </summary>
        private bool _ReadAllFlagStart = false;
        /// <summary>
        /// Set by the read worker when a batch finishes with status 0, and cleared when it finishes
        /// with any other status.
        /// </summary>
        public bool _LoadedAllDevDatas = false;



        /// <summary>
        /// The public block is read as 33 registers, at addresses 1 to 33, so the reply carries 66
        /// bytes. The register at address 1+k sits at payload byte 2k, so address 24 (0x18) is at
        /// byte 46 and address 33 is at byte 64.
        /// </summary>
        private ushort PublicInfoStartAddr = 0x0001;    //标签数量+循环时间参数起始地址;
        private ushort PublicInfoRegCount = 33;        //标签数量参数寄子存储器数量;
        /// <summary>
        /// The block write covers only addresses 1 to 23 (46 bytes). The enable flags at addresses
        /// 24 to 32 are written one at a time, and WriteErroParam writes address 33 on its own.
        /// </summary>
        private ushort WritePublicInfoRegCount = 23;
        /// <summary>
        /// Two registers at address 2000 (bytes 0x07 0xD0 in the frame) hold the two words decoded
        /// into MfgID and DeviceType.
        /// </summary>
        private ushort FFManufatureStartAddr = 2000;   //设备生产商参数起始地址;
        private ushort FFManufatureRegCount = 2;       //设备生产商参数寄子存储器数量;

        /// <summary>
        /// Each table has its own register block, and each entry takes four registers: mode,
        /// format, address and function word. A 32-register read therefore carries at most 8
        /// entries, 64 bytes in all.
        /// </summary>
        private ushort AnalogInputStartAddr = 5000;     //模拟量输入起始地址;
        private byte AnalogInputRegCount = 32;         //模拟量寄子存储器数量;

        private ushort AnalogOutputStartAddr = 6000;    //模拟量输出起始地址;
        private byte AnalogOutputRegCount = 32;        //模拟量输出寄子存储器数量;

        private ushort DigitalInputStartAddr = 7000;    //开关量输入起始地址;
        private byte DigitalInputRegCount = 32;        //开关量输入寄子存储器数量;

        private ushort DigitalOutputStartAddr = 8000;   //开关量输出起始地址;
        private byte DigitalOutputRegCount = 32;       //开关量输出寄子存储器数量;

        /// <summary>
        /// Forty registers hold at most ten four-register entries. The float, U32, U16 and U8
        /// tables all use this size.
        /// </summary>
        private ushort FloatDatasStartAddr = 9000;      //浮点数起始地址;
        private byte FloatDatasRegCount = 40;          //每40个字符串中分配10个浮点数，需40个寄子存储器;

        private ushort USIGN32DatasStartAddr = 10000;   //USIG3N2整形起始地址;
        private byte USIGN32DatasRegCount = 40;        //每40个字符串中分配10个USIGN32整形，需40个寄子存储器;

        private ushort USIGN16DatasStartAddr = 11000;   //USIGN16整形起始地址;
        private byte USIGN16DatasRegCount = 40;        //每40个字符串中分配10个USIGN16整形，需40个寄子存储器;

        private ushort USIGN8DatasStartAddr = 12000;    //USIGN8整形起始地址;
        private byte USIGN8DatasRegCount = 40;         //每40个字符串中分配10个USIGN8整形，需40个寄子存储器;

        /// <summary>
        /// Eight registers hold at most two four-register entries, 16 payload bytes.
        /// </summary>
        private ushort OctetStartAddr = 13000;  //八位字符串形起始地址;
        private byte OctetRegCount = 8;        //每8个字符串中分配1个八位字符串，需8个寄子存储器;

        //通讯协议类型码
        public int _ProtocolTypeCode = 0x0313;

        /// <summary>
        /// An AutoResetEvent lets one waiting worker pass per Set and then resets itself, so each
        /// Set on this event moves the batch read forward by exactly one request.
        /// </summary>
        private AutoResetEvent m_ReadAllThreadPause = new AutoResetEvent(false);
        private AutoResetEvent m_ReadAllThreadResume = new AutoResetEvent(false);
        private AutoResetEvent m_ReadAllThreadStop = new AutoResetEvent(false);
        /// <summary>
        /// Same one-signal-one-step rule for the batch write. Here a step ends only when the
        /// chained table write has been answered, skipped or failed.
        /// </summary>
        private AutoResetEvent m_WriteAllThreadPause = new AutoResetEvent(false);
        private AutoResetEvent m_WriteAllThreadResume = new AutoResetEvent(false);
        private AutoResetEvent m_WriteAllThreadStop = new AutoResetEvent(false);

        //以下两个参数控制全部写参数的次数
        private int _WriteIndex = 0;
        /// <summary>
        /// Tells the write replies, the zero-count shortcuts and the writes that fail before sending
        /// to wake the write-all worker. It is true from SetAllDeviceDatas until the worker's
        /// finish branch.
        /// </summary>
        private bool _WriteAllFlagStart = false;
        #endregion

        #region 通讯、Modbus设备处理函数定义

        #region 初始化设置函数
        /// <summary>
        /// FFH1处理类构造函数
        /// </summary>
        /// <param name="_Comm">通讯端口模块指针</param>
        public FFH1(SerialPortModel _Comm)
        {
            // The receive callback is registered before anything can be sent, so every frame from
            // this port arrives in RcvDatasHandleFunc.
            _CommSerial = _Comm;//获取通讯端口模块指针
            //注册获取数据事件函数到通讯端口类中
            _CommSerial.SetRcvDatasHandleCallbackFunc(new RcvDatasHandleCallback(this.RcvDatasHandleFunc));

            myService = new MyDataService();


            // The worker runs entry _ReadIndex and then increments the index, so position in this
            // array is the batch order. Eleven entries match the finish test _ReadIndex >= 11 and
            // the jump to 11 on errors. The public read at index 1 runs before the table reads,
            // which need its counts and flags.
            _ReadFunctionsDelegate = new ReadAllDatasDelegate[11];

            //批量读取，读设备数据之前先调用
            _ReadFunctionsDelegate[0] = new ReadAllDatasDelegate(this.ReadDeviceInfo);
            //其他参数的顺序不能改变，是与读、更新数据同步的
            _ReadFunctionsDelegate[1] = new ReadAllDatasDelegate(this.ReadPublicInfo);
            _ReadFunctionsDelegate[2] = new ReadAllDatasDelegate(this.ReadAnalogInputInfo);
            _ReadFunctionsDelegate[3] = new ReadAllDatasDelegate(this.ReadAnalogOutputInfo);
            _ReadFunctionsDelegate[4] = new ReadAllDatasDelegate(this.ReadDigitalInputInfo);
            _ReadFunctionsDelegate[5] = new ReadAllDatasDelegate(this.ReadDigitalOutputInfo);
            _ReadFunctionsDelegate[6] = new ReadAllDatasDelegate(this.ReadFloatDatasInfo);
            _ReadFunctionsDelegate[7] = new ReadAllDatasDelegate(this.ReadUSIGN32DatasInfo);
            _ReadFunctionsDelegate[8] = new ReadAllDatasDelegate(this.ReadUSIGN16DatasInfo);
            _ReadFunctionsDelegate[9] = new ReadAllDatasDelegate(this.ReadUSIGN8DatasInfo);
            _ReadFunctionsDelegate[10] = new ReadAllDatasDelegate(this.ReadOctetInfo);

            // Ten write steps: first the public block, then one enable flag per table. Each of
            // these replies chains to a second write (address 33, or that table's entries), so a
            // step costs two exchanges. The size 10 matches the finish test _WriteIndex >= 10.
            _WriteAllDatasDelegate = new WriteAllDatasDelegate[10];
            _WriteAllDatasDelegate[0] = new WriteAllDatasDelegate(this.WritePublicInfo);
            _WriteAllDatasDelegate[1] = new WriteAllDatasDelegate(this.WriteAIIsChecked);
            _WriteAllDatasDelegate[2] = new WriteAllDatasDelegate(this.WriteAOIsChecked);
            _WriteAllDatasDelegate[3] = new WriteAllDatasDelegate(this.WriteDIIsChecked);
            _WriteAllDatasDelegate[4] = new WriteAllDatasDelegate(this.WriteDOIsChecked);
            _WriteAllDatasDelegate[5] = new WriteAllDatasDelegate(this.WriteFLOATIsChecked);
            _WriteAllDatasDelegate[6] = new WriteAllDatasDelegate(this.WriteUNSIGN32IsChecked);
            _WriteAllDatasDelegate[7] = new WriteAllDatasDelegate(this.WriteUNSIGN16IsChecked);
            _WriteAllDatasDelegate[8] = new WriteAllDatasDelegate(this.WriteUNSIGN8IsChecked);
            _WriteAllDatasDelegate[9] = new WriteAllDatasDelegate(this.WriteOCTETIsChecked);

            //数据字典实例化
            InitDatas();

            // The timer is created disabled; StartTimer turns it on after each send.
            _FFH1TimeOutTimer = new System.Timers.Timer();
            _FFH1TimeOutTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.FFH1Timer_Elapsed);
            // One second per attempt. With three attempts in all, a silent device is reported
            // about three seconds after the first send, plus the 100 ms pauses before each resend.
            _FFH1TimeOutTimer.Interval = 1000;
            _FFH1TimeOutTimer.Enabled = false;
            // With AutoReset off, each start yields at most one Elapsed. The handler stops the
            // timer, and only a resend starts it again.
            _FFH1TimeOutTimer.AutoReset = false;

            // Starts empty; the online and manufacturer reply handlers fill in its fields.
            _DevInfo = new DeviceInfo();
        }
        #endregion

        #region 获取或设置当前页面对象信息
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public bool GetAllDatas()
        {
            // Does no work and always reports true.
            return true;
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <returns></returns>
        public bool SetAllDatas()
        {
            // Also a no-op that always returns true; batch writing goes through SetAllDeviceDatas.
            return true;
        }

        /// <summary>
        /// 记录错误Log型日志
        /// </summary>
        /// <param name="ex"></param>
        protected void WriteExceptionLog(Exception ex)
        {
            // Joins the message, Data, stack trace and source into one text block and writes it
            // under the port name. Any failure while logging is swallowed, so the error paths that
            // call this never throw from here.
            try
            {
                //创建错误Log文件对象
                string str = "UnhandledException:\n";
                str = str + "Message: \n" + ex.Message
                 + "\n\n"
                 + "Data: \n" + ex.Data
                 + "\n\n"
                 + "Call Stack: \n" + ex.StackTrace
                 + "\n\n"
                 + "Source: \n" + ex.Source;

                //将错误日志记录到创建的Log文件中
                m_LogToFile.Writelog(_CommSerial.PortName, string.Format("{0}\t{1}", _CommSerial.PortName,str));
            }
            catch (Exception e)
            {
                //记录错误日志失败则不作任何处理,避免产生新错误；
            }
        }
        #endregion

        #region 数据显示表初始化
        private void InitDatas()
        {
            // Loads every list once, at construction. Only SystemException is caught, and a
            // failure part-way leaves the later lists unassigned.
            try
            {
                InitPublicDatasInfo(myService);          //初始化公共信息数据列表；
                InitAnalogInputInfoList(myService);      //初始化模拟量输入标签数据列表；
                InitAnalogOutputInfoList(myService);     //初始化模拟量输出标签数据列表；
                InitDigitalInputInfoList(myService);     //初始化开关量输入标签数据列表；
                InitDigitalOutputInfoList(myService);    //初始化开关量输出标签数据列表；
                InitFloatInfoList(myService);            //初始化浮点数标签数据列表；
                InitUNSIGN32InfoList(myService);         //初始化UNSIGN32整形标签数据列表；
                InitUNSIGN16InfoList(myService);         //初始化UNSIGN16整形标签数据列表；
                InitUNSIGN8InfoList(myService);          //初始化UNSIGN8整形标签数据列表；
                InittOctetStrInfoList(myService);        //初始化八位字符串标签数据列表；
                // _IsCheckedList starts empty and is filled only by a public-info reply. The table
                // handlers index into it, so each of them needs that reply first.
                InitIsCheckedList();
            }
            catch (SystemException e)
            {
                MessageBox.Show("初始化数据失败！！！！！！！！！！");
                WriteExceptionLog(e);
            }
        }

        private void InitIsCheckedList()
        {
            _IsCheckedList = new List<ushort>();
        }

        /// <summary>
        /// 初始化公共信息列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitPublicDatasInfo(MyDataService myService)
        {
            // The returned list is stored as the page's list. The reply handlers write decoded
            // values into its entries, and the write methods read the user's edits back from them.
            _PublicInfoList = myService.GetDgInfo1List();
           
        }

        /// <summary>
        /// 初始化模拟量输入标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitAnalogInputInfoList(MyDataService myService)
        {
            // Entry 0 of each table list carries the table-wide enable flag and serves as the
            // template when that flag is set.
            _AnalogInputInfoList = myService.GetAnalogInputInitDatas();
        }

        /// <summary>
        /// 初始化模拟量输出标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitAnalogOutputInfoList(MyDataService myService)
        {
            _AnalogOutputInfoList = myService.GetAnalogOutputInitDatas();
        }

        /// <summary>
        /// 初始化开关量输入标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitDigitalInputInfoList(MyDataService myService)
        {
            _DigitalInputInfoList = myService.GetDigitalInputInitDatas();
        }

        /// <summary>
        /// 初始化开关量输出标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitDigitalOutputInfoList(MyDataService myService)
        {
            _DigitalOutputInfoList = myService.GetDigitalOutputInitDatas();
        }
        /// <summary>
        /// 初始化浮点数标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitFloatInfoList(MyDataService myService)
        {
            _FloatDatasInfoList = myService.GetFloatInitDatas();
        }

        /// <summary>
        /// 初始化USIGN32整数标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitUNSIGN32InfoList(MyDataService myService)
        {
            _USIGN32DatasInfoList = myService.GetUNSIGN32InitDatas();
        }

        /// <summary>
        /// 初始化USIGN16整数标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitUNSIGN16InfoList(MyDataService myService)
        {
            _USIGN16DatasInfoList = myService.GetUNSIGN16InitDatas();
        }

        /// <summary>
        /// 初始化USIGN8整数标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InitUNSIGN8InfoList(MyDataService myService)
        {
            _USIGN8DatasInfoList = myService.GetUNSIGN8InitDatas();
        }

        /// <summary>
        /// 初始八位字符串标签信息数据列表
        /// </summary>
        /// <param name="myService"></param>
        private void InittOctetStrInfoList(MyDataService myService)
        {
            _OctetInfoList = myService.GetOctetStrInitDatas();
        }

        #endregion
        #region 获取各标签页面数据
        /// <summary>
        /// 公共信息
        /// </summary>
        /// <returns></returns>
        public List<DgInfo1> GetPublicInfoList()
        {
            // Each getter returns the field itself, so a page holds the same list objects that
            // later replies update.
            return _PublicInfoList;
        }

        /// <summary>
        /// 获取模拟量输入
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogInputInfoList()
        {
            return _AnalogInputInfoList;
        }

        /// <summary>
        /// 获取模拟量输出
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogOutputInfoList()
        {
            return _AnalogOutputInfoList;
        }

        /// <summary>
        /// 获取开关量输入
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalInputInfoList()
        {
            return _DigitalInputInfoList;
        }

        /// <summary>
        /// 获取开关量输出
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalOutputInfoList()
        {
            return _DigitalOutputInfoList;
        }
        /// <summary>
        /// 获取浮点数
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetFloatDatasInfoList()
        {
            return _FloatDatasInfoList;
        }
        /// <summary>
        /// 获取USIGN32整形
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN32DatasInfoList()
        {
            return _USIGN32DatasInfoList;
        }
        /// <summary>
        /// 获取USIGN16整形
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN16DatasInfoList()
        {
            return _USIGN16DatasInfoList;
        }
        /// <summary>
        /// 获取USIGN8整形
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN8DatasInfoList()
        {
            return _USIGN8DatasInfoList;
        }

        /// <summary>
        /// 获取8位字符串
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetOctetDatasInfoList()
        {
            return _OctetInfoList;
        }

        /// <summary>
        ///  是否是否启用列表初始化表格赋值判断（入口函数）
        ///  写新标签页面时要在此函数直接添加
        /// </summary>
        public bool SetCurrentPageDatas(int pageIndex)
        {
            // Only the first frame for a page is sent here: its enable flag, or the public block
            // for the public page. The rest follows by chaining in DecodingModbusDatas, where a
            // flag reply triggers the table write and the public-block reply triggers
            // WriteErroParam. An unknown page index sends nothing.
            switch (pageIndex)
            {
                case PageIndex.PUBLIC:
                    WritePublicInfo();
                    break;

                case PageIndex.ANALOG_INPUT:
                    WriteAIIsChecked();
                    break;

                case PageIndex.ANALOG_OUTPUT:
                    WriteAOIsChecked();
                    break;

                case PageIndex.DIGITAL_INPUT:
                    WriteDIIsChecked();
                    break;

                case PageIndex.DIGITAL_OUTPUT:
                    WriteDOIsChecked();
                    break;

                case PageIndex.FLOATSETTING:
                    WriteFLOATIsChecked();
                    break;

                case PageIndex.U32INTUNITS:
                    WriteUNSIGN32IsChecked();
                    break;

                case PageIndex.U16INTUNITS:
                    WriteUNSIGN16IsChecked();
                    break;

                case PageIndex.U8INTUNITS:
                    WriteUNSIGN8IsChecked();
                    break;

                case PageIndex.OCTETSTRUNITS:
                    WriteOCTETIsChecked();
                    break;

                default:
                    break;

            }
            // Always true; the outcome comes back later through the state callback.
            return true;
        }
        #endregion

        #region 将调用各数据处理模块的函数注册到数据处理类---公共接口
        /// <summary>
        /// 注册设备信息显示委托函数
        /// </summary>
        public void GetDeviceInfoDatasCallbackFunc(DeviceInfoleCallback deviceInfoleCallback)
        {
            try
            {
                // A null argument is ignored, so an earlier registration stays in place.
                if (deviceInfoleCallback != null)
                {
                    _DeviceInfoleCallback = deviceInfoleCallback;
                }
            }
            catch (System.Exception e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 注册标签模块更新当前显示数据委托
        /// </summary>
        /// <param name="updateDatasDispCallback">传入更新数据函数地址</param>
        public void UpdateDatasDispCallbackFunc(UpdateDatasDispCallback updateDatasDispCallback)
        {
            try
            {
                // A null argument is ignored here as well; the replies check for null before each
                // refresh.
                if (updateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback = updateDatasDispCallback;
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }

        }
        #endregion

        #region 通讯状态显示和接收数据处理函数
        /// <summary>
        /// 注册函数到颜色显示模块
        /// </summary>
        /// <param name="stateInfoleCallback">传入颜色显示模块中的函数</param>
        public void StateInfoleCallbackFunc(StateInfoleCallback stateInfoleCallback)
        {
            try
            {
                // Stored as given, without a null check.
                _StateInfoleCallback = stateInfoleCallback;
            }
            catch(Exception e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 接收数据处理函数
        /// </summary>
        /// <param name="funccode"></param>
        /// <param name="rcvDatas"></param>
        /// <param name="portState"></param>
        public void RcvDatasHandleFunc(byte funccode, byte[] rcvDatas, bool portState)
        {
            try
            {
                // A null frame from the port module stores status 7 and ends any running batch,
                // which then reports that code. It reports 7 against _FuncCode, the last request
                // sent, and returns before the retry count and timer are touched.
                if (rcvDatas == null)//处理函数中未接收到数据
                {
                    m_LogToFile.Writelog("接收数组为空\t\n");
                    _StatusCode = 7;
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 11;
                        m_ReadAllThreadPause.Set(); 
                    }

                    if(_WriteAllFlagStart)
                    {
                        _WriteIndex = 10;
                        m_WriteAllThreadPause.Set(); 
                    }

                    _StateInfoleCallback(_FuncCode, 7, _CommSerial.PortName);

                    return;
                }
                // Any real frame, good or bad, ends the current attempt. The retry count is
                // cleared and the timer stopped, so no resend fires after a reply.
                _TimeOutCount = 0;
                StopTimer();
                    // Always true at this point, because a null frame returned above.
                    if (rcvDatas != null)
                    {
                        // A false portState means the port reported a fault. Status 7 is reported
                        // under the code that came with the frame, and any running batch is ended
                        // the same way as for a null frame.
                        if (!portState)//判断是否异常
                        {
                            _StatusCode = 7;
                            MessageBox.Show(App.Source.LangText["Msg_SerialDisconnected"]);
                            _StateInfoleCallback(funccode, _StatusCode, _CommSerial.PortName);

                            if (_ReadAllFlagStart)
                            {
                                _ReadIndex = 11;
                                m_ReadAllThreadPause.Set(); 
                            }
                            if(_WriteAllFlagStart)
                            {
                                _WriteIndex = 10;
                                m_WriteAllThreadPause.Set(); 
                            }
                            return; 
                        }
                        // Only a frame from a healthy port reaches decoding, and decoding sets the
                        // status and triggers any chained write.
                        DecodingModbusDatas(funccode, rcvDatas);
                    }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        #endregion

        /// <summary>
        /// 批量读所有设备数据
        /// </summary>
        private void ReadAllDoWork()
        {
            
            // Blocks until a reply handler, a timeout or an error path signals. Each wake runs at
            // most one request, so the batch sends one read per signal.
            while (m_ReadAllThreadPause.WaitOne())
            {
                try
                {
                    // Reached after all 11 steps, or when an error path has jumped the index to
                    // 11. The index is rewound and the flag cleared before reporting, so a later
                    // GetAllDeviceDatas starts again at step 0. The outcome is taken from
                    // _StatusCode as left by the last reply, decode error, timeout or failed send.
                    if (_ReadIndex >= 11)
                    {                             
                        _ReadIndex = 0;
                        _ReadAllFlagStart = false;
                        _StateInfoleCallback(60, _StatusCode, _CommSerial.PortName);
                        // Only a clean final status marks all device data as loaded.
                        if (_StatusCode == 0)
                        {
                            _LoadedAllDevDatas = true;
                        }
                        else
                        {
                            _LoadedAllDevDatas = false;
                        }
                    }
                    else
                    {
                        // The index is raised right after the send and before the reply, so the
                        // reply's signal runs the following entry. For example, index 2 sends the
                        // analog-input read and becomes 3; that reply signals, and entry 3 sends
                        // the analog-output read.
                        _ReadFunctionsDelegate[_ReadIndex]();
                        _ReadIndex = _ReadIndex + 1;
                    }
                }
                catch (SystemException e)
                {
                    // After an exception the event is set again, so the loop runs once more
                    // without waiting for another signal.
                    MessageBox.Show(App.Source.LangText["Msg_GetAllDataError"]);
                    m_ReadAllThreadPause.Set();
                    WriteExceptionLog(e);
                }

                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 批量写所有设备数据
        /// </summary>
        private void WriteAllDoWork()
        {
            // Steps through the ten write entries the same way the read worker steps through its
            // reads. The worker is woken again only when the chained second write is answered, is
            // skipped for zero entries, or fails before sending.
            while(m_WriteAllThreadPause.WaitOne())
            {
                try
                {
                    if (_WriteIndex >= 10)
                    {
                        _WriteIndex = 0;
                        _WriteAllFlagStart = false;
                        // Code 61 marks the end of a batch write and carries the status left by
                        // the last exchange. Resetting the index makes the next SetAllDeviceDatas
                        // start again with the public block.
                        _StateInfoleCallback(61, _StatusCode, _CommSerial.PortName);
                    }
                    else
                    {
                        _WriteAllDatasDelegate[_WriteIndex]();
                        _WriteIndex = _WriteIndex + 1;
                    }
                }
                catch (SystemException e)
                {
                    // Unlike the read worker, this catch does not signal again, so the worker
                    // waits for the next reply, timeout or error path.
                    MessageBox.Show(App.Source.LangText["Msg_DownloadAllDataError"]);
                    WriteExceptionLog(e);
                }

                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A write that fails before sending gets no reply, so it stores the failure here and ends
        /// a running write-all itself.
        /// </summary>
        private void EndWriteAllBeforeSend()
        {
            // Jumping the index to 10 makes the next pass of the write worker take its finish
            // branch and report code 61 with this status.
            _StatusCode = (byte)SerialPortOper.StatusCode.E_UNKNOWN;
            if (_WriteAllFlagStart)
            {
                _WriteIndex = 10;
                m_WriteAllThreadPause.Set();
            }
        }

        #region 获取和设置Modbus设备信息、标签信息函数

        /// <summary>
        ///  依次读设备数据（调用上述读设备数据的函数）
        /// </summary>
        /// <returns></returns>
        public bool GetAllDeviceDatas()
        {
            //多线程完成读所有从设备数据

            try
            {
                // The worker thread is started once and kept; later calls only raise the flag and
                // signal.
                if (ReadAllWorkerThread == null)
                {
                    ReadAllWorkerThread = new System.Threading.Thread(new System.Threading.ThreadStart(ReadAllDoWork));
                    ReadAllWorkerThread.IsBackground = true;
                    ReadAllWorkerThread.Start();
                }
                // The flag is raised before the signal, so the handler of the first reply already
                // sees it and signals the next step.
                _ReadAllFlagStart = true;                
                m_ReadAllThreadPause.Set();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }

            // Always false; completion arrives later through the state callback under code 60.
            return false;
        }
        /// <summary>
        ///  依次写设备数据（调用上述写从设备数据的函数）
        /// </summary>
        /// <returns></returns>
        public bool SetAllDeviceDatas()
        {
            try
            {
                // The write worker is started once and kept, like the read worker.
                if (WriteAllWorkerThread == null)
                {
                    WriteAllWorkerThread = new System.Threading.Thread(new System.Threading.ThreadStart(WriteAllDoWork));
                    WriteAllWorkerThread.IsBackground = true;
                    WriteAllWorkerThread.Start();
                }
                // The flag is raised before the signal, so the reply to the first write already
                // sees it and keeps the chain moving.
                _WriteAllFlagStart = true;
                m_WriteAllThreadPause.Set();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
            
            // Always false; completion arrives later through the state callback under code 61.
            return false;
            
        }

        /// <summary>
        /// 启动通讯超时定时器
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (_FFH1TimeOutTimer != null)
                {
                    // Each send starts a fresh one-second wait. A reply stops it in
                    // RcvDatasHandleFunc, and a timeout stops it in FFH1Timer_Elapsed.
                    _FFH1TimeOutTimer.Enabled = true;
                    _FFH1TimeOutTimer.Start();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 关闭通讯超时定时器
        /// </summary>
        public void StopTimer()
        {
            try
            {
                if (_FFH1TimeOutTimer != null)
                {
                    _FFH1TimeOutTimer.Stop();
                    _FFH1TimeOutTimer.Enabled = false;
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 通讯超时定时器事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FFH1Timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                if (_FFH1TimeOutTimer != null)
                {
                    // Counts this timeout and stops the timer. Only the resend below starts it
                    // again.
                    _TimeOutCount++;
                    StopTimer();
                    // Trace: the first send times out (count 1) and is resent; that resend times
                    // out (count 2) and is sent again; the third timeout (count 3) gives up. A
                    // request therefore gets three attempts in all.
                    if (_TimeOutCount >= 3)
                    {
                        _TimeOutCount = 0;
                        // Status 6 is reported under the request that went unanswered, and any
                        // running batch is sent to its finish branch so its worker reports the
                        // failure too.
                        _StatusCode = 6;
                        _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                        if (_ReadAllFlagStart)
                        {
                            _ReadIndex = 11;//用于结束批量读取数据任务
                            m_ReadAllThreadPause.Set();
                        }

                        if (_WriteAllFlagStart)
                        {
                            _WriteIndex = 10;
                            m_WriteAllThreadPause.Set();
                        }
                        return;
                    }
                    // A resend rebuilds the request. Reads rebuild the same frame, while writes
                    // take the lists as they are at that moment. Each resend method stores
                    // _FuncCode again and restarts the timer, and the count keeps rising until a
                    // reply clears it.
                    switch (_FuncCode)
                    {
                        // These codes name actions rather than frames, so there is nothing to
                        // resend and the timer stays off.
                        case FUNCCODE.ALLDATAS_READ_START:        //全部读取开始
                        case FUNCCODE.ALLDATAS_WRITE_START:       //全部写入开始
                        case FUNCCODE.UPDATE_PAGE:                //刷新设备页面
                        case FUNCCODE.ALLDATAS_WRITERESULT_DISP:
                            break;

                        case FUNCCODE.QUERY_ONLINE:
                            RequestOnline();
                            break;

                        case FUNCCODE.DEVICE_INFO:              //设备信息
                            // Resending a batch step leaves _ReadIndex alone, so the batch moves
                            // on from the reply to the resend.
                            ReadDeviceInfo();
                            break;

                        case FUNCCODE.PUBLIC_INFO_READ:         //公共信息读
                            ReadPublicInfo();
                            break;

                        case FUNCCODE.ANALOG_INPUT_INFO_READ:  //模拟量输入设置
                            ReadAnalogInputInfo();
                            break;

                        case FUNCCODE.ANALOG_OUTPUT_INFO_READ: //模拟量输出设置
                            ReadAnalogOutputInfo();
                            break;

                        case FUNCCODE.DIGITAL_INPUT_INFO_READ: //开关量输入设置
                            ReadDigitalInputInfo();
                            break;

                        case FUNCCODE.DIGITAL_OUTPUT_INFO_READ://开关量输出设置
                            ReadDigitalOutputInfo();
                            break;

                        case FUNCCODE.FLOATSETTING_INFO_READ:  //浮点数标签设置
                            ReadFloatDatasInfo();
                            break;

                        case FUNCCODE.USIGN32_INFO_READ:  //USIGN32
                            ReadUSIGN32DatasInfo();
                            break;

                        case FUNCCODE.USIGN16_INFO_READ:  //USIGN16
                            ReadUSIGN16DatasInfo();
                            break;

                        case FUNCCODE.USIGN8_INFO_READ:  //USIGN8
                            ReadUSIGN8DatasInfo();
                            break;

                        case FUNCCODE.OCTETSTR_INFO_READ:  //八位串标签信息设置
                            ReadOctetInfo();
                            break;

                        case FUNCCODE.PUBLIC_INFO_WRITE://公共
                            WritePublicInfo();
                            break;

                        case FUNCCODE.WRITE_ERRO_PARAM:
                            // The single-register write at address 33 is resent on its own; its
                            // reply still wakes a running write-all.
                            WriteErroParam();
                            break;

                        case FUNCCODE.ANALOG_INPUT_INFO_WRITE://模拟量输入
                            // A timed-out table write is resent directly, without first resending
                            // its enable flag.
                            WriteAnalogInputInfo();
                            break;

                        case FUNCCODE.ANALOG_OUPUT_INFO_WRITE://模拟量输出
                            WriteAnalogOutputInfo();
                            break;

                        case FUNCCODE.DIGITAL_INPUT_INFO_WRITE://开关量输入
                            WriteDigitalInputInfo();
                            break;

                        case FUNCCODE.DIGITAL_OUTPUT_INFO_WRITE://开关量输出
                            WriteDigitalOutputInfo();
                            break;

                        case FUNCCODE.FLOATSETTING_INFO_WRITE://浮点数
                            WriteFloatDatasInfo();
                            break;

                        case FUNCCODE.USIGN32_INFO_WRITE:     //USIGN32整型
                            WriteUSIGN32DatasInfo();
                            break;
                        case FUNCCODE.USIGN16_INFO_WRITE:     //USIGN16整型
                            WriteUSIGN16DatasInfo();
                            break;
                        case FUNCCODE.USIGN8_INFO_WRITE:  //USIGN8整型
                            WriteUSIGN8DatasInfo();
                            break;
                        case FUNCCODE.OCTETSTR_INFO_WRITE: //八位字符串
                            WriteOctetInfo();
                            break;

                        case FUNCCODE.AI_ISCHECKED_WRITE: //模拟量输入启用列表状态
                            // An enable-flag write is resent on its own, and its reply again
                            // triggers the table write through DecodingModbusDatas.
                            WriteAIIsChecked();
                            break;
                        case FUNCCODE.AO_ISCHECKED_WRITE: //模拟量输出启用列表状态
                            WriteAOIsChecked();
                            break;
                        case FUNCCODE.DI_ISCHECKED_WRITE: //开关量输入启用列表状态
                            WriteDIIsChecked();
                            break;
                        case FUNCCODE.DO_ISCHECKED_WRITE: //开关量输出启用列表状态
                            WriteDOIsChecked();
                            break;
                        case FUNCCODE.FLOAT_ISCHECKED_WRITE: //FLOAT启用列表状态
                            WriteFLOATIsChecked();
                            break;
                        case FUNCCODE.UNSIGN32_ISCHECKED_WRITE:  //UNSIGN32启用列表状态
                            WriteUNSIGN32IsChecked();
                            break;
                        case FUNCCODE.UNSIGN16_ISCHECKED_WRITE:  //UNSIGN16启用列表状态
                            WriteUNSIGN16IsChecked();
                            break;
                        case FUNCCODE.UNSIGN8_ISCHECKED_WRITE:  //UNSIGN8启用列表状态
                            WriteUNSIGN8IsChecked();
                            break;
                        case FUNCCODE.OCTET_ISCHECKED_WRITE:    //OCTSTR启用列表状态
                            WriteOCTETIsChecked();
                            break;

                        default:
                            break;
                    
                    }
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 请求设备协议类型数据指令；
        /// </summary>
        /// <returns></returns>
        public bool RequestOnline()
        {

            try
            {
                // The code is stored before building the frame, so a timeout resends this request.
                _FuncCode = FUNCCODE.QUERY_ONLINE;

                //组包
                byte[] dataPackage = EncodingModbusReadDatas(0, 1);

                // Reads one register at address 0. The timer starts only if the port accepted the
                // frame, so a refused send gets no timeout and no retry.
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.QUERY_ONLINE))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);

            }
            // Always true, whatever the send result was.
            return true;
        }

        /// <summary>
        /// 读设备信息，不需要等待超时
        /// </summary>
        public void ReadDeviceInfo()
        {
            try
            {

                _FuncCode = FUNCCODE.DEVICE_INFO;

                //封包数据发包数据
                ushort startAddr = FFManufatureStartAddr;

                // Two registers from address 2000: frame 01 03 07 D0 00 02 followed by the CRC.
                byte[] dataPackage = EncodingModbusReadDatas(startAddr, FFManufatureRegCount);

                // Here the send result is not checked, so the timer starts even after a refused
                // send, and the timeout path then retries it.
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DEVICE_INFO);

                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 读公共消息
        /// </summary>
        public void ReadPublicInfo()
        {
            try
            {
                // Frame 01 03 00 01 00 21 followed by the CRC: 33 registers starting at address 1.
                byte[] dataPackage = EncodingModbusReadDatas(PublicInfoStartAddr, PublicInfoRegCount);

                // A 100 ms pause before the send, as every read and write here has.
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.PUBLIC_INFO_READ;

                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.PUBLIC_INFO_READ);

                // As in ReadDeviceInfo, the timer starts whether or not the send succeeded.
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 读模拟量输入设置信息
        /// </summary>
        public void ReadAnalogInputInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.ANALOG_INPUT_INFO_READ;

                // Frame 01 03 13 88 00 20 followed by the CRC: 32 registers starting at address
                // 5000.
                byte[] dataPackage = EncodingModbusReadDatas(AnalogInputStartAddr, AnalogInputRegCount);

                System.Threading.Thread.Sleep(100);
                // From here on, each read starts the timer only when the port accepts the frame.
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.ANALOG_INPUT_INFO_READ))
                {
                    StartTimer();
                }

            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 读模拟量输出设置信息
        /// </summary>
        public void ReadAnalogOutputInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.ANALOG_OUTPUT_INFO_READ;

                // Frame 01 03 17 70 00 20 followed by the CRC: 32 registers starting at address
                // 6000.
                byte[] dataPackage = EncodingModbusReadDatas(AnalogOutputStartAddr, AnalogOutputRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.ANALOG_OUTPUT_INFO_READ))
                {
                    StartTimer();
                }

            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 读开关量输入设置信息
        /// </summary>
        public void ReadDigitalInputInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.DIGITAL_INPUT_INFO_READ;

                // Frame 01 03 1B 58 00 20 followed by the CRC: 32 registers starting at address
                // 7000.
                byte[] dataPackage = EncodingModbusReadDatas(DigitalInputStartAddr, DigitalInputRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DIGITAL_INPUT_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 读开关量输出设置信息
        /// </summary>
        public void ReadDigitalOutputInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.DIGITAL_OUTPUT_INFO_READ;

                // Frame 01 03 1F 40 00 20 followed by the CRC: 32 registers starting at address
                // 8000.
                byte[] dataPackage = EncodingModbusReadDatas(DigitalOutputStartAddr, DigitalOutputRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DIGITAL_OUTPUT_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        ///  读浮点数标签数据
        /// </summary>
        public void ReadFloatDatasInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.FLOATSETTING_INFO_READ;

                // Frame 01 03 23 28 00 28 followed by the CRC: 40 registers starting at address
                // 9000.
                byte[] dataPackage = EncodingModbusReadDatas(FloatDatasStartAddr, FloatDatasRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.FLOATSETTING_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        ///  读USIGN32整型
        /// </summary>
        public void ReadUSIGN32DatasInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.USIGN32_INFO_READ;

                // Frame 01 03 27 10 00 28 followed by the CRC: 40 registers starting at address
                // 10000.
                byte[] dataPackage = EncodingModbusReadDatas(USIGN32DatasStartAddr, USIGN32DatasRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN32_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        ///  读USIGN16整型
        /// </summary>
        public void ReadUSIGN16DatasInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.USIGN16_INFO_READ;

                // Frame 01 03 2A F8 00 28 followed by the CRC: 40 registers starting at address
                // 11000.
                byte[] dataPackage = EncodingModbusReadDatas(USIGN16DatasStartAddr, USIGN16DatasRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN16_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        ///  读USIGN8整型
        /// </summary>
        public void ReadUSIGN8DatasInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.USIGN8_INFO_READ;

                // Frame 01 03 2E E0 00 28 followed by the CRC: 40 registers starting at address
                // 12000.
                byte[] dataPackage = EncodingModbusReadDatas(USIGN8DatasStartAddr, USIGN8DatasRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN8_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        ///  读八位子字符串数据
        /// </summary>
        public void ReadOctetInfo()
        {
            try
            {
                _FuncCode = FUNCCODE.OCTETSTR_INFO_READ;

                // Frame 01 03 32 C8 00 08 followed by the CRC: 8 registers starting at address
                // 13000, the last read of a batch.
                byte[] dataPackage = EncodingModbusReadDatas(OctetStartAddr, OctetRegCount);

                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(dataPackage, FUNCCODE.OCTETSTR_INFO_READ))
                {
                    StartTimer();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 处理请求设备协议类型数据
        /// </summary>
        /// <returns></returns>
        private bool HandleRqtOnlineDatas(byte[] datas)
        {
            try
            {
                // The first payload word is read in host order and byte-swapped to the register's
                // big-endian value. On a little-endian host, bytes 03 13 give 0x1303 from
                // BitConverter and 0x0313 after ReverseBytes.
                int code = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                // A value with no matching Protocol member still casts, and ToString then gives
                // its number.
                Protocol protocol = (Protocol)code;
                _ProtocolTypeCode = code;
                _DevInfo.ProtocolType = protocol.ToString();
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
                return false;
            }
            // Returns false on success too, and the caller ignores the result. It does not signal
            // the read worker, because this request is not a batch step.
            return false;
        }

        /// <summary>
        ///  处理读设备信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtMftDatas(byte[] datas)
        {
            try
            {
                //制造商信息
                _DevInfo.MfgID = "0x" + (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16)).PadLeft(4, '0');
                // Each word is byte-swapped and printed as lowercase hex padded to four digits, so
                // payload bytes 01 E6 give "0x01e6".
                _DevInfo.DeviceType = "0x" + (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16)).PadLeft(4, '0');
                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.DEVICE, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
                return false;
            }
            // The next batch step runs only after the device tab has been refreshed.
            if (_ReadAllFlagStart)
            {
                m_ReadAllThreadPause.Set();
            }
            return false;
        }


        /// <summary>
        /// 处理读标公共信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtPublicDatas(byte[] datas)
        {
            try
            {
                // Clearing first means the nine flags added below sit at indices 0 to 8 in payload
                // order, whatever an earlier reply left.
                _IsCheckedList.Clear();//清空启用列表列表
                ushort temp = BitConverter.ToUInt16(datas, 0);
                // Registers 0 and 1 are joined as the high and low halves of one 32-bit value and
                // compared, as uppercase hex text, with the marker that WritePublicInfo writes for
                // selection 1. A match selects 1, and anything else selects 0.
                if ("0x" + (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)) << 16 | ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16)).ToUpper() == "0xFEDCCDEF") 
                {
                    _PublicInfoList[0].SelectedID = 1; //FF勾选
                }
                else
                {
                    _PublicInfoList[0].SelectedID = 0; //HART勾选
                }

                string strTag1;
                string strTag2;
                string strTag3;

                // Three words become one 12-digit uppercase hex tag, each padded to four digits.
                // Words 0x0011, 0x2233 and 0xAABB give "00112233AABB".
                strTag1 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4)), 16).PadLeft(4, '0');
                strTag2 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 6)), 16).PadLeft(4, '0');
                strTag3 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 8)), 16).PadLeft(4, '0');
                _PublicInfoList[1].Values = (strTag1 + strTag2 + strTag3).PadLeft(12, '0').ToUpper();

                // Entries 2 to 15 take the words at bytes 10 to 36 as selection indices. Entries 2
                // to 10 also serve as the entry counts of the nine tables, in read order, for both
                // decoding and writing.
                _PublicInfoList[2].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 10));
                _PublicInfoList[3].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 12));
                _PublicInfoList[4].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 14));
                _PublicInfoList[5].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 16));
                _PublicInfoList[6].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 18));
                _PublicInfoList[7].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 20));
                _PublicInfoList[8].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 22));
                _PublicInfoList[9].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 24));
                _PublicInfoList[10].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 26));
                _PublicInfoList[11].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 28));
                _PublicInfoList[12].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 30));
                _PublicInfoList[13].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 32));
                _PublicInfoList[14].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 34));
                _PublicInfoList[15].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 36));
                // Entries 16 and 18 get their word as decimal text; for example 0x01F4 gives
                // "500".
                _PublicInfoList[16].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 38)));
                _PublicInfoList[17].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 40));
                _PublicInfoList[18].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 42)));
                _PublicInfoList[19].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 44));
                // Entry 20 takes the last register (bytes 64 and 65, address 33), the register
                // WriteErroParam writes.
                _PublicInfoList[20].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 64));

                // Bytes 46 to 62 are addresses 0x18 to 0x20, the flags the Write…IsChecked methods
                // write. They are kept raw here, and each table handler turns its flag into entry
                // 0's IsChecked.
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 46)));//模拟量输入启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 48)));//模拟量输出启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 50)));//开关量输入启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 52)));//开关量输出启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 54)));//浮点数启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 56)));//USIGN32启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 58)));//USIGN16启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 60)));//USIGN8启用列表
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 62)));//OCTET启用列表
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.PUBLIC, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadPublicDataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                // Because this runs in finally, the batch moves on even when decoding throws, so
                // one bad reply does not stall a batch read.
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
            return false;
            
        }
        /// <summary>
        ///  解码功能码
        /// </summary>
        /// <param name="data"></param>
        private byte[] FunCodeDecode(ushort data)
        {
            byte[] FunCode = new byte[2];
            try
            {
                // Splits the low byte into two nibbles: [0] is the read code (bits 0 to 3) and [1]
                // is the write code (bits 4 to 7). For example 0x63 gives [0]=3 and [1]=6; bits
                // above 7 are dropped.
                FunCode[1] = (byte)((data & 0xF0) >> 4);
                FunCode[0] = (byte)(data & 0x0F);
            }
            catch(SystemException e)
            { 
                WriteExceptionLog(e);
            }
            return FunCode;
        }

        /// <summary>
        ///  处理读模拟量输入信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtAnalogInputInfo(byte[] datas)
        {
            try
            {
                // The entry count comes from public entry 2, and each entry takes 8 payload bytes.
                // With 32 registers read, up to 8 entries fit; a larger count reads past the
                // payload, throws and shows the error message, and the finally still advances a
                // batch.
                int datacount = _PublicInfoList[2].SelectedID;
                // Only entry 0 carries the table's enable flag, taken from the flag list of the
                // public reply.
                _AnalogInputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)AIIsCheckedIndex.AICHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _AnalogInputInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _AnalogInputInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    // The address register becomes decimal text, so 0x0064 gives "100".
                    _AnalogInputInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] fun = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    // Inputs keep only the read nibble. The write selection is set to -1, which
                    // EncodeFunCode treats as absent.
                    _AnalogInputInfoList[i].SelectReadFunCodeID = fun[0];
                    _AnalogInputInfoList[i].SelectWriteFunCodeID = -1;
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.AI, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
            return false;
        }
        /// <summary>
        ///  处理读模拟量输出信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtAnalogOutputInfo(byte[] datas)
        {
            try
            {
                // Same 8-byte entry layout as the analog inputs; the count comes from public entry
                // 3, up to 8 entries.
                int datacount = _PublicInfoList[3].SelectedID;
                _AnalogOutputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)AOIsCheckedIndex.AOCHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _AnalogOutputInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _AnalogOutputInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _AnalogOutputInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] fun = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    // Outputs keep only the write nibble, with the read selection set to -1.
                    _AnalogOutputInfoList[i].SelectReadFunCodeID = -1;
                    _AnalogOutputInfoList[i].SelectWriteFunCodeID = fun[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.AO, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadAODataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;
        }
        /// <summary>
        ///  处理读开关量输入信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtDigitalInputInfo(byte[] datas)
        {
            try
            {
                // The count comes from public entry 4; the layout and the 8-entry limit match the
                // analog tables.
                int datacount = _PublicInfoList[4].SelectedID;
                _DigitalInputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)DIIsCheckedIndex.DICHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _DigitalInputInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _DigitalInputInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _DigitalInputInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] fun = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    // Digital inputs keep only the read nibble, like the analog inputs.
                    _DigitalInputInfoList[i].SelectReadFunCodeID = fun[0];
                    _DigitalInputInfoList[i].SelectWriteFunCodeID = -1;
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.DI, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadDIDataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;
        }
        /// <summary>
        ///  处理读开关量输出信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtDigitalOutputInfo(byte[] datas)
        {
            try
            {
                // The count comes from public entry 5; digital outputs keep only the write nibble
                // below.
                int datacount = _PublicInfoList[5].SelectedID;
                _DigitalOutputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)DOIsCheckedIndex.DOCHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _DigitalOutputInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _DigitalOutputInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _DigitalOutputInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] fun = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _DigitalOutputInfoList[i].SelectReadFunCodeID = -1;
                    _DigitalOutputInfoList[i].SelectWriteFunCodeID = fun[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.DO, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadDODataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;
        }
        /// <summary>
        ///  处理浮点数标签信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtFloatInfo(byte[] datas)
        {
            try
            {
                // The count comes from public entry 6. The 40-register reply holds up to 10
                // entries, and float entries keep both nibbles.
                int datacount = _PublicInfoList[6].SelectedID;
                _FloatDatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)FLOATIsCheckedIndex.FLOATCHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _FloatDatasInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _FloatDatasInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _FloatDatasInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] funcode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _FloatDatasInfoList[i].SelectReadFunCodeID = funcode[0];
                    _FloatDatasInfoList[i].SelectWriteFunCodeID = funcode[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.FLOATSETTING, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadFloatDataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
            return false;
        }
        /// <summary>
        ///  处理USIGN整型信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN32Info(byte[] datas)
        {
            try
            {
                // The count comes from public entry 7, with up to 10 entries in the 40-register
                // reply.
                int datacount = _PublicInfoList[7].SelectedID;
                _USIGN32DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)UNSIGN32IsCheckedIndex.UNSIGN32CHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _USIGN32DatasInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _USIGN32DatasInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _USIGN32DatasInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] funcode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _USIGN32DatasInfoList[i].SelectReadFunCodeID = funcode[0];
                    _USIGN32DatasInfoList[i].SelectWriteFunCodeID = funcode[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.U32INTUNITS, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadUNSIGN32DataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;
            
        }
        /// <summary>
        ///  处理USIGN整型信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN16Info(byte[] datas)
        {
            try
            {
                // The count comes from public entry 8, with up to 10 entries.
                int datacount = _PublicInfoList[8].SelectedID;
                _USIGN16DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)UNSIGN16IsCheckedIndex.UNSIGN16CHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _USIGN16DatasInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _USIGN16DatasInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _USIGN16DatasInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] funcode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _USIGN16DatasInfoList[i].SelectReadFunCodeID = funcode[0];
                    _USIGN16DatasInfoList[i].SelectWriteFunCodeID = funcode[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.U16INTUNITS, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadUNSIGN16DataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;

        }
        /// <summary>
        ///  处理USIGN8整型信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN8Info(byte[] datas)
        {
            try
            {
                // The count comes from public entry 9, with up to 10 entries.
                int datacount = _PublicInfoList[9].SelectedID;
                _USIGN8DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)UNSIGN8IsCheckedIndex.UNSIGN8CHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _USIGN8DatasInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _USIGN8DatasInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _USIGN8DatasInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] funcode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _USIGN8DatasInfoList[i].SelectReadFunCodeID = funcode[0];
                    _USIGN8DatasInfoList[i].SelectWriteFunCodeID = funcode[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.U8INTUNITS, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadUNSIGN8DataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }

            return false;

        }
        /// <summary>
        ///  处理八位字符串标签信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtOctetInfo(byte[] datas)
        {
            try
            {
                // The count comes from public entry 10. The 8-register reply holds only 16 bytes,
                // so at most 2 entries decode.
                int datacount = _PublicInfoList[10].SelectedID;
                _OctetInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[(int)OCTETIsCheckedIndex.OCTETCHECKED]);
                for (int i = 0; i < datacount; i++)
                {
                    _OctetInfoList[i].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, i * 8)); //连接模式
                    _OctetInfoList[i].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8));//数据格式
                    _OctetInfoList[i].Address = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8))));//地址
                    byte[] funcode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8)));//功能码
                    _OctetInfoList[i].SelectReadFunCodeID = funcode[0];
                    _OctetInfoList[i].SelectWriteFunCodeID = funcode[1];
                }
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback(TabPageIndex.OCTETSTRUNITS, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(App.Source.LangText["Msg_ReadOctetDataError"]);
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
            return false;
        }

        #region 每个标签页的数据写函数
        /// <summary>
        /// 将公共标签页的数据写到从设备中
        /// </summary>
        private void WritePublicInfo()
        {
            try
            {
                //设置公共信息设置界面的数据打包成modbus协议数据
                byte[] datain = new byte[WritePublicInfoRegCount * 2];
                string protocoltypecode;
                // Builds a 46-byte payload for 23 registers. The first two registers carry the
                // marker when entry 0 is 1 and zero otherwise.
                if (_PublicInfoList[0].SelectedID == 1)
                {
                    //FF协议类型码
                    protocoltypecode = "0xFEDCCDEF";
                }
                else
                {
                    //Hart协议类型码
                    protocoltypecode = "0x00000000";
                }
                // The hex text is parsed to a uint. ReverseDWORD followed by BitConverter on a
                // little-endian host yields the bytes most significant first, so 0x11223344 lands
                // as 11 22 33 44 in bytes 0 to 3.
                uint pDW = uint.Parse(protocoltypecode.Substring(2), System.Globalization.NumberStyles.HexNumber);
                byte[] code = BitConverter.GetBytes(ReverseDWORD(pDW));
                Array.Copy(code, 0, datain, 0, code.Length);

                // The tag text is left-padded to 12 hex digits, and only its first 12 characters
                // are sent, as three words at bytes 4, 6 and 8. Non-hex text throws and ends in
                // the catch.
                string tagname = _PublicInfoList[1].Values.Substring(0).PadLeft(12, '0');

                byte[] _Src1 = BitConverter.GetBytes(ReverseBytes(UInt16.Parse(tagname.Substring(0, 4), System.Globalization.NumberStyles.HexNumber)));
                Array.Copy(_Src1, 0, datain, 4, 2);

                byte[] _Src2 = BitConverter.GetBytes(ReverseBytes(UInt16.Parse(tagname.Substring(4, 4), System.Globalization.NumberStyles.HexNumber)));
                Array.Copy(_Src2, 0, datain, 6, 2);

                byte[] _Src3 = BitConverter.GetBytes(ReverseBytes(UInt16.Parse(tagname.Substring(8, 4), System.Globalization.NumberStyles.HexNumber)));
                Array.Copy(_Src3, 0, datain, 8, 2);
                int j = 0;
                // Entry i goes to byte 6+2i. With 21 entries this runs from entry 2 at byte 10 to
                // entry 19 at byte 44, the 23rd register. The 46-byte payload cannot take more
                // entries, and entry 20 is left for WriteErroParam.
                for (int i = 2; i < (_PublicInfoList.Count - 1); i++)
                {
                    byte[] _Src = new byte[2];
                    int count = 8 + 2 * i - 2;
                    j++;

                    // Tb entries send their text parsed as a decimal register value. Cb and CbR
                    // entries send the selected index. An empty text, or another data type, sends
                    // 0.
                    if (_PublicInfoList[i].DataType == "Tb")
                    {
                        if (!string.IsNullOrEmpty(_PublicInfoList[i].Values))
                        {
                            // Convert.ToUInt16 parses decimal text. Text that is not numeric or
                            // lies outside 0 to 65535 throws into the catch below.
                            _Src = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].Values)));
                        }
                    }
                    else if (_PublicInfoList[i].DataType == "Cb" || _PublicInfoList[i].DataType == "CbR")
                    {
                        _Src = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].SelectedID)));
                    }

                    Array.Copy(_Src, 0, datain, count, 2);
                }

                // Frame: address 1, function 0x10, start 0x0001, 23 registers, byte count 46, the
                // payload and the CRC.
                byte[] dataPackage = EncodingModbusWriteDatas(PublicInfoStartAddr, WritePublicInfoRegCount, datain);
                _FuncCode = FUNCCODE.PUBLIC_INFO_WRITE;

                System.Threading.Thread.Sleep(100);
                // DecodingModbusDatas routes this reply to WriteErroParam, so one call writes both
                // the block and address 33.
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.PUBLIC_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
                // Nothing was sent, so no reply will report the failure or wake a running
                // write-all.
                EndWriteAllBeforeSend();
                _StateInfoleCallback(FUNCCODE.PUBLIC_INFO_WRITE, _StatusCode, _CommSerial.PortName);
                return;
            }
         }

        /// <summary>
        /// 触发设备写入错误参数
        /// </summary>
        private void WriteErroParam()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;

                datain = new byte[2];
                // Sends public entry 20 as one register at address 33, the register the public
                // read decodes into that entry.
                Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[20].SelectedID))), 0, datain, 0, 2);
                dataPackage = EncodingModbusWriteDatas(33, 1, datain);

                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.WRITE_ERRO_PARAM;
                // Its reply wakes a running write-all worker, which ends write step 0.
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.WRITE_ERRO_PARAM);
                StartTimer();

            }
            catch(SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 编码功能码
        /// </summary>
        /// <param name="readFunCode"></param>
        /// <param name="writeFunCode"></param>
        /// <returns></returns>
        private ushort EncodeFunCode(int readFunCode,int writeFunCode)
        {
            ushort funcode = 0;
            try
            {
                // A value of -1 marks an absent code. For example read 3 and write 6 give (6<<4)+3
                // = 0x63, read -1 and write 6 give 0x60, read 3 and write -1 give 0x03, and both
                // -1 give 0. Only the low four bits of each code are kept.
                if(-1 != readFunCode || -1 != writeFunCode)
                {
                    if(-1 ==readFunCode)
                    {
                        funcode |= (ushort)((writeFunCode & 0x0F) << 4);
                    }
                    else if(-1 ==writeFunCode)
                    {
                        // Here += has the same effect as |, because the low nibble is still zero.
                        funcode += (byte)(readFunCode & 0x0F);
                    }
                    else
                    {
                        funcode |= (ushort)((writeFunCode & 0x0F) << 4);
                        funcode += (byte)(readFunCode & 0x0F);
                    }
                }
            }
            catch(SystemException e)
            {
                WriteExceptionLog(e);
            }

            return funcode;
        }
        /// <summary>
        /// 将模拟量输入页面数据写到从设备中
        /// </summary>
        private void WriteAnalogInputInfo()
        {
            try
            {
                // The entry count comes from public entry 2. With zero entries there is nothing to
                // send and no reply will come, so the shortcut wakes a running write-all and
                // reports status 0 itself.
                ushort datacount = (ushort)_PublicInfoList[2].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.ANALOG_INPUT_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                // When entry 0's enable flag is set, entry 0 is the template for every entry and
                // only the address steps; otherwise each entry sends its own values.
                bool enabled = _AnalogInputInfoList[0].IsChecked;
              
                // Eight bytes per entry. Bytes left unwritten stay 0, so an entry with an empty
                // address sends address 0.
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogInputInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogInputInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_AnalogInputInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_AnalogInputInfoList[0].SelectDataFormatID >= 5 && _AnalogInputInfoList[0].SelectDataFormatID <= 8) || (_AnalogInputInfoList[0].SelectDataFormatID >= 13 && _AnalogInputInfoList[0].SelectDataFormatID <= 16))
                            {
                                // Formats 5 to 8 and 13 to 16 step the address by 1 per entry, and
                                // other formats step it by 2. A template address of "100" gives
                                // entry 3 the address 103 with format 6 and 106 with format 1. The
                                // sum is cast to ushort, so it wraps past 65535.
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_AnalogInputInfoList[0].Address)+i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_AnalogInputInfoList[0].Address) + i*2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        // The read code goes into the low nibble; passing 0 as the write code
                        // leaves the high nibble at 0.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_AnalogInputInfoList[0].SelectReadFunCodeID, 0))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogInputInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogInputInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_AnalogInputInfoList[i].Address))
                        {
                            // Without the template, each entry's own address is sent unchanged.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_AnalogInputInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_AnalogInputInfoList[i].SelectReadFunCodeID, 0))), 0, datain, 6 + i * 8, 2);
                    }
                }
                // Four registers per entry, so 3 entries give 12 registers and a 24-byte payload.
                dataPackage = EncodingModbusWriteDatas(AnalogInputStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.ANALOG_INPUT_INFO_WRITE;
                // Its reply wakes a running write-all worker and ends the step that sent the
                // analog-input enable flag.
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.ANALOG_INPUT_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteAIDataError"]);
                WriteExceptionLog(e);
                // Nothing was sent, so no reply will wake a running write-all: the failure status
                // ends it here, and the flag reply that called this method reports that status.
                EndWriteAllBeforeSend();
                return;
            }
        }
        /// <summary>
        /// 将模拟量输出页面数据写到从设备中
        /// </summary>
        private void WriteAnalogOutputInfo()
        {
            try
            {
                // The entry count comes from public entry 3; a count of zero takes the same
                // report-and-wake shortcut as the analog inputs.
                ushort datacount = (ushort)_PublicInfoList[3].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.ANALOG_OUTPUT_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                // When set, entry 0 is the template again, with the same address stepping as the
                // analog inputs.
                bool enabled = _AnalogOutputInfoList[0].IsChecked;
                
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogOutputInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogOutputInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_AnalogOutputInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_AnalogOutputInfoList[0].SelectDataFormatID >= 5 && _AnalogOutputInfoList[0].SelectDataFormatID <= 8) || (_AnalogOutputInfoList[0].SelectDataFormatID >= 13 && _AnalogOutputInfoList[0].SelectDataFormatID <= 16))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_AnalogOutputInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_AnalogOutputInfoList[0].Address) + i * 2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        // The write code goes into the high nibble with read 0. A write selection
                        // of -1 falls into EncodeFunCode's read-only branch and sends 0.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _AnalogOutputInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogOutputInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_AnalogOutputInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_AnalogOutputInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_AnalogOutputInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _AnalogOutputInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                }
                // Starts at register 6000; the register count is four per entry again.
                dataPackage = EncodingModbusWriteDatas(AnalogOutputStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.ANALOG_OUPUT_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.ANALOG_OUPUT_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteAODataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }
        /// <summary>
        /// 将开关量输入页面数据写到从设备中
        /// </summary>
        private void WriteDigitalInputInfo()
        {
            try
            {
                // The entry count comes from public entry 4, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[4].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.DIGITAL_INPUT_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _DigitalInputInfoList[0].IsChecked;

                datain = new byte[datacount * 8];

                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalInputInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalInputInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_DigitalInputInfoList[0].Address))
                        {
                            // Digital inputs always step the address by 1 per entry, whatever the
                            // format, so "40" gives 40, 41, 42 and so on.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_DigitalInputInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_DigitalInputInfoList[0].SelectReadFunCodeID, 0))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalInputInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalInputInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_DigitalInputInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_DigitalInputInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_DigitalInputInfoList[i].SelectReadFunCodeID, 0))), 0, datain, 6 + i * 8, 2);
                    }
                }
                // Starts at register 7000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(DigitalInputStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.DIGITAL_INPUT_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DIGITAL_INPUT_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteDIDataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }
        /// <summary>
        /// 将开关量输出页面数据写到从设备中
        /// </summary>
        private void WriteDigitalOutputInfo()
        {
            try
            {
                // The entry count comes from public entry 5, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[5].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.DIGITAL_OUTPUT_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _DigitalOutputInfoList[0].IsChecked;

                datain = new byte[datacount * 8];

                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalOutputInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalOutputInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_DigitalOutputInfoList[0].Address))
                        {
                            // Digital outputs also step the address by 1 per entry, and the write
                            // code below goes into the high nibble.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_DigitalOutputInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _DigitalOutputInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalOutputInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_DigitalOutputInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_DigitalOutputInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_DigitalOutputInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _DigitalOutputInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                }
                // Starts at register 8000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(DigitalOutputStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.DIGITAL_OUTPUT_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DIGITAL_OUTPUT_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteDODataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }

        /// <summary>
        /// 将浮点数标签页面数据写到从设备中
        /// </summary>
        private void WriteFloatDatasInfo()
        {
            try
            {
                // The entry count comes from public entry 6, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[6].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.FLOATSETTING_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _FloatDatasInfoList[0].IsChecked;
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_FloatDatasInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_FloatDatasInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_FloatDatasInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_FloatDatasInfoList[0].SelectDataFormatID >= 5 && _FloatDatasInfoList[0].SelectDataFormatID <= 8) || (_FloatDatasInfoList[0].SelectDataFormatID >= 13 && _FloatDatasInfoList[0].SelectDataFormatID <= 16))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_FloatDatasInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_FloatDatasInfoList[0].Address) + i * 2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        // Float entries send both nibbles from the template, so a template read
                        // code of 3 with write code 6 sends 0x0063 for every entry.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_FloatDatasInfoList[0].SelectReadFunCodeID, _FloatDatasInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_FloatDatasInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_FloatDatasInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_FloatDatasInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_FloatDatasInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_FloatDatasInfoList[i].SelectReadFunCodeID, _FloatDatasInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                }
                // Starts at register 9000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(FloatDatasStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.FLOATSETTING_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.FLOATSETTING_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteFloatDataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }

        /// <summary>
        /// 将USIGN32整型页面数据写到从设备中
        /// </summary>
        private void WriteUSIGN32DatasInfo()
        {
            try
            {
                // The entry count comes from public entry 7, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[7].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.USIGN32_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _USIGN32DatasInfoList[0].IsChecked;
                
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN32DatasInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN32DatasInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN32DatasInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_USIGN32DatasInfoList[0].SelectDataFormatID >= 5 && _USIGN32DatasInfoList[0].SelectDataFormatID <= 8) || (_USIGN32DatasInfoList[0].SelectDataFormatID >= 13 && _USIGN32DatasInfoList[0].SelectDataFormatID <= 16))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN32DatasInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN32DatasInfoList[0].Address) + i * 2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        // Both nibbles come from the template, as in the float table.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN32DatasInfoList[0].SelectReadFunCodeID, _USIGN32DatasInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN32DatasInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN32DatasInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN32DatasInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN32DatasInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN32DatasInfoList[i].SelectReadFunCodeID, _USIGN32DatasInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                }
                // Starts at register 10000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(USIGN32DatasStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.USIGN32_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN32_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN32DataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }

        /// <summary>
        /// 将USIGN16整型页面数据写到从设备中
        /// </summary>
        private void WriteUSIGN16DatasInfo()
        {
            try
            {
                // The entry count comes from public entry 8, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[8].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.USIGN16_INFO_WRITE, 0, _CommSerial.PortName);
                    return;
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _USIGN16DatasInfoList[0].IsChecked;
               
                
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN16DatasInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN16DatasInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN16DatasInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_USIGN16DatasInfoList[0].SelectDataFormatID >= 5 && _USIGN16DatasInfoList[0].SelectDataFormatID <= 8) || (_USIGN16DatasInfoList[0].SelectDataFormatID >= 13 && _USIGN16DatasInfoList[0].SelectDataFormatID <= 16))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN16DatasInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN16DatasInfoList[0].Address) + i * 2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN16DatasInfoList[0].SelectReadFunCodeID, _USIGN16DatasInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                        
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN16DatasInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN16DatasInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN16DatasInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN16DatasInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN16DatasInfoList[i].SelectReadFunCodeID, _USIGN16DatasInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                }
                // Starts at register 11000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(USIGN16DatasStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.USIGN16_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN16_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN16DataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }

        }
        /// <summary>
        /// 将USIGN8整型页面数据写到从设备中
        /// </summary>
        private void WriteUSIGN8DatasInfo()
        {
            try
            {
                // The entry count comes from public entry 9, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[9].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.USIGN8_INFO_WRITE, 0, _CommSerial.PortName);
                    return; 
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;

                bool enabled = _USIGN8DatasInfoList[0].IsChecked;
               
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN8DatasInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN8DatasInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN8DatasInfoList[0].Address))
                        {
                            //CBIEE32LE,CBI64LE,FEE32LE,FEE64LE,FBIEE32LE,FBI64LE为偏移4，不是偏移2
                            if ((_USIGN8DatasInfoList[0].SelectDataFormatID >= 5 && _USIGN8DatasInfoList[0].SelectDataFormatID <= 8) || (_USIGN8DatasInfoList[0].SelectDataFormatID >= 13 && _USIGN8DatasInfoList[0].SelectDataFormatID <= 16))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN8DatasInfoList[0].Address) + i))), 0, datain, 4 + i * 8, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_USIGN8DatasInfoList[0].Address) + i * 2))), 0, datain, 4 + i * 8, 2);
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN8DatasInfoList[0].SelectReadFunCodeID, _USIGN8DatasInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN8DatasInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_USIGN8DatasInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_USIGN8DatasInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN8DatasInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN8DatasInfoList[i].SelectReadFunCodeID, _USIGN8DatasInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                }
                // Starts at register 12000; its reply wakes a running write-all worker.
                dataPackage = EncodingModbusWriteDatas(USIGN8DatasStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.USIGN8_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.USIGN8_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN8DataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }

        }

        /// <summary>
        /// 将八位字符串页面数据写到从设备中
        /// </summary>
        private void WriteOctetInfo()
        {
            try
            {
                // The entry count comes from public entry 10, with the zero-entry shortcut as
                // above.
                ushort datacount = (ushort)_PublicInfoList[10].SelectedID;
                if (datacount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(FUNCCODE.OCTETSTR_INFO_WRITE, 0, _CommSerial.PortName);
                    return; 
                }
                //连接模式 2 + 数据格式 2+地址 2 +功能码（高低两位）2
                byte[] datain = null;
                byte[] dataPackage = null;
                
                bool enabled = _OctetInfoList[0].IsChecked;
                
                datain = new byte[datacount * 8];
                for (int i = 0; i < datacount; i++)
                {
                    if (enabled)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_OctetInfoList[0].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_OctetInfoList[0].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_OctetInfoList[0].Address))
                        {
                            // Octet entries step the address by 16 per entry, so a template
                            // address of "200" gives 200 and 216.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)(Convert.ToUInt16(_OctetInfoList[0].Address) + i * 16))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_OctetInfoList[0].SelectReadFunCodeID, _OctetInfoList[0].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2);
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_OctetInfoList[i].SelectModeIndex)), 0, datain, 0 + i * 8, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)_OctetInfoList[i].SelectDataFormatID)), 0, datain, 2 + i * 8, 2);
                        if (!string.IsNullOrEmpty(_OctetInfoList[i].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_OctetInfoList[i].Address))), 0, datain, 4 + i * 8, 2);
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_OctetInfoList[i].SelectReadFunCodeID,_OctetInfoList[i].SelectWriteFunCodeID))), 0, datain, 6 + i * 8, 2); 
                    }
                }
                // Starts at register 13000; its reply wakes a running write-all worker and ends
                // the last write step.
                dataPackage = EncodingModbusWriteDatas(OctetStartAddr, (ushort)(datacount * 4), datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.OCTETSTR_INFO_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.OCTETSTR_INFO_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteOctetDataError"]);
                WriteExceptionLog(e);
                EndWriteAllBeforeSend();
                return;
            }
        }

        #region 写各页面启用状态
        /// <summary>
        /// 写模拟量输入列表启用状态
        /// </summary>
        private void WriteAIIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                // Writes one register: 1 if entry 0 of the table is checked, otherwise 0.
                ushort isEnable = 0;
                if (_AnalogInputInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x18 is the first enable flag, decoded from bytes 46 and 47 of the
                // public reply.
                dataPackage = EncodingModbusWriteDatas(0x0018, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.AI_ISCHECKED_WRITE;
                // DecodingModbusDatas answers this reply by calling WriteAnalogInputInfo, so the
                // table follows its flag.
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.AI_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写模拟量输出列表启用状态
        /// </summary>
        private void WriteAOIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_AnalogOutputInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x19 matches bytes 48 and 49 of the public reply; its reply triggers
                // WriteAnalogOutputInfo.
                dataPackage = EncodingModbusWriteDatas(0x0019, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.AO_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.AO_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 写开关量输入列表启用状态
        /// </summary>
        private void WriteDIIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_DigitalInputInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1A matches bytes 50 and 51 of the public reply; its reply triggers
                // WriteDigitalInputInfo.
                dataPackage = EncodingModbusWriteDatas(0x001A, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.DI_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DI_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写开关量输出列表启用状态
        /// </summary>
        private void WriteDOIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_DigitalOutputInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1B matches bytes 52 and 53 of the public reply; its reply triggers
                // WriteDigitalOutputInfo.
                dataPackage = EncodingModbusWriteDatas(0x001B, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.DO_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.DO_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 写浮点列表启用状态
        /// </summary>
        private void WriteFLOATIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_FloatDatasInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1C matches bytes 54 and 55 of the public reply; its reply triggers
                // WriteFloatDatasInfo.
                dataPackage = EncodingModbusWriteDatas(0x001C, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.FLOAT_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.FLOAT_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写U32列表启用状态
        /// </summary>
        private void WriteUNSIGN32IsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_USIGN32DatasInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1D matches bytes 56 and 57 of the public reply; its reply triggers
                // WriteUSIGN32DatasInfo.
                dataPackage = EncodingModbusWriteDatas(0x001D, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.UNSIGN32_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.UNSIGN32_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写U16列表启用状态
        /// </summary>
        private void WriteUNSIGN16IsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_USIGN16DatasInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1E matches bytes 58 and 59 of the public reply; its reply triggers
                // WriteUSIGN16DatasInfo.
                dataPackage = EncodingModbusWriteDatas(0x001E, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.UNSIGN16_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.UNSIGN16_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写U8列表启用状态
        /// </summary>
        private void WriteUNSIGN8IsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_USIGN8DatasInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x1F matches bytes 60 and 61 of the public reply; its reply triggers
                // WriteUSIGN8DatasInfo.
                dataPackage = EncodingModbusWriteDatas(0x001F, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.UNSIGN8_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.UNSIGN8_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        /// <summary>
        /// 写八位字符串列表启用状态
        /// </summary>
        private void WriteOCTETIsChecked()
        {
            try
            {
                byte[] datain = null;
                byte[] dataPackage = null;
                ushort isEnable = 0;
                if (_OctetInfoList[0].IsChecked)
                {
                    isEnable = 1;
                }
                else
                {
                    isEnable = 0;
                }
                datain = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnable)), 0, datain, 0, 2);
                // Address 0x20 matches bytes 62 and 63 of the public reply; its reply triggers
                // WriteOctetInfo.
                dataPackage = EncodingModbusWriteDatas(0x0020, 1, datain);
                System.Threading.Thread.Sleep(100);
                _FuncCode = FUNCCODE.OCTET_ISCHECKED_WRITE;
                _CommSerial.SendSerialDatas(dataPackage, FUNCCODE.OCTET_ISCHECKED_WRITE);
                StartTimer();
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }
        #endregion

        #endregion
        #endregion

        #region 数据包编解码函数，校验相关

        /// <summary>
        /// 编码Modbus检索请求数据函数
        /// </summary>
        /// <param name="startAddr">起始地址</param>
        /// <param name="length">检索数据寄存器数量</param>
        /// <returns></returns>
        private byte[] EncodingModbusReadDatas(ushort startAddr, ushort length)
        {
            // Eight bytes: the address, 0x03, the start high and low bytes, the count high and low
            // bytes, then two CRC bytes computed over the first six. Start 5000 with count 32
            // gives 01 03 13 88 00 20 before the CRC.
            byte[] dataPack = new byte[8];
            try
            {
                byte[] Reads = new byte[6];

                Reads[0] = this.Address;
                Reads[1] = this.ReadFunctionCode;
                Reads[2] = (byte)(startAddr >> 8);
                Reads[3] = (byte)(startAddr & 0xff);
                Reads[4] = (byte)(length >> 8);
                Reads[5] = (byte)(length & 0xff);

                byte[] CRCBytes = CRCCalculate(Reads);

                for (int i = 0; i < 6; i++)
                {
                    dataPack[i] = Reads[i];
                }

                Array.Copy(CRCBytes, 0, dataPack, 6, 2);
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
                // On failure the partly filled frame is still returned.
                return dataPack;
            }

            return dataPack;
        }

        /// <summary>
        /// 返回指定16位数的倒序值
        /// </summary>
        /// <param name="value">需要转成倒序的数值</param>
        /// <returns>value的倒序值</returns>
        public static ushort ReverseBytes(ushort value)
        {
            // Swaps the two bytes, so 0x1234 becomes 0x3412. Used with BitConverter on a
            // little-endian host, it turns big-endian register bytes into values and values back
            // into register bytes.
            return (ushort)((value & 0xFF) << 8 | (value & 0xFF00) >> 8);
        }

        /// <summary>
        /// Reverses all four bytes, so 0x11223344 becomes 0x44332211. BitConverter.GetBytes then
        /// yields the original value's bytes most significant first on a little-endian host.
        /// </summary>
        public UInt32 ReverseDWORD(UInt32 pDW)
        {
            byte[] arryTemp = BitConverter.GetBytes(pDW);
            byte temp;

            temp = arryTemp[0];
            arryTemp[0] = arryTemp[3];
            arryTemp[3] = temp;

            temp = arryTemp[1];
            arryTemp[1] = arryTemp[2];
            arryTemp[2] = temp;

            return BitConverter.ToUInt32(arryTemp,0);
        }
        
        /// <summary>
        /// 编码Modbus设置请求数据函数
        /// </summary>
        /// <param name="startAddr">起始地址</param>
        /// <param name="regCount">寄存器数量</param>
        /// <param name="datas">发送的数据命令</param>
        /// <returns></returns>
        private byte[] EncodingModbusWriteDatas(ushort startAddr, ushort regCount, byte[] datas)
        {
            // The frame is the payload length plus 9: seven header bytes, the payload and two CRC
            // bytes. The CRC is computed over the header and the payload.
            byte[] Modbus = new byte[datas.Length + 9];
            byte[] datain = new byte[datas.Length + 7];
            try
            {
                datain[0] = this.Address;
                datain[1] = this.WriteFunctionCode;
                datain[2] = (byte)(startAddr >> 8);
                datain[3] = (byte)(startAddr & 0xff);
                datain[4] = (byte)(regCount >> 8);
                datain[5] = (byte)(regCount & 0xff);
                // The byte count is twice the register count cut to 8 bits, so it is right only up
                // to 127 registers; 12 registers give 24.
                datain[6] = (byte)(regCount * 2);
                for (int i = 0; i < datas.Length; i++)
                {
                    datain[7 + i] = datas[i];
                }

                byte[] CRCBytes = CRC16.CRC16Calculate(datain);

                Array.Copy(datain, 0, Modbus, 0, datain.Length);
                // The CRC goes into the last two bytes, in the order CRC16 returns them.
                Array.Copy(CRCBytes, 0, Modbus, Modbus.Length - 2, 2);
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
                return Modbus;
            }
            return Modbus;
        }

        /// <summary>
        /// Modbus协议数据解码函数
        /// </summary>
        /// <param name="funcCode">自定义功能码</param>
        /// <param name="datas">接收到的数据</param>
        /// <returns>操作成功返回true;否则返回false</returns>
        private bool DecodingModbusDatas(byte funcCode, byte[] datas)
        {
            try
            {
                // An empty frame returns at once, with no status report.
                if (datas.Length <= 0)
                {
                    return false;
                }

                if (!CRCCheckResult(datas))
                {
                    m_LogToFile.Writelog("CRC错误！！！！！！！！！！！！！！！！！！！！！");
                    _StatusCode = 0X05;      //CRC异常--自定义状态码 0X05；
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 11;
                        m_ReadAllThreadPause.Set();
                    }

                    if(_WriteAllFlagStart)
                    {
                        _WriteIndex = 10;
                        m_WriteAllThreadPause.Set();
                    }

                    // Reported under _FuncCode, the last request sent, rather than under the code
                    // that came with the frame.
                    _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);

                    return false;
                }

                //判断是否是异常码
                //Error if the MSB of the function field is on; the exception response will be returned
                if ((datas[1] & 0x80) == 0x80 || (datas[1] & 0x90) == 0x90)
                {
                    // A set high bit in byte 1 marks a Modbus exception reply, and byte 2 then
                    // holds the exception code, which becomes the status. For example 01 83 02
                    // gives status 2.
                    _StatusCode = datas[2];
                    m_LogToFile.Writelog(string.Format("异常：异常码为：{0}", _StatusCode));
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 11;//用于结束批量读取数据任务
                        m_ReadAllThreadPause.Set();
                    }

                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = 10;//用于结束批量写数据数据任务
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                    return false;
                }

                // From here on the status stays 0 unless a chained table write below fails to
                // build.
                _StatusCode = 0X00;
                ushort msglength = 0;
                byte[] arry = new byte[1];
                // Internal codes up to 0x32 get their payload copied. In a function 0x03 reply
                // byte 2 is the byte count and the data starts at byte 3, so a 32-register reply
                // has count 64 and 64 bytes are copied.
                if (funcCode <= 0x32)
                {
                    msglength = datas[2];
                    arry = new byte[msglength];
                    // A frame shorter than its byte count makes this copy throw; the outer catch
                    // only logs it, and no status report is sent.
                    Array.Copy(datas, 3, arry, 0, msglength);
                    
                }
                // Routing uses the code the port module returned with the frame, not _FuncCode.
                switch (funcCode)     //判断当前是什么消息
                {
                    case FUNCCODE.QUERY_ONLINE:             //   0:在线请求
                        HandleRqtOnlineDatas(arry);
                        break;

                    case FUNCCODE.DEVICE_INFO:             //   1:设备信息
                        HandleRqtMftDatas(arry);
                        break;

                    case FUNCCODE.PUBLIC_INFO_READ:         //   2:公共信息读
                       HandleRqtPublicDatas(arry);
                        break;

                    case FUNCCODE.ANALOG_INPUT_INFO_READ:  //   3:模拟量输入设置
                        HandleRqtAnalogInputInfo(arry);
                        break;

                    case FUNCCODE.ANALOG_OUTPUT_INFO_READ: //   4:模拟量输出设置
                        HandleRqtAnalogOutputInfo(arry);
                        break;

                    case FUNCCODE.DIGITAL_INPUT_INFO_READ: //   5:开关量输入设置
                        HandleRqtDigitalInputInfo(arry);
                        break;

                    case FUNCCODE.DIGITAL_OUTPUT_INFO_READ://   6:开关量输出设置
                        HandleRqtDigitalOutputInfo(arry);
                        break;

                    case FUNCCODE.FLOATSETTING_INFO_READ:  //   7:浮点数标签设置
                        HandleRqtFloatInfo(arry);
                        break;

                    case FUNCCODE.USIGN32_INFO_READ:  //   8:USIGN32整型
                        HandleRqtUSIGN32Info(arry);
                        break;

                    case FUNCCODE.USIGN16_INFO_READ:  //   9:USIGN16整型
                        HandleRqtUSIGN16Info(arry);
                        break;

                    case FUNCCODE.USIGN8_INFO_READ:  //  10:USIGN8整型
                        HandleRqtUSIGN8Info(arry);
                        break;

                    case FUNCCODE.OCTETSTR_INFO_READ:  //  11:八位串标签信息设置
                        HandleRqtOctetInfo(arry);
                        break;

                    // An enable-flag reply triggers its table write from inside this call. The
                    // table write's own reply later arrives in the table-write group below.
                    case FUNCCODE.AI_ISCHECKED_WRITE: //模拟量输入启用列表状态
                        WriteAnalogInputInfo();
                        break;
                    case FUNCCODE.AO_ISCHECKED_WRITE: //模拟量输出启用列表状态
                        WriteAnalogOutputInfo();
                        break;
                    case FUNCCODE.DI_ISCHECKED_WRITE: //开关量输入启用列表状态
                        WriteDigitalInputInfo();
                        break;
                    case FUNCCODE.DO_ISCHECKED_WRITE: //开关量输出启用列表状态
                        WriteDigitalOutputInfo();
                        break;
                    case FUNCCODE.FLOAT_ISCHECKED_WRITE: //FLOAT启用列表状态
                        WriteFloatDatasInfo();
                        break;
                    case FUNCCODE.UNSIGN32_ISCHECKED_WRITE:  //UNSIGN32启用列表状态
                        WriteUSIGN32DatasInfo();
                        break;
                    case FUNCCODE.UNSIGN16_ISCHECKED_WRITE:  //UNSIGN16启用列表状态
                        WriteUSIGN16DatasInfo();
                        break;
                    case FUNCCODE.UNSIGN8_ISCHECKED_WRITE:  //UNSIGN8启用列表状态
                        WriteUSIGN8DatasInfo();
                        break;
                    case FUNCCODE.OCTET_ISCHECKED_WRITE:    //OCTSTR启用列表状态
                        WriteOctetInfo();
                        break;

                    // A public-block reply chains to the single-register write at address 33.
                    case FUNCCODE.PUBLIC_INFO_WRITE://公共
                        WriteErroParam();
                        break;

                    case FUNCCODE.WRITE_ERRO_PARAM:
                    case FUNCCODE.ANALOG_INPUT_INFO_WRITE://模拟量输入
                    case FUNCCODE.ANALOG_OUPUT_INFO_WRITE://模拟量输出
                    case FUNCCODE.DIGITAL_INPUT_INFO_WRITE://开关量输入
                    case FUNCCODE.DIGITAL_OUTPUT_INFO_WRITE://开关量输出
                    case FUNCCODE.FLOATSETTING_INFO_WRITE://浮点数
                    case FUNCCODE.USIGN32_INFO_WRITE:     //USIGN32整型
                    case FUNCCODE.USIGN16_INFO_WRITE:     //USIGN16整型
                    case FUNCCODE.USIGN8_INFO_WRITE:  //USIGN8整型
                    case FUNCCODE.OCTETSTR_INFO_WRITE: //八位字符串
                    case FUNCCODE.UPDATE_PAGE://读写刷新页面
                        // End of a chain: a running write-all worker is woken for its next step.
                        if (_WriteAllFlagStart)
                        {
                            m_WriteAllThreadPause.Set();
                        }
                        break;

                    default:
                        break;

                }
                
                // Every reply that got this far is reported with status 0 under its own code, or
                // with the failure status of a chained table write that could not be built. For
                // a chained write, this report comes after the next frame of the chain has already
                // been sent.
                _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                // Returns false on every path, and the caller ignores the result.
                return false; 
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
                return false;
            }
        }

        /// <summary>
        /// 对数据包进行CRC校验计算生成校验码
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] CRCCalculate(byte[] datas)
        {
            // Used by the read encoder; the write encoder calls CRC16 directly.
            return CRC16.CRC16Calculate(datas);
        }



        /// <summary>
        /// 根据比较数据包CRC校验结果判断数据是否传输正确，进行下一步操作       |
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool CRCCheckResult(byte[] datas)
        {
            // A false result makes DecodingModbusDatas store status 5 and end any running batch.
            return CRC16.CRCCheckResult(datas);
        }
        #endregion

        #endregion
    }
}
