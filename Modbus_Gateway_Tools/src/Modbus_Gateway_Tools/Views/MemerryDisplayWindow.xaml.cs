/*
 * Shows an input memory area and an output memory area in two list views and keeps them filled
 * through request delegates that the opening code registers and reply callbacks that it calls
 * back. A background worker waits on an auto-reset event and sends one read request each time it
 * wakes. Each reply callback writes the data and sets the event again, so requests and replies
 * take turns one at a time. While InitFlag is true, the worker walks both areas from 1000 to 3500
 * in blocks of 100 and each reply is appended. After that it reads only the block at the
 * scrolled-to row, alternating input and output. The start and stop buttons gate each area through
 * two flags under one lock, and sending the outputs pauses both reads until the status callback
 * resumes them.
 */
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LogToFile;
using Microsoft.Win32;
using Modbus_Gateway_Tools.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Modbus_Gateway_Tools.Common;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// MemerryDisplayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemerryDisplayWindow : Window
    {

        public delegate void ReadIODatasDelegate(UInt16 startAddr, UInt16 length);
        /// <summary>
        /// Indexed by ReadIOFuncIndex: entry 0 requests the input area and entry 1 the output area.
        /// The worker thread makes these calls, so the registered request delegates run on that
        /// thread, not on the UI thread.
        /// </summary>
        private ReadIODatasDelegate[] _ReadIODatasDelegate;


        public delegate void _MDGetInputDatasDelegate(UInt16 startAddr, UInt16 length);
        /// <summary>
        /// Registered through SetGetInputDatasFunc and called with a start address and a count. The
        /// worker stays blocked until a callback such as UpdateInputDatasCallBackFunc sets the
        /// event, so a request that gets no reply stalls reading.
        /// </summary>
        public _MDGetInputDatasDelegate _GetInputDatasDelegate;

        public delegate void _MDGetOutputDatasDelegate(UInt16 startAddr, UInt16 length);
        public _MDGetOutputDatasDelegate _GetOutputDatasDelegate;

        public delegate void _MDSetOutputDatasDelegate(List<OutputDataModel> datas);
        /// <summary>
        /// Receives the whole output list. The result comes back as status codes through
        /// SetOutputDatasStatusCallbackFunc, which is also what lets reading resume.
        /// </summary>
        public _MDSetOutputDatasDelegate _SetOutputDatasDelegate;


        public delegate void _MDSetStopDelegate(bool flag);
        public _MDSetStopDelegate _SetStopDelegate;


        public delegate void _MDUpdateInputDatasDelegate(List<InputDataModel> datas);
        public _MDUpdateInputDatasDelegate _UpdateInputDatasDelegate;


        public delegate void _MDUpdateOutputDatasDelegate(List<OutputDataModel> datas);
        public _MDUpdateOutputDatasDelegate _UpdateOutputDatasDelegate;


        public delegate void _MDUpdateOutputDatasStatus(byte statusCode);
        public _MDUpdateOutputDatasStatus _UpdateOutputDatasStatus;

        CLogToFile m_LogToFile = new CLogToFile("MemerryDisplayWindow");

        /// <summary>
        /// Bound to the list views. Rows are appended during the startup pass and then overwritten
        /// in place by position, so the row order must follow the address order of the startup
        /// requests.
        /// </summary>
        private ObservableCollection<InputDataModel> _InputSourse;
        private ObservableCollection<OutputDataModel> _OutputSourse;
        /// <summary>
        /// True until the startup pass ends. While it is set, replies are appended instead of
        /// written in place, and both scroll handlers ignore scrolling.
        /// </summary>
        bool InitFlag = true;

        /// <summary>
        /// Each Set lets one worker iteration run. Several Sets made before the worker waits again
        /// count as one, so extra wake-ups never queue up.
        /// </summary>
        AutoResetEvent m_ReadIODatasThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadInputThreadPause = new AutoResetEvent(false);
        AutoResetEvent m_ReadOutputThreadPause = new AutoResetEvent(false);
        /// <summary>
        /// Created once by GetIOInitDatas as a background thread, so it does not keep the process
        /// alive.
        /// </summary>
        System.Threading.Thread ReadIOWorkerThread;

        /// <summary>
        /// Chooses which area the worker reads next when both are enabled: 0 is input, 1 is output.
        /// The worker advances it, and every output reply resets it to 0.
        /// </summary>
        private int ReadIOFuncIndex;
        /// <summary>
        /// Counts startup replies from both areas together. With 25 input blocks and 25 output
        /// blocks it reaches the total of 50 passed to the loader.
        /// </summary>
        private int InitProcessCount;
        /// <summary>
        /// Number of acknowledged frames since the last write started, shown against a total of 25.
        /// </summary>
        private int UpdateSetOutputDataCount;


        System.Windows.Threading.DispatcherTimer _TimeOutTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Gates Timer_Elapsed. The input start button and every output reply set it to true.
        /// </summary>
        private bool UpdateInputDatasFlag = true;

        private object ob = new object();
        private object ThreadProtectOb = new object();
        private object BtnProtectOb = new object();
        private object GetIPAddrOb = new object();
        private object GetOPAddrOb = new object();

        /// <summary>
        /// The worker reads these under BtnProtectOb. When one is false, no request is sent for
        /// that area, and after startup any reply for that area is dropped.
        /// </summary>
        private bool IPGetEnable = true;
        private bool OPGetEnable = true;

        private object UpdateInputProtectOb = new object();


        /// <summary>
        /// The C pairs are the current block for each area. During startup they act as a cursor
        /// that moves on by 100 per request. After startup the scroll handlers set them to the
        /// visible block, starting at 1000 with a length of 32.
        /// </summary>
        private UInt16 _CIAStart = 1000;
        private UInt16 _CIALength = 32;
        private UInt16 _COAStart = 1000;
        private UInt16 _COALength = 32;
        /// <summary>
        /// The G pairs are copied from the C pairs under GetIPAddrOb or GetOPAddrOb just before
        /// each worker request. The reply is then placed at the address that was asked for, even if
        /// the user has scrolled since.
        /// </summary>
        private UInt16 _GIAStart = 1000;
        private UInt16 _GIALength = 32;
        private UInt16 _GOAStart = 1000;
        private UInt16 _GOALength = 32;

        /// <summary>
        /// 输入区域滚动条旧值
        /// </summary>
        public double _LISVValue { get; set; }

        /// <summary>
        /// 输出区域滚动条旧值
        /// </summary>
        public double _LOSVValue { get; set; }
        public MemerryDisplayWindow()
        {
            try
            {
                InitializeComponent();
                _loading.Visibility = System.Windows.Visibility.Visible;
                // Every _loading.SetValue call in this file passes a count and then a total.
                // Examples are the startup reply count out of 50 and the acknowledged frames out
                // of 25 while writing.
                _loading.SetValue(0,2);
                #region 初始化变量
                ReadIOFuncIndex = 0;
                InitProcessCount = 0;
                UpdateInputDatasFlag = true;
                InitFlag = true;
                #endregion

                #region 初始化数据源
                _InputSourse = new ObservableCollection<InputDataModel>();
                _OutputSourse = new ObservableCollection<OutputDataModel>();
                //数据初始化
                InitInputTable();
                InitOutputTable();

                //数据绑定
                InputListView.ItemsSource = _InputSourse;
                OutputListView.ItemsSource = _OutputSourse;
                #endregion

                // The array order must match ReadIOFuncIndex: 0 is input and 1 is output.
                _ReadIODatasDelegate = new ReadIODatasDelegate[2];
                _ReadIODatasDelegate[0] = new ReadIODatasDelegate(GetInputDatas);
                _ReadIODatasDelegate[1] = new ReadIODatasDelegate(GetOutputDatas);
                // Reading starts when the window is shown, after the opener has registered the
                // request delegates; a request made before that is lost and its reply never comes.
                this.Loaded += (s, e) => GetIOInitDatas();
            }
            catch (SystemException ex)
            {
                // Constructor exceptions are only logged, so the window can still open with only
                // part of its setup done.
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Builds one text block from the message, data, stack and source and writes it to the
        /// window's log. A failure while logging is swallowed, so the catch blocks that call this
        /// never throw.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            try
            {
                string exLog = "UnhandledException:\n";
                exLog = exLog
                        + "Message: \n"
                        + ex.Message + "\n\n"
                        + "Data: \n"
                        + ex.Data + "\n\n"
                        + "Call Stack: \n"
                        + ex.StackTrace + "\n\n"
                        + "Source: \n"
                        + ex.Source;
                m_LogToFile.Writelog(exLog);
            }
            catch (Exception)
            {
            }
        }

        #region 列表初始化
        /// <summary>
        /// Builds only the row-header column: one 32-pixel row for each multiple of 16 from 2000 to
        /// 6992, which is 313 rows, each labelled with that number. The label of row k is 2000 +
        /// 16k, twice the start address 1000 + 8k that InputSV_ScrollChanged computes for the same
        /// row.
        /// </summary>
        private void InitInputTable()
        {
            try
            {
                int newrow = 0;
                for (int i = 2000; i < 6999; i++)
                {
                    if (i % 16 == 0)  // DO计数
                    {
                        // Add New Row
                        RowDefinition rdn = new RowDefinition();
                        rdn.Height = new GridLength(32);
                        InRowHeader.RowDefinitions.Add(rdn);

                        //Add Row Header
                        TextBlock txtBlock = new TextBlock
                        {
                            Text = i.ToString(),
                            TextAlignment = TextAlignment.Center
                        };
                        txtBlock.SetValue(Grid.RowProperty,newrow);
                        InRowHeader.Children.Add(txtBlock);
                        newrow++;
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }
        /// <summary>
        /// Builds the same header layout for the output column. Output_ScrollChanged divides
        /// offsets by the same 32-pixel row height, so the two heights must stay equal.
        /// </summary>
        private void InitOutputTable()
        {
            try
            {
                int newrow = 0;
                for (int i = 2000; i < 6999; i++)
                {
                    if (i % 16 == 0)  // DO计数
                    {
                        // Add New Row
                        RowDefinition rdn = new RowDefinition();
                        rdn.Height = new GridLength(32);
                        OutRowHeader.RowDefinitions.Add(rdn);

                        //Add Row Header
                        TextBlock txtBlock = new TextBlock
                        {
                            Text = i.ToString(),
                            TextAlignment = TextAlignment.Center
                        };
                        txtBlock.SetValue(Grid.RowProperty,newrow);
                        OutRowHeader.Children.Add(txtBlock);
                        newrow++;
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }
        #endregion

        #region 线程读取数据
        /// <summary>
        /// Worker loop: each wake-up works out one block, records where its reply belongs and calls
        /// one request delegate. Replies and the both-disabled branch set the event again, which
        /// drives the next iteration.
        /// </summary>
        private void ReadIODoWork()
        {
            // The loop never ends. When no request is made and nothing sets the event, the thread
            // simply waits here.
            while (m_ReadIODatasThreadPause.WaitOne())
            {
                try
                {
                    //默认地址
                    UInt16 startAddr = 1000;
                    UInt16 length = 64;
                    // Startup is over once _COAStart reaches 3500, which is 1000 plus 25 output
                    // blocks of 100. The check runs on the wake-up caused by the last output
                    // reply, and then the cursors are reset to the first visible block of 32.
                    if (_COAStart >= 3500)
                    {
                        InitFlag = false;
                        #region  初始化参数
                        _CIAStart = 1000;
                        _CIALength = 32;
                        _COAStart = 1000;
                        _COALength = 32;
                        #endregion
                        //同步加载进度信号
                        this.Dispatcher.Invoke((() =>
                        {
                            _loading.SetValue(50 , 50);
                            _loading.Visibility = Visibility.Hidden;
                        }));//初始化数据读取完成进度条结束；
                    }
                    #region  获取读取地址及读取长度
                    if (InitFlag)
                    {
                        switch (ReadIOFuncIndex)
                        {
                            // Startup cursor: the input requests are 1000/100, 1100/100, and so on
                            // up to 3400/100, and each one advances _CIAStart before it is sent.
                            case 0:
                                startAddr = _CIAStart;
                                _CIALength = 100; 
                                _CIAStart = (ushort)(_CIAStart + 100);
                                length = _CIALength;
                                break;
                            case 1:
                                startAddr = _COAStart;
                                _COALength = 100;
                                _COAStart = (ushort)(_COAStart + 100);
                                length = _COALength;
                                break;
                            default:
                                startAddr = 2000;
                                length = _CIALength;
                                break;
                        }
                    }
                    else
                    {
                        // After startup the worker rereads the block the scroll handlers last
                        // chose.
                        switch (ReadIOFuncIndex)
                        {
                            case 0:
                                startAddr = _CIAStart;
                                length = _CIALength;
                                break;
                            case 1:
                                startAddr = _COAStart;
                                length = _COALength;
                                break;
                            default:
                                startAddr = 1000;
                                length = _CIALength;
                                break;
                        }
                    }
                    #endregion

                    //是否启动读取
                    lock (BtnProtectOb)
                    {
                        // With both areas stopped, the worker signals itself, so it wakes every
                        // 100 ms without sending anything. This polling is how the start buttons,
                        // which never set the event, bring reading back.
                        if ((!IPGetEnable) && (!OPGetEnable))
                        {
                            m_ReadIODatasThreadPause.Set();
                        }
                        else
                        {
                            // Output only: ReadIOFuncIndex is left unchanged, and each output
                            // reply wakes the worker for the next output request.
                            if (!IPGetEnable)
                            {
                                startAddr = _COAStart;
                                length = _COALength;
                                lock (GetOPAddrOb)
                                {
                                    _GOAStart = startAddr;
                                    _GOALength = length;
                                }
                                _ReadIODatasDelegate[1](startAddr, length);
                            }
                            else if (!OPGetEnable)
                            {
                                startAddr = _CIAStart;
                                length = _CIALength;
                                lock (GetIPAddrOb)
                                {
                                    _GIAStart = startAddr;
                                    _GIALength = length;
                                }
                                _ReadIODatasDelegate[0](startAddr, length);
                            }
                            else
                            {
                                //超出范围回归初始读取
                                if (ReadIOFuncIndex >= 2)
                                {
                                    ReadIOFuncIndex = 0;
                                }

                                // The G pair is recorded before the request so that the reply
                                // callback places the data by the address that was asked for, not
                                // by the current scroll position.
                                if (ReadIOFuncIndex == 0)
                                {
                                    lock (GetIPAddrOb)
                                    {
                                        _GIAStart = startAddr;
                                        _GIALength = length;
                                    }
                                }
                                if (ReadIOFuncIndex == 1)
                                {
                                    lock (GetOPAddrOb)
                                    {
                                        _GOAStart = startAddr;
                                        _GOALength = length;
                                    }
                                }
                                // The worker calls and then advances: input at 0, then output at
                                // 1. The output reply sets the index back to 0, so the areas take
                                // turns.
                                _ReadIODatasDelegate[ReadIOFuncIndex](startAddr, length);
                                ReadIOFuncIndex++;
                            }
                        }
                    }
                }
                catch (SystemException sEx)
                {
                    WriteExceptionLog(sEx);
                }
                // Gives a gap of at least 100 ms between wake-ups, on top of the time spent
                // waiting for the reply.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Called when the window is loaded. Creates the worker only the first time, then resets to
        /// input first and signals, which triggers the first request. A later call restarts the
        /// input/output sequence on the same thread.
        /// </summary>
        public bool GetIOInitDatas()
        {
            try
            {
                if (ReadIOWorkerThread == null)
                {
                    ReadIOWorkerThread = new Thread(ReadIODoWork);
                    ReadIOWorkerThread.IsBackground = true;
                    ReadIOWorkerThread.Start();
                }
                ReadIOFuncIndex = 0;
                m_ReadIODatasThreadPause.Set();
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
            return false;
        }
        #endregion

        #region Delegate
        /// <summary>
        /// Forwards only when a request delegate is registered. If none is, nothing is sent and no
        /// reply sets the event. An exception from the delegate is logged here, so it never reaches
        /// the worker loop.
        /// </summary>
        private void GetInputDatas(UInt16 startAddr, UInt16 length)
        {
            try
            {
                if (_GetInputDatasDelegate != null)
                {
                    _GetInputDatasDelegate(startAddr, length);
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        private void GetOutputDatas(UInt16 startAddr, UInt16 length)
        {
            try
            {
                if (_GetOutputDatasDelegate != null)
                {
                    _GetOutputDatasDelegate(startAddr, length);
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        /// <summary>
        /// Sending the outputs: shows the loader at 0 of 25, stops both reads, then hands the rows
        /// to the registered delegate. Reading resumes only in SetOutputDatasStatusCallbackFunc.
        /// </summary>
        private void SetOutputDatas()
        {
            try
            {
                if (_SetOutputDatasDelegate != null)
                {
                    //更新输出数据进度条
                    this.Dispatcher.Invoke((() =>
                    {
                        _loading.SetValue(0 , 25);
                        _loading.Visibility = Visibility.Visible;
                    }));

                    //设置禁止所有读取
                    lock (BtnProtectOb)
                    {
                        OPGetEnable = false;
                        IPGetEnable = false;
                    }

                    _SetOutputDatasDelegate(_OutputSourse.ToList());
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        /// <summary>
        /// Each of these setters ignores null, so a registered delegate can be replaced but never
        /// cleared through them.
        /// </summary>
        public void SetGetInputDatasFunc(_MDGetInputDatasDelegate func)
        {
            try
            {
                if (func != null)
                {
                    _GetInputDatasDelegate = func;
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        /// <summary>
        /// Can be called from any thread: the work runs on the UI thread through Invoke, and the
        /// caller blocks until it finishes.
        /// </summary>
        public void SetOutputDatasStatusCallbackFunc(byte statusCode)
        {
            try
            {
                this.Dispatcher.Invoke((() =>
                {
                    // Status 0 acknowledges one frame. Calls 1 to 25 raise the count to 25, and
                    // the 26th call finds the count at 25, which ends the write: the count is
                    // reset, a message is shown and reading resumes.
                    if (statusCode == 0) // 有一帧确认更新
                    {
                        if (UpdateSetOutputDataCount >= 25)  //接受所有的确认更新进度值; 
                        {
                            UpdateSetOutputDataCount = 0;
                            //更新输出数据进度条
                            _loading.SetValue(0 , 25);
                            _loading.Visibility = Visibility.Hidden;
                            //结果确认
                            if (statusCode == 0)
                            {
                                MessageBox.Show(App.Source.LangText["Msg_HTSetOutDataSus"]);
                            }
                            else
                            {
                                MessageBox.Show(App.Source.LangText["Msg_HTSetOutDataFail"]);
                            }

                            //允许读数据
                            lock (BtnProtectOb)
                            {
                                if (OPBtnStop.IsEnabled)
                                {
                                    OPGetEnable = true;
                                    m_ReadIODatasThreadPause.Set();
                                }
                                if (BtnStopReadInputData.IsEnabled)
                                {
                                    IPGetEnable = true;
                                    m_ReadIODatasThreadPause.Set();
                                }
                            }
                        }
                        else  //当前帧确认更新;
                        {
                            UpdateSetOutputDataCount++;
                            //更新输出数据进度条
                            _loading.SetValue(UpdateSetOutputDataCount, 25);
                            _loading.Visibility = Visibility.Visible;
                        }
                    }
                    else //帧受限流控制，需要更新的帧清理
                    {
                        UpdateSetOutputDataCount = 0;
                        //更新输出数据进度条
                        _loading.SetValue(0, 25);
                        _loading.Visibility = Visibility.Hidden;
                        //允许读数据
                        lock (BtnProtectOb)
                        {
                            if (OPBtnStop.IsEnabled)
                            {
                                OPGetEnable = true;
                                m_ReadIODatasThreadPause.Set();
                            }
                            if (BtnStopReadInputData.IsEnabled)
                            {
                                IPGetEnable = true;
                                m_ReadIODatasThreadPause.Set();
                            }
                        }
                    }
                }));
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        public void SetGetOutputDatasFunc(_MDGetOutputDatasDelegate func)
        {
            try
            {
                if (func != null)
                {
                    _GetOutputDatasDelegate = func;
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        public void SetSetOutputDatasFunc(_MDSetOutputDatasDelegate func)
        {
            try
            {
                if (func != null)
                {
                    _SetOutputDatasDelegate = func;
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        public void SetStopReadInputDataFunc(_MDSetStopDelegate func)
        {
            try
            {
                if (func != null)
                {
                    _SetStopDelegate = func;
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        /// <summary>
        /// 更新输入数据
        /// </summary>
        /// <param name="datas"></param>
        public void UpdateInputDatasCallBackFunc(List<InputDataModel> datas)
        {
            // Touches _loading and the bound collection directly, so it has to be called on the
            // window's UI thread.
            try
            {
                // During startup each reply is appended whatever its address, so startup replies
                // must arrive in request order to land in the right rows.
                if (InitFlag)
                {
                    InitProcessCount++;
                    _loading.Visibility = Visibility.Visible;
                    _loading.SetValue(InitProcessCount,50);
                    foreach (var oneData in datas)
                    {
                        _InputSourse.Add(oneData);
                    }
                }
                else
                {
                    if (IPGetEnable)
                    {
                        lock (GetIPAddrOb)
                        {
                            for (int i = 0; i < datas.Count; i++)
                            {
                                // Each address takes two list positions: with _GIAStart 1080, the
                                // reply fills positions 160 onward.
                                _InputSourse[(_GIAStart - 1000) * 2 + i].Data = datas[i].Data;
                            }
                        }
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
            finally
            {
                //继续读取
                m_ReadIODatasThreadPause.Set();
            }
        }

        /// <summary>
        /// 更新输出数据
        /// </summary>
        /// <param name="datas"></param>
        public void UpdateOutputDatasCallBackFunc(List<OutputDataModel> datas)
        {
            try
            {
                //恢复到读取位置
                UpdateInputDatasFlag = true;
                if (InitFlag)
                {
                    InitProcessCount++;
                    foreach (var oneData in datas)
                    {
                        // Only Data is taken into a new row object. Any other values in the reply
                        // are not kept.
                        OutputDataModel out1 = new OutputDataModel();
                        out1.Data = oneData.Data;
                        _OutputSourse.Add(out1);
                    }
                    _loading.SetValue(InitProcessCount,50);
                }
                else
                {
                    InitFlag = false;
                    if (OPGetEnable)
                    {
                        lock (GetOPAddrOb)
                        {
                            for (int i = 0; i < datas.Count; i++)
                            {
                                // Same layout as the input area: with _GOAStart 1016, the reply
                                // fills positions 32 onward.
                                _OutputSourse[(_GOAStart - 1000) * 2 + i].Data = datas[i].Data;
                            }
                        }
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
            finally
            {
                //继续读取
                ReadIOFuncIndex = 0;
                m_ReadIODatasThreadPause.Set();
            }
        }
        #endregion
        #region Normal Method

        /// <summary>
        /// DispatcherTimer ticks run on the UI thread. This sends an input request for the visible
        /// block directly, outside the worker's one-at-a-time sequence, whenever
        /// UpdateInputDatasFlag is set.
        /// </summary>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                lock (UpdateInputProtectOb)
                {
                    if (UpdateInputDatasFlag)
                    {
                        GetInputDatas(_CIAStart, _CIALength);
                        BtnStopReadInputData.IsEnabled = true;
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        public void StartTimer()
        {
            try
            {
                // Checking IsEnabled means the handler is attached only once for each start.
                if (_TimeOutTimer != null && !_TimeOutTimer.IsEnabled)
                {
                    _TimeOutTimer.Tick += new EventHandler(Timer_Elapsed);
                    _TimeOutTimer.Start();
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        public void StopTimer()
        {
            try
            {
                if (_TimeOutTimer != null && _TimeOutTimer.IsEnabled)
                {
                    _TimeOutTimer.Stop();
                    // Removing a newly created delegate works because delegates with the same
                    // target and method compare as equal.
                    _TimeOutTimer.Tick -= new EventHandler(Timer_Elapsed);
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }
        #endregion

        /// <summary>
        /// 重新读取输入数据Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnStartReadInputData_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                //允许读输入数据
                lock (BtnProtectOb)
                {
                    // Does not signal the worker: reading resumes through its 100 ms polling, or
                    // through the next output reply if output is still being read.
                    IPGetEnable = true;
                }
                lock (UpdateInputProtectOb)
                {
                    UpdateInputDatasFlag = true;
                }
                BtnStartReadInputData.IsEnabled = false;
                BtnStopReadInputData.IsEnabled = true;
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        private void BtnStopReadInputData_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnStartReadInputData.IsEnabled = true;
                BtnStopReadInputData.IsEnabled = false;
                //禁止读输入数据
                lock (BtnProtectOb)
                {
                    // Input replies that arrive after this point are dropped, because the callback
                    // checks IPGetEnable.
                    IPGetEnable = false;
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        private void BtnSendOutputData_Clicked(object sender, RoutedEventArgs e)
        {
            SetOutputDatas();
        }

        private void BtnUpdateOutputData_Clicked(object sender, RoutedEventArgs e)
        {
            // Requests the visible output block directly. The reply goes through the output
            // callback, which writes at _GOAStart and resets the read order to input.
            GetOutputDatas(_COAStart, _COALength);
        }

        private void CloseWindow_Clicked(object sender, EventArgs e)
        {
            try
            {
                //禁止读数据
                lock (BtnProtectOb)
                {
                    // With both flags false, the worker thread keeps waking every 100 ms without
                    // sending requests.
                    OPGetEnable = false;
                    IPGetEnable = false;
                }
                System.GC.Collect();
                InRowHeader = null;
                OutRowHeader = null;
                _OutputSourse.Clear();
                _OutputSourse = null;
                _InputSourse.Clear();
                _InputSourse= null;
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
        }

        private void InputSV_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {

                // Handled is set before and after the work, so the event stops here even if the
                // code throws.
                e.Handled = true;
                if (!InitFlag)
                {
                    if (e.OriginalSource is ScrollViewer)
                    {
                        ScrollViewer sv = (e.OriginalSource as ScrollViewer);

                        // The cast truncates before the integer division, so an offset of 70 gives
                        // row 2.
                        int disInt = (UInt16)(sv.VerticalOffset) / 32;
                        float disFloat = 0;
                        if (sv.VerticalOffset % 32 != 0) // 果在两行中间则选择当前停止点
                        {

                            // Comparing with the previous offset tells the scroll direction. From
                            // 64 to 70, the offset is growing, so it snaps to 96. From 100 to 70,
                            // it snaps to 64.
                            if (_LISVValue > sv.VerticalOffset)  //说明是下拉
                            {
                                disFloat = disInt * 32;
                            }
                            else    //说明是上拉
                            {
                                disFloat = (disInt + 1) * 32;
                            }
                        }
                        else
                        {
                            disFloat = disInt * 32;
                        }
                        // Snapping raises another ScrollChanged at an exact multiple of 32, and
                        // that call sets the start from the snapped row.
                        sv.ScrollToVerticalOffset(disFloat);
                        // Eight addresses per 32-pixel row: row 2 gives 1016, whose header reads
                        // 2032.
                        _CIAStart = (UInt16)(1000 + disInt * 8);
                        // 3472 is the start of row 309. A length of 28 ends that read at 3500, the
                        // end of the 1000 to 3499 range that startup loads.
                        if (_CIAStart >= 3472)
                        {
                            _CIALength = 28;
                        }
                        else
                        {
                            _CIALength = 32;
                        }
                        // Kept so that the next call can tell the scroll direction.
                        _LISVValue = sv.VerticalOffset;
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
            finally
            {
                e.Handled = true;
            }
        }

        private void Output_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                e.Handled = true;
                if (!InitFlag)
                {
                    if (e.OriginalSource is ScrollViewer)
                    {
                        ScrollViewer sv = (e.OriginalSource as ScrollViewer);
                        // The pixel arithmetic only applies when CanContentScroll is false. When
                        // it is true, the offsets count items instead of pixels.
                        if (!sv.CanContentScroll)
                        {
                            int disInt = (UInt16)(sv.VerticalOffset) / 32;
                            float disFloat = 0;
                            if (sv.VerticalOffset % 32 != 0) // 果在两行中间则选择当前停止点
                            {

                                if (_LOSVValue > sv.VerticalOffset)  //说明是下拉
                                {
                                    disFloat = disInt * 32;
                                }
                                else    //说明是上拉
                                {
                                    disFloat = (disInt + 1) * 32;
                                }
                            }
                            else
                            {
                                disFloat = disInt * 32;
                            }

                            sv.ScrollToVerticalOffset(disFloat);
                            // Same mapping as the input area: row 3 gives 1024.
                            _COAStart = (UInt16)(1000 + disInt * 8);
                            if (_COAStart >= 3472)
                            {
                                _COALength = 28;
                            }
                            else
                            {
                                _COALength = 32;
                            }
                            _LOSVValue = sv.VerticalOffset;
                        }
                    }
                }
            }
            catch (SystemException sEx)
            {
                WriteExceptionLog(sEx);
            }
            finally
            {
                e.Handled = true;
            }
        }

        private void OPBtnStart_Clicked(object sender, RoutedEventArgs e)
        {
            // Like the input start button, this sets no event, and the worker picks the change up
            // on its next wake-up.
            OPBtnStart.IsEnabled = false;
            //允许读输出数据
            lock (BtnProtectOb)
            {
                OPGetEnable = true;
            }
            OPBtnStop.IsEnabled = true;
        }

        private void OPBtnStop_Clicked(object sender, RoutedEventArgs e)
        {
            OPBtnStop.IsEnabled = false;
            //禁止读输出数据
            lock (BtnProtectOb)
            {
                OPGetEnable = false;
            }
            OPBtnStart.IsEnabled = true;
        }

        /// <summary>
        /// 屏蔽滚动条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreMouseWheel_Event(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled stops the wheel from scrolling the element this
            // handler is attached to.
            e.Handled = true;
        }


    }
}
