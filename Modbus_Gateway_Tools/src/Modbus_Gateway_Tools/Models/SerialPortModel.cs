/*
 * Drives one serial port for request/reply traffic. SendSerialDatas stores the function code,
 * clears the port buffers and writes the request. serialPort_DataReceived appends each arriving
 * chunk to RcvBuffer and restarts a 1 ms timer. timer_Elapsed counts ten ticks of silence and then
 * hands the gathered bytes and the stored function code to the registered callback. Failures reach
 * the same callback with null data and false. ReadCount, _TimeOutCount and _FuncCode are shared by
 * the sending thread, the port's receive thread and the timer thread. The expected order is:
 * construct, set the callback, open, then send.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;
using System.Windows;


namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// 串口通讯类
    /// </summary>
    public class SerialPortModel
    {
        #region Fields
        /// <summary>
        /// OpenSerialPort sets this only when it opens the port itself. Close and a send on a
        /// closed port clear it.
        /// </summary>
        public bool IsConnected { get; set; }

        private string _PortName;
        public string PortName
        {
            get { return _PortName; }
            set
            {
                _PortName = value;
            }
        }
        #region configura param
         // Written by the serial settings dialog and read by InitPort when a port is added.
         public static int _BaudRate = 19200;
         public static int _DataBits = 8;
         public static Parity _Parity = Parity.Even;
         public static StopBits _StopBits = StopBits.One;
         #endregion
         public State _State;
         /// <summary>
         /// Called with (function code, bytes or null, success). While it is null, completed
         /// replies stay in RcvBuffer and are never handed over.
         /// </summary>
         protected RcvDatasHandleCallback _RcvDatasHandleCallback;

         /// <summary>
         /// Each tick lowers _TimeOutCount, so the timer measures the silence after the last chunk
         /// rather than time since the send.
         /// </summary>
         private System.Timers.Timer aTimer;

         private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("SerialPortModel");
         #endregion
        #region 
        #region  公用方法



        /// <summary>
        /// Catches everything so that a logging failure inside a caller's catch block cannot throw
        /// again. ex.Data is joined through its ToString and is not enumerated.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            try
            {
                string txtBody = "UnhandledException:\n";
                txtBody += "Message: \n" + ex.Message + "\n\n";
                txtBody += "Data: \n" + ex.Data + "\n\n";
                txtBody += "Call Stack: \n" + ex.StackTrace + "\n\n";
                txtBody += "Source: \n" + ex.Source;
                m_LogToFile.Writelog(PortName, string.Format("{0}\t{1}", PortName, txtBody));
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region 串口通用方法

        SerialPort _Comm;

        private int ReadCount;
        private byte _FuncCode;
        private object obj = new object();
        /// <summary>
        /// Collects one reply across several DataReceived events, with ReadCount as its fill level.
        /// A chunk that would take it past 512 bytes makes Array.Copy throw. That exception is
        /// logged, the timer is not restarted, and the reply is not delivered.
        /// </summary>
        private byte[] RcvBuffer = new byte[512];

        System.Threading.Semaphore m_synSem = new System.Threading.Semaphore(0, 1);
        /// <summary>
        /// −1 means no countdown is running. Trace: DataReceived sets 10, ten ticks bring it to 0
        /// and the reply is handed over, the next tick makes it −1, and later ticks do nothing.
        /// </summary>
        private short _TimeOutCount = -1;

        private System.Threading.AutoResetEvent m_ReadDatasFinished = new System.Threading.AutoResetEvent(false);

        
        /// <summary>
        /// Creates neither a port nor a timer. StartTimer and StopTimer skip their work while
        /// aTimer is null.
        /// </summary>
        public SerialPortModel()
        {}
        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="portName"></param>
        public SerialPortModel(string portName)
        {
            try
            {
                // The SerialPort must exist before InitPort, because InitPort writes its settings
                // into _Comm.
                _Comm = new SerialPort(portName);
                PortName = portName;
                InitPort(portName);
                aTimer = new System.Timers.Timer();
                // The timer stays disabled until the first received chunk starts it.
                aTimer.Interval = 1;
                aTimer.Enabled = false;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// 初始化串口
        /// </summary>
        /// <param name="portName"></param>
        public bool InitPort(string portName)
        {
            try
            {              
                // The name comes from the PortName property, which the constructor sets just
                // before calling this; the portName argument is not read.
                _Comm.PortName = PortName;               
                _Comm.BaudRate = _BaudRate;
                _Comm.DataBits = _DataBits;
                _Comm.Parity = _Parity;
                _Comm.StopBits = _StopBits;
                // Each InitPort call adds another subscription to the same handler.
                _Comm.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
                // A threshold of 1 raises DataReceived as soon as any byte is waiting.
                _Comm.ReceivedBytesThreshold = 1;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 串口接收数据委托事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {    
                // StopTimer resets the count to −1 and removes one Elapsed handler, so the
                // StartTimer call below re-adds exactly one. The count is then set to 10 under the
                // same lock that timer_Elapsed takes.
                StopTimer();
                lock (obj)
                    _TimeOutCount = 10;

                // BytesToRead can be 0 if an earlier event already drained the port. The countdown
                // is restarted anyway.
                if (_Comm.BytesToRead > 0)
                {
                    int nDataLength = _Comm.BytesToRead;
                    byte[] byteRead = new byte[nDataLength];

                    int count = _Comm.Read(byteRead, 0, nDataLength);
                    // Appends after the bytes already gathered for the current reply.
                    Array.Copy(byteRead, 0, RcvBuffer, ReadCount, count);
                    ReadCount = ReadCount + count;
                }
                StartTimer();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        public bool OpenSerialPort()
        {
            try
            {
                //串口已打开则直接返回
                if (_Comm.IsOpen)
                {
                    return true;
                }
                _Comm.Open();
                IsConnected = true;
            }
            catch (SystemException ex)
            {
                // Every SystemException from Open shows this localized message, with the port name
                // passed as the format argument.
                MessageBox.Show(string.Format(App.Source.LangText["Msg_SeriaOccupylError"], _Comm.PortName));
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            try
            {
                // The timer is stopped after closing, so its count becomes −1 and no later tick
                // hands over a reply.
                _Comm.Close();
                StopTimer();
                _Comm.Dispose();
                IsConnected = false;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置获取收到消息数据后的处理回调函数
        /// </summary>
        /// <param name="rcvDatasHandleCallback"></param>
        public void SetRcvDatasHandleCallbackFunc(RcvDatasHandleCallback rcvDatasHandleCallback)
        {
            try
            {
                // A null argument is ignored, which keeps the earlier callback; this method cannot
                // clear it.
                if (rcvDatasHandleCallback != null)
                {
                    _RcvDatasHandleCallback = rcvDatasHandleCallback;
                }
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 发送数据 
        /// </summary>
        /// <param name="sendDatas"></param>
        /// <param name="funcCode"></param>
        /// <returns></returns>
        public bool SendSerialDatas(byte[] sendDatas,byte funcCode)
        {
            try
            {
                // Stored before any check, so failure callbacks report the function code of this
                // request.
                _FuncCode = funcCode;
                if (!_Comm.IsOpen)
                {
                    MessageBox.Show(App.Source.LangText["Msg_SerialDisconnected"]);
                    if (_RcvDatasHandleCallback != null)
                    {
                        
                        _RcvDatasHandleCallback(_FuncCode, null, false);
                    }
                    IsConnected = false;
                    return false;
                }
                // Discarding stale input and resetting ReadCount keeps leftovers out of this
                // reply's buffer. Such leftovers include a reply of four bytes or fewer that
                // timer_Elapsed never delivered.
                _Comm.DiscardInBuffer();
                _Comm.DiscardOutBuffer();
                ReadCount = 0;
                // true only means the write succeeded. The reply arrives later through the
                // callback on a timer thread, not on the caller's thread.
                _Comm.Write(sendDatas, 0, sendDatas.Length);
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                if (_RcvDatasHandleCallback != null)
                {
                    // On failure the callback runs on the caller's thread, before false is
                    // returned.
                    _RcvDatasHandleCallback(_FuncCode,null, false);
                }
                return false;
            }
            return true;
        }

        private void StartTimer()
        {
            try
            {
                if (aTimer != null)
                {
                    //启动定时器   
                    aTimer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    aTimer.Enabled = true;
                    aTimer.Start();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        private void StopTimer()
        {
            try
            {
                if (aTimer != null)
                {
                    aTimer.Stop();

                    aTimer.Enabled = false;
                    // −1 makes any tick still in flight skip its work.
                    _TimeOutCount = -1;
                    aTimer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        private void timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                lock (obj)
                {
                    // aTimer.Enabled is checked as well, because a tick may still run after Stop.
                    if (_TimeOutCount != -1 && aTimer != null && aTimer.Enabled)
                    {
                        _TimeOutCount--;
                        // Replies of four bytes or fewer are never handed over. Example: 3 bytes
                        // arrive, the count reaches 0, nothing is delivered, and the bytes stay
                        // until the next send resets ReadCount.
                        if (_TimeOutCount == 0 && ReadCount > 4)
                        {
                            byte[] readByte = new byte[ReadCount];
                            Array.Copy(RcvBuffer, 0, readByte, 0, ReadCount);
                            if (_RcvDatasHandleCallback != null)
                            {
                                // ReadCount is reset before the callback runs. If no callback is
                                // set, it is not reset and later chunks append to the same buffer.
                                ReadCount = 0;
                                // The callback runs while obj is locked, so a DataReceived event
                                // arriving in the meantime waits at its lock until the callback
                                // returns.
                                _RcvDatasHandleCallback(_FuncCode, readByte, true);
                            }
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        #endregion
        #endregion
    }
}
