/*
 * Drives one device as a Modbus RTU master over a serial port and moves its configuration blocks
 * between device registers and view models shared with the UI. Each request sets _FuncCode and the
 * expected reply length, sends a 0x03 read or 0x10 write frame, then starts a one-second timer
 * that may resend it twice before reporting a timeout. The serial callback queues accepted replies
 * for a worker thread. That thread decodes each reply and fills the models, or, after a write
 * acknowledgement, sends the next write of its chain. Read-all and write-all are step tables on
 * their own threads, advanced through AutoResetEvents that reply handlers set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using System.Threading;
using System.Timers;
using System.IO.Ports;
using LogToFile;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools.Models
{
    public class DP
    {
        #region 字段

        /// <summary>
        /// Internal code of the request in flight, not the Modbus function code on the wire. The
        /// timer uses it to choose what to resend. The CRC, exception, null-buffer and timeout
        /// paths use it to report which request failed and to release a waiting loop command chunk
        /// loop: 0x16 for the chunked read, 0x7A for the chunked write.
        /// </summary>
        private byte _FuncCode = 0;
        /// <summary>
        /// Number of consecutive timeouts for the current request. RcvDatasHandleFunc resets it
        /// when a reply is accepted. timer_Elapsed resets it on the third timeout and ends the
        /// exchange with TIMEOUT_STATUS.
        /// </summary>
        private byte _TimeOutCount = 0;
        //状态回调函数
        protected StateInfoleCallback _StateInfoleCallback = null;
        public DeviceInfoleCallback _DeviceInfoleCallback = null;
        /// <summary>
        /// Invoked after each parsed read with that read's display code and the port name; every
        /// call site checks it for null first.
        /// </summary>
        public UpdateDatasDispCallback _UpdateDatasDispCallback = null;


        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("DP");
        /// <summary>
        /// Port wrapper this instance sends through. Its receive callback is RcvDatasHandleFunc,
        /// and its PortName tags the state callbacks and the exception log entries.
        /// </summary>
        private SerialPortModel _CommSerial = null;

        public ReadAllDatasDelegate[] _ReadFunctionsDelegate = null;
        public WriteAllDatasDelegate[] _WriteAllDatasDelegate = null;
        public DeviceInfo _DevInfo { get; set; }

        /// <summary>
        /// Protocol code read from register 0, stored by HandleRqtOnlineDatas after RequestOnline;
        /// the initial value stays until that reply arrives.
        /// </summary>
        public int _ProtocolTypeCode = 774;
        /// <summary>
        /// Last result: 0 after a good reply, otherwise the Modbus exception code, 5 after a CRC
        /// failure, 6 after three timeouts or 7 after a null buffer (a failed send). Reported when
        /// read-all or write-all completes.
        /// </summary>
        private byte _StatusCode = 0;

        public bool _AllReadFlag = false;

        public object DataHandleModule;

        /// <summary>
        /// Expected data length in bytes of the next reply, keyed by Modbus function code. For 0x03
        /// it is the byte count the reply must carry; for 0x10 it is twice the register count the
        /// reply must echo. Each request overwrites its entry just before sending.
        /// RcvDatasHandleFunc drops replies that disagree, so a reply with the wrong length is
        /// treated like no reply and left to the timer.
        /// </summary>
        private Dictionary<ushort, ushort> _mFunCodeDataLenDic = new Dictionary<ushort, ushort>();

        #region 局部数据

        /// <summary>
        /// Device identity and settings, filled field by field by HandleRqtMftDatas;
        /// HandleRqtSwitchDatas sets only its IsEnableSet flag.
        /// </summary>
        public PAParams _DeviceInfoList;
        /// <summary>
        /// Public parameter rows. Row 0 is a flag held as a 32-bit value on the device, and rows 1
        /// to 9 each map to one register; HandleRqtPublicDatas and WritePublicInfo use the same
        /// byte offsets.
        /// </summary>
        public List<DPPublicInfo> _PublicInfoList;
        public List<DPExclusiveParameters> _ExclusiveParametersInfoList;
        /// <summary>
        /// Holds the comprehensive parameter rows, the IO and serial address grids and the four
        /// loop command grids. Row 0 holds a hex word and row 1 the IO size from the exclusive
        /// block; rows 2 and 3 come from registers 3001 and 3002, and row 4 holds the loop command
        /// total from 3000. Read handlers fill it, write methods serialise it, and grid changes run
        /// through the UI dispatcher.
        /// </summary>
        public DP_LoopModbusVM _LoopModbusVM;
        /// <summary>
        /// Parametric command table: CMDCount, DataTotalLen and one row per command with function
        /// code, address, byte count and GSD value text. HandleRqtParametricModbusInfo fills it,
        /// and the GSD read and write size themselves from it.
        /// </summary>
        public DP_ParametricModbusVM _ParametricModbusSource;

        public List<ushort> _IsCheckedList;
        #endregion

        #endregion

        #region Modbus应用层功能码

        /// <summary>
        /// Slave address placed in byte 0 of every request frame built by the three encoding
        /// methods.
        /// </summary>
        private byte Address = 0x01;            //从机地址

        private byte ReadFunctionCode = 0x03;   //读功能码
        private byte WriteFunctionCode = 0x10;  //写寄存器功能码

        /// <summary>
        /// Device register map used below: public info 0x0001 to 0x000B, loop command counts 3000
        /// to 3002, loop commands from 3003 at 4 registers each, exclusive parameters 3131 to 3156,
        /// the parametric block 3158 to 3189 and GSD values from 4000.
        /// </summary>
        private ushort PublicInfoStartAddr = 0x0001;    //公用数据起始地址
        private ushort PublicInfoRegCount = 11;         //公用数据寄存器数量

        private ushort WritePublicInfoRegCount = 11;        //写公用数据寄存器数量

        private ushort LoopCMDCfgCountStartAddr = 3000;     //环组态命令条数起始地址
        private ushort LoopCMDCfgCountRegCount = 3;         //环组态命令条数数量

        /// <summary>
        /// Loop commands are read and written 16 at a time at 4 registers each, so a full chunk is
        /// 64 registers. The exclusive block at 3131 starts 128 registers after this address.
        /// </summary>
        private ushort LoopModbusCMDStartAddr = 3003;       //环组态命令起始地址
        /// <summary>
        /// Start and register count of the loop command chunk in flight (the first chunk until one
        /// is sent). ReadLoopModbusCMDCfgDatas sets them for each chunk, and ReadLoopModbusCMDInfo,
        /// the timeout's retry, reads that chunk again.
        /// </summary>
        private ushort LoopModbusCMDRequestAddr = 3003;
        private ushort LoopModbusCMDRegCount = 64;          //环组态命令数量

        private ushort ExclusiveParametersStartAddr = 3131; //独特参数起始地址
        private ushort ExclusiveParametersRegCount = 13 * 2; //独特参数数量

        private ushort ParametricModbusStartAddr = 3158;    //参数化Modbus命令起始地址
        private byte ParametricModbusRegCount = 32;         //参数化Modbus命令寄存器数量

        private ushort GSDValueStartAddr = 4000;              //输入模块起始地址
        /// <summary>
        /// Initial value only; ReadGSDValueInfo replaces it with half of DataTotalLen, rounded up,
        /// before each GSD read.
        /// </summary>
        private byte GSDValueRegCount = 100;                  //输出模块数量



        #endregion

        #region 队列

        /// <summary>
        /// Replies that RcvDatasHandleFunc accepted on the serial callback's thread.
        /// HandleDatasDoWork removes one item each time m_HandleDatasThreadPause wakes it.
        /// </summary>
        private Queue<SerialRcvData> SerialPortRcvDataQueue = new Queue<SerialRcvData>();

        #endregion

        #region 线程

        Thread ReadAllWorkerThread;
        Thread WriteAllWorkerThread;

        Thread HandleDatasWorkerThread;

        Thread SetCustomCMDWorkerThread;

        #endregion

        #region 信号量

        /// <summary>
        /// Set once for each queued reply. As an AutoResetEvent, signals made while
        /// HandleDatasDoWork is busy collapse into a single wake-up.
        /// </summary>
        AutoResetEvent m_HandleDatasThreadPause = new AutoResetEvent(false);

        /// <summary>
        /// Advances the read-all thread by one step. The read-all steps' reply handlers set it when
        /// _ReadAllFlagStart is true, as do the no-send paths and the failure paths that jump
        /// _ReadIndex to the completion step.
        /// </summary>
        AutoResetEvent m_ReadAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadStop = new AutoResetEvent(false);

        /// <summary>
        /// Advances the write-all thread by one step. It is set when a write chain ends (the 0x7F
        /// acknowledgement, the last loop command chunk with status 0, an empty table, or a failed
        /// parametric size check), and by the failure paths that jump _WriteIndex to 3.
        /// </summary>
        AutoResetEvent m_WriteAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadStop = new AutoResetEvent(false);

        /// <summary>
        /// Releases ReadLoopModbusCMDCfgDatas after each chunk reply, or after a failure path that
        /// also sets _GetLoopModbusCMDFinish.
        /// </summary>
        AutoResetEvent GetLoopModbusCMDControl = new AutoResetEvent(false);
        /// <summary>
        /// Each signal starts one complete run of SetLoopModbusCMDDoWork over all chunks.
        /// </summary>
        AutoResetEvent m_LoopCMDWriteThreadPause = new AutoResetEvent(false);
        /// <summary>
        /// Releases SetLoopModbusCMDDoWork after each chunk's 0x7A acknowledgement, or after a
        /// failure path that also sets _SettLoopCMDFinish.
        /// </summary>
        AutoResetEvent SetLoopCMDControl = new AutoResetEvent(false);

        #endregion

        /// <summary>
        /// One-shot reply timer of 1000 ms. It is started after a send and stopped when a reply is
        /// accepted; timer_Elapsed handles the case where no accepted reply arrives.
        /// </summary>
        System.Timers.Timer _TimeOutTimer;
        /// <summary>
        /// Next read-all step, indexing _ReadFunctionsDelegate. A value of 6 or more means the next
        /// wake-up completes the run.
        /// </summary>
        private int _ReadIndex = 0;
        /// <summary>
        /// True while a read-all run is active. Reply handlers check it to decide whether to
        /// advance the read-all thread after handling their reply.
        /// </summary>
        private bool _ReadAllFlagStart = false;

        /// <summary>
        /// Set by the read-all completion step: true when the run ended with status 0, false when
        /// it ended with any failure code.
        /// </summary>
        public bool _LoadedAllDevDatas;
        /// <summary>
        /// Write-all counterparts of the read-all index and flag: the next step in
        /// _WriteAllDatasDelegate, where 3 or more means complete, and the flag that lets write
        /// chains signal the write-all thread.
        /// </summary>
        private int _WriteIndex = 0;
        private bool _WriteAllFlagStart = false;

        /// <summary>
        /// Tells the chunk loops, once woken, to stop. It is set before the last chunk's wait, or
        /// by a failure path, and cleared by the loop after it reads it.
        /// </summary>
        private bool _GetLoopModbusCMDFinish = false;
        private bool _SettLoopCMDFinish = false;

        #region 构造函数
        /// <summary>
        /// Wires the serial port's receive callback to RcvDatasHandleFunc, builds the read-all and
        /// write-all step tables, loads the default models, configures the reply timer and starts
        /// the decoding thread. The read-all and write-all threads start later, on the first
        /// GetAllDeviceDatas or SetAllDeviceDatas call; an exception during construction is logged
        /// and leaves later members unset.
        /// </summary>
        public DP(SerialPortModel _Comm)
        {
            try
            {
                _mFunCodeDataLenDic = new System.Collections.Generic.Dictionary<ushort, ushort>();

                //串口对象
                _CommSerial = _Comm;
                _CommSerial.SetRcvDatasHandleCallbackFunc(RcvDatasHandleFunc);

                // Read-all runs these in index order: exclusive parameters, public info, loop
                // command count, loop commands, parametric table, GSD values. The order carries
                // data: the loop command read takes its total from the count read before it, and
                // the GSD read takes its length from the parametric read before it.
                _ReadFunctionsDelegate = new ReadAllDatasDelegate[6];
                _ReadFunctionsDelegate[0] = new ReadAllDatasDelegate(ReadExclusiveParametersInfo);
                _ReadFunctionsDelegate[1] = new ReadAllDatasDelegate(ReadPublicInfo);
                _ReadFunctionsDelegate[2] = new ReadAllDatasDelegate(ReadLoopCfgDataCountInfo);
                _ReadFunctionsDelegate[3] = new ReadAllDatasDelegate(ReadLoopModbusCMDCfgDatas);
                _ReadFunctionsDelegate[4] = new ReadAllDatasDelegate(ReadParametricModbusInfo);
                _ReadFunctionsDelegate[5] = new ReadAllDatasDelegate(ReadGSDValueInfo);

                // Each write-all step only starts a chain that DecodingModbusDatas continues on
                // acknowledgements. Public info (0x78) is followed by the loop commands. The loop
                // count (0x7E) is followed by the exclusive parameters (0x79), then the loop
                // commands. The parametric table (0x7B) is followed by the GSD values (0x7F). The
                // thread advances only when a chain's last write finishes.
                _WriteAllDatasDelegate = new WriteAllDatasDelegate[3];
                _WriteAllDatasDelegate[0] = new WriteAllDatasDelegate(WritePublicInfo);
                _WriteAllDatasDelegate[1] = new WriteAllDatasDelegate(WriteLoopCMDCount);
                _WriteAllDatasDelegate[2] = new WriteAllDatasDelegate(WriteParametricModbusInfo);

                InitDatas();

                // AutoReset is false, so each StartTimer yields at most one Elapsed event;
                // timer_Elapsed then decides whether to resend and restart the timer.
                _TimeOutTimer = new System.Timers.Timer();
                _TimeOutTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                _TimeOutTimer.Interval = 1000;
                _TimeOutTimer.Enabled = false;
                _TimeOutTimer.AutoReset = false;

                //设备信息实例
                _DevInfo = new DeviceInfo();
                _DeviceInfoList = new PAParams();

                if (HandleDatasWorkerThread == null)
                {
                    HandleDatasWorkerThread = new Thread(new ThreadStart(HandleDatasDoWork));
                    HandleDatasWorkerThread.IsBackground = true;
                    HandleDatasWorkerThread.Start();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Runs for the object's lifetime on a background thread, so decoding, model updates and
        /// follow-up sends happen off the serial callback's thread. Each wake-up decodes at most
        /// one queued reply. An exception is logged, and the loop goes back to waiting.
        /// </summary>
        private void HandleDatasDoWork()
        {
            while (m_HandleDatasThreadPause.WaitOne())
            {
                try
                {
                    if (SerialPortRcvDataQueue.Count > 0)
                    {
                        SerialRcvData rcvdata = SerialPortRcvDataQueue.Dequeue();
                        DecodingModbusDatas(rcvdata.FuncCode, rcvdata.RcvDatas);
                    }
                }
                catch (System.SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }
        }

        /// <summary>
        /// Collects message, data, stack trace and source into one log entry under the port name.
        /// The catch takes any Exception raised while logging, so the catch blocks that call this
        /// are not interrupted by it.
        /// </summary>
        protected void WriteExceptionLog(System.Exception ex)
        {
            try
            {
                string str = "UnhandledException:\n";
                str += "Message: \n";
                str += ex.Message + "\n\n";
                str += "Data: \n";
                str += ex.Data + "\n\n";
                str += "Call Stack: \n";
                str += ex.StackTrace + "\n\n";
                str += "Source: \n";
                str += ex.Source;

                m_LogToFile.Writelog(_CommSerial.PortName, string.Format("DevId:\t{0}\t{1}",_CommSerial.PortName ,str));
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region 数据初始化
        /// <summary>
        /// Loads the default models from DPInitDatasService before any device data arrives, so the
        /// rows and grids that the handlers index already exist. If one loader throws, the error is
        /// logged and the models after it stay null.
        /// </summary>
        private void InitDatas()
        {
            try
            {
                InitPublicDatasInfo();
                InitExclusiveParametersInfoList();
                InitLoopModbusVMInfo();
                InitParametricModbusInfoList();

                InitIsCheckedList();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        private void InitIsCheckedList()
        {
            _IsCheckedList = new List<ushort>();
        }

        private void InitPublicDatasInfo()
        {
            _PublicInfoList = DPInitDatasService.GetPublicInfo1List();
        }

        private void InitExclusiveParametersInfoList()
        {
            _ExclusiveParametersInfoList = DPInitDatasService.GetExclusiveParametersList();
        }

        private void InitLoopModbusVMInfo()
        {
            _LoopModbusVM = DPInitDatasService.GetLoopModbusVMInitDatas();
        }

        private void InitParametricModbusInfoList()
        {
            _ParametricModbusSource = DPInitDatasService.GetParametricModbusInitDatas();
        }
        #endregion

        #region 数据读取接口
        /// <summary>
        /// Returns the live list, not a copy; the decoding thread writes into the same rows after a
        /// public info read.
        /// </summary>
        public List<DPPublicInfo> GetPublicInfoList()
        {
            return _PublicInfoList;
        }

        /// <summary>
        /// Returns the comprehensive parameter rows of _LoopModbusVM, which the exclusive parameter
        /// read and the loop count read fill; _ExclusiveParametersInfoList is not involved.
        /// </summary>
        public List<DP_ComprehensiveParamsModel> GetExclusiveParametersInfoList()
        {
            return _LoopModbusVM.ComprehensiveParamsDGSource;
        }

        public DP_LoopModbusVM GetLoopModbusCMDVMSource()
        {
            return _LoopModbusVM;
        }

        public DP_ParametricModbusVM GetParametricModbusInfoList()
        {
            return _ParametricModbusSource;
        }
        #endregion

        #region 应用层发送接口

        /// <summary>
        /// 写入对应Page所有参数的数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public bool SetCurrentPageDatas(int pageIndex)
        {
            try
            {
                // Starts the write chain for one page without write-all: 0 writes public info,
                // then the loop commands; 1 writes the loop count, then the exclusive parameters,
                // then the loop commands; 2 writes the parametric table, then the GSD values. It
                // returns before any reply, so results arrive through the state callback, and
                // other page numbers send nothing.
                switch (pageIndex)
                {
                    case 0:
                        WritePublicInfo();
                        break;
                    case 1:
                        WriteLoopCMDCount();
                        break;
                    case 2:
                        WriteParametricModbusInfo();
                        break;
                    default:
                        break;
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }
        #endregion

        #region 回调函数
        /// <summary>
        /// Stores the device info callback; a null argument leaves the previously stored callback
        /// in place.
        /// </summary>
        public void GetDeviceInfoDatasCallbackFunc(DeviceInfoleCallback deviceInfoleCallback)
        {
            try
            {
                if (null != deviceInfoleCallback)
                {
                    _DeviceInfoleCallback = deviceInfoleCallback;
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Stores the display refresh callback; a null argument leaves the previously stored one in
        /// place.
        /// </summary>
        public void UpdateDatasDispCallbackFunc(UpdateDatasDispCallback updateDatasDispCallback)
        {
            try
            {
                if (null != updateDatasDispCallback)
                {
                    _UpdateDatasDispCallback = updateDatasDispCallback;
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Unlike the other two setters, this one stores the argument as given, null included.
        /// </summary>
        public void StateInfoleCallbackFunc(StateInfoleCallback stateInfoleCallback)
        {
            try
            {
                _StateInfoleCallback = stateInfoleCallback;
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Runs on whatever thread the serial port model calls it from. It screens each reply by
        /// its Modbus function code and by the length stored in _mFunCodeDataLenDic, stops the
        /// timer, and queues accepted replies for HandleDatasDoWork. A reply with any other code or
        /// length is dropped while the timer keeps running, so the request is resent or times out.
        /// CRC and exception codes are checked later, in DecodingModbusDatas.
        /// </summary>
        public void RcvDatasHandleFunc(byte funccode, byte[] rcvDatas, bool portState)
        {
            try
            {
                // A null buffer counts as a failed exchange. BAD_STATUS is stored, any read-all or
                // write-all run jumps to its completion step, which reports it, and a waiting
                // loop-command transfer is released with its finish flag set. Only then is
                // BAD_STATUS reported.
                if (null == rcvDatas)
                {
                    _StatusCode = (byte)EnumStatusCode.BAD_STATUS;
                    if (_ReadAllFlagStart)
                    {
                        this._ReadIndex = 6;
                        m_ReadAllThreadPause.Set();
                    }

                    if (_WriteAllFlagStart)
                    {
                        this._WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }

                    if (_FuncCode == 0x16)
                    {
                        _GetLoopModbusCMDFinish = true;
                        GetLoopModbusCMDControl.Set();
                    }

                    if (_FuncCode == 0x7A)
                    {
                        _SettLoopCMDFinish = true;
                        SetLoopCMDControl.Set();
                    }

                    _StateInfoleCallback(_FuncCode, (byte)EnumStatusCode.BAD_STATUS, _CommSerial.PortName);
                    m_LogToFile.Writelog(string.Format("接收数组为空\t\n"));
                    return;

                }
                // Byte 1 of an RTU reply is its function code. A buffer shorter than 2 bytes
                // throws here, and the exception is logged.
                byte replyFuncCode = rcvDatas[1];
                switch (replyFuncCode)
                {
                    case 0x03:
                        if (!_mFunCodeDataLenDic.ContainsKey(0x03))
                            return;
                        // Byte 2 of a read reply is its byte count. For example, ReadPublicInfo
                        // stores 22, so only a reply carrying 22 data bytes passes.
                        if (rcvDatas[2] != _mFunCodeDataLenDic[0x03])
                            return;
                        goto case 0x83;
                    case 0x10:
                        if (!_mFunCodeDataLenDic.ContainsKey(0x10))
                            return;
                        byte[] by = new byte[1];
                        by = new byte[2];
                        // A write reply echoes the start address in bytes 2 and 3 and the register
                        // count in bytes 4 and 5, high byte first. For example, WritePublicInfo
                        // stores 22 bytes, so an echoed count of 11 passes, since 11 * 2 = 22.
                        Array.Copy(rcvDatas, 4, by, 0, 2);
                        var reqRegCount = BitConverter.ToUInt16(by, 0);
                        reqRegCount = ReverseBytes(reqRegCount);
                        if (reqRegCount * 2 != _mFunCodeDataLenDic[0x10])
                            return;
                        goto case 0x83;
                    // 0x83 and 0x90 are the Modbus exception replies to 0x03 and 0x10 (the same
                    // code with the high bit set). They are queued without a length check so that
                    // DecodingModbusDatas can report their exception code.
                    case 0x83:
                    case 0x90:
                        // Stopping the timer before queueing keeps a resend from going out while
                        // this reply waits to be decoded.
                        StopTimer();
                        var rcvData = new SerialRcvData();
                        rcvData.FuncCode = funccode;
                        rcvData.RcvDatas = rcvDatas;
                        SerialPortRcvDataQueue.Enqueue(rcvData);

                        // An accepted reply ends the run of timeouts, so the next request again
                        // gets three timeouts before failing.
                        _TimeOutCount = 0;
                        m_HandleDatasThreadPause.Set();
                        break;
                    default:
                        break;
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        #endregion

        #region 线程函数

        /// <summary>
        /// Each wake-up runs one step or, once the index reaches 6, completes the run: it resets
        /// the index, clears the flag, reports READALL with the last status and sets
        /// _LoadedAllDevDatas. A step only sends, and the reply handler's signal brings the next
        /// wake-up. Failure paths set the index to 6 while a step may still be running, so the
        /// following increment can make it 7, which the &gt;= test also treats as complete.
        /// </summary>
        private void ReadAllDoWork()
        {
            while (m_ReadAllThreadPause.WaitOne())
            {
                try
                {
                    if (this._ReadIndex >= 6)
                    {
                        this._ReadIndex = 0;
                        _ReadAllFlagStart = false;
                        _StateInfoleCallback((byte)EnumFunCode.READALL, this._StatusCode, this._CommSerial.PortName);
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
                        this._ReadFunctionsDelegate[this._ReadIndex]();
                        this._ReadIndex++;
                    }
                }
                catch (System.SystemException ex)
                {
                    // An exception escaping a step re-signals without incrementing the index, so
                    // the same step runs again on the next wake-up.
                    m_ReadAllThreadPause.Set();
                    WriteExceptionLog(ex);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Same scheme as ReadAllDoWork, with three steps and completion at index 3 reporting
        /// WRITEALL with the last status. Here an exception does not re-signal, so the run waits
        /// for the next signal from elsewhere.
        /// </summary>
        private void WriteAllDoWork()
        {
            while (m_WriteAllThreadPause.WaitOne())
            {
                try
                {
                    if (this._WriteIndex >= 3)
                    {
                        this._WriteIndex = 0;
                        _WriteAllFlagStart = false;
                        _StateInfoleCallback((byte)EnumFunCode.WRITEALL, this._StatusCode, this._CommSerial.PortName);
                    }
                    else
                    {
                        this._WriteAllDatasDelegate[this._WriteIndex]();
                        this._WriteIndex++;
                    }

                }
                catch (System.SystemException ex)
                {
                    WriteExceptionLog(ex);
                }

                Thread.Sleep(10);
            }
        }
        #endregion

        #region GetDeviceDatas委托实现函数
        /// <summary>
        /// Starts the read-all thread on first use and signals it to run the step at _ReadIndex.
        /// The flag is set before the signal, so the reply handlers of this run advance it. Both
        /// paths return false; completion is reported through the state callback with READALL.
        /// </summary>
        public bool GetAllDeviceDatas()
        {
            try
            {
                if (this.ReadAllWorkerThread == null)
                {
                    this.ReadAllWorkerThread = new Thread(new ThreadStart(this.ReadAllDoWork));
                    this.ReadAllWorkerThread.IsBackground = true;
                    ReadAllWorkerThread.Start();
                }
                this._ReadAllFlagStart = true;
                m_ReadAllThreadPause.Set();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Mirrors GetAllDeviceDatas for the write table. The event is set before
        /// _WriteAllFlagStart, and both paths return false; completion is reported with WRITEALL.
        /// </summary>
        public bool SetAllDeviceDatas()
        {
            try
            {
                if (this.WriteAllWorkerThread == null)
                {
                    this.WriteAllWorkerThread = new Thread(new ThreadStart(this.WriteAllDoWork));
                    this.WriteAllWorkerThread.IsBackground = true;
                    WriteAllWorkerThread.Start();
                }

                m_WriteAllThreadPause.Set();
                _WriteAllFlagStart = true;
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }
        #endregion

        #region 定时器处理函数
        /// <summary>
        /// Restarts the one-second countdown. Within this class it follows a send that reported
        /// success, except in ReadSwitchInfo, the two IsChecked writes and RestoreFactorySettings,
        /// which start it whatever the send returned.
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    _TimeOutTimer.Enabled = true;
                    _TimeOutTimer.Start();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        public void StopTimer()
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    _TimeOutTimer.Stop();
                    _TimeOutTimer.Enabled = false;
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread when a request has had no accepted reply within a second.
        /// The first two timeouts resend the request chosen by _FuncCode. The third reports
        /// TIMEOUT_STATUS and unwinds read-all, write-all and the chunk loops, as the CRC and
        /// exception paths do. Codes with no resend send nothing and do not restart the timer, so
        /// no further timeout follows, and _TimeOutCount keeps its value until a reply is accepted.
        /// </summary>
        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    StopTimer();

                    _TimeOutCount++;

                    if (_TimeOutCount >= 3)//通讯失败，停止通讯
                    {
                        _TimeOutCount = 0;
                        _StatusCode = (byte)EnumStatusCode.TIMEOUT_STATUS;

                        //状态回调
                        _StateInfoleCallback(_FuncCode, (byte)EnumStatusCode.TIMEOUT_STATUS, this._CommSerial.PortName);

                        if (_ReadAllFlagStart)
                        {
                            this._ReadIndex = 6;
                            m_ReadAllThreadPause.Set();
                        }

                        if (_WriteAllFlagStart)
                        {
                            this._WriteIndex = 3;
                            m_WriteAllThreadPause.Set();
                        }

                        // The chunk loops block on their own events rather than on the timer, so
                        // they are released here with the finish flag set, which makes them stop
                        // instead of sending another chunk.
                        if (_FuncCode == 0x16)
                        {
                            _GetLoopModbusCMDFinish = true;
                            GetLoopModbusCMDControl.Set();
                        }

                        if (_FuncCode == 0x7A)
                        {
                            _SettLoopCMDFinish = true;
                            SetLoopCMDControl.Set();
                        }

                        return;
                    }


                    switch (_FuncCode)
                    {
                        // 0x18 has no resend; the timer stays stopped after this timeout.
                        case 0x18:
                            break;
                        case 0x00:
                            RequestOnline();
                            break;
                        case 0x14:
                            ReadPublicInfo();
                            break;
                        case 0x15:
                            ReadExclusiveParametersInfo();
                            break;
                        // The retry reads the chunk that timed out again.
                        case 0x16:
                            ReadLoopModbusCMDInfo();
                            break;
                        case 0x19:
                            ReadLoopCfgDataCountInfo();
                            break;
                        case 0x17:
                            ReadParametricModbusInfo();
                            break;
                        case 0x1A:
                            ReadGSDValueInfo();
                            break;


                        case 0x78://写通讯参数
                            WritePublicInfo();
                            break;
                        case 0x79://写独立参数
                            WriteExclusiveParametersInfo();
                            break;
                        case 0x7E:
                            WriteLoopCMDCount();
                            break;
                        // A chunk timeout first releases the waiting writer with the finish flag
                        // set. It then queues a new run of the whole loop command write, which
                        // SetLoopModbusCMDDoWork starts again from the first chunk.
                        case 0x7A:                           
                            _SettLoopCMDFinish = true;
                            SetLoopCMDControl.Set();
                            SetLoopModbusCMDDatas();
                            break;
                        case 0x7B://写参数化Modbus
                            WriteParametricModbusInfo();
                            break;
                        // 0x7C and 0x7D resend the IsChecked writes. Those methods set _FuncCode
                        // to 0x40 and 0x41, which have no case here, so a later timeout of them
                        // sends nothing.
                        case 0x7C:
                            WriteLoopModbusCMDIsChecked();
                            break;
                        case 0x7D:
                            WriteParametricModbusIsChecked();
                            break;
                        case 0x7F:
                            WriteGSDValueInfo();
                            break;
                        case 0x80:
                            RestoreFactorySettings();
                            break;
                    }
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        #endregion

        #region 请求函数
        /// <summary>
        /// 请求设备通讯协议类型
        /// </summary>
        public bool RequestOnline()
        {
            // Reads one register at address 0, so the reply must carry 2 data bytes;
            // DecodingModbusDatas hands them to HandleRqtOnlineDatas under code 0x00. It returns
            // true unless building or sending throws, whether or not the send itself succeeded.
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = 2;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, 2);
                }
                _FuncCode = 0x00;
                byte[] datas = EncodingModbusReadDatas(0x0000, 0x0001);

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.REQONLINE))
                {
                    StartTimer();
                }            

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the single register at 4048 under code 0x0C and starts the timer even if the send
        /// fails. The timer has no resend case for 0x0C.
        /// </summary>
        public void ReadSwitchInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = 2;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, 2);
                }
                _FuncCode = 0x0C;
                ushort RegAddr = 4048;
                byte[] datas = EncodingModbusReadDatas(RegAddr, 0x0001);
                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.REQSWITCH);
                StartTimer();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Reads the 11 public registers from 0x0001. The reply's 22 data bytes go to
        /// HandleRqtPublicDatas, and in read-all this is step 1.
        /// </summary>
        public void ReadPublicInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(PublicInfoRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(PublicInfoRegCount * 2));
                }
                byte[] datas = EncodingModbusReadDatas(PublicInfoStartAddr, PublicInfoRegCount);
                Thread.Sleep(100);
                _FuncCode = (byte)EnumFunCode.RQTPUBLICDATAS;
                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.RQTPUBLICDATAS))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// Reads 26 registers from 3131 and expects 52 data bytes, which
        /// HandleRqtExclusiveParametersInfo parses; in read-all this is step 0.
        /// </summary>
        public void ReadExclusiveParametersInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(ExclusiveParametersRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(ExclusiveParametersRegCount * 2));
                }
                _FuncCode = (byte)EnumFunCode.READEXCLUSIVE;
                byte[] datas = EncodingModbusReadDatas(ExclusiveParametersStartAddr, ExclusiveParametersRegCount);
                Thread.Sleep(100);

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.READEXCLUSIVE))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// Reads all loop commands in chunks on the calling thread, which is the read-all thread
        /// during read-all. After each send it blocks on GetLoopModbusCMDControl until the reply
        /// handler or a failure path releases it. The total comes from comprehensive row 4, which
        /// the loop count read fills, so that read must come first. The four command grids are
        /// cleared first because HandleRqtLoopModbusCMDInfo appends each chunk's rows to them.
        /// </summary>
        public void ReadLoopModbusCMDCfgDatas()
        {
            try
            {
                var CollectCount = 0;
                var CollectTimes = 0;
                var ReadCount = (ushort)0;
                var RequestAddr = (ushort)0;

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => 
                {
                    _LoopModbusVM.ReadCoilsDGSource.Clear();
                    _LoopModbusVM.ReadRegDGSource.Clear();
                    _LoopModbusVM.WriteCoilsDGSource.Clear();
                    _LoopModbusVM.WriteRegDGSource.Clear();
                }));

                // Row 4 is text that HandleRqtLoopCfgDataCountInfo wrote from register 3000;
                // int.Parse throws on anything that is not a number, ending this method in its
                // catch.
                var TotalCount = int.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[4].Values);

                // With no commands nothing is sent and no reply will arrive, so read-all is
                // signalled here to move on.
                if (TotalCount == 0)
                {
                    if (_ReadAllFlagStart)
                    {
                        m_ReadAllThreadPause.Set();
                    }
                    return;
                }

                // Chunks hold 16 commands, rounded up. For example, 20 commands give 2 chunks: 64
                // registers at 3003, then (20 - 16) * 4 = 16 registers at 3067.
                if (TotalCount % 16 == 0)
                {
                    CollectTimes = TotalCount / 16;
                }
                else
                {
                    CollectTimes = TotalCount / 16 + 1;
                }




                for (var index = 0; index < CollectTimes; index++)
                {
                    if (index == (CollectTimes - 1))
                    {
                        ReadCount = (ushort)((TotalCount - 16 * index) * 4);
                    }
                    else
                    {
                        ReadCount = 64;
                    }

                    _FuncCode = (byte)EnumFunCode.READLOOPCMD;

                    // CollectCount is the register offset already requested, so the address steps
                    // 64 per full chunk. The address and count are also kept in fields for the
                    // timer's resend of this chunk.
                    RequestAddr = (ushort)(LoopModbusCMDStartAddr + CollectCount);
                    LoopModbusCMDRequestAddr = RequestAddr;
                    LoopModbusCMDRegCount = ReadCount;

                    // The reply must carry 2 bytes per register: 128 for a full chunk, and 32 for
                    // the 16-register remainder in the example.
                    if (_mFunCodeDataLenDic.ContainsKey(0x03))
                    {
                        _mFunCodeDataLenDic[0x03] = (ushort)(ReadCount * 2);
                    }
                    else
                    {
                        _mFunCodeDataLenDic.Add(0x03, (ushort)(ReadCount * 2));
                    }

                    var datas = EncodingModbusReadDatas(RequestAddr, ReadCount);
                    Thread.Sleep(100);

                    if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.READLOOPCMD))
                    {
                        StartTimer();
                    }                      
                    // CollectCount is the register offset of the next chunk; after the last
                    // chunk it reaches the 4 registers of each command.
                    CollectCount += ReadCount;

                    // After the last chunk CollectCount equals TotalCount * 4 (80 in the example).
                    // The flag is therefore set before the wait, and the wake-up after the last
                    // reply ends the loop.
                    if (CollectCount >= TotalCount * 4)
                    {
                        _GetLoopModbusCMDFinish = true;
                    }

                    // Blocks until this chunk's reply has been turned into grid rows, or until a
                    // failure path sets the event after setting the finish flag.
                    GetLoopModbusCMDControl.WaitOne();

                    // Both the last chunk and a failure end here. On a failure _ReadIndex is
                    // already 6, so the signal below completes read-all; otherwise it moves
                    // read-all to the parametric read.
                    if (_GetLoopModbusCMDFinish)
                    {
                        _GetLoopModbusCMDFinish = false;
                        if (_ReadAllFlagStart)
                        {
                            m_ReadAllThreadPause.Set();
                        }
                        if(_UpdateDatasDispCallback != null)
                        {
                            _UpdateDatasDispCallback((byte)EnumFunCode.READLOOPCMD, _CommSerial.PortName);
                        }
                        break;
                    }
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Reads 3 registers from 3000 under code 0x19. HandleRqtLoopCfgDataCountInfo stores the
        /// loop command total that ReadLoopModbusCMDCfgDatas needs next.
        /// </summary>
        public void ReadLoopCfgDataCountInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(LoopCMDCfgCountRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(LoopCMDCfgCountRegCount * 2));
                }

                _FuncCode = 0x19;

                byte[] datas = EncodingModbusReadDatas(LoopCMDCfgCountStartAddr, LoopCMDCfgCountRegCount);
                Thread.Sleep(100);

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.READLOOPCMDCOUNT))
                {
                    StartTimer();
                }

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Resends only the chunk described by LoopModbusCMDRequestAddr and LoopModbusCMDRegCount;
        /// the timer's 0x16 case calls it. It neither waits nor advances the chunk loop, whose
        /// WaitOne is released by this chunk's reply.
        /// </summary>
        public void ReadLoopModbusCMDInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(LoopModbusCMDRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(LoopModbusCMDRegCount * 2));
                }

                _FuncCode = (byte)EnumFunCode.READLOOPCMD;
                byte[] datas = EncodingModbusReadDatas(LoopModbusCMDRequestAddr, LoopModbusCMDRegCount);
                Thread.Sleep(100);

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.READLOOPCMD))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Reads the fixed 32-register parametric block at 3158 (64 data bytes) under the
        /// parametric read code; HandleRqtParametricModbusInfo parses it.
        /// </summary>
        public void ReadParametricModbusInfo()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(ParametricModbusRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(ParametricModbusRegCount * 2));
                }
                _FuncCode = (byte)EnumFunCode.READPARAMETRIC;
                byte[] datas = EncodingModbusReadDatas(ParametricModbusStartAddr, ParametricModbusRegCount);
                Thread.Sleep(100);                

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.READPARAMETRIC))
                {
                    StartTimer();
                }

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Reads the GSD bytes from 4000. Bytes are packed two per register, so the count rounds
        /// up: a DataTotalLen of 5 gives 3 registers and an expected 6-byte reply, while 4 gives 2
        /// registers.
        /// </summary>
        public void ReadGSDValueInfo()
        {
            try
            {
                _FuncCode = 0x1A;

                // DataTotalLen comes from the parametric read, which is the read-all step just
                // before this one.
                int totalcount = _ParametricModbusSource.DataTotalLen;
                // An empty table sends nothing. Read-all is signalled and success (status 0) is
                // reported directly under code 0x1A, since no reply will arrive.
                if (totalcount == 0)
                {
                    if (_ReadAllFlagStart)
                    {
                        m_ReadAllThreadPause.Set();
                    }
                    _StateInfoleCallback(_FuncCode, 0, _CommSerial.PortName);
                    return;
                }
                if (totalcount % 2 == 0)
                    GSDValueRegCount = (byte)(totalcount / 2);
                else
                    GSDValueRegCount = (byte)(totalcount / 2 + 1);

                if (_mFunCodeDataLenDic.ContainsKey(0x03))
                {
                    _mFunCodeDataLenDic[0x03] = (ushort)(GSDValueRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x03, (ushort)(GSDValueRegCount * 2));
                }
                byte[] datas = EncodingModbusReadDatas(GSDValueStartAddr, GSDValueRegCount);
                Thread.Sleep(100);

                if(_CommSerial.SendSerialDatas(datas, (byte)EnumFunCode.GETGSDVALUE))
                {
                    StartTimer();
                }

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        #endregion

        #region 收到数据处理
        /// <summary>
        /// 处理收到的请求设备通讯协议类型应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtOnlineDatas(byte[] datas)
        {
            // Takes the first big-endian word of the data field as the protocol code and stores it
            // both as a number and as the Protocol enum's name. Enum.ToString yields the digits
            // when the value has no name. Every path returns false.
            try
            {
                int code = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                Protocol _protocol = (Protocol)code;
                _ProtocolTypeCode = code;
                _DevInfo.ProtocolType = _protocol.ToString();
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// A first word of 0 allows setting, and any other value disallows it; HandleRqtMftDatas
        /// reads the word at byte 96 with the same sense.
        /// </summary>
        private void HandleRqtSwitchDatas(byte[] datas)
        {
            try
            {
                if (ReverseBytes(BitConverter.ToUInt16(datas, 0)) == 0)
                {
                    _DeviceInfoList.IsEnableSet = true;
                }
                else
                {
                    _DeviceInfoList.IsEnableSet = false;
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// 处理收到的请求厂家信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtMftDatas(byte[] datas)
        {
            // Parses a device identity block made of big-endian words: manufacturer, device and
            // profile words at bytes 0, 2 and 4; four text fields at bytes 6, 22, 38 and 70; then
            // flag and selection words from byte 86 to 96. The data field must hold at least 98
            // bytes, otherwise the parse throws and is logged. Read-all is signalled afterwards in
            // either case.
            try
            {
                // Example: bytes 0x00 0xAB give the word 0x00AB. Convert.ToString drops the
                // leading zeros, giving "ab", and PadLeft and ToUpper turn it into "0x00AB".
                _DevInfo.MfgID = "0x" + (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16).PadLeft(4, '0')).ToUpper();
                _DevInfo.DeviceType = "0x" + (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).PadLeft(4, '0')).ToUpper();

                _DeviceInfoList.ManufacturerID = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16).PadLeft(4, '0')).ToUpper();
                _DeviceInfoList.DevID = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).PadLeft(4, '0')).ToUpper();
                _DeviceInfoList.Profile = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4)), 16).PadLeft(4, '0')).ToUpper();

                byte[] by_DevType = new byte[16];
                // Text is stored two characters per register with the first character in the low
                // byte, so each byte pair is swapped. For example, registers holding "BA" and "DC"
                // yield "ABCD".
                for (int index = 0; index < 16; index += 2)
                {
                    byte[] bx_txt = new byte[2];
                    Array.Copy(datas, 6 + index, bx_txt, 0, 2);
                    Array.Copy((bx_txt.Reverse()).ToArray<byte>(), 0, by_DevType, index, 2);
                }
                // Decodes with Encoding.Default and removes every NUL, so the zero padding of
                // short texts disappears.
                _DeviceInfoList.DevType = Encoding.Default.GetString(by_DevType).Replace("\0", "");

                byte[] by_DevSn = new byte[16];
                for (int index = 0; index < 16; index += 2)
                {
                    byte[] bx_txt = new byte[2];
                    Array.Copy(datas, 22 + index, bx_txt, 0, 2);
                    Array.Copy((bx_txt.Reverse()).ToArray<byte>(), 0, by_DevSn, index, 2);
                }
                _DeviceInfoList.DevSN = Encoding.Default.GetString(by_DevSn).Replace("\0", "");

                byte[] by_60Auth = new byte[32];
                for (int index = 0; index < 32; index += 2)
                {
                    byte[] bx_txt = new byte[2];
                    Array.Copy(datas, 38 + index, bx_txt, 0, 2);
                    Array.Copy((bx_txt.Reverse()).ToArray<byte>(), 0, by_60Auth, index, 2);
                }
                _DeviceInfoList.DeviceAuthentication = Encoding.Default.GetString(by_60Auth).Replace("\0", "");

                byte[] by_InsTime = new byte[16];
                for (int index = 0; index < 16; index += 2)
                {
                    byte[] bx_txt = new byte[2];
                    Array.Copy(datas, 70 + index, bx_txt, 0, 2);
                    Array.Copy((bx_txt.Reverse()).ToArray<byte>(), 0, by_InsTime, index, 2);
                }
                _DeviceInfoList.InstallationTime = Encoding.Default.GetString(by_InsTime).Replace("\0", "");

                // Only a word of exactly 1 marks the device enabled; any other value, 0 included,
                // disables it.
                if (ReverseBytes((BitConverter.ToUInt16(datas, 86))) == 0x0001)
                {
                    _DeviceInfoList.IsEnabled = true;
                }
                else
                {
                    _DeviceInfoList.IsEnabled = false;
                }

                _DeviceInfoList.SelectedReadModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, 88));

                _DeviceInfoList.SelectedDataTypeID = ReverseBytes((BitConverter.ToUInt16(datas, 90)));

                _DeviceInfoList.Addr = (Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 92)), 10));

                _DeviceInfoList.SelectedFunCodeID = ReverseBytes((BitConverter.ToUInt16(datas, 94)));

                // Here 0 allows setting and any other value disallows it, the opposite sense of
                // the enable word at byte 86.
                if (ReverseBytes((BitConverter.ToUInt16(datas, 96))) == 0x0000)
                {
                    _DeviceInfoList.IsEnableSet = true;
                }
                else
                {
                    _DeviceInfoList.IsEnableSet = false;
                }

                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTMFT, _CommSerial.PortName);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }

            // Outside the try, so read-all advances even when parsing failed.
            if (_ReadAllFlagStart)
            {
                m_ReadAllThreadPause.Set();
            }

            return false;
        }



        /// <summary>
        /// 处理收到的请求公共信息应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtPublicDatas(byte[] datas)
        {
            // Fills the public rows from the 22 bytes of registers 0x0001 to 0x000B and signals
            // read-all in the finally, so the run advances even after a parse failure.
            try
            {
                // Joins the first two words into one 32-bit value, high word first, and compares
                // its hex text with the constant that WritePublicInfo writes for SelectedID 1; any
                // other value selects 0.
                if (("0x" + ((Convert.ToString((ReverseBytes(BitConverter.ToUInt16(datas, 0)) << 16) | ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).ToUpper()))) == "0xFEDCCDEF")
                {
                    _PublicInfoList[0].SelectedID = 1;

                }
                else
                {
                    _PublicInfoList[0].SelectedID = 0;
                }
                // Rows 1 to 9 take the words at bytes 4 to 20, so with bytes 0 to 3 used above the
                // 11 registers are covered exactly. Rows 6 and 8 hold numbers as text, and the
                // others hold selection indexes.
                _PublicInfoList[1].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 4));
                _PublicInfoList[2].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 6));
                _PublicInfoList[3].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 8));
                _PublicInfoList[4].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 10));
                _PublicInfoList[5].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 12));
                _PublicInfoList[6].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 14)));
                _PublicInfoList[7].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 16));
                _PublicInfoList[8].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 18)));
                _PublicInfoList[9].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 20));

                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTPUBLICDATAS, _CommSerial.PortName);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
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
        /// Splits the low byte of data into nibbles: the low nibble goes to element 0 and the high
        /// nibble to element 1, so 0x63 gives {3, 6}. Bits above bit 7 are dropped.
        /// </summary>
        byte[] FunCodeDecode(ushort data)
        {
            byte[] bytarray = new byte[2];
            try
            {
                bytarray[0] = (byte)(data & 0x0F);
                bytarray[1] = (byte)((data & 0xF0) >> 4);
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return bytarray;
        }

        /// <summary>
        /// 处理收到的请求独特参数信息应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtExclusiveParametersInfo(byte[] datas)
        {
            // Parses the 52-byte exclusive block: word 0 as four upper-case hex digits into row 0,
            // word 1 as the IO size into row 1, one IO byte per word from byte 4, and the serial
            // address words at bytes 44 to 50. Dispatcher.Invoke runs the grid changes on the UI
            // thread and blocks until they finish.
            try
            {
                _LoopModbusVM.ComprehensiveParamsDGSource[0].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16).ToUpper().PadLeft(4, '0');

                _LoopModbusVM.ComprehensiveParamsDGSource[1].Values = ReverseBytes(BitConverter.ToUInt16(datas, 2)).ToString();

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _LoopModbusVM.SerialSetAddrDGSource.Clear();
                    _LoopModbusVM.IOCfgDGSource.Clear();

                    // The IO size is parsed back from the row 1 text set just above. Each IO entry
                    // keeps only the low byte of its word; the write side reserves 20 word slots,
                    // bytes 4 to 43, before the serial settings.
                    var IOSize = ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[1].Values);

                    for (int i = 0; i < IOSize; i++)
                    {
                        var tempIOCfg = new DP_IOCfgModel();

                        tempIOCfg.InitFlag = true;

                        tempIOCfg.Index = (i + 1);

                        tempIOCfg.IOData = (byte)ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 2));

                        _LoopModbusVM.IOCfgDGSource.Add(tempIOCfg);
                    }

                }));

                // The serial address settings form a single row, added after the grid was cleared
                // inside the dispatched block above.
                var SetAddrModel = new SerialSetAddrModel();

                SetAddrModel.IsSetEnabled = (byte)ReverseBytes(BitConverter.ToUInt16(datas, 44));

                SetAddrModel.SetAddrSelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 46));

                SetAddrModel.SSAddr = (ReverseBytes(BitConverter.ToUInt16(datas, 48)).ToString());

                SetAddrModel.EffectiveByte = (byte)ReverseBytes(BitConverter.ToUInt16(datas, 50));

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => _LoopModbusVM.SerialSetAddrDGSource.Add(SetAddrModel)));

                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTEXCLUSIVE, _CommSerial.PortName);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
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
        /// 处理收到的循环周期配置请求应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtLoopCfgDataCountInfo(byte[] datas)
        {
            // Register 3000 (bytes 0 and 1) is the loop command total and goes to row 4; registers
            // 3001 and 3002 go to rows 2 and 3. WriteLoopCMDCount writes them back in the same
            // order.
            try
            {
                _LoopModbusVM.ComprehensiveParamsDGSource[2].Values = ReverseBytes(BitConverter.ToUInt16(datas, 2)).ToString();

                _LoopModbusVM.ComprehensiveParamsDGSource[3].Values = ReverseBytes(BitConverter.ToUInt16(datas, 4)).ToString();

                _LoopModbusVM.ComprehensiveParamsDGSource[4].Values = ReverseBytes(BitConverter.ToUInt16(datas, 0)).ToString();
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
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
        /// 处理收到的循环模式Modbus命令请求应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtLoopModbusCMDInfo(byte[] datas)
        {
            // Turns one chunk into grid rows at 8 bytes per command: function code, address, count
            // and update mode words. Rows are sorted into the four grids by function code and
            // appended. Their indexes continue from the grid counts taken before the dispatch, so
            // successive chunks extend the lists that ReadLoopModbusCMDCfgDatas cleared.
            try
            {
                int RCIndex = _LoopModbusVM.ReadCoilsDGSource.Count;
                int RRIndex = _LoopModbusVM.ReadRegDGSource.Count;
                int WCIndex = _LoopModbusVM.WriteCoilsDGSource.Count;
                int WRIndex = _LoopModbusVM.WriteRegDGSource.Count;

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Integer division: a full chunk of 128 bytes gives 16 commands, and any
                    // trailing bytes short of 8 are ignored.
                    int Count = (datas.Count()) / 8;

                    for (int i = 0; i < Count; i++)
                    {
                        ushort funcode = ReverseBytes(BitConverter.ToUInt16(datas, i * 8));

                        switch (funcode)
                        {
                            case 1:
                            case 2:
                                {
                                    // For read commands the fourth word is not parsed here;
                                    // SetLoopModbusCMDDoWork later writes RCUpdateMode or
                                    // ReadRegUpdateMode in its place.
                                    var tempv = new DP_LoopReadCoilsVM();

                                    tempv.IsUpdateRegCount = true;

                                    tempv.RCIndex = ++RCIndex;

                                    tempv.RCFuncCodeSelectedID = ReverseBytes(BitConverter.ToUInt16(datas, i * 8));
                                    tempv.RCRegAddr = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8)).ToString();

                                    // Sums the counts of the rows already in the grid, so each row
                                    // records the total configured before it; for example, earlier
                                    // rows with counts 8 and 4 give 12.
                                    ushort PreCfgTotalCount = 0;

                                    foreach(var model in _LoopModbusVM.ReadCoilsDGSource)
                                    {
                                        PreCfgTotalCount += ushort.Parse(model.RCRegCount);
                                    }

                                    tempv.RCPreCfgTotalCount = PreCfgTotalCount;

                                    tempv.RCRegCount = ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8)).ToString();

                                    _LoopModbusVM.ReadCoilsDGSource.Add(tempv);
                                    break;
                                }
                            case 3:
                            case 4:
                                {
                                    var tempv = new DP_LoopReadRegVM();

                                    tempv.IsUpdateRegCount = true;

                                    tempv.ReadRegIndex = ++RRIndex;

                                    tempv.ReadRegFuncCodeSelectedID = ReverseBytes(BitConverter.ToUInt16(datas, i * 8));
                                    tempv.ReadRegRegAddr = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8)).ToString();

                                    ushort PreCfgTotalCount = 0;

                                    foreach (var model in _LoopModbusVM.ReadRegDGSource)
                                    {
                                        PreCfgTotalCount += ushort.Parse(model.ReadRegRegCount);
                                    }

                                    tempv.ReadRegPreCfgTotalCount = PreCfgTotalCount;

                                    tempv.ReadRegRegCount = ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8)).ToString();

                                    _LoopModbusVM.ReadRegDGSource.Add(tempv);
                                    break;
                                }
                            case 5:
                            case 15:
                                {
                                    var tempv = new DP_LoopWriteCoilsVM();

                                    tempv.IsUpdateRegCount = true;

                                    tempv.WCIndex = ++WCIndex;

                                    tempv.WCAddr = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8)).ToString();

                                    ushort PreCfgTotalCount = 0;

                                    foreach (var model in _LoopModbusVM.WriteCoilsDGSource)
                                    {
                                        PreCfgTotalCount += ushort.Parse(model.WCCount);
                                    }

                                    tempv.WCPreCfgTotalCount = PreCfgTotalCount;
                                    tempv.WCCount = ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8)).ToString();
                                    tempv.WCUpdateMode = (byte)ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8));
                                    tempv.WCFuncCodeSelectedID = ReverseBytes(BitConverter.ToUInt16(datas, i * 8));

                                    _LoopModbusVM.WriteCoilsDGSource.Add(tempv);

                                    break;
                                }
                            case 6:
                            case 16:
                                {
                                    var tempv = new DP_LoopWriteRegVM();

                                    tempv.IsUpdateRegCount = true;

                                    tempv.WRegIndex = ++WRIndex;

                                    tempv.WRegRegAddr = ReverseBytes(BitConverter.ToUInt16(datas, 2 + i * 8)).ToString();

                                    ushort PreCfgTotalCount = 0;

                                    foreach (var model in _LoopModbusVM.WriteRegDGSource)
                                    {
                                        PreCfgTotalCount += ushort.Parse(model.WRegRegCount);
                                    }

                                    tempv.WRegPreCfgTotalCount = PreCfgTotalCount;
                                    tempv.WRegRegCount = ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 8)).ToString();
                                    tempv.WRegUpdateMode = (byte)ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 8));
                                    tempv.WRegFuncCodeSelectedID = ReverseBytes(BitConverter.ToUInt16(datas, i * 8));

                                    _LoopModbusVM.WriteRegDGSource.Add(tempv);

                                    break;
                                }
                            // An unknown function code shows a message box on the UI thread and
                            // adds no row to any grid.
                            default:
                                MessageBox.Show(App.Source.LangText["Msg_DP_IllegalFuncCode"]);
                                break;
                        }
                    }
                }));

                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTLOOPCMD, _CommSerial.PortName);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }
            finally
            {
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }

                // In the finally, so the chunk loop is always woken; it then decides from its
                // finish flag whether to send another chunk.
                GetLoopModbusCMDControl.Set();
            }

            return false;

        }
        /// <summary>
        /// 处理收到的参数话Modbus请求应答
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtParametricModbusInfo(byte[] datas)
        {
            // Rebuilds the parametric table from the 64-byte block: word 0 is the command count,
            // word 1 the total data length, then 6 bytes per command from byte 4. Command i has
            // its function code at 4 + 6 * i, its address at 6 + 6 * i and its byte count at 8 + 6
            // * i, so the second command uses bytes 10, 12 and 14. Ten commands fill the block
            // exactly; a larger count reads past it and throws.
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _ParametricModbusSource.ParametricModbusDGSource.Clear();

                    _ParametricModbusSource.CMDCount = ReverseBytes(BitConverter.ToUInt16(datas, 0));//数据总条数
                    _ParametricModbusSource.DataTotalLen = ReverseBytes(BitConverter.ToUInt16(datas, 2));//数据总长度
                    for (int i = 0; i < _ParametricModbusSource.CMDCount; i++)
                    {
                        var pamodel = new DP_ParametricModbusModel();
                        pamodel.Index = (i + 1).ToString();
                        pamodel.IsUpdateFuncCodeCalBytes = false;
                        pamodel.IsUpdateData = true;
                        // IsUpdateData is set before ByteCount and the other fields are assigned
                        // from the reply.
                        pamodel.ByteCount = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 8 + i * 6)));
                        pamodel.SelectFunCodeID = ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 6));
                        pamodel.Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 6)));
                        var a = pamodel.CalBytes;
                        _ParametricModbusSource.ParametricModbusDGSource.Add(pamodel);
                    }
                }));

                if(_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTPARAMETRIC, _CommSerial.PortName);
                }

            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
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
        /// Splits the GSD bytes among the commands in table order, each taking its CalBytes bytes,
        /// and stores them as comma-separated lower-case hex without padding, so the bytes 0x0A and
        /// 0x1F become "a,1f". The table must come from the parametric read that precedes this one,
        /// and the CalBytes total must not exceed the reply length, or the walk throws.
        /// </summary>
        private bool HandleRqtGSDValueInfo(byte[] datas)
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    int i = 0;
                    for (int j = 0; j < _ParametricModbusSource.CMDCount; j++)
                    {
                        ushort calbytes = _ParametricModbusSource.ParametricModbusDGSource[j].CalBytes;
                        StringBuilder s = new StringBuilder();
                        for (int k = 0; k < calbytes; k++)
                        {
                            s.Append(Convert.ToString(datas[i], 16));
                            if (k < calbytes - 1)
                            {
                                s.Append(",");
                            }
                            i++;
                        }
                        _ParametricModbusSource.ParametricModbusDGSource[j].GSDValue = s.ToString();
                    }
                }));

                // The values live in the parametric table, so the refresh uses the parametric
                // display code.
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)EnumFunCode.RQTPARAMETRIC, _CommSerial.PortName);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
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
        #endregion

        #region 数据发送函数
        /// <summary>
        /// 发送主要数据
        /// </summary>
        private void WritePublicInfo()
        {
            // Builds the same 11-register image the read side parses. Row i goes to byte 2 + 2 *
            // i, so row 1 lands at byte 4 and row 9 at byte 20, and the list may hold at most 10
            // rows. "Tb" rows are written from their text, "Cb" and "CbR" rows from SelectedID.
            // An empty text, or another data type, writes 0.
            try
            {
                byte[] datas = new byte[WritePublicInfoRegCount * 2];
                //设备ID
                string txt_prc = string.Empty;
                // Row 0 chooses between the constant the read side matches and zero. ReverseDWORD
                // makes GetBytes emit the value high byte first into bytes 0 to 3.
                if (_PublicInfoList[0].SelectedID == 1)
                {
                    txt_prc = "0x" + "FEDCCDEF";
                }
                else
                {
                    txt_prc = "0x" + "00000000";
                }

                uint numb;
                numb = Convert.ToUInt32(txt_prc.Substring(2), 16);
                var DevId = BitConverter.GetBytes(ReverseDWORD(numb));
                Array.Copy(DevId, 0, datas, 0, DevId.Length);


                int _arrIndex = 0;

                for (int i = 1; i < _PublicInfoList.Count; i++)
                {
                    byte[] valueBytes = new byte[2];

                    int offset = 2 + 2 * i;
                    _arrIndex++;
                    if (_PublicInfoList[i].DataType == "Tb")
                    {
                        if (!string.IsNullOrEmpty(_PublicInfoList[i].Values))
                        {
                            valueBytes = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].Values)));
                        }
                    }
                    else if (_PublicInfoList[i].DataType == "Cb" || _PublicInfoList[i].DataType == "CbR")
                    {
                        valueBytes = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].SelectedID)));
                    }

                    Array.Copy(valueBytes, 0, datas, offset, 2);
                }

                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = (ushort)(WritePublicInfoRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, (ushort)(WritePublicInfoRegCount * 2));
                }

                // Eleven registers from 0x0001, the same range ReadPublicInfo reads. The 0x78
                // acknowledgement starts the loop command write, and in write-all this is step 0.
                byte[] sendDatas = EncodingModbusWriteDatas(PublicInfoStartAddr, WritePublicInfoRegCount, datas);
                _FuncCode = 0x78;
                Thread.Sleep(100);
                if(_CommSerial.SendSerialDatas(sendDatas, 0x78))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);

                // When building fails, CHECK_DATAS_ERROR is stored. A write-all run jumps to
                // completion, which reports it; otherwise it goes straight to the status callback.
                _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                if (_WriteAllFlagStart)
                {
                    this._WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                else
                {
                    //状态回调                
                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                }
            }
        }

        /// <summary>
        /// Packs two function codes into one value: the write code's low nibble in bits 4 to 7 and
        /// the read code's low nibble in bits 0 to 3, so read 3 with write 6 gives 0x63. The outer
        /// test needs both arguments to differ from -1, so -1 for either gives 0.
        /// </summary>
        ushort EncodeFunCode(int readFunCode, int writeFunCode)
        {
            ushort funCode = 0;
            try
            {
                if (-1 != readFunCode && -1 != writeFunCode)
                {
                    if(-1 == readFunCode)
                    {
                        funCode |= (ushort)((writeFunCode & 0x0f) << 4);
                    }
                    else if (-1 == writeFunCode)
                    {
                        funCode += (byte)((readFunCode) & 0x0f);
                    }
                    else
                    {
                        funCode |= (ushort)((writeFunCode & 0x0f) << 4);
                        funCode += (byte)((readFunCode) & 0x0f);
                    }                    
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }

            return funCode;
        }

        /// <summary>
        /// 发独特参数
        /// </summary>
        private void WriteExclusiveParametersInfo()
        {
            // Serialises the exclusive block in the layout HandleRqtExclusiveParametersInfo reads
            // and writes the 26 registers at 3131 under code 0x79; its acknowledgement starts the
            // loop command write. The IO grid must hold at least IO size rows and the serial grid
            // at least one row, or the build throws into the CHECK_DATAS_ERROR path.
            try
            {      
                byte[] datas = new byte[ExclusiveParametersRegCount * 2];

                // Row 0 is parsed as hex text, matching how the read side formats it.
                byte[] EPID = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_LoopModbusVM.ComprehensiveParamsDGSource[0].Values, 16)));

                Array.Copy(EPID, 0, datas, 0, 2);

                var IOSize = ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[1].Values);

                byte[] arr_count = BitConverter.GetBytes(ReverseBytes(IOSize));

                Array.Copy(arr_count, 0, datas, 2, 2);

                // Exactly 20 word slots are written: slots below the IO size carry the IO byte,
                // the rest stay zero, and entries past 20 are not sent.
                for (int i = 0; i < 20; i++)
                {
                    byte[] by_temp = new byte[2];

                    if(i < IOSize)
                    {
                        by_temp = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_LoopModbusVM.IOCfgDGSource[i].IOData)));
                    }

                    Array.Copy(by_temp, 0, datas, 4 + i * 2, 2);
                }

                //写串口设置

                byte[] IsSetEnabled = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_LoopModbusVM.SerialSetAddrDGSource[0].IsSetEnabled)));
                Array.Copy(IsSetEnabled, 0, datas, 44, 2);

                byte[] SetAddrSelected = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_LoopModbusVM.SerialSetAddrDGSource[0].SetAddrSelectedID)));
                Array.Copy(SetAddrSelected, 0, datas, 46, 2);

                byte[] BSSAddr = BitConverter.GetBytes(ReverseBytes(ushort.Parse(_LoopModbusVM.SerialSetAddrDGSource[0].SSAddr)));
                Array.Copy(BSSAddr, 0, datas, 48, 2);

                byte[] EffectiveByte = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_LoopModbusVM.SerialSetAddrDGSource[0].EffectiveByte)));
                Array.Copy(EffectiveByte, 0, datas, 50, 2);


                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = (ushort)(ExclusiveParametersRegCount * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, (ushort)(ExclusiveParametersRegCount * 2));
                }
            
                byte[] Writedatas = EncodingModbusWriteDatas(ExclusiveParametersStartAddr, ExclusiveParametersRegCount, datas);
                _FuncCode = 0x79;

                Thread.Sleep(100);

                if(_CommSerial.SendSerialDatas(Writedatas, 0x79))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);

                _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                if (_WriteAllFlagStart)
                {
                    this._WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                else
                {
                    //状态回调                
                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                }
                return;
            }
        }

        /// <summary>
        /// Checks that the commands' data sizes add up to DataTotalLen. Coil codes 0x05 and 0x0F
        /// need ceil(count / 8) bytes, register codes 0x06 and 0x10 need 2 * count bytes, and other
        /// codes add nothing. For example, 0x0F with count 10 needs 2 and 0x10 with count 3 needs
        /// 6, so the total must be 8. A mismatch shows a message and returns false; a parse failure
        /// returns false without a message.
        /// </summary>
        private bool CheckParametricDatasTotalCount()
        {
            try
            {
                var TotalCount = 0;
                var tempCount = 0;

                for (var index = 0; index < _ParametricModbusSource.CMDCount; index++)
                {
                    var model = _ParametricModbusSource.ParametricModbusDGSource[index];
                    switch (model.SelectFunCodeID)
                    {
                        case 0x05:
                        case 0x0F:

                            tempCount = int.Parse(model.ByteCount);

                            if (tempCount % 8 == 0)
                            {
                                TotalCount += tempCount / 8;
                            }
                            else
                            {
                                TotalCount += tempCount / 8 + 1;
                            }

                            break;
                        case 0x06:
                        case 0x10:
                            TotalCount += 2 * int.Parse(model.ByteCount);
                            break;
                    }
                }

                // The mismatch message is shown on the calling thread, which in write-all is the
                // write-all thread.
                if (TotalCount != _ParametricModbusSource.DataTotalLen)
                {
                    MessageBox.Show(App.Source.LangText["Msg_DP_ParametricLenNotMatchOutputCfg"]);
                    return false;
                }

                return true;
            }
            catch (SystemException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the three counts to 3000 to 3002 in the order the read side stores them (rows 4,
        /// 2, 3). Its 0x7E acknowledgement chains to WriteExclusiveParametersInfo, whose own
        /// acknowledgement starts the loop command write; in write-all this is step 1.
        /// </summary>
        private void WriteLoopCMDCount()
        {
            try
            {
                byte[] datas = null;

                var TotalCount = ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[4].Values);

                byte[] dataslength = new byte[6];

                byte[] TotalCountBytes = BitConverter.GetBytes(ReverseBytes(TotalCount));
                byte[] ReadCountBytes = BitConverter.GetBytes(ReverseBytes(ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[2].Values)));
                byte[] WriteCountBytes = BitConverter.GetBytes(ReverseBytes(ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[3].Values)));

                Array.Copy(TotalCountBytes, 0, dataslength, 0, 2);
                Array.Copy(ReadCountBytes, 0, dataslength, 2, 2);
                Array.Copy(WriteCountBytes, 0, dataslength, 4, 2);

                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = 6;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, 6);
                }

                datas = EncodingModbusWriteDatas(LoopCMDCfgCountStartAddr, 0x03, dataslength);

                Thread.Sleep(100);
                _FuncCode = 0x7E;

                if(_CommSerial.SendSerialDatas(datas, 0x7E))
                {
                    StartTimer();
                }

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);

                _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                if (_WriteAllFlagStart)
                {
                    this._WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                else
                {
                    //状态回调                
                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                }
                return;
            }
        }

        /// <summary>
        /// 发送循环模式Modbus命令（线程函数）
        /// </summary>
        private void SetLoopModbusCMDDoWork()
        {
            // Each signal on m_LoopCMDWriteThreadPause writes the whole loop command table once,
            // then the thread waits again. Rows are packed 8 bytes each in grid order, read coils,
            // read registers, write coils, write registers, so the table written back is grouped
            // by kind. Chunks go out one at a time, each waiting on SetLoopCMDControl for its
            // acknowledgement.
            while (m_LoopCMDWriteThreadPause.WaitOne())
            {
                try
                {
                    ushort CMDNumber = ushort.Parse(_LoopModbusVM.ComprehensiveParamsDGSource[4].Values);

                    // CMDNumber is unsigned, so only 0 takes this branch: nothing is sent,
                    // write-all moves on, and success is reported for 0x7A.
                    if (CMDNumber <= 0)
                    {
                        if (_WriteAllFlagStart)
                        {
                            m_WriteAllThreadPause.Set();
                        }

                        //状态回调
                        _StateInfoleCallback(0x7A, 0, this._CommSerial.PortName);
                    }
                    else
                    {
                        // Sized from row 4, not from the grids. Rows beyond CMDNumber overflow the
                        // array and end in the catch, while fewer rows leave zero-filled commands
                        // at the end.
                        byte[] cmdBytes = new byte[CMDNumber * 8];
                        int offset = 0;

                        foreach (var tempModel in _LoopModbusVM.ReadCoilsDGSource)
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)tempModel.RCFuncCodeSelectedID)), 0, cmdBytes, offset, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.RCRegAddr))), 0, cmdBytes, offset + 2, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.RCRegCount))), 0, cmdBytes, offset + 4, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(tempModel.RCUpdateMode)), 0, cmdBytes, offset + 6, 2);
                            offset += 8;
                        }

                        foreach (var tempModel in _LoopModbusVM.ReadRegDGSource)
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)tempModel.ReadRegFuncCodeSelectedID)), 0, cmdBytes, offset, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.ReadRegRegAddr))), 0, cmdBytes, offset + 2, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.ReadRegRegCount))), 0, cmdBytes, offset + 4, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(tempModel.ReadRegUpdateMode)), 0, cmdBytes, offset + 6, 2);
                            offset += 8;
                        }

                        foreach (var tempModel in _LoopModbusVM.WriteCoilsDGSource)
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)tempModel.WCFuncCodeSelectedID)), 0, cmdBytes, offset, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.WCAddr))), 0, cmdBytes, offset + 2, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.WCCount))), 0, cmdBytes, offset + 4, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(tempModel.WCUpdateMode)), 0, cmdBytes, offset + 6, 2);
                            offset += 8;
                        }

                        foreach (var tempModel in _LoopModbusVM.WriteRegDGSource)
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((ushort)tempModel.WRegFuncCodeSelectedID)), 0, cmdBytes, offset, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.WRegRegAddr))), 0, cmdBytes, offset + 2, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(tempModel.WRegRegCount))), 0, cmdBytes, offset + 4, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(tempModel.WRegUpdateMode)), 0, cmdBytes, offset + 6, 2);
                            offset += 8;
                        }

                        int CollectTimes = 0;

                        // Same 16-command chunking as the read. For example, 20 commands give
                        // chunk 0 with 64 registers from byte 0 written at 3003, and chunk 1 with
                        // 16 registers from byte 128 written at 3067.
                        if (CMDNumber % 16 == 0)
                        {
                            CollectTimes = CMDNumber / 16;
                        }
                        else
                        {
                            CollectTimes = CMDNumber / 16 + 1;
                        }

                        for (int Index = 0; Index < CollectTimes; Index++)
                        {
                            ushort WriteCount = 64;

                            if (Index == CollectTimes - 1)
                            {
                                WriteCount = (ushort)((CMDNumber - 16 * Index) * 4);
                            }

                            byte[] partDatas = new byte[WriteCount * 2];
                            // Chunk Index starts at byte 128 * Index, since each earlier chunk
                            // holds 16 commands of 8 bytes.
                            Array.Copy(cmdBytes, 128 * Index, partDatas, 0, WriteCount * 2);

                            _FuncCode = 0x7A;

                            ushort RequestAddr = (ushort)(LoopModbusCMDStartAddr + 64 * Index);

                            if (_mFunCodeDataLenDic.ContainsKey(0x10))
                            {
                                _mFunCodeDataLenDic[0x10] = (ushort)(WriteCount * 2);
                            }
                            else
                            {
                                _mFunCodeDataLenDic.Add(0x10, (ushort)(WriteCount * 2));
                            }

                            byte[] datas = EncodingModbusWriteDatas(RequestAddr, WriteCount, partDatas);

                            // Set before the last chunk is sent, so its acknowledgement in
                            // DecodingModbusDatas reports the status and the wake-up below ends
                            // the loop.
                            if (Index == CollectTimes - 1)
                            {
                                _SettLoopCMDFinish = true;
                            }

                            Thread.Sleep(100);
                            if(_CommSerial.SendSerialDatas(datas, 0x7A))
                            {
                                StartTimer();
                            }

                            // Released by the 0x7A acknowledgement in DecodingModbusDatas, or by a
                            // timeout, CRC, exception or null-buffer path. Those set the finish flag
                            // and a failing status and have already ended write-all, so the write
                            // stops here and write-all is signalled only after a good last chunk.
                            SetLoopCMDControl.WaitOne();

                            if (_SettLoopCMDFinish)
                            {
                                _SettLoopCMDFinish = false;
                                if (_WriteAllFlagStart && _StatusCode == 0)
                                {
                                    m_WriteAllThreadPause.Set();
                                }
                                break;
                            }
                        }
                    }
                }
                catch (System.SystemException ex)
                {
                    WriteExceptionLog(ex);

                    // A row that cannot be built fails this write as the other writes fail; the
                    // thread stays for the next one.
                    _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                    if (_WriteAllFlagStart)
                    {
                        this._WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }
                    else
                    {
                        //状态回调
                        _StateInfoleCallback(0x7A, _StatusCode, this._CommSerial.PortName);
                    }
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 启动发送循环模式Modbus命令
        /// </summary>
        public void SetLoopModbusCMDDatas()
        {
            // Clears the finish flag, starts the writer thread on first use and signals one run.
            // It is reached from the 0x78 and 0x79 acknowledgements and from the timer's 0x7A
            // case.
            try
            {
                _SettLoopCMDFinish = false;

                if (SetCustomCMDWorkerThread == null)
                {
                    SetCustomCMDWorkerThread = new Thread(new ThreadStart(SetLoopModbusCMDDoWork));
                    SetCustomCMDWorkerThread.IsBackground = true;
                    SetCustomCMDWorkerThread.Start();
                }

                m_LoopCMDWriteThreadPause.Set();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 发送参数化Modbus命令
        /// </summary>
        private void WriteParametricModbusInfo()
        {
            // With no commands, only the two count and length registers are written. Otherwise the
            // table goes out as a fixed 32-register block: a 4-byte header plus 6 bytes per
            // command, the rest zero, which fills exactly at 10 commands (4 + 10 * 6 = 64 bytes).
            try
            {
                // Acknowledged under 0x7B, which starts WriteGSDValueInfo; the two writes together
                // make up write-all's step 2.
                ushort count = _ParametricModbusSource.CMDCount;
                byte[] s = null;
                byte[] Writedatas = null;

                if (count == 0)
                {
                    s = new byte[4];
                    Array.Copy(BitConverter.GetBytes(ReverseBytes(_ParametricModbusSource.CMDCount)), 0, s, 0, 2);
                    Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_ParametricModbusSource.DataTotalLen)), 0, s, 2, 2);
                    if (_mFunCodeDataLenDic.ContainsKey(0x10))
                    {
                        _mFunCodeDataLenDic[0x10] = 4;
                    }
                    else
                    {
                        _mFunCodeDataLenDic.Add(0x10, 4);
                    }
                    Writedatas = EncodingModbusWriteDatas(ParametricModbusStartAddr, 2, s);
                }
                else
                {
                    // A size mismatch ends the step without sending; CHECK_DATAS_ERROR is stored
                    // and reported, and write-all advances to its end, which reports it too.
                    if(!CheckParametricDatasTotalCount())
                    {
                        _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                        if (_WriteAllFlagStart)
                        {
                            m_WriteAllThreadPause.Set();
                        }

                        //状态回调                
                        _StateInfoleCallback(0x7B, (byte)EnumStatusCode.CHECK_DATAS_ERROR, this._CommSerial.PortName);

                        return;
                    }

                    {
                        s = new byte[ParametricModbusRegCount * 2];
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(_ParametricModbusSource.CMDCount)), 0, s, 0, 2);
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_ParametricModbusSource.DataTotalLen)), 0, s, 2, 2);

                        for (int i = 0; i < count; i++)
                        {
                            // Each command takes 6 bytes from byte 4: code, address, byte count. A
                            // row with an empty address leaves both its address and its count
                            // zero.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_ParametricModbusSource.ParametricModbusDGSource[i].SelectFunCodeID)), 0, s, (i * 6 + 4), 2);
                            if (!string.IsNullOrEmpty(_ParametricModbusSource.ParametricModbusDGSource[i].Address))
                                Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_ParametricModbusSource.ParametricModbusDGSource[i].Address))), 0, s, (i * 6 + 6), 2);
                            if (!string.IsNullOrEmpty(_ParametricModbusSource.ParametricModbusDGSource[i].Address))
                                Array.Copy(BitConverter.GetBytes(ReverseBytes(ushort.Parse(_ParametricModbusSource.ParametricModbusDGSource[i].ByteCount))), 0, s, (i * 6 + 8), 2);
                        }

                        if (_mFunCodeDataLenDic.ContainsKey(0x10))
                        {
                            _mFunCodeDataLenDic[0x10] = (ushort)(ParametricModbusRegCount * 2);
                        }
                        else
                        {
                            _mFunCodeDataLenDic.Add(0x10, (ushort)(ParametricModbusRegCount * 2));
                        }
                        Writedatas = EncodingModbusWriteDatas(ParametricModbusStartAddr, ParametricModbusRegCount, s);
                    }
                }
                Thread.Sleep(100);
                _FuncCode = 0x7B;

                if(_CommSerial.SendSerialDatas(Writedatas, 0x7B))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);

                _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                if (_WriteAllFlagStart)
                {
                    this._WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                else
                {
                    //状态回调                
                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                }
                return;
            }
        }
        /// <summary>
        /// 发送Modbus是否选中
        /// </summary>
        private void WriteLoopModbusCMDIsChecked()
        {
            // Writes 0 to the single register 0x18 under code 0x40 and starts the timer whatever
            // the send returned.
            try
            {
                byte[] s = null;
                byte[] Writedatas = null;
                int _tempAddress = 0;
                s = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_tempAddress)), 0, s, 0, 2);
                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = 2;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, 2);
                }
                Writedatas = EncodingModbusWriteDatas(0x18, 0x01, s);
                Thread.Sleep(100);
                _FuncCode = 0x40;

                _CommSerial.SendSerialDatas(Writedatas, 0x40);

                StartTimer();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 发送GSD值
        /// </summary>
        public void WriteGSDValueInfo()
        {
            // Packs every command's GSD text back into bytes in table order, two per register, and
            // writes them from 4000 under code 0x7F; that acknowledgement ends the parametric
            // chain and advances write-all. For example, DataTotalLen 5 gives 3 registers and a
            // 6-byte buffer whose last byte stays 0. More bytes than the buffer holds, or an empty
            // or non-hex item, throws into the CHECK_DATAS_ERROR path.
            try
            {
                _FuncCode = 0x7F;

                ushort CMDCount = _ParametricModbusSource.CMDCount;

                // With no commands nothing is sent: write-all moves on, or, outside write-all,
                // success is reported at once.
                if (CMDCount == 0)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    else
                    {
                        //状态回调                
                        _StateInfoleCallback(_FuncCode, 0, this._CommSerial.PortName);
                    }
                    return;
                }

                byte[] s = null;
                byte[] WriteData = null;

                ushort totallen;
                if (_ParametricModbusSource.DataTotalLen % 2 == 0)
                    totallen = (ushort)(_ParametricModbusSource.DataTotalLen / 2);
                else
                    totallen = (ushort)(_ParametricModbusSource.DataTotalLen / 2 + 1);

                int count = 0;
                s = new byte[totallen * 2];

                // count walks the buffer across commands, so the items of all GSD texts together
                // must fit in totallen * 2 bytes.
                for (int i = 0; i < CMDCount; i++)
                {
                    string[] aa = _ParametricModbusSource.ParametricModbusDGSource[i].GSDValue.Split(',');
                    for (int j = 0; j < aa.Length; j++)
                    {
                        s[count] = Byte.Parse(aa[j], System.Globalization.NumberStyles.HexNumber);
                        count += 1;
                    }
                }
                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = (ushort)(totallen * 2);
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, (ushort)(totallen * 2));
                }
                WriteData = EncodingModbusWriteDatasByByte(GSDValueStartAddr, totallen, s);
                Thread.Sleep(100);
                if(_CommSerial.SendSerialDatas(WriteData, 0x7F))
                {
                    StartTimer();
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);

                _StatusCode = (byte)EnumStatusCode.CHECK_DATAS_ERROR;
                if (_WriteAllFlagStart)
                {
                    this._WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                else
                {
                    //状态回调                
                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                }
                return;
            }
        }
        /// <summary>
        /// 发送参数化Modbus是否选中
        /// </summary>
        private void WriteParametricModbusIsChecked()
        {
            // Same as WriteLoopModbusCMDIsChecked, but for register 0x19 under code 0x41.
            try
            {
                byte[] s = null;
                byte[] Writedatas = null;
                int _tempAddress = 0;
                s = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_tempAddress)), 0, s, 0, 2);
                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = 2;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, 2);
                }
                Writedatas = EncodingModbusWriteDatas(0x19, 0x01, s);
                Thread.Sleep(100);
                _FuncCode = 0x41;

                _CommSerial.SendSerialDatas(Writedatas, 0x41);
                StartTimer();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Writes 1 to register 0x0C55 under code 0x80; the acknowledgement only reports status.
        /// ReverseBytes(1) is 0x0100, whose little-endian bytes 00 01 carry 1 high byte first on
        /// the wire.
        /// </summary>
        public void RestoreFactorySettings()
        {
            try
            {
                if (_mFunCodeDataLenDic.ContainsKey(0x10))
                {
                    _mFunCodeDataLenDic[0x10] = 2;
                }
                else
                {
                    _mFunCodeDataLenDic.Add(0x10, 2);
                }
                byte[] data = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(1)), 0, data, 0, 2);
                byte[] datas = EncodingModbusWriteDatas(0x0C55, 0x01, data);

                _FuncCode = 0x80;
                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(datas, 0x80);
                StartTimer();
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        #endregion

        #region 成员函数

        /// <summary>
        /// 用于初始化Modbus读寄存器请求，Modbus-Request帧结构
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] EncodingModbusReadDatas(UInt16 startAddr, UInt16 length)
        {
            // Builds an 8-byte RTU read request: slave address, function 0x03, start and count
            // each high byte first, then the two CRC bytes from CRC16. For example, start 3000
            // (0x0BB8) with count 3 gives 01 03 0B B8 00 03 followed by the CRC. If building
            // throws, the partly filled buffer is returned.
            byte[] sendDatasList = new byte[8];

            byte[] requestInfo = new byte[6];
            try
            {
                //站号
                requestInfo[0] = this.Address;
                //功能码
                requestInfo[1] = this.ReadFunctionCode;
                //寄存器开始地址
                requestInfo[2] = (byte)(startAddr >> 8);
                requestInfo[3] = (byte)(startAddr & 0x00FF);
                //数据长度	
                requestInfo[4] = (byte)(length >> 8);
                requestInfo[5] = (byte)(length & 0x00FF);
                //帧校验域
                byte[] checkbytes = CRCCalculate(requestInfo);

                for (int i = 0; i < 6; i++)
                {
                    sendDatasList[i] = requestInfo[i];
                }

                Array.Copy(checkbytes, 0, sendDatasList, 6, 2);
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return sendDatasList;
            }

            return sendDatasList;
        }

        /// <summary>
        /// Swaps the two bytes of a 16-bit value, so 0x1234 becomes 0x3412. Combined with
        /// BitConverter on a little-endian machine it converts between host order and Modbus
        /// big-endian order, both when reading reply words and when writing frame words.
        /// </summary>
        public static ushort ReverseBytes(UInt16 value)
        {
            return (UInt16)((value & 0xFFu) << 8 | (value & 0xFF00u) >> 8);
        }

        /// <summary>
        /// Reverses all four bytes, so 0x11223344 becomes 0x44332211; BitConverter.GetBytes on a
        /// little-endian machine then yields the original value high byte first.
        /// </summary>
        public UInt32 ReverseDWORD(UInt32 pDW)
        {
            byte[] DW2B = BitConverter.GetBytes(pDW);
            byte temp = DW2B[0];
            DW2B[0] = DW2B[3];
            DW2B[3] = temp;

            temp = DW2B[1];
            DW2B[1] = DW2B[2];
            DW2B[2] = temp;

            return BitConverter.ToUInt32(DW2B, 0);
        }

        /// <summary>
        /// 用于初始化Modbus写寄存器请求，Modbus-Request帧结构
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="regCount"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] EncodingModbusWriteDatas(UInt16 startAddr, UInt16 regCount, byte[] datas)
        {
            // Builds a 0x10 write-multiple-registers frame: address, function, start, register
            // count, byte count, data and CRC, datas.Length + 9 bytes in all. The byte count field
            // is regCount * 2 in one byte, so datas must hold exactly regCount * 2 bytes; the
            // callers here pass at most 64 registers, 128 bytes. For example, 11 registers give
            // byte count 22 and a 31-byte frame.
            byte[] sendDatasList = new byte[datas.Length + 9];

            byte[] requestInfo = new byte[datas.Length + 7];
            try
            {
                //站号
                requestInfo[0] = this.Address;
                //功能码
                requestInfo[1] = this.WriteFunctionCode;
                //寄存器开始地址
                requestInfo[2] = (byte)(startAddr >> 8);
                requestInfo[3] = (byte)(startAddr & 0x00FF);
                //写入寄存器数量
                requestInfo[4] = (byte)(regCount >> 8);
                requestInfo[5] = (byte)(regCount & 0x00FF);
                //需要写入字节的数量
                requestInfo[6] = (byte)(regCount * 2);
                //数据域数据
                for (int i = 0; i < datas.Length; i++)
                {
                    requestInfo[7 + i] = datas[i];
                }
                //帧校验域
                byte[] checkbytes = CRC16.CRC16Calculate(requestInfo);

                Array.Copy(requestInfo, 0, sendDatasList, 0, requestInfo.Length);
                Array.Copy(checkbytes, 0, sendDatasList, sendDatasList.Length - 2, 2);
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return sendDatasList;
            }

            return sendDatasList;
        }

        /// <summary>
        /// 用于初始化Modbus写寄存器请求，Modbus-Request帧结构
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="regCount"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] EncodingModbusWriteDatasByByte(UInt16 startAddr, UInt16 regCount, byte[] datas)
        {
            // Like EncodingModbusWriteDatas, except that the request part is sized from regCount
            // while the frame is sized from datas.Length. The two agree only when datas.Length
            // equals regCount * 2, as WriteGSDValueInfo supplies; the zero assignment below covers
            // the odd-length case.
            byte[] sendDatasList = new byte[datas.Length + 9];

            byte[] requestInfo = new byte[regCount * 2 + 7];
            try
            {
                //站号
                requestInfo[0] = this.Address;
                //功能码
                requestInfo[1] = this.WriteFunctionCode;
                //寄存器开始地址
                requestInfo[2] = (byte)(startAddr >> 8);
                requestInfo[3] = (byte)(startAddr & 0x00FF);
                //写入寄存器数量
                requestInfo[4] = (byte)(regCount >> 8);
                requestInfo[5] = (byte)(regCount & 0x00FF);
                //需要写入字节的数量
                requestInfo[6] = (byte)(regCount * 2);
                //数据域数据
                for (int i = 0; i < datas.Length; i++)
                {
                    requestInfo[7 + i] = datas[i];
                }
                if (datas.Length % 2 != 0)
                {
                    requestInfo[regCount * 2 + 7 - 1] = 0x00;
                }
                //帧校验域
                byte[] checkbytes = CRC16.CRC16Calculate(requestInfo);

                Array.Copy(requestInfo, 0, sendDatasList, 0, requestInfo.Length);
                Array.Copy(checkbytes, 0, sendDatasList, sendDatasList.Length - 2, 2);
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                return sendDatasList;
            }

            return sendDatasList;
        }

        /// <summary>
        /// 处理收到的数据，带CRC16计算
        /// </summary>
        /// <param name="funcCode"></param>
        /// <param name="datas"></param>
        private bool DecodingModbusDatas(byte funcCode,byte[] datas)
        {
            // Validates and dispatches one queued reply on the decoding thread. A CRC failure or
            // exception reply stores its status, unwinds any read-all or write-all run, releases a
            // waiting chunk loop and reports. Otherwise the status becomes 0 and funcCode, which
            // uses the same codes the send methods pass to SendSerialDatas, selects a handler.
            // Read codes receive the data field, and write acknowledgements send the next write of
            // their chain.
            try
            {
                if (datas.Length <= 0)
                {
                    return false;
                }

                // The check covers the whole frame, CRC included; a failure stores status 5.
                if (!CRCCheckResult(datas))
                {
                    m_LogToFile.Writelog("CRC错误！！！！！！！！！！！！！！！！！！！！！");
                    _StatusCode = 5;

                    if (_ReadAllFlagStart)
                    {
                        this._ReadIndex = 6;
                        m_ReadAllThreadPause.Set();
                    }

                    if (_WriteAllFlagStart)
                    {
                        this._WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }

                    if (_FuncCode == 0x16)
                    {
                        _GetLoopModbusCMDFinish = true;
                        GetLoopModbusCMDControl.Set();
                    }

                    if (_FuncCode == 0x7A)
                    {
                        _SettLoopCMDFinish = true;
                        SetLoopCMDControl.Set();
                    }

                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                    return false;
                }
                // A set high bit marks an exception reply such as 0x83 or 0x90. Byte 2 is its
                // exception code, which becomes the status reported.
                if ((datas[1] & 0x80) == 0x80 || (datas[1] & 0x90) == 0x90)
                {
                    //异常码
                    _StatusCode = datas[2];

                    m_LogToFile.Writelog(string.Format("异常：异常码为：{0}", _StatusCode));

                    if (_ReadAllFlagStart)
                    {
                        this._ReadIndex = 6;
                        m_ReadAllThreadPause.Set();
                    }

                    if (_WriteAllFlagStart)
                    {
                        this._WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }

                    if (_FuncCode == 0x16)
                    {
                        _GetLoopModbusCMDFinish = true;
                        GetLoopModbusCMDControl.Set();
                    }

                    if (_FuncCode == 0x7A)
                    {
                        _SettLoopCMDFinish = true;
                        SetLoopCMDControl.Set();
                    }

                    _StateInfoleCallback(_FuncCode, _StatusCode, this._CommSerial.PortName);
                    return false;
                }
                // A good frame clears any earlier failure, so a later read-all or write-all
                // completion reports 0 unless another failure intervenes.
                _StatusCode = 0;
                //data length
                ushort dlenth = 0;
                //数据域数据
                byte[] retDatas = new byte[1];

                // The read codes used here are all at most 0x32. Their replies carry a byte count
                // at index 2 and data from index 3, so 01 03 06 followed by six bytes and the CRC
                // yields those six bytes. Write acknowledgements carry no data field, and retDatas
                // stays a one-byte placeholder.
                if (funcCode <= 0x32)
                {
                    //数据域数据长度
                    dlenth = datas[2];
                    //获得数据域数据
                    retDatas = new byte[dlenth];
                    Array.Copy(datas, 3, retDatas, 0, dlenth);
                }

                // Read cases pass the data field to their parser and then report status. The write
                // cases below carry the write chains forward.
                switch (funcCode)
                {
                    case 0x00:
                        HandleRqtOnlineDatas(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case 0x01:
                        HandleRqtMftDatas(retDatas);
                        //状态回调    
                        _StateInfoleCallback(funcCode, _StatusCode, this._CommSerial.PortName);
                        break;
                    case 0x14:
                        HandleRqtPublicDatas(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, this._CommSerial.PortName);
                        break;
                    case 0x15:
                        HandleRqtExclusiveParametersInfo(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case 0x16:
                        HandleRqtLoopModbusCMDInfo(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case 0x19:
                        HandleRqtLoopCfgDataCountInfo(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case 0x17:
                        HandleRqtParametricModbusInfo(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case 0x1A:
                        HandleRqtGSDValueInfo(retDatas);
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;

                    case 0x7C:
                        WriteLoopModbusCMDIsChecked();
                        break;
                    case 0x7D:
                        WriteParametricModbusIsChecked();
                        break;
                    // The loop count acknowledgement leads to the exclusive parameters write, the
                    // second link of write-all step 1.
                    case 0x7E:
                        WriteExclusiveParametersInfo();
                        break;
                    // Acknowledges one chunk and releases SetLoopModbusCMDDoWork for the next one.
                    // Status is reported only after the last chunk has been sent, and before the
                    // release, since the released writer clears the flag.
                    case 0x7A:
                        if (_SettLoopCMDFinish)
                        {
                            _StateInfoleCallback(funcCode, _StatusCode, this._CommSerial.PortName);
                        }
                        SetLoopCMDControl.Set();
                        break;
                    // Public info and exclusive parameter acknowledgements both continue with the
                    // loop command write, whose last chunk advances write-all.
                    case 0x78:
                    case 0x79:
                        SetLoopModbusCMDDatas();
                        break;
                    // The parametric table was accepted, so the GSD values that depend on it are
                    // written next.
                    case 0x7B:
                        WriteGSDValueInfo();
                        break;
                    // Last write of the parametric chain, so write-all moves on to completion.
                    case 0x7F:
                        if (_WriteAllFlagStart)
                        {
                            m_WriteAllThreadPause.Set();
                        }

                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, this._CommSerial.PortName);
                        break;
                    // The factory reset needs no follow-up write; only its status is reported.
                    case 0x80:
                        //状态回调                
                        _StateInfoleCallback(funcCode, _StatusCode, this._CommSerial.PortName);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }

        /// <summary>
        /// CRC校验计算
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] CRCCalculate(byte[] datas)
        {
            // Delegates to CRC16; the two returned bytes become the last two bytes of the frame.
            return CRC16.CRC16Calculate(datas);
        }


        /// <summary>
        /// CRC校验结果检查
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool CRCCheckResult(byte[] datas)
        {
            // Checks a received frame, CRC bytes included, through CRC16; DecodingModbusDatas
            // treats false as status 5.
            return CRC16.CRCCheckResult(datas);
        }

        #endregion
    }
}
