/*
 * Talks to one device over a serial link using Modbus RTU frames. It builds read (0x03) and
 * write-multiple (0x10) requests for station 1, sends them through a SerialPortModel, and decodes
 * the replies into the lists and view model that the Get methods return. Replies arrive through
 * RcvDatasHandleFunc and are queued, and a background thread decodes each one and dispatches on
 * its request code. Read-all and write-all run on worker threads that send one step, then wait on
 * an AutoResetEvent that the reply handling sets before the next step is sent. A one-shot timer
 * resends the request named by _FuncCode, and its third expiry gives up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using LogToFile;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.ViewModels;
using System.Windows;
using System.Timers;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// All request state for one port lives here, and several threads touch it: the receive
    /// callback, the decode thread, the timer, and the read-all and write-all workers. In a batch
    /// only one request is outstanding at a time, because a worker sends a step and then waits for
    /// the reply handling to wake it. _FuncCode, _TimeOutCount and _StatusCode describe that
    /// outstanding request.
    /// </summary>
    public class PA
    {
        private readonly CLogToFile m_LogToFile = new CLogToFile("PA");

        /// <summary>
        /// Starts with this initial value. HandleRqtOnlineDatas replaces it with the word that an
        /// online reply carries.
        /// </summary>
        public int _ProtocolTypeCode = 787;  // 协议类型码       
        public DeviceInfo _DevInfo { get; set; }

        /// <summary>
        /// Holds the code of the request last sent. timer_Elapsed switches on it to pick the
        /// request to resend, and the CRC, exception, null-buffer and timeout paths report it.
        /// Every send method therefore sets it before calling StartTimer.
        /// </summary>
        private byte _FuncCode;    // 工作码
        
        /// <summary>
        /// Counts consecutive timer expiries for the outstanding request. Each expiry waits 1000
        /// ms, and the third one reports the timeout. The count is reset only when a non-null reply
        /// arrives or when the code gives up.
        /// </summary>
        private byte _TimeOutCount;
        // 数据请求后等待设备回应超时, 超时时间为:3S
        // 若超过超时时间, 需重新请求

        private byte Address = 0x01;        // 站号  
        /// <summary>
        /// This value is byte 1 of every read frame. A reply whose byte 1 has bit 0x80 set is a
        /// Modbus exception response, and DecodingModbusDatas treats it that way.
        /// </summary>
        private byte ReadFunctionCode = 0x03;     // 读取寄存器功能码
        private byte WriteFunctionCode = 0x10;    // 写寄存器功能码

        /// <summary>
        /// The public block starts at register 1. A read takes 32 registers (64 bytes): 23 words of
        /// settings, then nine one-register checked flags at registers 0x0018 to 0x0020.
        /// WritePublicInfo writes only the first 23 registers, so the flags are written one at a
        /// time by the Write...IsChecked methods.
        /// </summary>
        private UInt16 PublicInfoStartAddr = 0x0001;
        private UInt16 PublicInfoRegCount = 0x0020;
        private UInt16 WritePublicInfoRegCount = 0x0017;
        /// <summary>
        /// Register 4000 starts both the 2-register manufacturer read and the exclusive block.
        /// ReadExclusiveInfo reads 49 registers (98 bytes, offsets 0 to 97). WriteExclusiveParams
        /// writes only the first 48 registers (96 bytes).
        /// </summary>
        private UInt16 PAManufatureStartAddr = 4000;
        private UInt16 PAManufatureRegCount = 0x0002;
        private UInt16 PAExclusiveRegCount = 0x0031;

        /// <summary>
        /// Each table stores 8 bytes, which is four registers, per entry: mode, data format,
        /// address and packed function codes. A 16-register read therefore holds four entries, a
        /// 40-register read holds ten, and the 8 Octet registers hold two. The table writers
        /// instead send entry count × 4 registers, taking the count from the public block.
        /// </summary>
        private UInt16 AnalogInputStartAddr = 5000;
        private byte AnalogInputRegCount = 0x10;

        private UInt16 AnalogOutputStartAddr = 6000;
        private byte AnalogOutputRegCount = 0x10;

        private UInt16 DigitalInputStartAddr = 7000;
        private byte DigitalInputRegCount = 0x10;

        private UInt16 DigitalOutputStartAddr = 8000;
        private byte DigitalOutputRegCount = 0x10;

        /// <summary>
        /// These counts are typed as byte and widen to the UInt16 length parameter of
        /// EncodingModbusReadDatas. 0x28 is 40 registers, or 80 reply bytes.
        /// </summary>
        private UInt16 FloatDatasStartAddr = 9000;
        private byte FloatDatasRegCount = 0x28;

        private UInt16 USIGN32DatasStartAddr = 10000;
        private byte USIGN32DatasRegCount = 0x28;

        private UInt16 USIGN16DatasStartAddr = 11000;
        private byte USIGN16DatasRegCount = 0x28;

        private UInt16 USIGN8DatasStartAddr = 12000;
        private byte USIGN8DatasRegCount = 0x28;

        /// <summary>
        /// Octet entries use the same 8-byte layout as the other tables. Only the address step in
        /// WriteOctetInfo differs: 16 per entry.
        /// </summary>
        private UInt16 OctetStartAddr = 13000;
        private byte OctetRegCount = 0x08;
               
        /// <summary>
        /// Holds the status of the latest request. It is set to the success code, the CRC error
        /// code, the exception code from a Modbus exception reply, 7 for a null buffer, the timeout
        /// code, or E_UNKNOWN when a write fails before sending. The batch workers report its value
        /// when a run ends, and ReadAllDoWork treats zero as a full load.
        /// </summary>
        private byte _StatusCode; // 程序状态码标记

        /// <summary>
        /// This callback is invoked without a null check in many paths. It must be registered
        /// through StateInfoleCallbackFunc before any request is sent; otherwise the call throws
        /// and the surrounding catch only logs the error.
        /// </summary>
        protected StateInfoleCallback _StateInfoleCallback;   // 状态码回调函数

        public DeviceInfoleCallback _DeviceInfoleCallback; // 设备信息回调函数

        /// <summary>
        /// Called with a request code and the port name after a read handler fills its list, and
        /// after an exclusive write reply. Every call site checks it for null first.
        /// </summary>
        public UpdateDatasDispCallback _UpdateDatasDispCallback;  // 数据更新函数

        public bool _AllReadFlag;   // 标识Request_All已经结束

        public object DataHandleModule;   // 数据处理类变量

        // 数据源变量
        public List<DgInfo1> _PublicInfoList;
        /// <summary>
        /// IsChecked is used only on element 0 of each table list. A read sets it from the matching
        /// device flag. When it is set, the table write copies element 0 into every entry.
        /// </summary>
        public List<DgInfo2> _AnalogInputInfoList;
        public List<DgInfo2> _AnalogOutputInfoList;
        public List<DgInfo2> _DigitalInputInfoList;
        public List<DgInfo2> _DigitalOutputInfoList;
        public List<DgInfo2> _FloatDatasInfoList;    
        public List<DgInfo2> _USIGN32DatasInfoList;
        public List<DgInfo2> _USIGN16DatasInfoList;
        public List<DgInfo2> _USIGN8DatasInfoList;
        public List<DgInfo2> _OctetInfoList;
        /// <summary>
        /// Exclusive read replies write into this object, and WriteExclusiveParams encodes from it.
        /// WriteDevInfo replaces it.
        /// </summary>
        public PA_ExclusiveParamsViewModel _ExclusiveParamsInfoList; // 设备独占参数
        /// <summary>
        /// Holds the nine flags from bytes 46 to 62 of the public reply, in table order: AI, AO,
        /// DI, DO, Float, UNSIGN32, UNSIGN16, UNSIGN8, Octet. The table read handlers index into
        /// it, so the public read must fill it first. If it is empty, their index throws and their
        /// update is skipped.
        /// </summary>
        public List<UInt16> _IsCheckedList;

        private SerialPortModel _CommSerial;  // 通讯串口类
        /// <summary>
        /// One-shot 1000 ms timer. It is armed after each send and stopped when a non-null reply
        /// arrives. When it expires, timer_Elapsed either resends the request or gives up.
        /// </summary>
        private System.Timers.Timer _TimeOutTimer; // 超时计时器

        /// <summary>
        /// RcvDatasHandleFunc fills this queue and HandleDatasDoWork drains it, one frame per wake
        /// of m_HandleDatasThreadPause.
        /// </summary>
        private Queue<SerialRcvData> SerialPortRcvDataQueue = new Queue<SerialRcvData>();

        /// <summary>
        /// ReadAllDoWork runs these delegates in index order. Each one sends one request and
        /// returns without waiting for the reply.
        /// </summary>
        public ReadAllDatasDelegate[] _ReadFunctionsDelegate = null;    // 请求函数委托

        /// <summary>
        /// WriteAllDoWork runs these delegates in the same order that SetCurrentPageDatas uses for
        /// page indices 0 to 10.
        /// </summary>
        public WriteAllDatasDelegate[] _WriteAllDatasDelegate = null;    // 请求函数委托

        Thread ReadAllWorkerThread = null;  // 读取全部数据的线程
        /// <summary>
        /// Index of the next read step. Error paths set it to the array length so that the worker's
        /// next pass ends the run. Ending a run resets it to 0.
        /// </summary>
        private int _ReadIndex = 0;  // 线程读取指针
        /// <summary>
        /// True while a read-all runs. Reply handlers and error paths wake ReadAllDoWork only when
        /// it is set, so a single read outside a batch advances nothing.
        /// </summary>
        private bool _ReadAllFlagStart = false;

        /// <summary>
        /// Set at the end of each read-all from the last status: true only when that status is
        /// zero.
        /// </summary>
        public bool _LoadedAllDevDatas = false; // 设备最初数据是否读取成功

        /// <summary>
        /// Each Set lets ReadAllDoWork run one step. GetAllDeviceDatas sets it to start a run, and
        /// the reply handlers and error paths set it to advance or end the run.
        /// </summary>
        AutoResetEvent m_ReadAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_ReadAllThreadStop = new AutoResetEvent(false);

        Thread HandleDatasWorkerThread = null; // 处理数据的线程
        /// <summary>
        /// RcvDatasHandleFunc sets this once per queued reply. Each wake of HandleDatasDoWork
        /// dequeues at most one frame.
        /// </summary>
        AutoResetEvent m_HandleDatasThreadPause = new AutoResetEvent(false);

        Thread WriteAllWorkerThread = null; // 写入数据的线程
        /// <summary>
        /// Each Set lets WriteAllDoWork run one step. Write replies, zero-count table writes and
        /// the failure paths set it.
        /// </summary>
        AutoResetEvent m_WriteAllThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadResume = new AutoResetEvent(false);
        AutoResetEvent m_WriteAllThreadStop = new AutoResetEvent(false);

        /// <summary>
        /// Index of the next write step. Failure paths set it to the array length so the worker's
        /// next pass ends the run. Ending a run resets it to 0.
        /// </summary>
        private int _WriteIndex = 0;  // 线程写入指针

        /// <summary>
        /// True while a write-all runs. Write replies, zero-count table writes and
        /// EndWriteAllBeforeSend wake WriteAllDoWork only when it is set.
        /// </summary>
        private bool _WriteAllFlagStart = false;// 一键写入标识

        /// <summary>
        /// Builds both step tables first, because the error paths of RcvDatasHandleFunc read their
        /// Length. It then loads the initial lists, creates the timer and the device objects, and
        /// starts the decode thread once. An exception is logged and leaves the object partly
        /// built.
        /// </summary>
        public PA(SerialPortModel _Comm)
        {
            try
            {
                _CommSerial = _Comm;

                // From here on, frames from the port reach RcvDatasHandleFunc. Decoding waits for
                // the thread started at the end of this constructor, because an AutoResetEvent
                // stays set until a thread waits on it.
                _CommSerial.SetRcvDatasHandleCallbackFunc(new RcvDatasHandleCallback(RcvDatasHandleFunc));  // 添加回调函数

                // 初始化委托
                _ReadFunctionsDelegate = new ReadAllDatasDelegate[13];
                // Read-all order: manufacturer data, public block, the nine tables, the exclusive
                // block, then the switch register. The public block must come before the tables
                // because the table handlers take their entry counts and checked flags from it.
                _ReadFunctionsDelegate[0] = new ReadAllDatasDelegate(ReadDeviceInfo);
                _ReadFunctionsDelegate[1] = new ReadAllDatasDelegate(ReadPublicInfo);
                _ReadFunctionsDelegate[2] = new ReadAllDatasDelegate(ReadAnalogInputInfo);
                _ReadFunctionsDelegate[3] = new ReadAllDatasDelegate(ReadAnalogOutputInfo);
                _ReadFunctionsDelegate[4] = new ReadAllDatasDelegate(ReadDigitalInputInfo);
                _ReadFunctionsDelegate[5] = new ReadAllDatasDelegate(ReadDigitalOutputInfo);
                _ReadFunctionsDelegate[6] = new ReadAllDatasDelegate(ReadFloatDatasInfo);
                _ReadFunctionsDelegate[7] = new ReadAllDatasDelegate(ReadUSIGN32DatasInfo);
                _ReadFunctionsDelegate[8] = new ReadAllDatasDelegate(ReadUSIGN16DatasInfo);
                _ReadFunctionsDelegate[9] = new ReadAllDatasDelegate(ReadUSIGN8DatasInfo);
                _ReadFunctionsDelegate[10] = new ReadAllDatasDelegate(ReadOctetInfo);
                _ReadFunctionsDelegate[11] = new ReadAllDatasDelegate(ReadExclusiveInfo);
                _ReadFunctionsDelegate[12] = new ReadAllDatasDelegate(ReadSwitchInfo);

                _WriteAllDatasDelegate = new WriteAllDatasDelegate[11];
                // Write-all order follows the read order: public block, then each table's checked
                // flag, then the exclusive block. Each flag's reply makes DecodingModbusDatas send
                // that table, so the tables themselves are not listed here.
                _WriteAllDatasDelegate[0] = new WriteAllDatasDelegate(WritePublicInfo);
                _WriteAllDatasDelegate[1] = new WriteAllDatasDelegate(WriteAIIsChecked);
                _WriteAllDatasDelegate[2] = new WriteAllDatasDelegate(WriteAOIsChecked);
                _WriteAllDatasDelegate[3] = new WriteAllDatasDelegate(WriteDIIsChecked);
                _WriteAllDatasDelegate[4] = new WriteAllDatasDelegate(WriteDOIsChecked);
                _WriteAllDatasDelegate[5] = new WriteAllDatasDelegate(WriteFLOATIsChecked);
                _WriteAllDatasDelegate[6] = new WriteAllDatasDelegate(WriteUNSIGN32IsChecked);
                _WriteAllDatasDelegate[7] = new WriteAllDatasDelegate(WriteUNSIGN16IsChecked);
                _WriteAllDatasDelegate[8] = new WriteAllDatasDelegate(WriteUNSIGN8IsChecked);
                _WriteAllDatasDelegate[9] = new WriteAllDatasDelegate(WriteOCTETIsChecked);
                _WriteAllDatasDelegate[10] = new WriteAllDatasDelegate(WriteExclusiveParams);

                InitDatas();

                // 创建计时器及赋初值
                _TimeOutTimer = new System.Timers.Timer();
                _TimeOutTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                // With AutoReset false, each StartTimer produces one Elapsed after 1000 ms.
                // timer_Elapsed then decides whether to send again.
                _TimeOutTimer.Interval = 1000;
                _TimeOutTimer.Enabled = false;
                _TimeOutTimer.AutoReset = false;

                _DevInfo = new DeviceInfo();
                _ExclusiveParamsInfoList = new PA_ExclusiveParamsViewModel();

                // 数据处理线程
                if (null == HandleDatasWorkerThread)
                {
                    // The decode thread is a background thread, so it does not keep the process
                    // alive. Its loop has no exit and waits on m_HandleDatasThreadPause for the
                    // life of the process.
                    HandleDatasWorkerThread = new Thread(HandleDatasDoWork);
                    HandleDatasWorkerThread.IsBackground = true;
                    HandleDatasWorkerThread.Start();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// Replaces every table list with initial data from PAInitDatasService and empties
        /// _IsCheckedList. If one call throws, the error is logged and the lists after it keep
        /// their earlier values, which are null in the constructor.
        /// </summary>
        private void InitDatas()
        {
            try
            {
                InitPublicDatasInfo();
                InitAnalogInputInfoList();
                InitAnalogOutputInfoList();
                InitDigitalInputInfoList();
                InitDigitalOutputInfoList();
                InitFloatInfoList();
                InitUNSIGN32InfoList();
                InitUNSIGN16InfoList();
                InitUNSIGN8InfoList();
                InittOctetStrInfoList();
                InitIsCheckedList();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void InitPublicDatasInfo()
        {
            _PublicInfoList = PAInitDatasService.GetDgInfo1List();
        }

        private void InitAnalogInputInfoList()
        {
            _AnalogInputInfoList = PAInitDatasService.GetAnalogInputInitDatas();
        }

        private void InitAnalogOutputInfoList()
        {
            _AnalogOutputInfoList = PAInitDatasService.GetAnalogOutputInitDatas();
        }

        private void InitDigitalInputInfoList()
        {
            _DigitalInputInfoList = PAInitDatasService.GetDigitalInputInitDatas();
        }

        private void InitDigitalOutputInfoList()
        {
            _DigitalOutputInfoList = PAInitDatasService.GetDigitalOutputInitDatas();
        }

        /// <summary>
        /// 初始化Float类型数据
        /// </summary>
        private void InitFloatInfoList()
        {
            _FloatDatasInfoList = PAInitDatasService.GetFloatInitDatas();
        }

        /// <summary>
        /// 初始化USING32数据
        /// </summary>
        private void InitUNSIGN32InfoList()
        {
            _USIGN32DatasInfoList = PAInitDatasService.GetUNSIGN32InitDatas();
        }

        /// <summary>
        /// 初始化UNSING16数据
        /// </summary>
        private void InitUNSIGN16InfoList()
        {
            _USIGN16DatasInfoList = PAInitDatasService.GetUNSIGN16InitDatas();
        }

        /// <summary>
        /// 初始化UNSING8数据
        /// </summary>
        private void InitUNSIGN8InfoList()
        {
            _USIGN8DatasInfoList = PAInitDatasService.GetUNSIGN8InitDatas();
        }

        /// <summary>
        /// 初始化OCTET类型数据
        /// </summary>
        private void InittOctetStrInfoList()
        {
            _OctetInfoList = PAInitDatasService.GetOctetStrInitDatas();
        }

        /// <summary>
        /// Starts empty. HandleRqtPublicDatas fills it with the nine checked flags.
        /// </summary>
        private void InitIsCheckedList()
        {
            _IsCheckedList = new List<UInt16>();
        }

        /// <summary>
        /// Formats the message, data, stack trace and source into one entry tagged with the port
        /// name. Any failure while logging is swallowed, including a null _CommSerial, so a logging
        /// problem never replaces the original error.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            
            try
            {
                string s = "UnhandledException:\n";
                s = s + ("Message: \n" + ex.Message + "\n\n");
                s = s + ("Data: \n" + ex.Data + "\n\n");
                s = s + ("Call Stack: \n" + ex.StackTrace + "\n\n");
                s = s + ("Source: \n" + ex.Source);
                m_LogToFile.Writelog(_CommSerial.PortName, string.Format("DevId:\t{0}\t{1}", _CommSerial.PortName, s));
            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// The getters return the lists themselves, not copies. Read handlers update these same
        /// objects, and edits made through them are what the write methods encode.
        /// </summary>
        public List<DgInfo1> GetPublicInfoList()
        {
            return _PublicInfoList;
        }

        public List<DgInfo2> GetAnalogInputInfoList()
        {
            return _AnalogInputInfoList;
        }

        public List<DgInfo2> GetAnalogOutputInfoList()
        {
            return _AnalogOutputInfoList;
        }

        public List<DgInfo2> GetDigitalInputInfoList()
        {
            return _DigitalInputInfoList;
        }

        public List<DgInfo2> GetDigitalOutputInfoList()
        {
            return _DigitalOutputInfoList;
        }

        public List<DgInfo2> GetFloatDatasInfoList()
        {
            return _FloatDatasInfoList;
        }

        public List<DgInfo2> GetUNSIGN32DatasInfoList()
        {
            return _USIGN32DatasInfoList;
        }

        public List<DgInfo2> GetUNSIGN16DatasInfoList()
        {
            return _USIGN16DatasInfoList;
        }

        public List<DgInfo2> GetUNSIGN8DatasInfoList()
        {
            return _USIGN8DatasInfoList;
        }

        public List<DgInfo2> GetOctetDatasInfoList()
        {
            return _OctetInfoList;
        }

        /// <summary>
        /// 获取定制参数值
        /// </summary>
        /// <returns></returns>
        public PA_ExclusiveParamsViewModel GetExclusiverParamsDatasInfoList()
        {
            return _ExclusiveParamsInfoList;
        }

        // 状态码函数
        public void StateInfoleCallbackFunc(StateInfoleCallback stateInfoleCallback)
        {
            try
            {
                // Unlike the other two setters, this one stores a null argument as well.
                _StateInfoleCallback = stateInfoleCallback;
            }
            catch (Exception se)
            {
                WriteExceptionLog(se);
            }
        }

        // 设备总览回调函数
        public void GetDeviceInfoDatasCallbackFunc(DeviceInfoleCallback deviceInfoleCallback)
        {
            try
            {
                // A null argument leaves the earlier callback in place.
                if (null != deviceInfoleCallback)
                {
                    _DeviceInfoleCallback = deviceInfoleCallback;
                }
            }
            catch (Exception se)
            {
                WriteExceptionLog(se);
            }
        }

        // 数据更新回调函数
        public void UpdateDatasDispCallbackFunc(UpdateDatasDispCallback updateDatasDispCallback)
        {
            try
            {
                if (null != updateDatasDispCallback)
                {
                    _UpdateDatasDispCallback = updateDatasDispCallback;
                }
            }
            catch (Exception se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 线程读取设备数据工作线程
        /// </summary>
        private void ReadAllDoWork()
        {
            // Each wake runs one step. Past the end, it closes the run. Otherwise it sends the
            // next request and goes back to waiting, and the reply handler for that request sets
            // the event again. Example: after the step-12 switch read replies, _ReadIndex is 13,
            // so the next wake reports ReadDevAllFunode with the last status.
            while (m_ReadAllThreadPause.WaitOne())
            {
                try
                {
                    if (_ReadIndex >= _ReadFunctionsDelegate.Length)
                    {
                        _ReadIndex = 0;
                        _ReadAllFlagStart = false;

                        // Reports the end of the run with whatever _StatusCode the last reply or
                        // error left. When an error path forced _ReadIndex to the end, its error
                        // code is what gets reported here.
                        _StateInfoleCallback((int)PAFunctionCodeList.ReadDevAllFunode, _StatusCode, _CommSerial.PortName);
                        if (0 == _StatusCode)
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
                        // The increment happens after the call but before the next WaitOne. A
                        // reply that sets the event while the step is still returning therefore
                        // still leads to the next step.
                        _ReadFunctionsDelegate[_ReadIndex]();
                        _ReadIndex++;
                    }
                }
                catch (SystemException sysException)
                {
                    // Sets the event again so the loop makes another pass. If the step threw
                    // before the increment, that pass retries the same step.
                    m_ReadAllThreadPause.Set();
                    WriteExceptionLog(sysException);
                }
                // The 10 ms pause spaces the steps. Each send method also sleeps 100 ms before
                // sending.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 线程读取设备数据入口函数
        /// </summary>
        /// <returns></returns>
        public bool GetAllDeviceDatas()
        {
            try
            {
                // The worker thread is created on the first call only. Later calls reuse it and
                // start from the current _ReadIndex, which a finished run leaves at 0.
                if (null == ReadAllWorkerThread)
                {
                    ReadAllWorkerThread = new Thread(ReadAllDoWork);
                    ReadAllWorkerThread.IsBackground = true;
                    ReadAllWorkerThread.Start();
                }
                // The flag goes up before the Set so that the first step's reply handler sees it
                // and wakes the worker for the next step.
                _ReadAllFlagStart = true;
                m_ReadAllThreadPause.Set();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 编码并发送厂商信息
        /// </summary>
        /// <returns></returns>
        public void ReadDeviceInfo()
        {
            try
            {
                // Reads the two registers at 4000, and HandleRqtMftDatas turns them into MfgID and
                // DeviceType. Here the timer is armed whether or not SendSerialDatas reports
                // success.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevMftFunode;
                UInt16 startAddr = PAManufatureStartAddr;
                byte[] packet = EncodingModbusReadDatas(startAddr, PAManufatureRegCount);

                // Each send method sleeps 100 ms first. That delay also applies to timeout resends
                // and to every batch step.
                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevMftFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取设备公共数据
        /// </summary>
        public void ReadPublicInfo()
        {
            try
            {
                // Builds the frame for 32 registers starting at register 1: 01 03 00 01 00 20,
                // followed by the CRC.
                byte[] packet = EncodingModbusReadDatas(PublicInfoStartAddr, PublicInfoRegCount);

                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevPublicInfoFunode);
                // _FuncCode is set after the send here, but still before StartTimer. That is
                // enough for the timeout resend and the error reports, which read it.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevPublicInfoFunode;
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return;
            }
            return;
        }

        /// <summary>
        /// 读取模拟输入配置
        /// </summary>
        public void ReadAnalogInputInfo()
        {
            try
            {
                // _FuncCode is set before the frame is built, so a timeout resend calls this
                // method again. The timer is armed only when SendSerialDatas returns true.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevAIDatasFunode;
                byte[] packet = EncodingModbusReadDatas(AnalogInputStartAddr, AnalogInputRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevAIDatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 编码并发送读取模拟量输出配置数据请求
        /// </summary>
        /// <returns></returns>
        public void ReadAnalogOutputInfo()
        {
            try
            {
                // Same pattern as the analog input read, for the 16 registers at 6000. The reply
                // goes to HandleRqtAnalogOutputInfo.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevAODatasFunode;
                byte[] packet = EncodingModbusReadDatas(AnalogOutputStartAddr, AnalogOutputRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevAODatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 编码并发送读取输入输出开关量配置数据请求
        /// </summary>
        /// <returns></returns>
        public void ReadDigitalInputInfo()
        {
            try
            {
                // Same pattern, for the 16 registers at 7000. The reply goes to
                // HandleRqtDigitalInputInfo.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevDIDatasFunode;
                byte[] packet = EncodingModbusReadDatas(DigitalInputStartAddr, DigitalInputRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevDIDatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 编码并发送读取输入输出开关量配置数据请求
        /// </summary>
        /// <returns></returns>
        public void ReadDigitalOutputInfo()
        {
            try
            {
                // Same pattern, for the 16 registers at 8000. The reply goes to
                // HandleRqtDigitalOutputInfo.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevDODatasFunode;
                byte[] packet = EncodingModbusReadDatas(DigitalOutputStartAddr, DigitalOutputRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevDODatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取Float类型数据
        /// </summary>
        public void ReadFloatDatasInfo()
        {
            try
            {
                // Reads 40 registers from 9000, enough for ten entries. The timer is armed only
                // when the send succeeds.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevFloatDatasFunode;
                byte[] packet = EncodingModbusReadDatas(FloatDatasStartAddr, FloatDatasRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevFloatDatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取USING32类型数据
        /// </summary>
        public void ReadUSIGN32DatasInfo()
        {
            try
            {
                // Reads 40 registers from 10000 for the UNSIGN32 table. The reply goes to
                // HandleRqtUSIGN32Info.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevUNSIGN32DatasFunode;
                byte[] packet = EncodingModbusReadDatas(USIGN32DatasStartAddr, USIGN32DatasRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevUNSIGN32DatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取USING16类型数据
        /// </summary>
        public void ReadUSIGN16DatasInfo()
        {
            try
            {
                // Reads 40 registers from 11000 for the UNSIGN16 table. The reply goes to
                // HandleRqtUSIGN16Info.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevUNSIGN16DatasFunode;
                byte[] packet = EncodingModbusReadDatas(USIGN16DatasStartAddr, USIGN16DatasRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevUNSIGN16DatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取USING8类型数据
        /// </summary>
        public void ReadUSIGN8DatasInfo()
        {
            try
            {
                // Reads 40 registers from 12000 for the UNSIGN8 table. The reply goes to
                // HandleRqtUSIGN8Info.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevUNSIGN8DatasFunode;
                byte[] packet = EncodingModbusReadDatas(USIGN8DatasStartAddr, USIGN8DatasRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevUNSIGN8DatasFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取Octet类型数据
        /// </summary>
        public void ReadOctetInfo()
        {
            try
            {
                // Reads only 8 registers from 13000, so the reply holds at most two Octet entries.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevOctetFunode;
                byte[] packet = EncodingModbusReadDatas(OctetStartAddr, OctetRegCount);

                Thread.Sleep(100);
                if (_CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevOctetFunode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 编码并发送读取设备独占参数请求
        /// </summary>
        /// <returns></returns>
        public void ReadExclusiveInfo()
        {
            try
            {
                // Reads 49 registers from 4000, the same start as ReadDeviceInfo, so its first two
                // words are the manufacturer and device IDs again. HandleRqtExclusiveDatas decodes
                // all 98 bytes.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevExclusiveFunode;
                UInt16 startAddr = PAManufatureStartAddr;
                byte[] packet = EncodingModbusReadDatas(startAddr, PAExclusiveRegCount);

                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevExclusiveFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 读取【定制】开关信息
        /// </summary>
        public void ReadSwitchInfo()
        {
            try
            {
                _FuncCode = (byte)PAFunctionCodeList.ReadDevSwitchFunode;
                // 0x0FD0 is register 4048, which is 48 past PAManufatureStartAddr. It is the last
                // register of the exclusive read (byte offset 96) and the first one past the 48
                // registers that WriteExclusiveParams writes.
                UInt16 startAddr = 0x0FD0;
                byte[] packet = EncodingModbusReadDatas(startAddr, 1);

                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(packet, (int)PAFunctionCodeList.ReadDevSwitchFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// Modbus协议数据编码
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private byte[] EncodingModbusReadDatas(UInt16 startAddr, UInt16 length)
        {
            // Frame layout: station, 0x03, start address high then low byte, register count high
            // then low byte, then the two bytes CRC16.CRC16Calculate returns for those six bytes.
            // Example: 5000 (0x1388) with 16 registers gives 01 03 13 88 00 10 plus the CRC. On an
            // exception, the packet as built so far is returned.
            byte[] packet = new byte[8];
            byte[] dataloadpacket = new byte[6];
            try
            {
                // 设备数据封包
                dataloadpacket[0] = Address;
                dataloadpacket[1] = ReadFunctionCode;
                dataloadpacket[2] = (byte)(startAddr >> 8);
                dataloadpacket[3] = (byte)(startAddr & 0xFF);
                dataloadpacket[4] = (byte)(length >> 8);
                dataloadpacket[5] = (byte)(length & 0xFF);
                byte[] crc = CRCCalculate(dataloadpacket);  // 载入计算CRC

                for (int index = 0; index < 6; index++)
                {
                    packet[index] = dataloadpacket[index];
                }
                ReverseBytes(0xC5B3); // 检测高低位转换

                // The CRC bytes go to offsets 6 and 7 in the order CRC16Calculate returns them.
                Array.Copy(crc, 0, packet, 6, 2);
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return packet;
            }
            return packet;
        }

        /// <summary>
        /// 完整数据包
        /// </summary>
        /// <param name="funccode"></param>
        /// <param name="rcvDatas"></param>
        /// <param name="portState"></param>
        public void RcvDatasHandleFunc(byte funccode, byte[] rcvDatas, bool portState)
        {
            try
            {
                // A null buffer is the serial layer's failure signal. No retry is made here: the
                // status becomes 7, any running batch is forced to its end, and the current
                // request is reported with that code.
                if (null == rcvDatas)
                {
                    _StatusCode = 7;
                    if (_ReadAllFlagStart)
                    {
                        _ReadIndex = _ReadFunctionsDelegate.Length;
                        m_ReadAllThreadPause.Set();
                    }
                    if (_WriteAllFlagStart)
                    {
                        _WriteIndex = _WriteAllDatasDelegate.Length;
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                    m_LogToFile.Writelog("接收数组为空\t\n");
                }
                else
                {
                    // Any reply, good or bad, stops the timeout and resets the count before it is
                    // queued. CRC errors and exception replies are therefore not resent;
                    // DecodingModbusDatas handles them instead.
                    StopTimer();
                    SerialRcvData serialRcvData = new SerialRcvData();
                    serialRcvData.FuncCode = funccode;
                    serialRcvData.RcvDatas = rcvDatas;
                    SerialPortRcvDataQueue.Enqueue(serialRcvData);
                    _TimeOutCount = 0;

                    // One Set per queued frame. The decode thread takes the frame off the queue.
                    m_HandleDatasThreadPause.Set();
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// 数据处理线程入口函数
        /// </summary>
        private void HandleDatasDoWork()
        {
            // Each wake handles at most one queued frame. An exception while decoding is logged,
            // and the loop goes back to waiting.
            while (m_HandleDatasThreadPause.WaitOne())
            {
                try
                {
                    if (SerialPortRcvDataQueue.Count > 0)
                    {
                        SerialRcvData rcvData = SerialPortRcvDataQueue.Dequeue();
                        DecodingModbusDatas(rcvData.FuncCode, rcvData.RcvDatas);
                    }
                }
                catch (SystemException e)
                {
                    WriteExceptionLog(e);
                }
            }
        }

        /// <summary>
        /// 解码接收数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool DecodingModbusDatas(byte funcCode, byte[] datas)
        {
            try
            {
                // A zero-length frame is dropped: no status is reported and a running batch is not
                // woken.
                if (datas.Length > 0)
                {
                    // A CRC failure ends any running batch. Forcing the index to the array length
                    // makes the worker's next pass report the end, with _StatusCode holding the
                    // CRC error.
                    if (!CRCCheckResult(datas))
                    {
                        m_LogToFile.Writelog("CRC错误！！！！！！！！！！！！！！！！！！！！！");
                        _StatusCode = (byte)return_Code._CRCErrCode;

                        if (_ReadAllFlagStart)
                        {
                            _ReadIndex = _ReadFunctionsDelegate.Length;
                            m_ReadAllThreadPause.Set();
                        }
                        if (_WriteAllFlagStart)
                        {
                            _WriteIndex = _WriteAllDatasDelegate.Length;
                            m_WriteAllThreadPause.Set();
                        }
                        _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);

                        return false;
                    }

                    // A Modbus exception reply has bit 0x80 set in the function byte and carries
                    // the exception code in byte 2. That code becomes _StatusCode and ends any
                    // running batch. Example: 01 83 02 plus the CRC stores 2.
                    if (((datas[1] & 0x80) == 0x80) || (datas[1] & 0x90) == 0x90)
                    {
                        _StatusCode = datas[2];
                        m_LogToFile.Writelog(String.Format("异常：异常码为：{0}", _StatusCode));

                        if (_ReadAllFlagStart)
                        {
                            _ReadIndex = _ReadFunctionsDelegate.Length;
                            m_ReadAllThreadPause.Set();
                        }
                        if (_WriteAllFlagStart)
                        {
                            _WriteIndex = _WriteAllDatasDelegate.Length;
                            m_WriteAllThreadPause.Set();
                        }
                        _StateInfoleCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                        return false;
                    }
                    else
                    {
                        // Success is stored before dispatch. The read handlers catch their own
                        // exceptions and leave _StatusCode alone, so a reply whose decoding failed
                        // is still reported with the success code.
                        _StatusCode = (byte)return_Code._HandleSuccessCode;
                        UInt16 ByteLength = 0;
                        byte[] DeviceDatas = new byte[1];
                        // Read replies carry a byte count at index 2 and data from index 3. For
                        // codes at or below WriteDevPublicInfoFunode, that payload is cut out, and
                        // the read handlers below index it from 0. Example: 01 03 04 12 34 56 78
                        // plus the CRC gives ByteLength 4 and DeviceDatas 12 34 56 78. Other codes
                        // keep a 1-byte placeholder that their cases do not read.
                        if (funcCode <= (byte)PAFunctionCodeList.WriteDevPublicInfoFunode)
                        {
                            // 为0x03读取时, 第3个字节为数据内容字节数, 从第4个开始为内容数据
                            ByteLength = datas[2];
                            DeviceDatas = new byte[ByteLength];
                            // If the count byte claims more than the frame holds, Array.Copy
                            // throws, and the outer catch only logs it: no status is reported and
                            // no batch is woken.
                            Array.Copy(datas, 3, DeviceDatas, 0, ByteLength);
                        }
                        // Read codes decode into the lists. Each checked-flag acknowledgement
                        // starts the matching table write, and that write's own reply later wakes
                        // write-all. Public and table write replies only wake write-all. Codes not
                        // listed go straight to the status report.
                        switch (funcCode)
                        {
                            case (byte)PAFunctionCodeList.ReadDevOnlineFunode:  // 请求在线回应
                                // 处理数据
                                HandleRqtOnlineDatas(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevMftFunode:
                                // 处理数据
                                HandleRqtMftDatas(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevPublicInfoFunode:
                                // 处理数据
                                HandleRqtPublicDatas(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevAIDatasFunode:
                                // 处理数据
                                HandleRqtAnalogInputInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevAODatasFunode:
                                // 处理数据
                                HandleRqtAnalogOutputInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevDIDatasFunode:
                                // 处理数据
                                HandleRqtDigitalInputInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevDODatasFunode:
                                // 处理数据
                                HandleRqtDigitalOutputInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevFloatDatasFunode:
                                // 处理数据
                                HandleRqtFloatInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevUNSIGN32DatasFunode:
                                // 处理数据
                                HandleRqtUSIGN32Info(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevUNSIGN16DatasFunode:
                                // 处理数据
                                HandleRqtUSIGN16Info(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevUNSIGN8DatasFunode:
                                // 处理数据
                                HandleRqtUSIGN8Info(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevOctetFunode:
                                // 处理数据
                                HandleRqtOctetInfo(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevExclusiveFunode: // 读取设备独占参数,一键读取功能
                                HandleRqtExclusiveDatas(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.ReadDevSwitchFunode:
                                HandleRqtSwitchDatas(DeviceDatas);
                                break;
                            case (byte)PAFunctionCodeList.WriteDevAIIsCheckedFunode:
                                // The flag write was acknowledged, so the table itself is sent
                                // now. WriteAnalogInputInfo takes the entry count from public
                                // entry 2, and for a count of 0 it wakes write-all itself.
                                WriteAnalogInputInfo();   // 循环写入数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevAOIsCheckedFunode:
                                WriteAnalogOutputInfo();  // 循环写入数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevDIIsCheckedFunode:
                                WriteDigitalInputInfo();  // 循环写入数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevDOIsCheckedFunode:
                                WriteDigitalOutputInfo(); // 循环写入数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevFLOATIsCheckedFunode:
                                // For the 40-register tables the flag reply likewise sends the
                                // table. These four tables and Octet pack both the read and the
                                // write function code.
                                WriteFloatDatasInfo();  // 循环写入Float类型数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN32IsCheckedFunode:
                                WriteUSIGN32DatasInfo();  // 循环写入UNSING32类型数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN16IsCheckedFunode:
                                WriteUSIGN16DatasInfo();  // 循环写入UNSING16类型数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN8IsCheckedFunode:
                                WriteUSIGN8DatasInfo();  // 循环写入UNSING8类型数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevOCTETIsCheckedFunode:
                                WriteOctetInfo();  // 循环写入Octet类型数据
                                break;
                            case (byte)PAFunctionCodeList.WriteDevExclusiveFunode:
                                // Refreshes the overview IDs from the values just written, in the
                                // same "0x" plus four upper-case hex digits that HandleRqtMftDatas
                                // produces. A null ManufacturerID or DevID throws here, and then
                                // the callback, the wake and the report below are all skipped.
                                _DevInfo.MfgID = "0x" + _ExclusiveParamsInfoList.ManufacturerID.PadLeft(4, '0').ToUpper();
                                _DevInfo.DeviceType = "0x" + _ExclusiveParamsInfoList.DevID.PadLeft(4,'0').ToUpper();
                                if (null != _UpdateDatasDispCallback)
                                {
                                    _UpdateDatasDispCallback((int)PAFunctionCodeList.WriteDevExclusiveFunode, _CommSerial.PortName);
                                }
                                if (_WriteAllFlagStart)
                                {
                                    m_WriteAllThreadPause.Set();
                                }
                                break;
                            // Plain data write replies only advance write-all. Outside a batch,
                            // nothing follows them except the status report below.
                            case (byte)PAFunctionCodeList.WriteDevPublicInfoFunode: //循环写入公共数据回调函数
                            case (byte)PAFunctionCodeList.WriteDevAIDatasFunode: //循环写入模拟量输入回调函数
                            case (byte)PAFunctionCodeList.WriteDevAODatasFunode: //循环写入模拟量输出回调函数
                            case (byte)PAFunctionCodeList.WriteDevDIDatasFunode: //循环写入开关量输入回调函数
                            case (byte)PAFunctionCodeList.WriteDevDODatasFunode: //循环写入开关量输出回调函数
                            case (byte)PAFunctionCodeList.WriteDevFloatDatasFunode: //循环写入FLOAT回调函数
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN32DatasFunode: //循环写入UNSIGN32回调函数
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN16DatasFunode: //循环写入UNSIGN16回调函数
                            case (byte)PAFunctionCodeList.WriteDevUNSIGN8DatasFunode: //循环写入UNSIGN8回调函数
                            case (byte)PAFunctionCodeList.WriteDevOctetFunode: //循环写入OCTET回调函数
                                if (_WriteAllFlagStart)
                                {
                                    m_WriteAllThreadPause.Set();
                                }
                                break;
                        }
                    }  
                    // Reached for every accepted reply, including the intermediate checked-flag
                    // acknowledgements, and each one reports _HandleSuccessCode, unless the table
                    // write it chained to could not be built.
                    _StateInfoleCallback(funcCode, _StatusCode, _CommSerial.PortName);
                }
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
            }
            return false;
        }

        /// <summary>
        /// 解码在线请求数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtOnlineDatas(byte[] datas)
        {
            try
            {
                // 设置协议类型
                int protocolType = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                // Casting an int to an enum does not fail, and ToString of a value that Protocol
                // does not name gives its number. Example: payload 00 2A becomes 42. This reply
                // does not wake read-all, because RequestOnline is not one of its steps.
                Protocol pt = (Protocol)protocolType;
                _ProtocolTypeCode = protocolType;

                _DevInfo.ProtocolType = pt.ToString();
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// 解析读取设备【定制】开关值 1100 0000H
        /// </summary>
        /// <param name="datas"></param>
        private void HandleRqtSwitchDatas(byte[] datas)
        {
            try
            {
                // Zero clears IsEnableSet and any other value sets it. This read comes after the
                // exclusive read in read-all, so its result replaces the one
                // HandleRqtExclusiveDatas set from the same register.
                UInt16 dataInt16 = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                if (0 == dataInt16)
                {
                    _ExclusiveParamsInfoList.IsEnableSet = false;
                }
                else
                {
                    _ExclusiveParamsInfoList.IsEnableSet = true;
                }

                return;
            }
            catch(SystemException se)
            {
                WriteExceptionLog(se);
                return;
            }
            finally
            {
                // The finally wakes read-all even after a decode error, so the run moves on
                // instead of ending. Here, the next pass closes the run.
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
        }

        /// <summary>
        /// 解码读取厂商信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtMftDatas(byte[] datas)
        {
            try
            {
				// Each word is swapped from wire order and printed as four upper-case hex digits:
				// bytes 01 2A become "0x012A".
				_DevInfo.MfgID = "0x" + Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16).PadLeft(4, '0').ToUpper();
				_DevInfo.DeviceType = "0x" + Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).PadLeft(4, '0').ToUpper();

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevMftFunode, _CommSerial.PortName);
                }
                return false;
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                // Wakes read-all whether or not decoding succeeded, so the sequence moves on to
                // the public block.
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
        }

        /// <summary>
        /// 解码读设备公共信息数据
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtPublicDatas(byte[] datas)
        {
            try
            {
                // The flag list is cleared before parsing and filled last. A reply too short to
                // parse therefore leaves it empty, and each table handler then falls into its
                // catch.
                _IsCheckedList.Clear();
                UInt16 id = BitConverter.ToUInt16(datas, 0);
                // Words 0 and 1 combine into one 32-bit value with the first word high. Only the
                // exact constant selects 1. Convert.ToString drops leading zeros, so the
                // comparison is on the unpadded hex text.
                string documentID = "0x" + Convert.ToString((ReverseBytes(BitConverter.ToUInt16(datas, 0)) << 16) | ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).ToUpper();

                if (documentID == "0xFEDCCDEF")
                {
                    _PublicInfoList[0].SelectedID = 1;
                }
                else
                {
                    _PublicInfoList[0].SelectedID = 0;
                }

                // Three words give the 12-digit serial number, four hex digits each. Example:
                // bytes 00 12, 34 56, 78 9A yield "00123456789A".
                string SerialNum1 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4)), 16).PadLeft(4, '0');
                string SerialNum2 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 6)), 16).PadLeft(4, '0');
                string SerialNum3 = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 8)), 16).PadLeft(4, '0');
                _PublicInfoList[1].Values =  (SerialNum1 + SerialNum2 + SerialNum3).PadLeft(12, '0').ToUpper();

                // Entries 2 to 19 each take one word, at byte offset 2 × entry + 6, so entry 2 is
                // at 10 and entry 19 at 44. Entries 2 to 10 are the entry counts that the table
                // handlers and writers use, AI through Octet.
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
                // Entries 16 and 18 are kept as decimal text in Values rather than as an index.
                // WritePublicInfo sends the Values of "Tb" entries back as decimal numbers.
                _PublicInfoList[16].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 38)));
                _PublicInfoList[17].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 40));
                _PublicInfoList[18].Values = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 42)));
                _PublicInfoList[19].SelectedID = ReverseBytes(BitConverter.ToUInt16(datas, 44));

                // Words 23 to 31, registers 0x0018 to 0x0020, are the nine checked flags, added in
                // table order.
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 46)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 48)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 50)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 52)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 54)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 56)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 58)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 60)));
                _IsCheckedList.Add(ReverseBytes(BitConverter.ToUInt16(datas, 62)));

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevPublicInfoFunode, _CommSerial.PortName);
                }
                return false;
            }
            catch (Exception e)
            {
                // Shows a localized message on failure. Reading past the reply's 64 bytes, or a
                // list with fewer than 20 entries, ends up here.
                MessageBox.Show(App.Source.LangText["Msg_ReadPublicDataError"]);

                WriteExceptionLog(e);
                return false;
            }
            finally
            {
                // Wakes read-all after success or failure alike, so the analog input read is sent
                // next.
                if (_ReadAllFlagStart)
                {
                    m_ReadAllThreadPause.Set();
                }
            }
        }

        /// <summary>
        /// 解码读取模拟输入配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtAnalogInputInfo(byte[] datas)
        {
            try
            {
                // The entry count comes from public entry 2, so this reply is decoded against
                // whatever count the last public read stored. Each entry takes 8 bytes: mode, data
                // format, address shown as decimal text, and a function-code word. Example: entry
                // bytes 00 01 00 03 00 64 00 21 give mode 1, format 3, address "100" and read code
                // 1.
                int readCount = _PublicInfoList[2].SelectedID;  //报文数量

                // Only entry 0 carries the device's checked flag, taken from _IsCheckedList[0].
                _AnalogInputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[0]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    // A count larger than the reply holds makes BitConverter throw at the first
                    // missing entry; the 16-register read holds four. Entries decoded before that
                    // keep their new values.
                    _AnalogInputInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _AnalogInputInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _AnalogInputInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
                    _AnalogInputInfoList[index].SelectReadFunCodeID = funCode[0];
                    // Analog input entries keep only the read code; the write code is forced to 0.
                    // This matches WriteAnalogInputInfo, which encodes read codes only.
                    _AnalogInputInfoList[index].SelectWriteFunCodeID = 0;
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevAIDatasFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读取模拟输出配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtAnalogOutputInfo(byte[] datas)
        {
            try
            {
                // Same layout as analog input, with the count from public entry 3 and flag index
                // 1.
                int readCount = _PublicInfoList[3].SelectedID;  //报文数量

                _AnalogOutputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[1]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _AnalogOutputInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _AnalogOutputInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _AnalogOutputInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
                    _AnalogOutputInfoList[index].SelectReadFunCodeID = 0;
                    // Analog output entries keep only the write code, from bits 4 to 7. The read
                    // code is forced to 0.
                    _AnalogOutputInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevAODatasFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读取输入开关量配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtDigitalInputInfo(byte[] datas)
        {
            try
            {
                // Count from public entry 4 and flag index 2. Only the read code is kept, as for
                // analog input. A failure here is logged without a message box.
                int readCount = _PublicInfoList[4].SelectedID;  //报文数量

                _DigitalInputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[2]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _DigitalInputInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _DigitalInputInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _DigitalInputInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
                    _DigitalInputInfoList[index].SelectReadFunCodeID = funCode[0];
                    _DigitalInputInfoList[index].SelectWriteFunCodeID = 0;
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevDIDatasFunode, _CommSerial.PortName);
                }

                return false;
            }
            catch (Exception e)
            {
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
        }

        /// <summary>
        /// 解码读取输出开关量配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtDigitalOutputInfo(byte[] datas)
        {
            try
            {
                // Count from public entry 5 and flag index 3. Only the write code is kept, as for
                // analog output.
                int readCount = _PublicInfoList[5].SelectedID;  //报文数量

                _DigitalOutputInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[3]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _DigitalOutputInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _DigitalOutputInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _DigitalOutputInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
                    _DigitalOutputInfoList[index].SelectReadFunCodeID = 0;
                    _DigitalOutputInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevDODatasFunode, _CommSerial.PortName);
                }

                return false;
            }
            catch (Exception e)
            {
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
        }

        /// <summary>
        /// 解码读取Float类型数据配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtFloatInfo(byte[] datas)
        {
            try
            {
                // Count from public entry 6 and flag index 4. The 40-register read holds up to ten
                // entries, and both function codes are kept: a word of 0x31 gives read code 1 and
                // write code 3.
                int readCount = _PublicInfoList[6].SelectedID;  //报文数量

                _FloatDatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[4]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _FloatDatasInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _FloatDatasInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _FloatDatasInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
                    _FloatDatasInfoList[index].SelectReadFunCodeID = funCode[0];
                    _FloatDatasInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevFloatDatasFunode, _CommSerial.PortName);
                }

                return false;
            }
            catch (Exception e)
            {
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
        }

        /// <summary>
        /// 解码读取USIGN32类型数据配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN32Info(byte[] datas)
        {
            try
            {
                // Count from public entry 7 and flag index 5. Same 8-byte entries, with both
                // function codes kept.
                int readCount = _PublicInfoList[7].SelectedID;  //报文数量

                _USIGN32DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[5]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _USIGN32DatasInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _USIGN32DatasInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _USIGN32DatasInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
               
                    _USIGN32DatasInfoList[index].SelectReadFunCodeID = funCode[0];
                    _USIGN32DatasInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevUNSIGN32DatasFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读取USIGN16类型数据配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN16Info(byte[] datas)
        {
            try
            {
                // Count from public entry 8 and flag index 6. Same decoding as the UNSIGN32 table.
                int readCount = _PublicInfoList[8].SelectedID;  //报文数量

                _USIGN16DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[6]);

                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _USIGN16DatasInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _USIGN16DatasInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _USIGN16DatasInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));

                    _USIGN16DatasInfoList[index].SelectReadFunCodeID = funCode[0];
                    _USIGN16DatasInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevUNSIGN16DatasFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读取USIGN8类型数据配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtUSIGN8Info(byte[] datas)
        {
            try
            {
                // Count from public entry 9 and flag index 7. Same decoding as the UNSIGN32 table.
                int readCount = _PublicInfoList[9].SelectedID;  //报文数量

                _USIGN8DatasInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[7]);

                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _USIGN8DatasInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _USIGN8DatasInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _USIGN8DatasInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));

                    _USIGN8DatasInfoList[index].SelectReadFunCodeID = funCode[0];
                    _USIGN8DatasInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevUNSIGN8DatasFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读取Octet类型数据配置信息
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtOctetInfo(byte[] datas)
        {
            try
            {
                // Count from public entry 10 and flag index 8. The 8-register read holds only two
                // entries, so a larger count throws at the third entry.
                int readCount = _PublicInfoList[10].SelectedID;  //报文数量

                _OctetInfoList[0].IsChecked = Convert.ToBoolean(_IsCheckedList[8]);
                // 获取数据
                for (int index = 0; index < readCount; index++)
                {
                    _OctetInfoList[index].SelectModeIndex = ReverseBytes(BitConverter.ToUInt16(datas, index * 8));
                    _OctetInfoList[index].SelectDataFormatID = ReverseBytes(BitConverter.ToUInt16(datas, 0 + 2 + index * 8));
                    _OctetInfoList[index].Address = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 4 + index * 8)));
                    byte[] funCode = FunCodeDecode(ReverseBytes(BitConverter.ToUInt16(datas, 0 + 6 + index * 8)));
        
                    _OctetInfoList[index].SelectReadFunCodeID = funCode[0];
                    _OctetInfoList[index].SelectWriteFunCodeID = funCode[1];
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevOctetFunode, _CommSerial.PortName);
                }

                return false;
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
        }

        /// <summary>
        /// 解码读厂家独占参数
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool HandleRqtExclusiveDatas(byte[] datas)
        {
            // The 98-byte reply holds three ID words at 0, 2 and 4, read as hex text. Text fields
            // of 16, 16, 32 and 16 bytes follow at 6, 22, 38 and 70. Single words come after
            // those: 86 enable, 90 data type, 92 address (decimal text), 94 function code, and 96.
            try
            {
                // 厂商ID
                _ExclusiveParamsInfoList.ManufacturerID = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 0)), 16).PadLeft(4, '0').ToUpper();
                // 设备ID
                _ExclusiveParamsInfoList.DevID = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 2)), 16).PadLeft(4, '0').ToUpper();
                // Each ID is padded to four upper-case hex digits without a "0x" prefix.
                // WriteExclusiveParams parses them back as hex.
                _ExclusiveParamsInfoList.Profile = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 4)), 16).PadLeft(4, '0').ToUpper();

                // 设备类型
                byte[] byteDevType = new byte[16];
                // Text fields store two characters per register with the first character in the
                // low byte. Each byte pair is therefore swapped before decoding with the system
                // code page, and NUL padding is removed. Example: bytes 42 41 44 43 decode to
                // "ABCD".
                for (int i = 0; i < 16; i += 2)
                {
                    byte[] temp = new byte[2];
                    Array.Copy(datas, 6 + i, temp, 0, 2);
                    Array.Copy(temp.Reverse().ToArray(),0,byteDevType,i,2);
                }
                _ExclusiveParamsInfoList.DevType = Encoding.Default.GetString(byteDevType).Replace("\0","");

                // 序列号
                byte[] byteDevSN = new byte[16];
                for (int i = 0; i < 16; i += 2)
                {
                    byte[] temp = new byte[2];
                    Array.Copy(datas, 22 + i, temp, 0, 2);
                    Array.Copy(temp.Reverse().ToArray(), 0, byteDevSN, i, 2);
                }
                _ExclusiveParamsInfoList.DevSN = Encoding.Default.GetString(byteDevSN).Replace("\0","");

                // 设备认证
                byte[] byteDeviceAuthentication = new byte[32];
                for (int i = 0; i < 32; i += 2)
                {
                    byte[] temp = new byte[2];
                    Array.Copy(datas, 38 + i, temp, 0, 2);
                    Array.Copy(temp.Reverse().ToArray(), 0, byteDeviceAuthentication, i, 2);
                }
                _ExclusiveParamsInfoList.DeviceAuthentication = Encoding.Default.GetString(byteDeviceAuthentication).Replace("\0","");

                // 安装时间
                byte[] byteInstallationTime = new byte[16];
                for (int i = 0; i < 16; i += 2)
                {
                    byte[] temp = new byte[2];
                    Array.Copy(datas, 70 + i, temp, 0, 2);
                    Array.Copy(temp.Reverse().ToArray(), 0, byteInstallationTime, i, 2);
                }
                _ExclusiveParamsInfoList.InstallationTime = Encoding.Default.GetString(byteInstallationTime).Replace("\0","");

                // 使能
                if (1 == ReverseBytes(BitConverter.ToUInt16(datas, 86)))
                {
                    // Only a word equal to 1 enables; any other value, 2 included, clears
                    // IsEnabled.
                    _ExclusiveParamsInfoList.IsEnabled = true;
                }
                else
                {
                    _ExclusiveParamsInfoList.IsEnabled = false;
                }
                // 数据类型
                _ExclusiveParamsInfoList.SelectedDataTypeID = ReverseBytes(BitConverter.ToUInt16(datas, 90));

                // 地址
                _ExclusiveParamsInfoList.Addr = Convert.ToString(ReverseBytes(BitConverter.ToUInt16(datas, 92)), 10);

                //功能码
                _ExclusiveParamsInfoList.SelectedFunCodeID = ReverseBytes(BitConverter.ToUInt16(datas, 94));

                //第一次上电状态
                if (0 == ReverseBytes(BitConverter.ToUInt16(datas, 96)))
                {
                    // Word 96 equal to zero sets IsEnableSet, and any other value clears it.
                    // ReadSwitchInfo reads this same register later in read-all.
                    _ExclusiveParamsInfoList.IsEnableSet = true;
                }
                else
                {
                    _ExclusiveParamsInfoList.IsEnableSet = false;
                }

                if (null != _UpdateDatasDispCallback)
                {
                    _UpdateDatasDispCallback((int)PAFunctionCodeList.ReadDevExclusiveFunode, _CommSerial.PortName);
                }

                return false;
            }
            catch (Exception e)
            {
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
        }

        /// <summary>
        /// 将功能码转换为字节序列
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] FunCodeDecode(UInt16 data)
        {
            byte[] ret = new byte[2];
            try
            {
                // The low nibble is the read code and bits 4 to 7 are the write code; the high
                // byte is ignored. Example: 0x0131 gives read 1 and write 3. This is the inverse
                // of EncodeFunCode for codes 0 to 15.
                ret[0] = (byte)(data & 0x0F);
                ret[1] = (byte)((data & 0xF0) >> 4);
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
            return ret;
        }

        /// <summary>
        /// 写所有数据
        /// </summary>
        /// <returns></returns>
        public bool SetAllDeviceDatas()
        {
            try
            {
                // The write worker is created on the first call only. Each call starts a run from
                // _WriteIndex, which a finished run leaves at 0.
                if (null == WriteAllWorkerThread)
                {
                    WriteAllWorkerThread = new Thread(WriteAllDoWork);
                    WriteAllWorkerThread.IsBackground = true;
                    WriteAllWorkerThread.Start();
                }
                // The flag goes up before the Set, since a step that fails before sending checks
                // it at once.
                _WriteAllFlagStart = true;
                m_WriteAllThreadPause.Set();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return false;
            }
            return false;
        }

        /// <summary>
        /// 线程写入设备数据工作线程
        /// </summary>
        private void WriteAllDoWork()
        {
            // Each wake runs one step, which sends its request and returns. A reply, a zero-count
            // table write or a failure path sets the event again. A checked-flag step wakes the
            // worker only after both the flag write and the table write it triggers have replied.
            // Past the last step, the run ends.
            while (m_WriteAllThreadPause.WaitOne())
            {
                try
                {
                    if (_WriteIndex >= _WriteAllDatasDelegate.Length)
                    {
                        _WriteIndex = 0;
                        _WriteAllFlagStart = false;

                        // Unlike read-all, no overall loaded flag is kept. The report carries
                        // _StatusCode as the last reply or failure left it.
                        _StateInfoleCallback((int)PAFunctionCodeList.WriteDevAllFunode, _StatusCode, _CommSerial.PortName);
                    }
                    else
                    {
                        _WriteAllDatasDelegate[_WriteIndex]();
                        _WriteIndex++;
                    }
                }
                catch (SystemException sysException)
                {
                    // The catch does not set the event, so the run continues only at the next Set
                    // from a reply or failure path.
                    WriteExceptionLog(sysException);
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A write that fails before sending gets no reply, so it stores the failure here and ends
        /// a running write-all itself.
        /// </summary>
        private void EndWriteAllBeforeSend()
        {
            // Stores E_UNKNOWN even when no write-all is running. A running read-all is not
            // touched.
            _StatusCode = (byte)SerialPortOper.StatusCode.E_UNKNOWN;
            if (_WriteAllFlagStart)
            {
                _WriteIndex = _WriteAllDatasDelegate.Length;
                m_WriteAllThreadPause.Set();
            }
        }

        /// <summary>
        /// 设置页面数据
        /// </summary>
        /// <param name="pageIndex">页面索引</param> 
        public bool SetCurrentPageDatas(int pageIndex)
        {
            try
            {
                // Page indices 0 to 10 match the write-all step order. Any other index sends
                // nothing and still returns true. _WriteAllFlagStart is not set here, so a page
                // write ends after its replies. A flag page still chains into its table write, but
                // no worker is woken.
                switch (pageIndex)
                {
                    case 0:
                        WritePublicInfo();
                        break;
                    case 1:
                        WriteAIIsChecked();
                        break;
                    case 2:
                        WriteAOIsChecked();
                        break;
                    case 3:
                        WriteDIIsChecked();
                        break;
                    case 4:
                        WriteDOIsChecked();
                        break;
                    case 5:
                        WriteFLOATIsChecked();
                        break;
                    case 6:
                        WriteUNSIGN32IsChecked();
                        break;
                    case 7:
                        WriteUNSIGN16IsChecked();
                        break;
                    case 8:
                        WriteUNSIGN8IsChecked();
                        break;
                    case 9:
                        WriteOCTETIsChecked();
                        break;
                    case 10:
                        WriteExclusiveParams();
                        break;
                    default:
                        break;
                }

            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 写设备公共信息数据
        /// </summary>
        /// <returns></returns>
        private void WritePublicInfo()
        {
            try
            {
                // Builds 23 registers (46 bytes) from register 1: bytes 0 to 3 hold the ID word
                // pair, bytes 4 to 9 the serial number, and then entries 2 onward take one word
                // each.
                byte[] dataLoadByte = new byte[WritePublicInfoRegCount * 2];
                string idStr = "";
                if (_PublicInfoList[0].SelectedID == 1)
                {
                    idStr = "0xFEDCCDEF";
                }
                else
                {
                    idStr = "0x00000000";
                }
                // The 32-bit ID is reversed, so GetBytes on a little-endian host yields its bytes
                // high to low. That is the order HandleRqtPublicDatas reads them in.
                uint uintVal = uint.Parse(idStr.Substring(2), System.Globalization.NumberStyles.HexNumber);
                byte[] uIntStr = BitConverter.GetBytes(ReverseDWORD(uintVal));

                Array.Copy(uIntStr, 0, dataLoadByte, 0, uIntStr.Length);

                // The serial text is left-padded to 12 characters and split into three hex groups.
                // Longer text uses only its first 12 characters. A non-hex character throws
                // FormatException, which the catch below handles.
                string serial = _PublicInfoList[1].Values.Substring(0).PadLeft(12, '0');
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(serial.Substring(0, 4), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 4, 2);
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(serial.Substring(4, 4), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 6, 2);
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(serial.Substring(8, 4), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 8, 2);

                int byteIndex = 0;
                for (int i = 2; i < _PublicInfoList.Count; i++)
                {
                    byte[] temp = new byte[2];
                    // Entry i goes to byte 6 + 2i, so entry 2 lands at 10 and entry 19 at 44, the
                    // last word of the buffer. A list with more than 20 entries would run past the
                    // buffer and throw.
                    int index = 8 + (2 * i) - 2;
                    byteIndex++;
                    // "Tb" entries send their text as a decimal number. "Cb" and "CbR" entries
                    // send the selected index. An empty text, or another data type, sends 0.
                    if (_PublicInfoList[i].DataType == "Tb")
                    {
                        if (!string.IsNullOrEmpty(_PublicInfoList[i].Values))
                        {
                            // Text above 65535 or non-numeric text throws in Convert.ToUInt16. The
                            // catch then reports E_UNKNOWN and ends write-all.
                            temp = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].Values)));
                        }
                    }
                    else if (_PublicInfoList[i].DataType == "Cb" || _PublicInfoList[i].DataType == "CbR")
                    {
                        temp = BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_PublicInfoList[i].SelectedID)));
                    }
                    Array.Copy(temp, 0, dataLoadByte, index, 2);
                }

                // The frame is 01 10 00 01 00 17 2E, then the 46 data bytes, then the CRC.
                byte[] datas = EncodingModbusWriteDatas(PublicInfoStartAddr, WritePublicInfoRegCount, dataLoadByte);

                _FuncCode = (byte)PAFunctionCodeList.WriteDevPublicInfoFunode;
                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevPublicInfoFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                // Nothing was sent, so no reply will report the failure or wake a running
                // write-all.
                EndWriteAllBeforeSend();
                _StateInfoleCallback((byte)PAFunctionCodeList.WriteDevPublicInfoFunode, _StatusCode, _CommSerial.PortName);
            }
        }

        /// <summary>
        /// 循环写入模拟量输入勾选信息到设备
        /// </summary>
        /// <returns></returns>
        private void WriteAIIsChecked()
        {
            try
            {
                // Writes register 0x0018 alone: 1 when entry 0 is checked, 0 otherwise. The frame
                // is 01 10 00 18 00 01 02 00 01 plus the CRC. Its acknowledgement makes
                // DecodingModbusDatas send the analog input table. A failure here is only logged.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_AnalogInputInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x0018, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevAIIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevAIIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteAOIsChecked()
        {
            try
            {
                // Writes register 0x0019 for the analog output flag. Its reply sends the analog
                // output table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_AnalogOutputInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x0019, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevAOIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevAOIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteDIIsChecked()
        {
            try
            {
                // Writes register 0x001A for the digital input flag. Its reply sends the digital
                // input table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_DigitalInputInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001A, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevDIIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevDIIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteDOIsChecked()
        {
            try
            {
                // Writes register 0x001B for the digital output flag. Its reply sends the digital
                // output table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_DigitalOutputInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001B, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevDOIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevDOIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteFLOATIsChecked()
        {
            try
            {
                // Writes register 0x001C for the Float flag. Its reply sends the Float table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_FloatDatasInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001C, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevFLOATIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevFLOATIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteUNSIGN32IsChecked()
        {
            try
            {
                // Writes register 0x001D for the UNSIGN32 flag. Its reply sends the UNSIGN32
                // table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_USIGN32DatasInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001D, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN32IsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN32IsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteUNSIGN16IsChecked()
        {
            try
            {
                // Writes register 0x001E for the UNSIGN16 flag. Its reply sends the UNSIGN16
                // table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_USIGN16DatasInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001E, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN16IsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN16IsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteUNSIGN8IsChecked()
        {
            try
            {
                // Writes register 0x001F for the UNSIGN8 flag. Its reply sends the UNSIGN8 table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_USIGN8DatasInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x001F, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN8IsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN8IsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteOCTETIsChecked()
        {
            try
            {
                // Writes register 0x0020 for the Octet flag, the last of the nine. Its reply sends
                // the Octet table.
                byte[] dataLoadByte = null;
                byte[] datas = null;
                UInt16 isChecked = 0;
                if (_OctetInfoList[0].IsChecked)
                {
                    isChecked = 0x01;
                }
                else
                {
                    isChecked = 0x00;
                }
                dataLoadByte = new byte[2];
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isChecked)), 0, dataLoadByte, 0, 2);
                datas = EncodingModbusWriteDatas(0x0020, 0x01, dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevOCTETIsCheckedFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevOCTETIsCheckedFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        private void WriteExclusiveParams()
        {
            try
            {
                // Builds 48 registers (96 bytes) written from 4000. That is one fewer than the
                // exclusive read covers, so register 4048 is not written here.
                byte[] dataLoadByte = new byte[(PAExclusiveRegCount - 1)*2];

                // 厂商ID
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_ExclusiveParamsInfoList.ManufacturerID.PadLeft(4, '0'), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 0, 2);
                // 设备ID
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_ExclusiveParamsInfoList.DevID.PadLeft(4, '0'), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 2, 2);
                // All three IDs are hex text left-padded to four digits. More than four hex digits
                // overflow UInt16, and the catch then reports E_UNKNOWN.
                Array.Copy(BitConverter.GetBytes(ReverseBytes(UInt16.Parse(_ExclusiveParamsInfoList.Profile.PadLeft(4, '0'), System.Globalization.NumberStyles.HexNumber))), 0, dataLoadByte, 4, 2);

                byte[] tempDevType = new byte[16];
                // Each pair of characters is encoded, swapped and stored at its own offset, the
                // inverse of the read side. For an odd length, the last pair is the final
                // character plus a '0' pad, and zeroing the byte at Length − 1 turns that pad into
                // NUL. Example: "ABC" stores 42 41 00 43, which reads back as "ABC". Text longer
                // than the field throws in Array.Copy.
                for (int i = 0; i < _ExclusiveParamsInfoList.DevType.Length; i += 2)
                {
                    Array.Copy(Encoding.Default.GetBytes(_ExclusiveParamsInfoList.DevType.PadRight(16,'0').Substring(i, 2)).Reverse().ToArray(), 0, tempDevType, i, 2);
                }
                if (_ExclusiveParamsInfoList.DevType.Length % 2 == 1)
                {
                    tempDevType[_ExclusiveParamsInfoList.DevType.Length - 1] = 0x0000;
                }
                // 设备类型
                Array.Copy(tempDevType, 0, dataLoadByte, 6, 16);

                // 序列号
                byte[] tempDevSN = new byte[16];
                // Same scheme for the 16-byte serial number, which goes to offset 22.
                for (int i = 0; i < _ExclusiveParamsInfoList.DevSN.Length; i += 2)
                {
                    Array.Copy(Encoding.Default.GetBytes(_ExclusiveParamsInfoList.DevSN.PadRight(16, '0').Substring(i, 2)).Reverse().ToArray(), 0, tempDevSN, i, 2);

                }
                if (_ExclusiveParamsInfoList.DevSN.Length % 2 == 1)
                {
                    tempDevSN[_ExclusiveParamsInfoList.DevSN.Length - 1] = 0x0000;
                }
                // 序列号
                Array.Copy(tempDevSN, 0, dataLoadByte, 22, 16);

                // 设备认证
                byte[] tempDeviceAuthentication = new byte[32];
                // Same scheme for the 32-byte authentication text, which goes to offset 38.
                for (int i = 0; i < _ExclusiveParamsInfoList.DeviceAuthentication.Length; i += 2)
                {
                    Array.Copy(Encoding.Default.GetBytes(_ExclusiveParamsInfoList.DeviceAuthentication.PadRight(32, '0').Substring(i, 2)).Reverse().ToArray(), 0, tempDeviceAuthentication, i, 2);

                }
                if (_ExclusiveParamsInfoList.DeviceAuthentication.Length % 2 == 1)
                {
                    tempDeviceAuthentication[_ExclusiveParamsInfoList.DeviceAuthentication.Length - 1] = 0x0000;
                }
                //设备认证
                Array.Copy(tempDeviceAuthentication, 0, dataLoadByte, 38, 32);
                // 安装时间
                byte[] tempInstallationTime = new byte[16];
                // Same scheme for the 16-byte installation time, which goes to offset 70.
                for (int i = 0; i < _ExclusiveParamsInfoList.InstallationTime.Length; i += 2)
                {
                    Array.Copy(Encoding.Default.GetBytes(_ExclusiveParamsInfoList.InstallationTime.PadRight(16, '0').Substring(i, 2)).Reverse().ToArray(), 0, tempInstallationTime, i, 2);

                }
                if (_ExclusiveParamsInfoList.InstallationTime.Length % 2 == 1)
                {
                    tempInstallationTime[_ExclusiveParamsInfoList.InstallationTime.Length - 1] = 0x0000;
                }
                Array.Copy(tempInstallationTime, 0, dataLoadByte, 70, 16);

                // 使能
                UInt16 isEnabled = 0;
                // The enable word is sent as 1 or 0. The read side treats only 1 as enabled.
                if (_ExclusiveParamsInfoList.IsEnabled)
                {
                    isEnabled = 0x01;
                }
                else
                {
                    isEnabled = 0x00;
                }
                Array.Copy(BitConverter.GetBytes(ReverseBytes(isEnabled)), 0, dataLoadByte, 86, 2);

                // 第一次上电
                Array.Copy(BitConverter.GetBytes(ReverseBytes(0x0000)), 0, dataLoadByte, 88, 2);

                //数据类型
                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_ExclusiveParamsInfoList.SelectedDataTypeID)), 0, dataLoadByte, 90, 2);

                // 地址
                Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_ExclusiveParamsInfoList.Addr))), 0, dataLoadByte, 92, 2);

                // 功能码
                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_ExclusiveParamsInfoList.SelectedFunCodeID)), 0, dataLoadByte, 94, 2);

                // 组合报文
                byte[] datas = EncodingModbusWriteDatas(PAManufatureStartAddr, (UInt16)(PAExclusiveRegCount - 1), dataLoadByte);
                // The frame is 01 10 0F A0 00 30 60, then the 96 data bytes, then the CRC. Its
                // reply refreshes the overview IDs in DecodingModbusDatas.
                _FuncCode = (byte)PAFunctionCodeList.WriteDevExclusiveFunode;
                Thread.Sleep(100);
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevExclusiveFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                _StateInfoleCallback((byte)PAFunctionCodeList.WriteDevExclusiveFunode, _StatusCode, _CommSerial.PortName);
            }
        }

        /// <summary>
        /// 编码写请求报文格式
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="regCount"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] EncodingModbusWriteDatas(UInt16 startAddr, UInt16 regCount, byte[] datas)
        {
            // The frame is seven header bytes, the data and two CRC bytes, which is why its length
            // is datas.Length + 9. The data length is not checked against regCount; every caller
            // here passes regCount × 2 bytes.
            byte[] packet = new byte[datas.Length + 9];
            byte[] dataloadpacket = new byte[datas.Length + 7];
            try
            {
                // 设备数据封包准备
                dataloadpacket[0] = Address;
                dataloadpacket[1] = WriteFunctionCode;
                dataloadpacket[2] = (byte)(startAddr >> 8);
                dataloadpacket[3] = (byte)(startAddr & 0xFF);
                dataloadpacket[4] = (byte)(regCount >> 8);
                dataloadpacket[5] = (byte)(regCount & 0xFF);
                // The byte-count field is regCount × 2 cut to one byte, so it matches the data
                // only up to 127 registers.
                dataloadpacket[6] = (byte)(regCount * 2);

                // 载入数据
                for (int i = 0; i < datas.Length; i++)
                {
                    dataloadpacket[7 + i] = datas[i];
                }

                // 计算CRC
                byte[] crc = CRC16.CRC16Calculate(dataloadpacket);  // 载入计算CRC

                // 载入设备数据包
                Array.Copy(dataloadpacket, 0, packet, 0, dataloadpacket.Length);

                // 载入CRC
                Array.Copy(crc, 0, packet, packet.Length - 2, 2);
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return packet;
            }
            return packet;
        }

        /// <summary>
        /// 循环写入模拟输入配置信息到设备
        /// </summary>
        /// <returns></returns>
        private void WriteAnalogInputInfo()
        {
            try
            {
                // Reached from the analog input flag's reply and from a timeout resend. The entry
                // count is public entry 2. A count of zero sends nothing, wakes write-all, and
                // reports code 0 for this table.
                UInt16 readCount = (UInt16)_PublicInfoList[2].SelectedID;  //报文数量

                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevAIDatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                // Entry 0's flag chooses between copying entry 0 into every slot and sending each
                // entry as it stands.
                bool isChecked = _AnalogInputInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                // 组织数据
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogInputInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogInputInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        
                        // An empty address leaves that word as zeros, because the buffer starts
                        // zeroed.
                        if (!string.IsNullOrEmpty(_AnalogInputInfoList[0].Address))
                        {
                            // In checked mode the address steps per entry: by 1 for data formats 5
                            // to 8 and 13 to 16, and by 2 otherwise. Example: address "100" and
                            // three entries give 100, 101, 102 for format 6, and 100, 102, 104 for
                            // format 2. The sum wraps on the UInt16 cast, so 65535 + 2 becomes 1.
                            if (((_AnalogInputInfoList[0].SelectDataFormatID >= 5) && (_AnalogInputInfoList[0].SelectDataFormatID <= 8)) 
                            || ((_AnalogInputInfoList[0].SelectDataFormatID >= 13) && (_AnalogInputInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_AnalogInputInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_AnalogInputInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        // Only the read code is sent, in the low nibble; the write code is passed
                        // as 0.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_AnalogInputInfoList[0].SelectReadFunCodeID, 0))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogInputInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogInputInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_AnalogInputInfoList[index].Address))
                        {
                            // Unchecked mode sends each entry's own address. Text that is not a
                            // number up to 65535 throws and lands in the catch.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_AnalogInputInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_AnalogInputInfoList[index].SelectReadFunCodeID, 0))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                // Sends entries × 4 registers: three entries give 12 registers and 24 data bytes
                // from register 5000.
                datas = EncodingModbusWriteDatas(AnalogInputStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevAIDatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevAIDatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteAIDataError"]);

                WriteExceptionLog(se);
                // Nothing was sent, so no reply will wake a running write-all: the failure status
                // ends it here, and the flag reply that called this method reports that status.
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入模拟输出配置信息到设备
        /// </summary>
        /// <returns></returns>
        private void WriteAnalogOutputInfo()
        {
            try
            {
                // Same as the analog input writer, with the count from public entry 3 and the
                // block at 6000.
                UInt16 readCount = (UInt16)_PublicInfoList[3].SelectedID;  //报文数量

                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevAODatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _AnalogOutputInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                // 组织数据
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogOutputInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogOutputInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        
                        if (!string.IsNullOrEmpty(_AnalogOutputInfoList[0].Address))
                        {
                            if (((_AnalogOutputInfoList[0].SelectDataFormatID >= 5) && (_AnalogOutputInfoList[0].SelectDataFormatID <= 8))
                            || ((_AnalogOutputInfoList[0].SelectDataFormatID >= 13) && (_AnalogOutputInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_AnalogOutputInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_AnalogOutputInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        // Only the write code is sent, in the high nibble: EncodeFunCode(0, 3)
                        // gives 0x30.
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _AnalogOutputInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogOutputInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_AnalogOutputInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_AnalogOutputInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_AnalogOutputInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _AnalogOutputInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(AnalogOutputStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevAODatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevAODatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteAODataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入输入开关量配置信息到设备
        /// </summary>
        /// <returns></returns>
        private void WriteDigitalInputInfo()
        {
            try
            {
                // Count from public entry 4. In checked mode the address steps by 1 per entry
                // whatever the data format, and only the read code is sent.
                UInt16 readCount = (UInt16)_PublicInfoList[4].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevDIDatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _DigitalInputInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];

                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalInputInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalInputInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_DigitalInputInfoList[0].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_DigitalInputInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_DigitalInputInfoList[0].SelectReadFunCodeID, 0))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalInputInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalInputInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_DigitalInputInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_DigitalInputInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_DigitalInputInfoList[index].SelectReadFunCodeID, 0))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(DigitalInputStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevDIDatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevDIDatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteDIDataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入输出开关量配置信息到设备
        /// </summary>
        /// <returns></returns>
        private void WriteDigitalOutputInfo()
        {
            try
            {
                // Count from public entry 5. In checked mode the address steps by 1 per entry, and
                // only the write code is sent.
                UInt16 readCount = (UInt16)_PublicInfoList[5].SelectedID;  //报文数量

                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevDODatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _DigitalOutputInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                // 组织数据
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalOutputInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalOutputInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        
                        if (!string.IsNullOrEmpty(_DigitalOutputInfoList[0].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_DigitalOutputInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _DigitalOutputInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalOutputInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_DigitalOutputInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_DigitalOutputInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_DigitalOutputInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(0, _DigitalOutputInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(DigitalOutputStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevDODatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevDODatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteDODataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入Float数据到设备
        /// </summary>
        /// <returns></returns>
        private void WriteFloatDatasInfo()
        {
            try
            {
                // Count from public entry 6. The address step follows the analog writers, and both
                // codes are packed: EncodeFunCode(1, 3) gives 0x31.
                UInt16 readCount = (UInt16)_PublicInfoList[6].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevFloatDatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _FloatDatasInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_FloatDatasInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_FloatDatasInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_FloatDatasInfoList[0].Address))
                        {
                            if (((_FloatDatasInfoList[0].SelectDataFormatID >= 5) && (_FloatDatasInfoList[0].SelectDataFormatID <= 8))
                            || ((_FloatDatasInfoList[0].SelectDataFormatID >= 13) && (_FloatDatasInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_FloatDatasInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_FloatDatasInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_FloatDatasInfoList[0].SelectReadFunCodeID, _FloatDatasInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_FloatDatasInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_FloatDatasInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_FloatDatasInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_FloatDatasInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_FloatDatasInfoList[index].SelectReadFunCodeID, _FloatDatasInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(FloatDatasStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevFloatDatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevFloatDatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteFloatDataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入USIGN32数据到设备
        /// </summary>
        /// <returns></returns>
        private void WriteUSIGN32DatasInfo()
        {
            try
            {
                // Count from public entry 7, block at 10000. The address step and the code packing
                // match the Float writer.
                UInt16 readCount = (UInt16)_PublicInfoList[7].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevUNSIGN32DatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _USIGN32DatasInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN32DatasInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN32DatasInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_USIGN32DatasInfoList[0].Address))
                        {
                            if (((_USIGN32DatasInfoList[0].SelectDataFormatID >= 5) && (_USIGN32DatasInfoList[0].SelectDataFormatID <= 8))
                            || ((_USIGN32DatasInfoList[0].SelectDataFormatID >= 13) && (_USIGN32DatasInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN32DatasInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN32DatasInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN32DatasInfoList[0].SelectReadFunCodeID, _USIGN32DatasInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN32DatasInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN32DatasInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_USIGN32DatasInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN32DatasInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN32DatasInfoList[index].SelectReadFunCodeID, _USIGN32DatasInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(USIGN32DatasStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN32DatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN32DatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN32DataError"]);
                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入USIGN16数据到设备
        /// </summary>
        /// <returns></returns>
        private void WriteUSIGN16DatasInfo()
        {
            try
            {
                // Count from public entry 8, block at 11000. The address step and the code packing
                // match the Float writer.
                UInt16 readCount = (UInt16)_PublicInfoList[8].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevUNSIGN16DatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _USIGN16DatasInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];

                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN16DatasInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN16DatasInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_USIGN16DatasInfoList[0].Address))
                        {
                            if (((_USIGN16DatasInfoList[0].SelectDataFormatID >= 5) && (_USIGN16DatasInfoList[0].SelectDataFormatID <= 8))
                            || ((_USIGN16DatasInfoList[0].SelectDataFormatID >= 13) && (_USIGN16DatasInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN16DatasInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN16DatasInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN16DatasInfoList[0].SelectReadFunCodeID, _USIGN16DatasInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN16DatasInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN16DatasInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_USIGN16DatasInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN16DatasInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN16DatasInfoList[index].SelectReadFunCodeID, _USIGN16DatasInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(USIGN16DatasStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN16DatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN16DatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN16DataError"]);
                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入UNSING8数据到设备
        /// </summary>
        /// <returns></returns>
        private void WriteUSIGN8DatasInfo()
        {
            try
            {
                // Count from public entry 9, block at 12000. The address step and the code packing
                // match the Float writer.
                UInt16 readCount = (UInt16)_PublicInfoList[9].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevUNSIGN8DatasFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _USIGN8DatasInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];
                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN8DatasInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN8DatasInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_USIGN8DatasInfoList[0].Address))
                        {
                            if (((_USIGN8DatasInfoList[0].SelectDataFormatID >= 5) && (_USIGN8DatasInfoList[0].SelectDataFormatID <= 8))
                            || ((_USIGN8DatasInfoList[0].SelectDataFormatID >= 13) && (_USIGN8DatasInfoList[0].SelectDataFormatID <= 16)))
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN8DatasInfoList[0].Address) + index))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_USIGN8DatasInfoList[0].Address) + (index * 2)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                            }
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN8DatasInfoList[0].SelectReadFunCodeID, _USIGN8DatasInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN8DatasInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_USIGN8DatasInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_USIGN8DatasInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_USIGN8DatasInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_USIGN8DatasInfoList[index].SelectReadFunCodeID, _USIGN8DatasInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                datas = EncodingModbusWriteDatas(USIGN8DatasStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevUNSIGN8DatasFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevUNSIGN8DatasFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteUNSIGN8DataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 循环写入Octet数据到设备
        /// </summary>
        /// <returns></returns>
        private void WriteOctetInfo()
        {
            try
            {
                // Count from public entry 10, block at 13000. A zero count wakes write-all and
                // reports code 0 without sending.
                UInt16 readCount = (UInt16)_PublicInfoList[10].SelectedID;  //报文数量

                // 可能为0长度
                if (0 == readCount)
                {
                    if (_WriteAllFlagStart)
                    {
                        m_WriteAllThreadPause.Set();
                    }
                    _StateInfoleCallback((int)PAFunctionCodeList.WriteDevOctetFunode, 0, _CommSerial.PortName);
                    return;
                }

                byte[] dataLoadByte = null;
                byte[] datas = null;
                bool isChecked = _OctetInfoList[0].IsChecked;
                dataLoadByte = new byte[readCount * 8];

                for (int index = 0; index < readCount; index++)
                {
                    if (isChecked)
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_OctetInfoList[0].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_OctetInfoList[0].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式

                        if (!string.IsNullOrEmpty(_OctetInfoList[0].Address))
                        {
                            // Checked Octet entries step the address by 16 whatever the format:
                            // "200" gives 200, 216, 232.
                            Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)(Convert.ToUInt16(_OctetInfoList[0].Address) + (index * 16)))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_OctetInfoList[0].SelectReadFunCodeID, _OctetInfoList[0].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                    else
                    {
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_OctetInfoList[index].SelectModeIndex)), 0, dataLoadByte, 0 + index * 8, 2);    // 模式
                        Array.Copy(BitConverter.GetBytes(ReverseBytes((UInt16)_OctetInfoList[index].SelectDataFormatID)), 0, dataLoadByte, 2 + index * 8, 2);    // 数据格式
                        if (!string.IsNullOrEmpty(_OctetInfoList[index].Address))
                        {
                            Array.Copy(BitConverter.GetBytes(ReverseBytes(Convert.ToUInt16(_OctetInfoList[index].Address))), 0, dataLoadByte, 4 + index * 8, 2);    // 地址
                        }
                        Array.Copy(BitConverter.GetBytes(ReverseBytes(EncodeFunCode(_OctetInfoList[index].SelectReadFunCodeID, _OctetInfoList[index].SelectWriteFunCodeID))), 0, dataLoadByte, 6 + index * 8, 2);     // 功能码
                    }
                }

                // Sends entries × 4 registers from 13000. This reply is the last table write in a
                // write-all run.
                datas = EncodingModbusWriteDatas(OctetStartAddr, (UInt16)(readCount * 4), dataLoadByte);
                Thread.Sleep(100);
                _FuncCode = (byte)PAFunctionCodeList.WriteDevOctetFunode;
                _CommSerial.SendSerialDatas(datas, (int)PAFunctionCodeList.WriteDevOctetFunode);
                StartTimer();
            }
            catch (SystemException se)
            {
                MessageBox.Show(App.Source.LangText["Msg_WriteOctetDataError"]);

                WriteExceptionLog(se);
                EndWriteAllBeforeSend();
                return;
            }
            return;
        }

        /// <summary>
        /// 挂载功能码
        /// </summary>
        /// <returns></returns>
        private UInt16 EncodeFunCode(int readFunCode, int writeFunCode)
        {
            UInt16 funCode = 0;
            try
            {
                // If both codes are -1 the result is 0. Otherwise the write code goes in the high
                // nibble and the read code in the low one, so EncodeFunCode(1, 3) = 0x31, the
                // inverse of FunCodeDecode. Both codes are masked to 4 bits.
                if ((-1 != readFunCode) || (-1 != writeFunCode))
                {
                    if (-1 == readFunCode)
                    {
                        // Only the write code is given, so it goes in bits 4 to 7:
                        // EncodeFunCode(-1, 2) gives 0x20.
                        funCode = (UInt16)((writeFunCode & 0x0F) << 4);
                    }
                    else if (-1 == writeFunCode)
                    {
                        funCode = (byte)(readFunCode & 0x0F);
                    }
                    else
                    {
                        // With both codes given, the write code goes in bits 4 to 7 and the read
                        // code in bits 0 to 3. 0 counts as a code, so EncodeFunCode(0, 3) gives
                        // 0x30.
                        funCode = (UInt16)((writeFunCode & 0x0F) << 4);
                        funCode += (byte)(readFunCode & 0x0F);
                    }
                }
                
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
            return funCode;
        }

        /// <summary>
        /// 开启超时计时器
        /// </summary>
        public void StartTimer()
        {
            try
            {
                // Setting Enabled and calling Start have the same effect. Every send calls this
                // after setting _FuncCode.
                if (null != _TimeOutTimer)
                {
                    _TimeOutTimer.Enabled = true;
                    _TimeOutTimer.Start();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 关闭超时计时器
        /// </summary>
        public void StopTimer()
        {
            try
            {
                // Called for every non-null reply, so any reply ends the wait, whichever request
                // it answers.
                if (null != _TimeOutTimer)
                {
                    _TimeOutTimer.Stop();
                    _TimeOutTimer.Enabled = false;
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 计时器超时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Runs on a thread-pool thread, because the timer has no synchronizing object.
                // Each expiry counts one miss and then either gives up or resends.
                if (null != _TimeOutTimer)
                {
                    StopTimer();
                    _TimeOutCount++;
                    
                    // 如果连续三次超时
                    if (_TimeOutCount >= 3)
                    {
                        // On the third consecutive miss, the timeout is reported for _FuncCode,
                        // any running batch is ended, and the count restarts at 0. Example: a send
                        // at 0 s is resent near 1 s and 2 s, and the timeout is reported near 3 s,
                        // plus the 100 ms send delays.
                        _TimeOutCount = 0;
                        _StatusCode = (byte)return_Code._TimeOut;
                        _StateInfoleCallback(_FuncCode, (byte)return_Code._TimeOut, _CommSerial.PortName);

                        if (_ReadAllFlagStart)
                        {
                            _ReadIndex = _ReadFunctionsDelegate.Length;
                            m_ReadAllThreadPause.Set();
                        }
                        if (_WriteAllFlagStart)
                        {
                            _WriteIndex = _WriteAllDatasDelegate.Length;
                            m_WriteAllThreadPause.Set();
                        }

                        return;
                    }

                    // A resend calls the original method again, so the frame is rebuilt from
                    // current values and the timer is rearmed. A table write code resends only the
                    // table. A flag code resends the flag, whose reply sends the table again.
                    // Codes without a case are not resent.
                    switch (_FuncCode)
                    {
                        case (byte)PAFunctionCodeList.ReadDevSwitchFunode:
                            ReadSwitchInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevOnlineFunode://【在线读取】
                            RequestOnline();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevMftFunode://厂商
                            ReadDeviceInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevPublicInfoFunode://公共
                            ReadPublicInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevAIDatasFunode://模拟量输入
                            ReadAnalogInputInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevAODatasFunode://模拟量输出
                            ReadAnalogOutputInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevDIDatasFunode: //开关量输入
                            ReadDigitalInputInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevDODatasFunode: //开关量输出
                            ReadDigitalOutputInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevFloatDatasFunode://浮点型
                            ReadFloatDatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevUNSIGN32DatasFunode://32位无符号整型
                            ReadUSIGN32DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevUNSIGN16DatasFunode://16位无符号整型
                            ReadUSIGN16DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevUNSIGN8DatasFunode://8位无符号整型
                            ReadUSIGN8DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevOctetFunode://Octet
                            ReadOctetInfo();
                            break;
                        case (byte)PAFunctionCodeList.ReadDevExclusiveFunode: //自定义参数
                            ReadExclusiveInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevPublicInfoFunode:
                            WritePublicInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevAIDatasFunode:
                            WriteAnalogInputInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevAODatasFunode:
                            WriteAnalogOutputInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevDIDatasFunode:
                            WriteDigitalInputInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevDODatasFunode:
                            WriteDigitalOutputInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevFloatDatasFunode:
                            WriteFloatDatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN32DatasFunode:
                            WriteUSIGN32DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN16DatasFunode:
                            WriteUSIGN16DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN8DatasFunode:
                            WriteUSIGN8DatasInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevOctetFunode:
                            WriteOctetInfo();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevAIIsCheckedFunode:
                            WriteAIIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevAOIsCheckedFunode:
                            WriteAOIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevDIIsCheckedFunode:
                            WriteDIIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevDOIsCheckedFunode:
                            WriteDOIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevFLOATIsCheckedFunode:
                            WriteFLOATIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN32IsCheckedFunode:
                            WriteUNSIGN32IsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN16IsCheckedFunode:
                            WriteUNSIGN16IsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevUNSIGN8IsCheckedFunode:
                            WriteUNSIGN8IsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevOCTETIsCheckedFunode:
                            WriteOCTETIsChecked();
                            break;
                        case (byte)PAFunctionCodeList.WriteDevExclusiveFunode:
                            WriteExclusiveParams();
                            break;
                    }
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        /// <summary>
        /// 【在线请求】
        /// </summary>
        /// <returns></returns>
        public bool RequestOnline()
        {
            try
            {
                // Reads the single register at 0, without the 100 ms delay used elsewhere, and
                // arms the timer only if the send succeeds. Read-all does not include it, and its
                // reply wakes no batch.
                _FuncCode = (byte)PAFunctionCodeList.ReadDevOnlineFunode;
                byte[] packet = EncodingModbusReadDatas(0x0000, 0x0001);

                if (_CommSerial.SendSerialDatas(packet, _FuncCode))
                {
                    StartTimer();
                }
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 写设备信息
        /// </summary>
        /// <returns></returns>
        public void WriteDevInfo(PA_ExclusiveParamsViewModel datas)
        {
            try
            {
                // Later exclusive reads write into, and WriteExclusiveParams and the exclusive
                // write reply read from, whatever object is stored here.
                _ExclusiveParamsInfoList = datas;
            }
            catch (SystemException se)
            {
                WriteExceptionLog(se);
            }
        }

        #region 数据解析及编码
        /// <summary>
        /// 高低字节转换
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static UInt16 ReverseBytes(UInt16 value)
        {
            // Swaps the two bytes: 0x1234 becomes 0x3412. Used with BitConverter on a
            // little-endian host, it converts between Modbus big-endian words and native values in
            // both directions.
            return (UInt16)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
        }

        /// <summary>
        /// 四字节顺序反转
        /// </summary>
        /// <param name="pDW"></param>
        /// <returns></returns>
        public uint ReverseDWORD(uint pDW)
        {
            // Reverses all four bytes: 0x12345678 becomes 0x78563412. GetBytes of the result on a
            // little-endian host then yields 12 34 56 78.
            byte[] b = BitConverter.GetBytes(pDW);
            byte temp = b[0];
            b[0] = b[3];
            b[3] = temp;
            temp = b[1];
            b[1] = b[2];
            b[2] = temp;
            return BitConverter.ToUInt32(b, 0);
        }

        /// <summary>
        /// CRC计算
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private byte[] CRCCalculate(byte[] datas)
        {
            // Uses the same CRC16 helper that EncodingModbusWriteDatas calls directly. The two
            // returned bytes are appended in the order they come.
            return CRC16.CRC16Calculate(datas);
        }

        /// <summary>
        /// CRC校验
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private bool CRCCheckResult(byte[] datas)
        {
            // Checks the whole received frame, CRC trailer included. A false result sends
            // DecodingModbusDatas down its CRC-error path.
            return CRC16.CRCCheckResult(datas);
        }
        #endregion
    }
}
