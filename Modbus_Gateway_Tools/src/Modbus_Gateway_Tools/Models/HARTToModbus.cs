/*
 * Drives a HART-to-Modbus gateway as a Modbus RTU master over one serial port. It reads and writes
 * the gateway's two configuration blocks and its custom command table, reads a status block, and
 * reads or writes large input and output register areas. Each request sets _FuncCode, builds a
 * CRC-protected frame, sends it and arms a one-second timer. The serial layer hands each reply to
 * RcvDatasHandleFunc, which queues it for a decode thread. Multi-step jobs run on background
 * threads and move on when a reply handler, an error path or the timeout handler sets the
 * AutoResetEvent they wait on. Three timeouts in a row end the current step with a TimeOut status.
 */
using System;
using System.IO.Ports;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.Common;
using System.Windows;
using LogToFile;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using System.Text;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// One instance serves one SerialPortModel and keeps every loaded value in its public lists,
    /// which the display callbacks read after each update. _FuncCode, _TimeOutCount and the
    /// Current* address fields hold the state of a single request, so a request sent before the
    /// previous one is answered replaces that state.
    /// </summary>
    public class HARTToModbus
    {
        private CLogToFile m_LogToFile = new CLogToFile("HARTToModbus");
        public int _ProtocolTypeCode = 4099;
        private bool ReportStatusFlag = true;
        /// <summary>
        /// Modbus slave address, the first byte of every frame built here.
        /// </summary>
        private byte Address = 0x01;
        /// <summary>
        /// 0x03 reads holding registers and 0x10 writes multiple registers; EncodingModbusReadDatas
        /// and EncodingModbusWriteDatas put them in byte 1 of their frames.
        /// </summary>
        private byte ReadFunctionCode = 0x03;
        private byte WriteFunctionCode = 0x10;
        /// <summary>
        /// Modbus configuration block: 5 registers (10 bytes) from 0x0DAC, mapped onto the seven
        /// _ModbusCfgList items by WriteModbusCfgInfo and HandleRqtModbusCfgDatas.
        /// </summary>
        private ushort ModbusCfgStartAddr = 0x0DAC;
        private ushort ModbusCfgRegCount = 0x0005;
        /// <summary>
        /// HART configuration block: 6 registers (12 bytes) from 0x0DE3. Its third register,
        /// 0x0DE5, holds HART item 3 and the custom command count, and SetCMDCount writes that
        /// register on its own.
        /// </summary>
        private ushort HARTCfgStartAddr = 0x0DE3;
        private ushort HARTCfgRegCount = 0x0006;
        /// <summary>
        /// Custom command table: each command takes 5 registers (10 bytes), packed one after
        /// another from 0x0E1B.
        /// </summary>
        private ushort CustomCMDStartAddr = 0x0E1B;
        private byte CustomCMDRegCount = 32;
        /// <summary>
        /// 0x04 reads input registers; EncodingModbusOnlyReadDatas uses it for the status block and
        /// the input area.
        /// </summary>
        private byte OnlyReadFunctionCode = 0x04;
        /// <summary>
        /// Status block of 7 registers (14 bytes) from 0x10DC, decoded by HandleGatewayStatusInfo.
        /// </summary>
        private ushort StatusDatasStartAddr = 0x10DC;
        private ushort StatusDatasRegCount = 0x0007;
        private byte InputDatasFunctionCode = 0x04;
        /// <summary>
        /// The input area and the output area each span 2500 registers from 1000. The bulk workers
        /// cover each one in 25 frames of 100 registers.
        /// </summary>
        private ushort InputDatasStartAddr = 1000;
        private ushort InputDatasRegCount = 2500;
        private byte WRiteOutputFunctionCode = 0x03;
        private ushort OutputDatasStartAddr = 1000;
        private ushort OutputDatasRegCount = 2500;
        /// <summary>
        /// Kind of the last request sent. The timeout resend and the CRC and exception paths switch
        /// on this value. Normal decoding instead switches on the tag that the serial layer returns
        /// with the reply.
        /// </summary>
        private byte _FuncCode;
        /// <summary>
        /// Consecutive timeouts of the current request. Any non-null reply resets it, and at 3 the
        /// request is given up.
        /// </summary>
        private byte _TimeOutCount = 0;
        protected StateInfoleCallback _StateInfoleCallback;
        public DeviceInfoleCallback _DeviceInfoleCallback;
        public UpdateDatasDispCallback _UpdateDatasDispCallback;
        private SerialPortModel _CommSerial;
        /// <summary>
        /// Read-all and write-all steps in order, run one per wake by ReadAllDoWork and
        /// WriteAllDoWork. The HART block is read before the command table because its reply sets
        /// CustomCMDCount, which sizes the table read.
        /// </summary>
        public ReadAllDatasDelegate[] _ReadFunctionsDelegate;
        public WriteAllDatasDelegate[] _WriteAllDatasDelegate;
        /// <summary>
        /// Every reply, error, failed send and final timeout overwrites this, so the read-all and
        /// write-all reports carry the outcome of the last step that ran.
        /// </summary>
        private byte _StatusCode;
        public DeviceInfo _DevInfo { get; set; }
        public bool _AllReadFlag;
        public object DataHandleModule;
        bool _Abnormal;
        /// <summary>
        /// Replies waiting for HandleDatasDoWork; the serial callback enqueues on its thread and
        /// the decode thread dequeues.
        /// </summary>
        Queue<SerialRcvData> SerialPortRcvDataQueue = new Queue<SerialRcvData>();
        /// <summary>
        /// Each Set on an AutoResetEvent releases one WaitOne, and a Set with no waiter stays
        /// pending until the next wait consumes it. Every worker loop below blocks on one of these
        /// events and runs one pass per Set.
        /// </summary>
        AutoResetEvent m_HandleDatasThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadStop = new AutoResetEvent(false);
        //write
        AutoResetEvent m_WriteAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadStop = new AutoResetEvent(false);
        AutoResetEvent m_CustomCMDWriteThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_GetAllInputDatasThreadPause = new AutoResetEvent(false);
        AutoResetEvent GetInputDatasControlEvent = new AutoResetEvent(false);
        /// <summary>
        /// Pause, resume and stop signals for the bulk readers. The checks use WaitOne(0), which
        /// consumes a pending Set without blocking, so one stop is taken by whichever reader checks
        /// first.
        /// </summary>
        AutoResetEvent _ReadInputSignalPause = new AutoResetEvent(false);
        AutoResetEvent _ReadInputSignalResume = new AutoResetEvent(false);
        AutoResetEvent _ReadSignalStop = new AutoResetEvent(false);
        AutoResetEvent m_GetAllOutputDatasThreadRun = new AutoResetEvent(false);
        AutoResetEvent m_GetAllOutputDatasThreadPause = new AutoResetEvent(false);
        AutoResetEvent GetOutputDatasControlEvent = new AutoResetEvent(false);
        AutoResetEvent m_SetAllOutputDatasThreadPause = new AutoResetEvent(false);
        AutoResetEvent SetOutputDatasControlEvent = new AutoResetEvent(false);
        /// <summary>
        /// PauseObject is locked around the pause check in GetAllInputDatasDoWork and in
        /// SetPauseReadInputData; StopObject is locked in SetStopReadInputData.
        /// </summary>
        Object PauseObject = new Object();
        Object StopObject = new Object();

        private Thread ReadAllWorkerThread;
        private Thread WriteAllWorkerThread;
        private Thread GetAllInputDatasWorkerThread;
        private Thread GetAllOutputDatasWorkerThread;
        private Thread SetAllOutputDatasWorkerThread;
        private Thread HandleDatasWorkerThread;
        /// <summary>
        /// One-shot 1000 ms timer, armed after each send and stopped on each reply. With no
        /// synchronizing object set, its Elapsed handler runs on a thread-pool thread.
        /// </summary>
        System.Timers.Timer _TimeOutTimer;
        /// <summary>
        /// Command count the gateway reported in byte 5 of the HART block. Only
        /// HandleRqtHARTCfgDatas sets it, and ReadUserCMDCfgDatas sizes its reads from it, so it
        /// stays 0 until a HART block has been read.
        /// </summary>
        private byte CustomCMDCount = 0;
        /// <summary>
        /// GetCustomCMDControl gates ReadUserCMDCfgDatas between frames, and SetCustomCMDControl
        /// gates the table writers. Replies, failed or exception replies and the timeout path set
        /// them.
        /// </summary>
        AutoResetEvent GetCustomCMDControl = new AutoResetEvent(false);
        AutoResetEvent SetCustomCMDControl = new AutoResetEvent(false);
        AutoResetEvent SetCustomCMDCountControl = new AutoResetEvent(false);
        /// <summary>
        /// True while a table write started from settings page 2 is pending. The empty-table path
        /// in SetCustomCMDDatas reports only when it is set.
        /// </summary>
        private bool SetCustomCMD = false;
        /// <summary>
        /// Next read-all step. Error paths set it to 3 so that the next wake of ReadAllDoWork
        /// reports instead of running a step.
        /// </summary>
        private int _ReadIndex = 0;
        private bool _ReadAllFlagStart = false;
        /// <summary>
        /// True only after a read-all whose final status was NoError.
        /// </summary>
        public bool _LoadedAllDevDatas = false;
        private int _WriteIndex;
        private bool _WriteAllFlagStart;
        /// <summary>
        /// Range of the last input or output request. It is used to resend that request on timeout
        /// and to size the zero fill after a CRC error; for output writes it also gives the list
        /// position to resend.
        /// </summary>
        ushort CurrentInputDatasStartAddr = 0;
        ushort CurrentInputDatasRegCount = 0;
        ushort CurrentOutputDatasStartAddr = 0;
        ushort CurrentOutputDatasRegCount = 0;
        Thread SetCustomCMDWorkerThread;
        /// <summary>
        /// Each *FlagStart marks a bulk pass in progress, and for the readers it makes the decoders
        /// append instead of replace. Each *Finish ends the worker's loop after its wait, whether
        /// the worker set it on its last frame or an error or timeout path set it.
        /// </summary>
        private bool _GetAllInputDatasFlagStart;
        private bool _GetAllInputDatasFinish;
        private bool _GetAllOutputDatasFlagStart;
        private bool _GetAllOutputDatasFinish;
        private bool _SetAllOutputDatasFlagStart;
        private bool _SetAllOutputDatasFinish;
        /// <summary>
        /// Set by a stop request or an exception reply to a bulk read. While it is set, the bulk
        /// readers skip their closing display refresh.
        /// </summary>
        private bool StopReadDataFlag;
        private bool _GetCustomCMDFinish;
        private bool _SetCustomCMDFinish;
        /// <summary>
        /// Filled from HARTToModbusDatasService and updated in place by the decoders. The write
        /// methods read items by fixed position, so _ModbusCfgList needs at least 7 items and
        /// _HARTCfgList at least 9.
        /// </summary>
        public List<HMModbusCfgDatas> _ModbusCfgList;
        public List<HMHARTCfgParam> _HARTCfgList;
        public CustomCMD _CustomCMDCfg;
        public HMGatewayStatus _GatewayStatus;
        public List<InputDataModel> _InputDataList;
        public List<OutputDataModel> _OutputDataList;
        /// <summary>
        /// Hex byte strings for SetAllOutputDatasDoWork, two per register. SetAllOutputDatas
        /// replaces it with the caller's list.
        /// </summary>
        public List<OutputDataModel> _SetOutputDataList;

        /// <summary>
        /// Registers the receive callback before anything is sent, so every reply from the port
        /// reaches this instance. The decode thread is a background thread that loops until the
        /// process ends.
        /// </summary>
        public HARTToModbus(SerialPortModel _Comm)
        {
            _CommSerial = _Comm;
            _CommSerial.SetRcvDatasHandleCallbackFunc(RcvDatasHandleFunc);
            _ReadFunctionsDelegate = new ReadAllDatasDelegate[3];
            _ReadFunctionsDelegate[0] = new ReadAllDatasDelegate(ReadModbusCfgDatas);
            _ReadFunctionsDelegate[1] = new ReadAllDatasDelegate(ReadHARTCfgDatas);
            _ReadFunctionsDelegate[2] = new ReadAllDatasDelegate(ReadUserCMDCfgDatas);

            _WriteAllDatasDelegate = new WriteAllDatasDelegate[3];
            _WriteAllDatasDelegate[0] = new WriteAllDatasDelegate(WriteModbusCfgInfo);
            _WriteAllDatasDelegate[1] = new WriteAllDatasDelegate(WriteHARTCfgInfo);
            _WriteAllDatasDelegate[2] = new WriteAllDatasDelegate(SetCMDCount);
            InitDatas();
            // AutoReset false makes the timer fire once per arming, so each resend has to arm it
            // again through StartTimer.
            _TimeOutTimer = new System.Timers.Timer();
            _TimeOutTimer.Elapsed += Timer_Elapsed;
            _TimeOutTimer.Interval = 1000; //设置定时间隔(毫秒)
            _TimeOutTimer.Enabled = false; //是否执行System.Timers.Timer.Elapsed事件
            _TimeOutTimer.AutoReset = false; //设置是否执行一次（false）或一直执行(true)

            _DevInfo = new DeviceInfo();
            if (HandleDatasWorkerThread == null)
            {
                HandleDatasWorkerThread = new Thread(HandleDatasDoWork);
                HandleDatasWorkerThread.IsBackground = true;
                HandleDatasWorkerThread.Start();
            }
        }
        /// <summary>
        /// Logs the message, data, stack and source under the port name. Any failure while logging
        /// is swallowed, so the catch blocks that call this do not throw again.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            try
            {
                string strException = "UnhandledException:\n";
                strException = strException
                + "Message: \n" + ex.Message
                + "\n\nData: \n" + ex.Data
                + "\n\nCall Stack: \n" + ex.StackTrace
                + "\n\nSource: \n" + ex.Source;
                m_LogToFile.Writelog(_CommSerial.PortName, string.Format("{0}\t{1}", _CommSerial.PortName, strException));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Wakes on each Set from RcvDatasHandleFunc and decodes at most one queued reply per wake,
        /// in arrival order.
        /// </summary>
        private void HandleDatasDoWork()
        {
            while (m_HandleDatasThreadPause.WaitOne())
            {
                try
                {
                    if (SerialPortRcvDataQueue.Count > 0)
                    {
                        var item = SerialPortRcvDataQueue.Dequeue();
                        DecodingModbusDatas(item.FuncCode, item.RcvDatas);
                    }

                }
                catch (SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }
        }
        #region 载入数据信息
        /// <summary>
        /// A failure in one loader shows a message box and skips the loaders after it, and the
        /// lists of those loaders stay null.
        /// </summary>
        private void InitDatas()
        {
            try
            {
                InitModbusCfgDatasInfo();
                InitHARTCfgInfoList();
                InitCustomCMDCfgInfoList();
                InitGatewayStatusInfoList();
                InitInputDataListList();
                InitOutputDataListList();
            }
            catch(SystemException ex)
            {
                System.Windows.Forms.MessageBox.Show("初始化数据失败！！！！！！！！！！");
                WriteExceptionLog(ex);
            }
        }

        private void InitModbusCfgDatasInfo()
        {
            _ModbusCfgList = HARTToModbusDatasService.GetModbusCfgList();
        }

        private void InitHARTCfgInfoList()
        {
            _HARTCfgList = HARTToModbusDatasService.GetHARTCfgInfoList();
        }
        private void InitCustomCMDCfgInfoList()
        {
            _CustomCMDCfg = new CustomCMD();
        }
        private void InitGatewayStatusInfoList()
        {
            _GatewayStatus = new HMGatewayStatus();
        }
        private void InitInputDataListList()
        {
            _InputDataList = new List<InputDataModel>();
        }
        private void InitOutputDataListList()
        {
            _OutputDataList = new List<OutputDataModel>();
            _SetOutputDataList = new List<OutputDataModel>();
        }

        #endregion

        #region 获取参数数据信息
        /// <summary>
        /// These return the live objects, not copies, so edits made by the caller are what the
        /// write methods send.
        /// </summary>
        public List<HMModbusCfgDatas> GetModbusCfgInfoList()
        {
            return _ModbusCfgList;
        }
        public List<HMHARTCfgParam> GetHARTCfgInfoList()
        {
            return _HARTCfgList;
        }
        public CustomCMD GetCustomCMDCfgInfoList()
        {
            return _CustomCMDCfg;
        }

        public HMGatewayStatus GetGatewayStatusInfo()
        {
            return _GatewayStatus;
        }
        #endregion

        /// <summary>
        /// Writes one settings page: 0 writes the Modbus block, 1 the HART block, and 2 the command
        /// count followed by the table, which the count reply starts. Other indexes do nothing, and
        /// the result is true in every case.
        /// </summary>
        public bool SetCurrentPageDatas(int pageIndex)
        {
            switch (pageIndex)
            {
                case 0:
                    WriteModbusCfgInfo();
                    break;
                case 1:
                    WriteHARTCfgInfo();
                    break;
                case 2:
                    // Set before the count write, so that the table step started from the count
                    // reply reports page completion even for an empty table.
                    SetCustomCMD = true;
                    SetCMDCount();
                    ReportStatusFlag = false;
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Writes one register at 0x0DE5, with HART item 3 in the high byte and the command count
        /// in the low byte, the same as bytes 4 and 5 of the HART block. Its reply, or a null
        /// reply, then starts SetCustomCMDDatas.
        /// </summary>
        private void SetCMDCount()
        {
            try
            {
                var CMDCount = _CustomCMDCfg.CMDDataGridDatas.Count();
                // With an empty table during write-all, the step counter is moved to its end and
                // the write-all worker is woken, so the run reports without waiting for the table
                // step. The count register is still written.
                if (CMDCount <= 0 && _WriteAllFlagStart)
                {
                    _WriteIndex = 3;
                    m_WriteAllThreadPause.Set();
                }
                _FuncCode = (byte)ModbusFunCode.SetCustomCMDCount;
                var setdatas = new Byte[2];
                setdatas[0] = (byte)_HARTCfgList[3].SelectedID;
                // The count goes out as one byte, so 300 commands would be sent as 44.
                setdatas[1] = (byte)CMDCount;
                var datasframe = EncodingModbusWriteDatas(0x0DE5, 1, setdatas);
                // Every request here pauses 100 ms or 150 ms before sending.
                System.Threading.Thread.Sleep(100);
                _CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetCustomCMDCount);
                // Here the timer is armed even if the send fails, so a failed send ends through
                // the timeout retries. The read requests arm it only after a successful send.
                StartTimer();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        public void GetDeviceInfoDatasCallbackFunc(DeviceInfoleCallback deviceInfoleCallback)
        {
            try
            {
                // A null argument keeps the callback already stored.
                if (deviceInfoleCallback != null)
                {
                    _DeviceInfoleCallback = deviceInfoleCallback;
                }
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
            }
        }
        public void UpdateDatasDispCallbackFunc(UpdateDatasDispCallback updateDatasDispCallback)
        {
            try
            {
                if (updateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback = updateDatasDispCallback;
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Stored as given, null included. Many paths call _StateInfoleCallback without a null
        /// check, so it has to be set before any request is sent.
        /// </summary>
        public void StateInfoleCallbackFunc(StateInfoleCallback stateInfoleCallback)
        {
            try
            {
                _StateInfoleCallback = stateInfoleCallback;
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// The serial layer calls this with the tag passed to SendSerialDatas and the raw reply. A
        /// null reply counts as a failed exchange: the status becomes Error, the waiter for that
        /// tag is released or the display refreshed, and any read-all or write-all skips to its
        /// report. A non-null reply is queued for the decode thread and resets the timeout count.
        /// </summary>
        public void RcvDatasHandleFunc(byte funccode, byte[] rcvDatas,bool portState)
        {
            try
            {
                // Any reply answers the pending request, so its timer is stopped before the reply
                // is checked.
                StopTimer();
                if (rcvDatas == null)
                {
                    m_LogToFile.Writelog("接收数组为空\t\n");
                    _StatusCode = (byte)ErrorCode.Error;
                    switch (funccode)
                    {
                        case (byte)ModbusFunCode.GetModbusCfgDatas:
                            if (_UpdateDatasDispCallback!=null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.GetModbusCfgDatas,_CommSerial.PortName);
                            }
                            break;
                        case (byte)ModbusFunCode.GetHARTCfgDatas:
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.GetHARTCfgDatas, _CommSerial.PortName);
                            }
                            break;
                        // Ends the frame loop of ReadUserCMDCfgDatas, which checks the finish flag
                        // after its wait.
                        case (byte)ModbusFunCode.GetCustomCMD:
                            GetCustomCMDControl.Set();
                            _GetCustomCMDFinish = true;
                            break;
                        case (byte)ModbusFunCode.GetStatusDatas:
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.GetStatusDatas, _CommSerial.PortName);
                            }
                            break;
                        case (byte)ModbusFunCode.RqtInputDatas:
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtInputDatas, _CommSerial.PortName);
                            }
                            // During a bulk pass a failed frame ends the whole pass.
                            if (_GetAllInputDatasFlagStart)
                            {
                                _GetAllInputDatasFinish = true;
                                GetInputDatasControlEvent.Set();
                            }
                            break;
                        case (byte)ModbusFunCode.RqtOutputDatas:
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtOutputDatas, _CommSerial.PortName);
                            }
                            if (_GetAllOutputDatasFlagStart)
                            {
                                _GetAllOutputDatasFinish = true;
                                GetOutputDatasControlEvent.Set();
                            }
                            break;
                        // Ends the frame loop of SetCustomCMDDoWork and clears the page flag.
                        case (byte)ModbusFunCode.SetCustomCMD:
                            SetCustomCMDControl.Set();
                            _SetCustomCMDFinish = true;
                            SetCustomCMD = false;
                            break;
                        // A failed count reply still moves on to the table write.
                        case (byte)ModbusFunCode.SetCustomCMDCount:
                            _SetCustomCMDFinish = true;
                            SetCustomCMDDatas();
                            break;
                        case (byte)ModbusFunCode.SetOutputDatas:
                            SetOutputDatasControlEvent.Set();
                            _SetAllOutputDatasFinish = true;
                            break;
                        case (byte)ModbusFunCode.Error:
                            break;
                        default:
                            break;
                    }
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 3;
                        m_ReadAllThreadPause.Set();
                    }
                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }
                    return;
                }
                // Only the tag and the bytes are queued; the CRC and the exception bit are checked
                // later on the decode thread.
                SerialRcvData rcvData = new SerialRcvData();
                rcvData.FuncCode = funccode;
                rcvData.RcvDatas = rcvDatas;
                SerialPortRcvDataQueue.Enqueue(rcvData);
                _TimeOutCount = 0;
                m_HandleDatasThreadPause.Set();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        #region 读取所有设备数据
        /// <summary>
        /// Each wake either runs the next step or, once _ReadIndex reaches 3, reports ReadAll with
        /// the current _StatusCode and sets _LoadedAllDevDatas from it. The reply handler of each
        /// step sets m_ReadAllThreadPause to bring the next wake, so a clean run wakes four times:
        /// three steps, then the report.
        /// </summary>
        private void ReadAllDoWork()
        {
            while (m_ReadAllThreadPause.WaitOne())
            {
                try
                {
                    if (_ReadIndex >= 3)
                    {
                        _ReadIndex = 0;
                        _ReadAllFlagStart = false;
                        _StateInfoleCallback((byte)ModbusFunCode.ReadAll, _StatusCode,_CommSerial.PortName);
                        if (_StatusCode == (byte)ErrorCode.NoError)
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
                        // Step 2, ReadUserCMDCfgDatas, runs its whole frame loop on this thread
                        // and wakes the loop itself when done.
                        _ReadFunctionsDelegate[_ReadIndex]();
                        ++_ReadIndex;
                    }
                }
                catch (SystemException ex) //该异常未考虑
                {
                    // Shows a message and wakes the loop again. A step that threw did not reach
                    // the increment, so it runs again.
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_GetAllDataError"]);
                    m_ReadAllThreadPause.Set();
                    WriteExceptionLog(ex);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the write-all steps like ReadAllDoWork. Step 2 ends through SetCustomCMDDatas: the
        /// reply to the last table frame, or an empty table, wakes the loop for its report. An
        /// exception here is not followed by a Set, so the loop waits for the next signal.
        /// </summary>
        private void WriteAllDoWork()
        {
            while (m_WriteAllThreadPause.WaitOne())
            {
                try
                {
                    if (_WriteIndex >= 3)
                    {
                        _WriteIndex = 0;
                        _WriteAllFlagStart = false;
                        _StateInfoleCallback((byte)ModbusFunCode.WriteAll, _StatusCode, _CommSerial.PortName);
                    }
                    else
                    {
                        _WriteAllDatasDelegate[_WriteIndex]();
                        ++_WriteIndex;
                    }
                }
                catch (SystemException ex) //该异常未考虑
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_DownloadAllDataError"]);
                    WriteExceptionLog(ex);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Creates the read-all thread on first use, then marks read-all active and wakes it. The
        /// result is false in every case.
        /// </summary>
        public bool GetAllDeviceDatas()
        {
            try
            {
                if (ReadAllWorkerThread==null)
                {
                    ReadAllWorkerThread = new Thread(ReadAllDoWork);
                    ReadAllWorkerThread.IsBackground = true;
                    ReadAllWorkerThread.Start();                 
                }
                _ReadAllFlagStart = true;
                m_ReadAllThreadPause.Set();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }
        /// <summary>
        /// Sends the command table in frames of up to 10 commands (50 registers) and waits for each
        /// reply before building the next frame. An exception, for example a buffer address that is
        /// not a number in 0..65535, ends this write as failed, and the thread waits for the next.
        /// </summary>
        private void SetCustomCMDDoWork()
        {
            while (m_CustomCMDWriteThreadPause.WaitOne())
            {
                try
                {
                    if (_CustomCMDCfg.CMDDataGridDatas != null)
                    {
                        int Datacount = _CustomCMDCfg.CMDDataGridDatas.Count();
                        int SendFrameCount = 0;
                        ushort SendFrameLen = 0, index = 0;
                        ushort PerFrameRegCount = 0;
                        // Frames of 10 commands: 23 commands give 23 / 10 + 1 = 3 frames of 50, 50
                        // and (23 - 20) * 5 = 15 registers, written at 0x0E1B, 0x0E4D and 0x0E7F.
                        if (Datacount % 10 == 0)
                        {
                            SendFrameCount = Datacount / 10;
                        }
                        else
                        {
                            SendFrameCount = Datacount / 10 + 1;
                        }
                        for (int i = 0; i < SendFrameCount; i++)
                        {
                            if (index == SendFrameCount-1)
                            {
                                PerFrameRegCount = (ushort)((Datacount - 10 * index) * 5);
                            }
                            else
                            {
                                PerFrameRegCount = 50;
                            }
                            // Each command packs into 10 bytes: index, short-address ID, command
                            // number, mode ID, send and receive buffer start addresses high byte
                            // first, then the two buffer lengths.
                            byte[] data = new byte[PerFrameRegCount * 2];
                            int sendIndex = 0;
                            for (int k = 0; k < (PerFrameRegCount / 5); k++)
                            {
                                data[sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].Index;
                                data[1 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].ShortAddrSelectedID;
                                data[2 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].CMDNumber;
                                // The grid stores the mode by name and the gateway takes its ID. A
                                // name not in EditCMDModeCbDatas gives the default ID.
                                var cmdMode = _CustomCMDCfg.EditCMDModeCbDatas.Where(x => _CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].CMDModeName == x.Name).Select(x => x.ID).FirstOrDefault();
                                data[3 + sendIndex * 10] = (byte)cmdMode;
                                // ReverseBytes before BitConverter.GetBytes puts the high byte
                                // first on a little-endian host, which is the Modbus register
                                // order.
                                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].SendBufferStartAddr))), 0, data, 4 + sendIndex * 10, 2);
                                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].RcvBufferStartAddr))), 0, data, 6 + sendIndex * 10, 2);
                                data[8 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].SendBufferAddrLength;
                                data[9 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].RcvBufferAddrLength;
                                sendIndex++;
                            }

                            _FuncCode = (byte)ModbusFunCode.SetCustomCMD;
                            // Register address of this frame: 50 registers for each full frame
                            // before it.
                            SendFrameLen = (ushort)(CustomCMDStartAddr + 50 * index);
                            var datasframe = EncodingModbusWriteDatas(SendFrameLen, PerFrameRegCount, data);
                            System.Threading.Thread.Sleep(100);
                            _CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetCustomCMD);
                            StartTimer();
                            index++;
                            // The flag is set before the wait, so the handler of the last frame's
                            // reply can tell that this frame is the last.
                            if (index == SendFrameCount)
                            {
                                _SetCustomCMDFinish = true;
                            }
                            // Released by the reply, a null, CRC or exception reply, or the
                            // timeout path. The error paths also set the finish flag, which ends
                            // the loop early.
                            SetCustomCMDControl.WaitOne();
                            if (_SetCustomCMDFinish)
                            {
                                _SetCustomCMDFinish = false;
                                ReportStatusFlag = true;
                                SetCustomCMD = false;
                                break;
                            }
                        }                        
                    }
                }
                catch (SystemException ex)
                {
                    // Reports the failed page write and moves any write-all to its report.
                    WriteExceptionLog(ex);
                    _StatusCode = (byte)ErrorCode.Error;
                    SetCustomCMD = false;
                    _StateInfoleCallback((byte)ModbusFunCode.SetCustomCMD, _StatusCode, _CommSerial.PortName);
                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }
                }
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Starts the command-table writer for the current list. An empty list sends nothing; it
        /// reports a page write as done, as the reply to a last frame would, and advances
        /// write-all.
        /// </summary>
        public void SetCustomCMDDatas()
        {
            try
            {
                var CMDCount = _CustomCMDCfg.CMDDataGridDatas.Count();
                _SetCustomCMDFinish = false;
                if (CMDCount <= 0)
                {
                    if (SetCustomCMD)
                    {
                        SetCustomCMD = false;
                        _StateInfoleCallback((byte)ModbusFunCode.SetCustomCMD, _StatusCode, _CommSerial.PortName);
                    }
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    return;
                }
                // The worker thread is created once and reused; later calls only signal it.
                if (SetCustomCMDWorkerThread == null)
                {
                    SetCustomCMDWorkerThread = new Thread(SetCustomCMDDoWork);
                    SetCustomCMDWorkerThread.IsBackground = true;
                    SetCustomCMDWorkerThread.Start();
                }
                m_CustomCMDWriteThreadPause.Set();

            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Creates the write-all thread on first use, then marks write-all active and wakes it. The
        /// result is false in every case.
        /// </summary>
        public bool SetAllDeviceDatas()
        {
            try
            {
                if (WriteAllWorkerThread == null)
                {
                    WriteAllWorkerThread = new Thread(WriteAllDoWork);
                    WriteAllWorkerThread.IsBackground = true;
                    WriteAllWorkerThread.Start();                    
                }
                _WriteAllFlagStart = true;
                m_WriteAllThreadPause.Set();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Resends a read of the input range stored by the last input request.
        /// </summary>
        private void ReadCurrentInputDatas()
        {
            try
            {
                _FuncCode = (byte)ModbusFunCode.RqtInputDatas;
                var datasframe = EncodingModbusOnlyReadDatas(CurrentInputDatasStartAddr, CurrentInputDatasRegCount);
                System.Threading.Thread.Sleep(100);
                if(_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtInputDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Reads one input range and stores it so a timeout can resend it. Outside a bulk pass, the
        /// reply replaces _InputDataList.
        /// </summary>
        public void ReadCurrentInputDatas(ushort startAddr,ushort length)
        {
            try
            {
                CurrentInputDatasStartAddr = startAddr;
                CurrentInputDatasRegCount = length;
                _FuncCode = (byte)ModbusFunCode.RqtInputDatas;
                var datasframe = EncodingModbusOnlyReadDatas(startAddr,length);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtInputDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        private void ReadCurrentOutputDatas()
        {
            try
            {
                _FuncCode = (byte)ModbusFunCode.RqtOutputDatas;
                var datasframe = EncodingModbusOnlyReadDatas(CurrentOutputDatasStartAddr, CurrentOutputDatasRegCount);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtOutputDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Reads one output range as holding registers with 0x03 and stores it for a resend.
        /// Outside a bulk pass, the reply replaces _OutputDataList.
        /// </summary>
        public void ReadCurrentOutputDatas(ushort startAddr,ushort length)
        {
            try
            {
                CurrentOutputDatasStartAddr = startAddr;
                CurrentOutputDatasRegCount = length;
                _FuncCode = (byte)ModbusFunCode.RqtOutputDatas;
                var datasframe = EncodingModbusReadDatas(startAddr, length);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtOutputDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Creates the input reader on first use and wakes it for a full pass, clearing any earlier
        /// stop. The pass always covers registers 1000 to 3499, and the result is false in every
        /// case.
        /// </summary>
        public bool GetAllInputDatas()
        {
            try
            {
                if (GetAllInputDatasWorkerThread == null)
                {
                    GetAllInputDatasWorkerThread = new Thread(GetAllInputDatasDoWork);
                    GetAllInputDatasWorkerThread.IsBackground = true;
                    GetAllInputDatasWorkerThread.Start();
                }
                m_GetAllInputDatasThreadPause.Set();
                _GetAllInputDatasFlagStart = true;
                ReportStatusFlag = false;
                StopReadDataFlag = false;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }
        /// <summary>
        /// Reads the input area in 25 frames of 100 registers, at 1000, 1100 and so on up to 3400,
        /// and waits after each send for GetInputDatasControlEvent. The list is cleared first and
        /// each reply is appended, so a complete pass leaves 5000 bytes.
        /// </summary>
        private void GetAllInputDatasDoWork()
        {
            while (m_GetAllInputDatasThreadPause.WaitOne())
            {
                try
                {
                    int SendFrameCount = 0;
                    ushort SendFrameLen = 0;
                    ushort PerFrameRegCount = 0;
                    SendFrameCount = 25;
                    _InputDataList.Clear();
                    for (int i = 0; i < SendFrameCount; i++)
                    {
                        lock (PauseObject)
                        {
                            // A pending pause blocks the reader before its next frame until
                            // _ReadInputSignalResume is set. SetAllOutputDatasDoWork sets it when
                            // its pass ends.
                            if (_ReadInputSignalPause.WaitOne(0))
                            {
                                _ReadInputSignalResume.WaitOne();
                            }
                        }
                        // After a stop, this frame is still sent. The wait below then returns at
                        // once because the event is already set, and the finish check ends the
                        // pass; StopReadDataFlag, set with the stop, skips the closing refresh.
                        if (_ReadSignalStop.WaitOne(0))
                        {
                            _GetAllInputDatasFinish = true;
                            GetInputDatasControlEvent.Set();
                        }
                        if (i == SendFrameCount - 1)
                        {
                            // 2500 - 100 * 24 = 100, so the last frame is full as well.
                            PerFrameRegCount = (ushort)(InputDatasRegCount - 100 * i);
                        }
                        else
                        {
                            PerFrameRegCount = 100;
                        }
                        _FuncCode = (byte)ModbusFunCode.RqtInputDatas;
                        SendFrameLen = (ushort)(InputDatasStartAddr + 100 * i);
                        var datasframe = EncodingModbusOnlyReadDatas(SendFrameLen, PerFrameRegCount);
                        // Stored so that a timeout can resend this frame and a CRC error can pad
                        // it with zeros.
                        CurrentInputDatasStartAddr = SendFrameLen;
                        CurrentInputDatasRegCount = PerFrameRegCount;
                        System.Threading.Thread.Sleep(150);
                        if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtInputDatas))
                        {
                            StartTimer();
                        }
                        // Released by HandleInputDatasControlEvent after it appends a reply, or by
                        // a null, exception or timed-out reply, which also sets the finish flag.
                        GetInputDatasControlEvent.WaitOne();
                        if (i == SendFrameCount - 1)
                        {
                            _GetAllInputDatasFinish = true;
                        }
                        if (_GetAllInputDatasFinish)
                        {
                            _GetAllInputDatasFinish = false;
                            _GetAllInputDatasFlagStart = false;
                            ReportStatusFlag = true;
                            // The closing refresh is skipped after a stop, or when the last status
                            // is not NoError.
                            if (_UpdateDatasDispCallback != null && !StopReadDataFlag && _StatusCode == (byte)ErrorCode.NoError)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtInputDatas, _CommSerial.PortName);
                            }                           
                            break;
                        }
                    }
                }
                catch (SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }
        }

        public bool GetAllOutputDatas()
        {
            try
            {
                if (GetAllOutputDatasWorkerThread == null)
                {
                    GetAllOutputDatasWorkerThread = new Thread(GetAllOutputDatasDoWork);
                    GetAllOutputDatasWorkerThread.IsBackground = true;
                    GetAllOutputDatasWorkerThread.Start();
                }
                m_GetAllOutputDatasThreadRun.Set();
                _GetAllOutputDatasFlagStart = true;
                ReportStatusFlag = false;
                StopReadDataFlag = false;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }
        /// <summary>
        /// Reads the output area the same way as the input reader, but with 0x03, and appends each
        /// reply to _OutputDataList as hex strings. It has no pause check.
        /// </summary>
        private void GetAllOutputDatasDoWork()
        {
            while (m_GetAllOutputDatasThreadRun.WaitOne())
            {
                try
                {
                    int SendFrameCount = 0;
                    ushort PerFrameRegCount = 0;
                    ushort SendFrameLen = 0;
                    SendFrameCount = 25;
                    _OutputDataList.Clear();
                    for (int i = 0; i < SendFrameCount; i++)
                    {
                        if (i == SendFrameCount - 1)
                        {
                            PerFrameRegCount = (ushort)(OutputDatasRegCount - i * 100);
                        }
                        else
                        {
                            PerFrameRegCount = 100;
                        }
                        if (_ReadSignalStop.WaitOne(0))
                        {
                            _GetAllOutputDatasFinish = true;
                            GetOutputDatasControlEvent.Set();
                        }
                        _FuncCode = (byte)ModbusFunCode.RqtOutputDatas;
                        SendFrameLen = (ushort)(OutputDatasStartAddr + 100 * i);
                        var datasframe = EncodingModbusReadDatas(SendFrameLen, PerFrameRegCount);
                        System.Threading.Thread.Sleep(150);
                        CurrentOutputDatasStartAddr = SendFrameLen;
                        CurrentOutputDatasRegCount = PerFrameRegCount;
                        if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.RqtOutputDatas))
                        {
                            StartTimer();
                        }
                        GetOutputDatasControlEvent.WaitOne();
                        if (i == SendFrameCount - 1)
                        {
                            _GetAllOutputDatasFinish = true;
                        }
                        if (_GetAllOutputDatasFinish)
                        {
                            _GetAllOutputDatasFinish = false;
                            _GetAllOutputDatasFlagStart = false;
                            ReportStatusFlag = true;
                            if (_UpdateDatasDispCallback!=null&&!StopReadDataFlag&&_StatusCode == (byte)ErrorCode.NoError)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtOutputDatas, _CommSerial.PortName);
                            }
                            break;
                        }
                    }
                }
                catch (SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }
        }
        /// <summary>
        /// Makes the caller's list the source of the next write pass and wakes the writer. The list
        /// needs at least 5000 hex strings, two per register, for the 2500 registers written. The
        /// result is false in every case.
        /// </summary>
        public bool SetAllOutputDatas(List<OutputDataModel> datas)
        {
            try
            {
                var Datacount = datas.Count;
                _SetOutputDataList.Clear();
                _SetOutputDataList = datas;
                Datacount = _SetOutputDataList.Count;
                if (SetAllOutputDatasWorkerThread == null)
                {
                    SetAllOutputDatasWorkerThread = new Thread(SetAllOutputDatasDoWork);
                    SetAllOutputDatasWorkerThread.IsBackground = true;
                    SetAllOutputDatasWorkerThread.Start();
                }
                m_SetAllOutputDatasThreadPause.Set();
                _SetAllOutputDatasFlagStart = true;
                ReportStatusFlag = false;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return false;
        }
        /// <summary>
        /// Writes the output area with 0x10 in 25 frames of 100 registers. index counts the
        /// registers written so far, so frame n starts at register 1000 + 100n and takes list items
        /// 200n to 200n + 199.
        /// </summary>
        private void SetAllOutputDatasDoWork()
        {
            while (m_SetAllOutputDatasThreadPause.WaitOne())
            {
                try
                {
                    int SendFrameCount = 0;
                    ushort PerFrameRegCount = 0, index = 0, SendFrameLen = 0;
                    SendFrameCount = 25;
                    for (int i = 0; i < SendFrameCount; i++)
                    {
                        if (index == SendFrameCount - 1)
                        {
                            PerFrameRegCount = (ushort)(OutputDatasRegCount - 100 * index);
                        }
                        else
                        {
                            PerFrameRegCount = 100;
                        }
                        byte[] data = new byte[PerFrameRegCount * 2];
                        for (int k = 0; k < (PerFrameRegCount * 2); k++)
                        {
                            // Each item is a hex string such as "0A". An item that does not parse
                            // as one byte throws, which is logged and leaves the pass.
                            data[k] = byte.Parse(_SetOutputDataList[index * 2 + k].Data, System.Globalization.NumberStyles.HexNumber);
                        }
                        _FuncCode = (byte)ModbusFunCode.SetOutputDatas;
                        SendFrameLen = (ushort)(OutputDatasStartAddr+ index);
                        var datasframe = EncodingModbusWriteDatas(SendFrameLen, PerFrameRegCount, data);
                        CurrentOutputDatasStartAddr = SendFrameLen;
                        CurrentOutputDatasRegCount = PerFrameRegCount;
                        System.Threading.Thread.Sleep(150);
                        if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetOutputDatas))
                        {
                            StartTimer();
                        }
                        // Released by the write reply, a CRC or exception reply, or the final
                        // timeout; the error paths also set the finish flag.
                        SetOutputDatasControlEvent.WaitOne();
                        index =(ushort)(index + PerFrameRegCount);
                        // After the 25th frame index is 2500, which marks the pass as done.
                        if (index == (ushort)(SendFrameCount * 100))
                        {
                            _SetAllOutputDatasFinish = true;
                        }
                        if (_SetAllOutputDatasFinish)
                        {
                            _SetAllOutputDatasFinish = false;
                            _SetAllOutputDatasFlagStart = false;
                            ReportStatusFlag = true;
                            // Sets the resume event used by the input reader's pause check. With
                            // no reader waiting, the Set stays pending.
                            _ReadInputSignalResume.Set();
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.SetOutputDatas, _CommSerial.PortName);
                            }
                            break;
                        }
                    }
                }
                catch (SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }
        }
        /// <summary>
        /// Requests a stop of a bulk read. The next stop check in either reader takes the event,
        /// and StopReadDataFlag skips the closing refresh.
        /// </summary>
        public void SetStopReadInputData(bool flag)
        {
            lock (StopObject)
            {
                _ReadSignalStop.Set();
                StopReadDataFlag = true;
            }
        }
        /// <summary>
        /// Takes effect at the next frame of the input reader, which then blocks until the resume
        /// event is set.
        /// </summary>
        private void SetPauseReadInputData()
        {
            lock (PauseObject)
            {
                _ReadInputSignalPause.Set();
            }
        }
        #region 超时重发计数
        /// <summary>
        /// Arms the one-shot timer after a send; a reply stops it before it fires.
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    //设置是否执行System.Timers.Timer.Elapsed事件
                    _TimeOutTimer.Enabled = true;
                    _TimeOutTimer.Start();
                }
            }               
            catch (SystemException ex)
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
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// One elapse means no reply came within 1000 ms. The first two elapses resend the request
        /// named by _FuncCode through its send method, which arms the timer again. The third gives
        /// up: it sets the status to TimeOut, releases the waiting worker with its finish flag,
        /// reports, and moves any read-all or write-all to its report. A request therefore gets
        /// three sends, about three seconds, before it fails.
        /// </summary>
        private void Timer_Elapsed(object sender, System.EventArgs e)
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    _TimeOutCount++; //超时计数自增
                    StopTimer();
                    if (_TimeOutCount >= 3)
                    {
                        _TimeOutCount = 0;
                        _StatusCode = (byte)ErrorCode.TimeOut;
                        if (_FuncCode == (byte)ModbusFunCode.GetCustomCMD)
                        {
                            _GetCustomCMDFinish = true;
                            GetCustomCMDControl.Set();
                        }
                        else if (_FuncCode == (byte)ModbusFunCode.SetCustomCMD)
                        {
                            _SetCustomCMDFinish = true;
                            SetCustomCMDControl.Set();
                            SetCustomCMD = false;
                        }
                        else if (_FuncCode == (byte)ModbusFunCode.RqtInputDatas)
                        {
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtInputDatas, _CommSerial.PortName);
                            }
                            if (_GetAllInputDatasFlagStart)
                            {
                                _GetAllInputDatasFinish = true;
                                GetInputDatasControlEvent.Set();
                            }
                        }
                        else if (_FuncCode == (byte)ModbusFunCode.RqtOutputDatas)
                        {
                            if (_UpdateDatasDispCallback != null)
                            {
                                _UpdateDatasDispCallback((byte)ModbusFunCode.RqtOutputDatas, _CommSerial.PortName);
                            }
                            if (_GetAllOutputDatasFlagStart)
                            {
                                _GetAllOutputDatasFinish = true;
                                GetOutputDatasControlEvent.Set();
                            }
                        }
                        else if (_FuncCode == (byte)ModbusFunCode.SetOutputDatas)
                        {
                            _SetAllOutputDatasFinish = true;
                            SetOutputDatasControlEvent.Set();
                        }
                        // Reported for every request that is given up, including reads that
                        // already refreshed the display above.
                        _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                        if (_ReadAllFlagStart)
                        {
                            _ReadIndex = 3;
                            m_ReadAllThreadPause.Set();
                        }
                        if (_WriteAllFlagStart)
                        {
                            _WriteIndex = 3;
                            m_WriteAllThreadPause.Set();
                        }
                        return;
                    }
                    switch (_FuncCode)
                    {
                        case (byte)ModbusFunCode.Error:
                            break;
                        case (byte)ModbusFunCode.GetModbusCfgDatas:
                            ReadModbusCfgDatas();
                            break;
                        case (byte)ModbusFunCode.GetHARTCfgDatas:
                            ReadHARTCfgDatas();
                            break;
                        // Ends the waiting frame loop, then starts the table read again on this
                        // timer thread, from an empty list.
                        case (byte)ModbusFunCode.GetCustomCMD:
                            GetCustomCMDControl.Set();
                            _GetCustomCMDFinish = true;
                            ReadUserCMDCfgDatas();
                            break;
                        case (byte)ModbusFunCode.GetStatusDatas:
                            ReadGatewayStatusDatas();
                            break;
                        case (byte)ModbusFunCode.RqtInputDatas:
                            ReadCurrentInputDatas(CurrentInputDatasStartAddr,CurrentInputDatasRegCount);
                            break;
                        case (byte)ModbusFunCode.RqtOutputDatas:
                            ReadCurrentOutputDatas(CurrentOutputDatasStartAddr, CurrentOutputDatasRegCount);
                            break;
                        case (byte)ModbusFunCode.SetModbusCfgDatas:
                            WriteModbusCfgInfo();
                            break;
                        case (byte)ModbusFunCode.SetHARTCfgDatas:
                            WriteHARTCfgInfo();
                            break;
                        // Marks the status TimeOut and ends the current table write. It then
                        // signals the worker, which writes the whole table again from the first
                        // frame.
                        case (byte)ModbusFunCode.SetCustomCMD:
                            _StatusCode = (byte)ErrorCode.TimeOut;
                            SetCustomCMDControl.Set();
                            _SetCustomCMDFinish = true;
                            SetCustomCMDDatas();
                            break;
                        case (byte)ModbusFunCode.SetCustomCMDCount:
                            _StatusCode = (byte)ErrorCode.TimeOut;
                            SetCMDCount();
                            break;
                        case (byte)ModbusFunCode.SetOutputDatas:
                            // Rebuilds the last output frame from the stored range and sends it
                            // again.
                            WriteCurrentOutputDatas();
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
        #endregion

        #region 报文解析
        /// <summary>
        /// Runs on the decode thread for each queued reply. A CRC failure or a Modbus exception
        /// reply ends the pending request: the status is stored, read-all and write-all move to
        /// their report, the worker waiting for the request named by _FuncCode is released, and the
        /// failure is reported. A good reply sets NoError, extracts the payload and passes it to
        /// the handler for its tag. The result is false in every case.
        /// </summary>
        private bool DecodingModbusDatas(byte funcCode, byte[] datas)
        {
            try
            {
                // An empty reply returns at once, with no status change and no waiter released.
                if (datas.Length <= 0)
                {
                    return false;
                }
                if (!CRCCheckResult(datas))
                {
                    m_LogToFile.Writelog("CRC错误！！！！！！！！！！！！！！！！！！！！！");
                    _StatusCode = (byte)ErrorCode.Error;
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 3;
                        m_ReadAllThreadPause.Set();
                    }
                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }
                    if (_FuncCode == (byte)ModbusFunCode.GetCustomCMD)
                    {
                        _GetCustomCMDFinish = true;
                        GetCustomCMDControl.Set();
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.SetCustomCMD)
                    {
                        _SetCustomCMDFinish = true;
                        SetCustomCMDControl.Set();
                        SetCustomCMD = false;
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.RqtInputDatas)
                    {
                        // A read with a bad CRC still updates the display, with two zero bytes per
                        // requested register; in a bulk pass they are appended for this frame.
                        byte[] data = new byte[CurrentInputDatasRegCount * 2];
                        for (int i = 0; i < CurrentInputDatasRegCount * 2; i++)
                        {
                            data[i] = 0x00;
                        }
                        // HandleInputDatasControlEvent also releases the bulk worker, so after a
                        // CRC error a pass goes on to its next frame.
                        HandleInputDatas(data);
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.RqtOutputDatas)
                    {
                        byte[] data = new byte[CurrentOutputDatasRegCount * 2];
                        for (int i = 0; i < CurrentOutputDatasRegCount * 2; i++)
                        {
                            data[i] = 0x00;
                        }
                        // Outputs are padded the same way: the refresh or the bulk append gets
                        // CurrentOutputDatasRegCount * 2 zero bytes.
                        HandleOutputDatas(data);
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.SetOutputDatas)
                    {
                        _SetAllOutputDatasFinish = true;
                        SetOutputDatasControlEvent.Set();
                    }
                    _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                    return false;
                }

                // Bit 0x80 in the function code byte marks a Modbus exception reply. Its third
                // byte is the exception code, which becomes the status.
                if ((datas[1] & 0x80) == 0x80 || (datas[1] & 0x90) == 0x90)
                {
                    _StatusCode = datas[2];
                    m_LogToFile.Writelog(string.Format("异常：异常码为：{0}",_StatusCode));
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = 3;
                        m_ReadAllThreadPause.Set();
                    }
                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = 3;
                        m_WriteAllThreadPause.Set();
                    }
                    if (_FuncCode == (byte)ModbusFunCode.GetCustomCMD)
                    {
                        _GetCustomCMDFinish = true;
                        GetCustomCMDControl.Set();
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.SetCustomCMD)
                    {
                        _SetCustomCMDFinish = true;
                        SetCustomCMDControl.Set();
                        SetCustomCMD = false;
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.RqtInputDatas)
                    {
                        _GetAllInputDatasFinish = true;
                        GetInputDatasControlEvent.Set();
                        // An exception reply to an input read ends the bulk pass and skips its
                        // closing refresh.
                        StopReadDataFlag = true;
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.RqtOutputDatas)
                    {
                        _GetAllOutputDatasFinish = true;
                        GetOutputDatasControlEvent.Set();
                        StopReadDataFlag = true;
                    }
                    else if (_FuncCode == (byte)ModbusFunCode.SetOutputDatas)
                    {
                        _SetAllOutputDatasFinish = true;
                        SetOutputDatasControlEvent.Set();
                    }

                    _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                    return false;
                }
                // Reaching this point means a good reply, so the status is reset to NoError even
                // after earlier errors.
                _StatusCode = (byte)ErrorCode.NoError;
                ushort datasLen = 0x00;
                byte[] datasTmp = new byte[1];
                // For tags up to 0x32 the reply is read as a Modbus read reply: byte 2 is the byte
                // count, and the payload follows it. A reply 01 03 0A ... gives 10 payload bytes.
                // Other tags keep a one-byte placeholder.
                if (funcCode <= 0x32)
                {
                    datasLen = datas[2];
                    datasTmp = new byte[datasLen];
                    Array.Copy(datas, 3, datasTmp, 0, datasLen);
                }

                switch (funcCode)
                {
                    case (byte)ModbusFunCode.Error:
                        break;
                    case (byte)ModbusFunCode.GetModbusCfgDatas:
                        HandleRqtModbusCfgDatas(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.GetHARTCfgDatas:
                        HandleRqtHARTCfgDatas(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.GetCustomCMD:
                        HandleCustomCMDInfo(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.GetStatusDatas:
                        HandleGatewayStatusInfo(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.RqtInputDatas:
                        HandleInputDatas(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.RqtOutputDatas:
                        HandleOutputDatas(datasTmp);
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break; 
                    case (byte)ModbusFunCode.SetCustomCMD:
                        // Releases SetCustomCMDDoWork for the next frame. Only the reply to the
                        // last frame reports and advances write-all; the flag is read before the
                        // release, as the released worker clears it.
                        bool setCustomCMDFinish = _SetCustomCMDFinish;
                        SetCustomCMDControl.Set();
                        if (setCustomCMDFinish)
                        {
                            _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                            if (_WriteAllFlagStart)
                            {
                                m_WriteAllThreadPause.Set();
                            }
                        }
                        break;
                    case (byte)ModbusFunCode.SetCustomCMDCount:
                        // The count write succeeded, so the table write follows.
                        SetCustomCMDDatas();
                        break;
                    case (byte)ModbusFunCode.SetModbusCfgDatas:
                    case (byte)ModbusFunCode.SetHARTCfgDatas:
                        // A successful block write moves write-all to its next step.
                        if (_WriteAllFlagStart)
                        {
                            m_WriteAllThreadPause.Set();
                        }
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    case (byte)ModbusFunCode.SetOutputDatas:
                        // Releases SetAllOutputDatasDoWork for its next frame.
                        SetOutputDatasControlEvent.Set();
                        _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                        break;
                    default:
                        break;
                }               
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }
        #endregion

        #region Modbus协议处理
        //CRC校验
        private byte[] CRCCalculate(byte[] datas)
        {
            // Both CRC helpers use CRC16. The check runs on the whole reply, including its two CRC
            // bytes.
            return CRC16.CRC16Calculate(datas);
        }
        private bool CRCCheckResult(byte[] datas)
        {
            return CRC16.CRCCheckResult(datas);
        }

        /// <summary>
        /// Requests the 5-register Modbus block with 0x03, as the frame 01 03 0D AC 00 05 plus CRC.
        /// HandleRqtModbusCfgDatas decodes the reply.
        /// </summary>
        public void ReadModbusCfgDatas()
        {
            try
            {
                _FuncCode = (byte)ModbusFunCode.GetModbusCfgDatas;
                var datasframe = EncodingModbusReadDatas(ModbusCfgStartAddr, ModbusCfgRegCount);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.GetModbusCfgDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Requests the 6-register HART block, as the frame 01 03 0D E3 00 06 plus CRC.
        /// HandleRqtHARTCfgDatas decodes the reply.
        /// </summary>
        public void ReadHARTCfgDatas()
        {
            try
            {
                _FuncCode = (byte)ModbusFunCode.GetHARTCfgDatas;
                var datasframe = EncodingModbusReadDatas(HARTCfgStartAddr, HARTCfgRegCount);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.GetHARTCfgDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Reads the command table in frames of 25 commands (125 registers) and blocks the calling
        /// thread on GetCustomCMDControl after each send; HandleCustomCMDInfo appends each reply
        /// and releases it. For 30 commands the frames are 125 and (30 - 25) * 5 = 25 registers, at
        /// 0x0E1B and 0x0E98. Reads use 25 commands per frame, while the writers use 10.
        /// </summary>
        public void ReadUserCMDCfgDatas()
        {
            try
            {
                int SendFrameCount = 0;
                ushort SendFrameLen = 0, index = 0;
                ushort PerFrameRegCount = 0;
                // Cleared first, so the replies rebuild the table from its first row.
                _CustomCMDCfg.CMDDataGridDatas.Clear();
                // With no commands there is nothing to request, so page 2 shows the empty table
                // and the read-all step is advanced at once.
                if (CustomCMDCount == 0)
                {
                    if (_ReadAllFlagStart)
                    {
                        m_ReadAllThreadPause.Set();
                    }
                    if (_UpdateDatasDispCallback!=null)
                    {
                        _UpdateDatasDispCallback((byte)ModbusFunCode.Error, _CommSerial.PortName);
                    }
                    return;
                }
                if (CustomCMDCount % 25 == 0)
                {
                    SendFrameCount = CustomCMDCount/25;
                }
                else
                {
                    SendFrameCount = (CustomCMDCount / 25) + 1;
                }
                for (int i = 0; i < SendFrameCount; i++)
                {
                    if (index == SendFrameCount - 1)
                    {
                        PerFrameRegCount = (ushort)((CustomCMDCount - 25 * index) * 5);
                    }
                    else
                    {
                        PerFrameRegCount = 125;
                    }
                    _FuncCode = (byte)ModbusFunCode.GetCustomCMD;
                    SendFrameLen = (ushort)(CustomCMDStartAddr + 125 * index);
                    var datasframe = EncodingModbusReadDatas(SendFrameLen, PerFrameRegCount);
                    System.Threading.Thread.Sleep(100);
                    if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.GetCustomCMD))
                    {
                        StartTimer();
                    }
                    index++;
                    // Set before the wait, so the wait after the last frame ends the loop.
                    if (index == SendFrameCount)
                    {
                        _GetCustomCMDFinish = true;
                    }
                    GetCustomCMDControl.WaitOne();
                    if (_GetCustomCMDFinish)
                    {
                        _GetCustomCMDFinish = false;
                        if (_ReadAllFlagStart)
                        {
                            // The end of the table read is the last read-all step, so this wake
                            // leads to the ReadAll report.
                            m_ReadAllThreadPause.Set();
                        }
                        if (_UpdateDatasDispCallback!=null)
                        {
                            _UpdateDatasDispCallback((byte)ModbusFunCode.Error, _CommSerial.PortName);
                        }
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
        /// Reads the 7 status registers from 0x10DC with 0x04. HandleGatewayStatusInfo decodes the
        /// reply.
        /// </summary>
        public void ReadGatewayStatusDatas()
        {
            try
            {
                _FuncCode = (byte)ModbusFunCode.GetStatusDatas;
                var datasframe = EncodingModbusOnlyReadDatas(StatusDatasStartAddr,StatusDatasRegCount);
                System.Threading.Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.GetStatusDatas))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Packs the seven Modbus items into 10 bytes and writes them with 0x10 to 0x0DAC. Item 0
        /// is a 32-bit value, high byte first, in bytes 0 to 3; items 1 to 4 and 6 are single
        /// bytes; item 5 is parsed from text into byte 8.
        /// </summary>
        private void WriteModbusCfgInfo()
        {

            try
            {
                if (_ModbusCfgList != null)
                {
                    var data = new Byte[ModbusCfgRegCount * 2];
                    // For example, 100000 (0x000186A0) becomes bytes 00 01 86 A0. ReverseDWORD
                    // makes BitConverter emit them in this order on a little-endian host.
                    UInt32 PLCNumber = (UInt32)_ModbusCfgList[0].SelectedID;
                    byte[] PLCNumberBytes = BitConverter.GetBytes(ReverseDWORD(PLCNumber));
                    Array.Copy(PLCNumberBytes, 0, data, 0, PLCNumberBytes.Length);
                    data[4] = (byte)_ModbusCfgList[1].SelectedID;
                    data[5] = (byte)_ModbusCfgList[2].SelectedID;
                    data[6] = (byte)_ModbusCfgList[3].SelectedID;
                    data[7] = (byte)_ModbusCfgList[4].SelectedID;
                    // Text that is not a number from 0 to 255 throws; the exception is logged and
                    // nothing is sent.
                    data[8] = Byte.Parse(_ModbusCfgList[5].Values);
                    data[9] = (byte)_ModbusCfgList[6].SelectedID;

                    var datasframe = EncodingModbusWriteDatas(ModbusCfgStartAddr, ModbusCfgRegCount, data);
                    _FuncCode = (byte)ModbusFunCode.SetModbusCfgDatas;
                    System.Threading.Thread.Sleep(100);
                    _CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetModbusCfgDatas);
                    StartTimer();

                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
            return;

        }
        /// <summary>
        /// Uses the same frame layout and 10-command split as SetCustomCMDDoWork, but blocks the
        /// calling thread on SetCustomCMDControl between frames and reports nothing itself.
        /// </summary>
        private void WriteCustomCMDCfgInfo()
        {
            try
            {
                if (_CustomCMDCfg.CMDDataGridDatas != null)
                {
                    int Datacount = _CustomCMDCfg.CMDDataGridDatas.Count();
                    int SendFrameCount = 0;
                    ushort SendFrameLen = 0, index = 0;
                    ushort PerFrameRegCount = 0;
                    if (Datacount % 10 == 0)
                    {
                        SendFrameCount = Datacount / 10;
                    }
                    else
                    {
                        SendFrameCount = Datacount / 10 + 1;
                    }
                    for (int i = 0; i < SendFrameCount; i++)
                    {
                        if (index == SendFrameCount - 1)
                        {
                            PerFrameRegCount = (ushort)((Datacount - 10 * index) * 5);
                        }
                        else
                        {
                            PerFrameRegCount = 50;
                        }
                        byte[] data = new byte[PerFrameRegCount * 2];
                        int sendIndex = 0;
                        for (int k = 0; k < (PerFrameRegCount / 5); k++)
                        {
                            data[sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].Index;
                            data[1 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].ShortAddrSelectedID;
                            data[2 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].CMDNumber;
                            var cmdMode = _CustomCMDCfg.EditCMDModeCbDatas.Where(x => _CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].CMDModeName == x.Name).Select(x => x.ID).FirstOrDefault();
                            data[3 + sendIndex * 10] = (byte)cmdMode;
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].SendBufferStartAddr))), 0, data, 4 + sendIndex * 10, 2);
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].RcvBufferStartAddr))), 0, data, 6 + sendIndex * 10, 2);
                            data[8 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].SendBufferAddrLength;
                            data[9 + sendIndex * 10] = (byte)_CustomCMDCfg.CMDDataGridDatas[sendIndex + index * 10].RcvBufferAddrLength;
                            sendIndex++;
                        }

                        _FuncCode = (byte)ModbusFunCode.SetCustomCMD;
                        SendFrameLen = (ushort)(CustomCMDStartAddr + 50 * index);
                        var datasframe = EncodingModbusWriteDatas(SendFrameLen, PerFrameRegCount, data);
                        System.Threading.Thread.Sleep(100);
                        _CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetCustomCMD);
                        StartTimer();
                        index++;
                        if (index == SendFrameCount)
                        {
                            _SetCustomCMDFinish = true;
                        }
                        SetCustomCMDControl.WaitOne();
                        if (_SetCustomCMDFinish)
                        {
                            _SetCustomCMDFinish = false;
                            SetCustomCMD = false;
                            break;
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
            return;

        }

        /// <summary>
        /// Packs the nine HART items into 12 bytes and writes them to 0x0DE3: two single bytes, a
        /// 16-bit page mask, four single bytes, then two 16-bit values, each 16-bit field high byte
        /// first. A null item 4 is sent as 0.
        /// </summary>
        private void WriteHARTCfgInfo()
        {
            
            try
            {
                if (_HARTCfgList != null)
                {
                    var data = new Byte[HARTCfgRegCount * 2];
                    String[] strArray = new string[] { "" };
                    UInt16 pageBit = 0x0000;
                    data[0] = (byte)_HARTCfgList[0].SelectedID; //采集器32位/64位地址
                    data[1] = (byte)_HARTCfgList[1].SelectedID; //和从机通信方式
                    // The page list is comma-separated numbers, and each number sets its bit.
                    // "0,3,5" gives 0x0029, sent as 00 29. Only numbers 0 to 15 fit the 16-bit
                    // mask.
                    strArray = _HARTCfgList[2].SelectedText.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (byte i = 0; i < strArray.Length; i++)
                    {
                        Byte num = Byte.Parse(strArray[i]);
                        pageBit = (UInt16)(pageBit | (1 << num));
                    }
                    Array.Copy(BitConverter.GetBytes(ReverseBytes(pageBit)), 0, data, 2, 2);
                    data[4] = (byte)_HARTCfgList[3].SelectedID; //连接状态
                    data[5] = Byte.Parse(_HARTCfgList[4].Values!=null?_HARTCfgList[4].Values:"0");  //动态读取变量数
                    data[6] = (byte)_HARTCfgList[5].SelectedID; //lock device
                    data[7] = (byte)_HARTCfgList[6].SelectedID; //首次连接时读取的类型
                    // Items 7 and 8 must parse as 0 to 65535; otherwise the write throws, the
                    // exception is logged and nothing is sent.
                    var tmpBuffer = BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_HARTCfgList[7].Values)));
                    Array.Copy(tmpBuffer, 0, data, 8, tmpBuffer.Length);
                    var tmp2Buffer = BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_HARTCfgList[8].Values)));
                    Array.Copy(tmp2Buffer, 0, data, 10, tmp2Buffer.Length);
                
                    var datasframe = EncodingModbusWriteDatas(HARTCfgStartAddr, HARTCfgRegCount, data);
                    _FuncCode = (byte)ModbusFunCode.SetHARTCfgDatas;
                    System.Threading.Thread.Sleep(100);
                    _CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetHARTCfgDatas);
                    StartTimer();
                    
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
            return;

        }
        /// <summary>
        /// Timeout retry for output writes. It rebuilds the last frame from _SetOutputDataList,
        /// mapping the register address back to a list position by subtracting
        /// OutputDatasStartAddr; the list holds two bytes per register.
        /// </summary>
        private void WriteCurrentOutputDatas()
        {

            try
            {
                {
                    var data = new Byte[CurrentOutputDatasRegCount * 2];
                    for (int i = 0; i < CurrentOutputDatasRegCount * 2; i++)
                    {
                        // For example, resending the frame at register 1300 with 100 registers
                        // reads items (1300 - 1000) * 2 = 600 to 799.
                        data[i] = Byte.Parse(_SetOutputDataList[(CurrentOutputDatasStartAddr - OutputDatasStartAddr) * 2 + i].Data, System.Globalization.NumberStyles.HexNumber);
                    }
                    _FuncCode = (byte)ModbusFunCode.SetOutputDatas;
                    var datasframe = EncodingModbusWriteDatas(CurrentOutputDatasStartAddr, CurrentOutputDatasRegCount, data);
                    System.Threading.Thread.Sleep(150);
                    if (_CommSerial.SendSerialDatas(datasframe, (byte)ModbusFunCode.SetOutputDatas))
                    {
                        StartTimer();
                    }
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return;
            }
            return;

        }
        /// <summary>
        /// Builds the 8-byte request: slave address, 0x03, start and count high byte first, then
        /// the two bytes from CRC16. A failure is logged, and the frame is returned as far as it
        /// was filled.
        /// </summary>
        private byte[] EncodingModbusReadDatas(ushort startAddr,ushort length)
        {
            byte[] datasframe = new byte[8];
            try
            {
                byte[] datas = new byte[6];

                datas[0] = Address;
                datas[1] = ReadFunctionCode;
                datas[2] = (byte)(startAddr >> 8);
                datas[3] = (byte)(startAddr & 0x00ff);
                datas[4] = (byte)(length >> 8);
                datas[5] = (byte)(length & 0x00ff);
                byte[] CRC = CRCCalculate(datas);
                for (int i = 0; i < 6; i++)
                {
                    datasframe[i] = datas[i];
                }
                ReverseBytes(0xc5b3);
                Array.Copy(CRC, 0, datasframe, 6, 2);
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return datasframe;
            }
            return datasframe;
        }
        /// <summary>
        /// Builds the same 8-byte request as EncodingModbusReadDatas, with 0x04 for input
        /// registers.
        /// </summary>
        private byte[] EncodingModbusOnlyReadDatas(ushort startAddr,ushort length)
        {
            byte[] datasframe = new byte[8];
            try
            {
                byte[] datas = new byte[6];

                datas[0] = Address;
                datas[1] = OnlyReadFunctionCode;
                datas[2] = (byte)(startAddr >> 8);
                datas[3] = (byte)(startAddr & 0x00ff);
                datas[4] = (byte)(length >> 8);
                datas[5] = (byte)(length & 0x00ff);
                byte[] CRC = CRCCalculate(datas);
                for (int i = 0; i < 6; i++)
                {
                    datasframe[i] = datas[i];
                }
                ReverseBytes(0xc5b3);
                Array.Copy(CRC, 0, datasframe, 6, 2);
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return datasframe;
            }
            return datasframe;
        }
        /// <summary>
        /// Builds a 0x10 request: 7 header bytes (address, function, start, register count, byte
        /// count), the data and two CRC bytes, so 10 data bytes make a 19-byte frame. The frame
        /// length follows datas.Length while the count fields follow regCount, and every caller
        /// here passes regCount * 2 bytes.
        /// </summary>
        private byte[] EncodingModbusWriteDatas(ushort startAddr,ushort regCount,byte[] datas)
        {
            byte[] datasframe = new byte[datas.Length + 9];
            byte[] datasTmp = new byte[datas.Length + 7];
            try
            {
                datasTmp[0] = Address;
                datasTmp[1] = WriteFunctionCode;
                datasTmp[2] = (byte)(startAddr >> 8);
                datasTmp[3] = (byte)(startAddr & 0x00ff);
                datasTmp[4] = (byte)(regCount >> 8);
                datasTmp[5] = (byte)(regCount & 0x00ff);
                // The byte count field is one byte: 100 registers give 200, the largest count used
                // here.
                datasTmp[6] = (byte)(regCount*2);
                for (int j = 0; j < datas.Length; j++)
                {
                    datasTmp[7 + j] = datas[j];
                }
                byte[] CRC = CRC16.CRC16Calculate(datasTmp);
                Array.Copy(datasTmp, 0, datasframe, 0, datasTmp.Length);
                Array.Copy(CRC, 0, datasframe, datasframe.Length - 2, 2);

            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return datasframe;
            }
            return datasframe;
        }
        #endregion
        #region 宏命令参数
        /// <summary>
        /// Swaps the two bytes, so 0x1234 becomes 0x3412. Used around BitConverter to convert
        /// between little-endian host order and Modbus high-byte-first order.
        /// </summary>
        public static UInt16 ReverseBytes(UInt16 value)
        {
            return (UInt16)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
        }
        /// <summary>
        /// Reverses all four bytes, so 0x11223344 becomes 0x44332211.
        /// </summary>
        public UInt32 ReverseDWORD(UInt32 pDW)
        {
            Byte[] bytes = BitConverter.GetBytes(pDW);
            Byte temp = bytes[0];
            bytes[0] = bytes[3];
            bytes[3] = temp;

            temp = bytes[1];
            bytes[1] = bytes[2];
            bytes[2] = temp;

            return BitConverter.ToUInt32(bytes, 0);
        }
        /// <summary>
        /// Decodes the 10-byte Modbus block into the seven items, the reverse of
        /// WriteModbusCfgInfo, and refreshes the display. The finally block wakes read-all whether
        /// decoding worked or not.
        /// </summary>
        private bool HandleRqtModbusCfgDatas(byte[] datas)
        {
            try
            {
                // Two big-endian words, high word first: bytes 00 01 86 A0 give 1 << 16 | 0x86A0 =
                // 100000.
                _ModbusCfgList[0].SelectedID = (ReverseBytes(BitConverter.ToUInt16(datas, 0)))<<16|ReverseBytes(BitConverter.ToUInt16(datas,2)); //PLC secret number
                _ModbusCfgList[1].SelectedID = datas[4];  //shutdown time
                _ModbusCfgList[2].SelectedID = datas[5];  //device status
                _ModbusCfgList[3].SelectedID = datas[6];  //unit
                _ModbusCfgList[4].SelectedID = datas[7];  //Config nettype
                _ModbusCfgList[5].Values = datas[8].ToString();//Device Number
                _ModbusCfgList[6].SelectedID = datas[9];  //Register
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)ModbusFunCode.GetModbusCfgDatas, _CommSerial.PortName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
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
        /// Decodes the 12-byte HART block, the reverse of WriteHARTCfgInfo. It also stores byte 5
        /// in CustomCMDCount, which sizes the next command table read. The finally block wakes
        /// read-all in every case.
        /// </summary>
        private bool HandleRqtHARTCfgDatas(byte[] datas)
        {
            try
            {
                _HARTCfgList[0].SelectedID = datas[0];  //address length
                _HARTCfgList[1].SelectedID = datas[1];  //communication mode
                var strArray = new List<string>();
                string mode = "";
                int index = 0;
                // The mask is listed from bit 0 up, so 0x0029 becomes the text "0,3,5".
                UInt16 pageBit = ReverseBytes(BitConverter.ToUInt16(datas, 2));
                for (byte i = 0; i < 16; i++)
                {
                    Byte tmpBit = (byte)(((pageBit) & (1 << i)) >> i);
                    if (tmpBit == 1)
                    {
                        strArray.Add(i.ToString());
                        index++;
                    }
                }
                mode = string.Join(",", strArray.ToArray());
                _HARTCfgList[2].SelectedText = mode;  //Pages to read
                _HARTCfgList[3].SelectedID = datas[4];  //connect Status
                _HARTCfgList[4].Values = Convert.ToString(datas[5]); //Number of dynamically read variables
                CustomCMDCount = datas[5];
                _HARTCfgList[5].SelectedID = datas[6];  //Lock Device
                _HARTCfgList[6].SelectedID = datas[7];  // connect once at start 
                _HARTCfgList[7].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 8))); //Long Frame Interval
                _HARTCfgList[8].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 10))); //Retry Count
                if (_UpdateDatasDispCallback!=null)
                {
                    _UpdateDatasDispCallback((byte)ModbusFunCode.GetHARTCfgDatas, _CommSerial.PortName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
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
        /// Appends one grid row for each 10 reply bytes and ignores trailing bytes short of a row,
        /// so 25 bytes give 2 rows. The top bit of the index byte is masked off. The finally block
        /// releases ReadUserCMDCfgDatas for its next frame in every case.
        /// </summary>
        private bool HandleCustomCMDInfo(byte[] datas)
        {
            try
            {
                int CMDCount = datas.Count() / 10;
                for (int i = 0; i < CMDCount; i++)
                {
                    CMDDataGridDatas itemData = new CMDDataGridDatas();
                    itemData.Index = (datas[i * 10] & 0x7F);
                    itemData.ShortAddrSelectedID = datas[1+i * 10];
                    itemData.CMDNumber = datas[2 + i * 10];
                    // Maps the mode ID to its name; an unknown ID gives a null name.
                    var cmdMode = _CustomCMDCfg.EditCMDModeCbDatas.Where(x => datas[3 + i * 10] == x.ID).Select(x => x.Name).FirstOrDefault();
                    itemData.CMDModeName = cmdMode;
                    itemData.SendBufferStartAddr = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4 + i * 10)));
                    itemData.RcvBufferStartAddr = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 6 + i * 10)));
                    itemData.SendBufferAddrLength = datas[8 + i * 10];
                    itemData.RcvBufferAddrLength = datas[9 + i * 10];
                   
                    _CustomCMDCfg.CMDDataGridDatas.Add(itemData);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
                return false;
            }
            finally
            {
                GetCustomCMDControl.Set();
            }
            return false;
        }

        /// <summary>
        /// Replaces _InputDataList with the bytes of this one reply. The display is refreshed in
        /// finally, also after a failure. During a GetAllInputDatas pass the bytes are appended
        /// by HandleInputDatasControlEvent instead, which releases the worker.
        /// </summary>
        private bool HandleInputDatas(byte[] datas)
        {
            if (_GetAllInputDatasFlagStart)
            {
                return HandleInputDatasControlEvent(datas);
            }
            try
            {
                _InputDataList.Clear();
                for (int i = 0; i < datas.Count(); i++)
                {
                    InputDataModel dataInfo = new InputDataModel();
                    dataInfo.Data = datas[i];
                    _InputDataList.Add(dataInfo);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                return false;
            }
            finally
            {
                if (_UpdateDatasDispCallback!=null)
                {
                    _UpdateDatasDispCallback((byte)ModbusFunCode.RqtInputDatas, _CommSerial.PortName);
                }
            }
            return false;
        }
        /// <summary>
        /// Stores each byte as a two-digit upper-case hex string, so 10 becomes "0A", the form
        /// SetAllOutputDatasDoWork parses back. The display is refreshed in finally, also after a
        /// failure.
        /// </summary>
        private bool HandleOutputDatas(byte[] datas)
        {
            if (_GetAllOutputDatasFlagStart)
            {
                return HandleOutputDatasControlEvent(datas);
            }
            try
            {
                _OutputDataList.Clear();
                for (int i = 0; i < datas.Count(); i++)
                {
                    OutputDataModel dataInfo = new OutputDataModel();
                    dataInfo.Data = string.Format("{0:X2}", datas[i]);
                    _OutputDataList.Add(dataInfo);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                return false;
            }
            finally
            {
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)ModbusFunCode.RqtOutputDatas, _CommSerial.PortName);
                }
            }
            return false;
        }
        /// <summary>
        /// Bulk-pass append. The finally block releases GetAllInputDatasDoWork for its next frame
        /// even if appending failed.
        /// </summary>
        private bool HandleInputDatasControlEvent(byte[] datas)
        {
            try
            {
                for (int i = 0; i < datas.Count(); i++)
                {
                    InputDataModel dataInfo = new InputDataModel();
                    dataInfo.Data = datas[i];
                    _InputDataList.Add(dataInfo);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                return false;
            }
            finally
            {
                GetInputDatasControlEvent.Set();
            }
            return false;
        }
        /// <summary>
        /// Bulk-pass append for outputs as hex strings. The finally block releases
        /// GetAllOutputDatasDoWork for its next frame in every case.
        /// </summary>
        private bool HandleOutputDatasControlEvent(byte[] datas)
        {
            try
            {
                for (int i = 0; i < datas.Count(); i++)
                {
                    OutputDataModel dataInfo = new OutputDataModel();
                    dataInfo.Data = string.Format("{0:X2}", datas[i]);
                    _OutputDataList.Add(dataInfo);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                return false;
            }
            finally
            {
                GetOutputDatasControlEvent.Set();
            }
            return false;
        }

        /// <summary>
        /// Decodes the 14-byte status block: two 16-bit counters, 7 error bits, 16 device-online
        /// bits, two versions stored in hundredths, and the work mode in byte 12. Byte 13 is not
        /// read.
        /// </summary>
        private bool HandleGatewayStatusInfo(byte[] datas)
        {
            try
            {
                _GatewayStatus.SendHARTReqCount = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                _GatewayStatus.RcvHARTReqCount = ReverseBytes(BitConverter.ToUInt16(datas, 2));
                ushort GWErrorStatus = ReverseBytes(BitConverter.ToUInt16(datas, 4));
                // Bit i of the word goes to slot i, so 0x0005 sets slots 0 and 2.
                for (byte i = 0; i < 7; i++)
                {
                    Byte tmpBit = (byte)(((GWErrorStatus) & (1 << i)) >> i);
                    _GatewayStatus.GatewayErrorInfo[i] = tmpBit;
                }
                ushort DevOnlineStatus = ReverseBytes(BitConverter.ToUInt16(datas, 6));
                for (byte i = 0; i < 16; i++)
                {
                    Byte tmpBit = (byte)(((DevOnlineStatus) & (1 << i)) >> i);
                    _GatewayStatus.DevOnlineStatusData[i] = tmpBit;
                }
                // The word holds hundredths, so 0x0065 = 101 gives 1.01.
                _GatewayStatus.SoftVersion = ReverseBytes(BitConverter.ToUInt16(datas, 8))*1.0f/100;
                _GatewayStatus.HardVersion = ReverseBytes(BitConverter.ToUInt16(datas, 10)) * 1.0f / 100;
                _GatewayStatus.WorkMode = datas[12];
                if (_UpdateDatasDispCallback != null)
                {
                    _UpdateDatasDispCallback((byte)ModbusFunCode.GetStatusDatas, _CommSerial.PortName);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_ReadAIDataError"]);
                WriteExceptionLog(ex);
                return false;
            }
            finally
            {                
                // Wakes read-all, if one is active, whether decoding worked or not.
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
            return false;
        }
        #endregion
    }
}
