/*
 * Drives a serial Modbus RTU link to a gateway: it sends an online handshake, learns which field
 * protocol the device reports, and then forwards page and bulk read/write requests to the matching
 * protocol handler. The constructor wraps the named port and registers RcvDatasHandleFunc for
 * replies. A caller opens the port, sets the online callback and calls RequestOnline, which sends
 * a one-register read and starts a one-second timer. A reply passes from RcvDatasHandleFunc
 * through DecodingModbusDatas to HandleRqtOnlineDatas, and a missing reply is retried by
 * timer_Elapsed; both paths report through the callback as function code, status and port name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Modbus_Gateway_Tools.Data;
namespace Modbus_Gateway_Tools.Models
{
    public class ModbusModel
    {
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("ModbusModel");
        /// <summary>
        /// Invoked without a null check on replies and on the third timeout, so
        /// SetOnlineCallbackFunc must run before RequestOnline; otherwise the resulting exception
        /// is caught and logged instead of reported.
        /// </summary>
        protected OnlineCallback _OnlineCallback;

        public SerialPortModel _CommSerial;
        private byte _StatusCode;
        public DeviceInfo _DevInfo { get; set; }
        public bool _AllReadFlag;

        /// <summary>
        /// Every frame goes to slave address 1; 0x03 is the Modbus read-holding-registers code and
        /// 0x10 is write-multiple-registers.
        /// </summary>
        private static byte Address = 0x01;
        private static byte ReadFunctionCode = 0x03;
        private static byte WriteFunctionCode = 0x10;

        /// <summary>
        /// Set from the handshake reply and read by every dispatch method to pick a handler; until
        /// a handshake reply is decoded it holds 0xFF.
        /// </summary>
        public int _ProtocolTypeCode = 0xFF;


        public object DataHandleModule;
        public FFH1 _FFH1DataHandle;
        public PA _PADataHandle;
        public HARTToModbus _HARTToModbusDataHandle;
        public DP _DPDataHandle;

        public bool IsOnline;
        private System.Timers.Timer _TimeOutTimer;
        /// <summary>
        /// Counts consecutive one-second periods without a usable reply; it is reset by a reply
        /// from Address or when the third timeout is reported.
        /// </summary>
        private byte _TimeOutCount;
        /// <summary>
        /// Function code of the outstanding request, reported back through the callback; only 0x00,
        /// the handshake, is resent on timeout.
        /// </summary>
        private byte _FuncCode;

        public ModbusModel(string portName, MyDataService myService)
        {
            try
            {
                _CommSerial = new SerialPortModel(portName);
                _CommSerial.SetRcvDatasHandleCallbackFunc(RcvDatasHandleFunc);

                _TimeOutTimer = new System.Timers.Timer();
                // One second per attempt; the timer stays disabled until StartTimer, and three
                // expiries make about three seconds before the device is reported offline.
                _TimeOutTimer.Interval = 1000;
                _TimeOutTimer.Enabled = false;

                _DevInfo = new DeviceInfo();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Returns the port wrapper's result, or false if opening throws a SystemException, which
        /// is logged.
        /// </summary>
        public bool OpenSeialPort()
        {
            bool ret = false;

            try
            {
                ret = _CommSerial.OpenSerialPort();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return ret;
            }

            return ret;
        }
        /// <summary>
        /// Only a successful close marks the device offline and drops the handler of the current
        /// protocol; _ProtocolTypeCode itself keeps its value.
        /// </summary>
        public bool CloseDevice()
        {
            bool ret = false;
            try
            {
                ret = _CommSerial.Close();
                if (ret)
                {
                    IsOnline = false;
                    switch (_ProtocolTypeCode)
                    {
                        case (int)Protocol.FF:
                            _FFH1DataHandle = null;
                            break;
                        case (int)Protocol.PA:
                            _PADataHandle = null;
                            break;
                        case (int)Protocol.G1003:
                            _HARTToModbusDataHandle = null;
                            break;
                        case (int)Protocol.DP:
                            _DPDataHandle = null;
                            break;
                    }
                    // Registers RcvDatasHandleFunc on the port again, the same callback the
                    // constructor set.
                    _CommSerial.SetRcvDatasHandleCallbackFunc(RcvDatasHandleFunc);
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Builds a report from the exception's message, data, stack trace and source and writes it
        /// under the port's name; any failure while logging is swallowed, so this method doesn't
        /// throw to its caller.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            try
            {
                string strInfo = "UnhandledException:\n";

                strInfo += "Message: \n" + ex.Message + "\n\n" +
                          "Data: \n" + ex.Data + "\n\n" +
                          "Call Stack: \n" + ex.StackTrace + "\n\n" +
                          "Source: \n" + ex.Source;
                m_LogToFile.Writelog(_CommSerial.PortName, string.Format("DevId:\t{0}\t{1}", _CommSerial.PortName, strInfo));

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// A null argument is ignored and the previously set callback is kept.
        /// </summary>
        public void SetOnlineCallbackFunc(OnlineCallback _OnlineCallback)
        {
            try
            {
                if (_OnlineCallback != null)
                {
                    this._OnlineCallback = _OnlineCallback;
                }
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }

        }

        /// <summary>
        /// The Enabled guard keeps timer_Elapsed from being subscribed twice; each subscription
        /// here is removed by StopTimer, so the two must stay paired or the handler would run more
        /// than once per tick.
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (_TimeOutTimer != null && !_TimeOutTimer.Enabled)
                {
                    _TimeOutTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    _TimeOutTimer.Start();
                }
            }
            catch (SystemException ex)
            {
                MessageBox.Show("请求上线启动定时器异常！！！！！！");
                WriteExceptionLog(ex);
            }
        }

        public void StopTimer()
        {
            try
            {
                if (_TimeOutTimer != null && _TimeOutTimer.Enabled)
                {
                    _TimeOutTimer.Enabled = false;
                    _TimeOutTimer.Stop();
                    // Removing a newly built delegate works because delegates with the same target
                    // and method compare equal.
                    _TimeOutTimer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                }
            }
            catch (SystemException ex)
            {
                MessageBox.Show("请求上线停止定时器异常！！！！！！");
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, and the Enabled check skips a tick arriving after
        /// StopTimer. Without a reply, the first tick sets the count to 1 and resends the
        /// handshake, the second sets it to 2 and resends, and the third reports status 6 and
        /// resets the count to 0; a request other than the handshake is not resent.
        /// </summary>
        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                if (_TimeOutTimer != null && _TimeOutTimer.Enabled)
                {
                    StopTimer();
                    _TimeOutCount++;
                    if (_TimeOutCount >= 3) //超时3次表示超时离线
                    {
                        _TimeOutCount = 0;
                        this._OnlineCallback(_FuncCode, 6, _CommSerial.PortName);
                        return;
                    }
                    if (_FuncCode == 0x00)
                    {
                        this.RequestOnline();
                    }


                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Builds an 8-byte read request: address, function code, big-endian start and count, then
        /// the two CRC bytes. For start 0x0000 and length 1 the first six bytes are 01 03 00 00 00
        /// 01. On an exception the partly filled array is returned.
        /// </summary>
        private byte[] EncodingModbusReadDatas(ushort startAddr, ushort length)
        {
            byte[] ret = new byte[8];
            byte[] tmp = new byte[6];
            try
            {
                tmp[0] = Address;
                tmp[1] = ReadFunctionCode;
                tmp[2] = (byte)(startAddr >> 8);
                tmp[3] = (byte)(startAddr & 0xFF);
                tmp[4] = (byte)(length >> 8);
                tmp[5] = (byte)(length & 0xFF);
                byte[] crc = CRCCalculate(tmp);

                for (int i = 0; i < 6; i++)
                {
                    ret[i] = tmp[i];
                }
                Array.Copy(crc, 0, ret, 6, 2);
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return ret;
            }

            return ret;
        }
        /// <summary>
        /// Marks the handshake as the outstanding request and reads one register from address 0;
        /// the timer starts only if the send succeeds, so a failed send produces no timeout report.
        /// Returns false only when an exception is caught.
        /// </summary>
        public bool RequestOnline()
        {
            try
            {
                _FuncCode = 0x00;
                byte[] ret = EncodingModbusReadDatas(0x0000, 0x0001);
                if (_CommSerial.SendSerialDatas(ret, 0))
                {
                    StartTimer();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Receive callback for the port. Null frames are logged and dropped; after the early
        /// checks the timer is stopped, frames from another slave address are ignored, and the
        /// timeout count is reset before the port state is examined.
        /// </summary>
        public void RcvDatasHandleFunc(byte funccode, byte[] rcvDatas, bool portState)
        {
            try
            {
                if (rcvDatas == null)
                {
                    m_LogToFile.Writelog("接收数组为空\t\n");
                    return;
                }
                if (rcvDatas.Length >= 8)
                {
                    return;
                }
                StopTimer();
                if (rcvDatas[0] != Address)
                {
                    return;
                }
                _TimeOutCount = 0;
                // A false portState means the link dropped: status 7 is reported with the incoming
                // function code and decoding is skipped.
                if (!portState) //端口掉线
                {
                    _StatusCode = 7;
                    MessageBox.Show(App.Source.LangText["Msg_SerialDisconnected"]);
                    this._OnlineCallback(funccode, _StatusCode, _CommSerial.PortName);
                    return;
                }
                DecodingModbusDatas(funccode, rcvDatas);
            }
            catch (SystemException ex)
            {
                MessageBox.Show("接收数据处理异常！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
                WriteExceptionLog(ex);
            }
        }

        //处理Modbus数据帧
        private bool DecodingModbusDatas(byte funcCode, byte[] datas)
        {
            try
            {

                // A failed CRC records status 5 and returns without calling the callback.
                if (datas.Length <= 0)
                    return false;
                //CRC16对数据帧进行校验
                if (!CRCCheckResult(datas))
                {
                    _StatusCode = 5;
                    return false;
                }
                //处理异常码
                if (((datas[1] & 0x80) == 0x80) || ((datas[1] & 0x90) == 0x90))
                {
                    _StatusCode = datas[2];
                    this._OnlineCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
                    return false;
                }
                _StatusCode = 0;
                ushort length = 0;
                byte[] content = new byte[1];
                //读取或写入数据
                if (funcCode < 12)
                {
                    length = datas[2]; //数据域中读到的字节数
                    content = new byte[length];
                    Array.Copy(datas, 3, content, 0, length);
                }
                //处理握手上线数据
                if (funcCode == 0x00)
                {
                    if (!HandleRqtOnlineDatas(content))
                    {
                        this._OnlineCallback(_FuncCode, 8, _CommSerial.PortName);
                        return false;
                    }
                }
                // Success reaches the callback with status 0.
                this._OnlineCallback(_FuncCode, _StatusCode, _CommSerial.PortName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("拆包数据处理异常！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }

        //处理握手上线数据，获取设备制造商
        private bool HandleRqtOnlineDatas(byte[] datas)
        {
            try
            {
                // The first two payload bytes are a big-endian protocol number; BitConverter reads
                // them in machine order, little-endian on most PCs, and ReverseBytes swaps them,
                // so {0x00, 0x02} gives 0x0200 and then 2.
                int protocolEnum = ReverseBytes(BitConverter.ToUInt16(datas, 0));
                Protocol protocol = (Protocol)protocolEnum;
                _ProtocolTypeCode = protocolEnum;
                // Only the handler for the reported protocol is created, sharing this serial port,
                // and IsOnline is set; any other code returns false without creating a handler,
                // though _ProtocolTypeCode already holds the new value.
                switch (_ProtocolTypeCode)
                {
                    case (int)Protocol.FF:
                        _FFH1DataHandle = new FFH1(_CommSerial);
                        IsOnline = true;
                        break;
                    case (int)Protocol.PA:
                        _PADataHandle = new PA(_CommSerial);
                        IsOnline = true;
                        break;
                    case (int)Protocol.G1003:
                        _HARTToModbusDataHandle = new HARTToModbus(_CommSerial);
                        IsOnline = true;
                        break;
                    case (int)Protocol.DP:
                        _DPDataHandle = new DP(_CommSerial);
                        IsOnline = true;
                        break;
                    default:
                        return false;

                }
                // ProtocolType holds the enum member's name.
                _DevInfo.ProtocolType = protocol.ToString();
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Forwards to the handler chosen at handshake; when _ProtocolTypeCode matches none of the
        /// four cases nothing is called. GetAllDeviceDatas and SetAllDeviceDatas use the same
        /// dispatch.
        /// </summary>
        public void SetCurrentPageDatas(int index)
        {
            try
            {
                switch (_ProtocolTypeCode)
                {
                    case (int)Protocol.FF:
                        _FFH1DataHandle.SetCurrentPageDatas(index);
                        break;
                    case (int)Protocol.PA:
                        _PADataHandle.SetCurrentPageDatas(index);
                        break;
                    case (int)Protocol.G1003:
                        _HARTToModbusDataHandle.SetCurrentPageDatas(index);
                        break;
                    case (int)Protocol.DP:
                        _DPDataHandle.SetCurrentPageDatas(index);
                        break;
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        public bool GetAllDeviceDatas()
        {
            try
            {
                switch (_ProtocolTypeCode)
                {
                    case (int)Protocol.FF:
                        _FFH1DataHandle.GetAllDeviceDatas();
                        break;
                    case (int)Protocol.PA:
                        _PADataHandle.GetAllDeviceDatas();
                        break;
                    case (int)Protocol.G1003:
                        _HARTToModbusDataHandle.GetAllDeviceDatas();
                        break;
                    case (int)Protocol.DP:
                        _DPDataHandle.GetAllDeviceDatas();
                        break;
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }

            return false;
        }

        public bool SetAllDeviceDatas()
        {
            try
            {
                switch (_ProtocolTypeCode)
                {
                    case (int)Protocol.FF:
                        _FFH1DataHandle.SetAllDeviceDatas();
                        break;
                    case (int)Protocol.PA:
                        _PADataHandle.SetAllDeviceDatas();
                        break;
                    case (int)Protocol.G1003:
                        _HARTToModbusDataHandle.SetAllDeviceDatas();
                        break;
                    case (int)Protocol.DP:
                        _DPDataHandle.SetAllDeviceDatas();
                        break;
                }
            }
            catch (SystemException ex)
            {

                MessageBox.Show("启动发送线程异常！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
                WriteExceptionLog(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Swaps the two bytes of a 16-bit value, e.g. 0x1234 becomes 0x3412.
        /// </summary>
        public static UInt16 ReverseBytes(UInt16 value)
        {
            return (UInt16)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
        }
        /// <summary>
        /// Reverses all four bytes, e.g. 0x11223344 becomes 0x44332211; since GetBytes and ToUInt32
        /// use the same byte order, the result doesn't depend on machine endianness.
        /// </summary>
        public UInt32 ReverseDWORD(UInt32 pDW)
        {
            var bytes = BitConverter.GetBytes(pDW);
            var temp = bytes[0];
            bytes[0] = bytes[3];
            bytes[3] = temp;

            temp = bytes[1];
            bytes[1] = bytes[2];
            bytes[2] = temp;

            return BitConverter.ToUInt32(bytes, 0);
        }



        //编码Modbus数据帧
        private byte[] EncodingModbusWriteDatas(ushort startAddr, ushort regCount, byte[] datas)
        {
            byte[] ret = new byte[datas.Length + 9];
            byte[] tmp = new byte[datas.Length + 7];
            try
            {
                tmp[0] = Address;
                tmp[1] = WriteFunctionCode;
                tmp[2] = (byte)(startAddr >> 8);
                tmp[3] = (byte)(startAddr & 0xFF);
                tmp[4] = (byte)(regCount >> 8);
                tmp[5] = (byte)(regCount & 0xFF);
                // The byte count is regCount times two cast to a byte, so 200 registers give 400,
                // which wraps to 144.
                tmp[6] = (byte)(regCount * 2);
                for (int i = 0; i < datas.Length; i++)
                {
                    tmp[7 + i] = datas[i];
                }
                byte[] crc = CRC16.CRC16Calculate(tmp);
                Array.Copy(tmp, 0, ret, 0, tmp.Length);

                Array.Copy(crc, 0, ret, ret.Length - 2, 2);
            }
            catch (SystemException ex)
            {
                MessageBox.Show("接收数据处理异常！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！！");
                WriteExceptionLog(ex);
                return ret;
            }


            return ret;
        }
        public void GetMftInfo()
        {
        }

        //Modbus数据帧CRC计算
        private byte[] CRCCalculate(byte[] datas)
        {
            return CRC16.CRC16Calculate(datas);
        }

        /// <summary>
        /// Checks a whole received frame, trailing CRC bytes included.
        /// </summary>
        private bool CRCCheckResult(byte[] datas)
        {
            return CRC16.CRCCheckResult(datas);
        }
    }
}
