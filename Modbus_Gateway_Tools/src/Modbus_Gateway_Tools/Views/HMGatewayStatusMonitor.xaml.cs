/*
 * Shows gateway status in a window that polls for it. A 300 ms dispatcher timer, started by the
 * constructor, invokes whatever request callback the caller registered. The caller then pushes the
 * answer back through UpdateStatusDatas. That method copies each field into the object bound as
 * DataContext, so the view refreshes through data binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// Interaction logic for HMGatewayStatusMonitor.xaml
    /// </summary>
    public partial class HMGatewayStatusMonitor : Window
    {
        public delegate void _GWSUpdateStatusDelegate(HMGatewayStatus datas);
        public _GWSUpdateStatusDelegate _UpdateStatusDelegate;
        public delegate void _GWSGetDatasDelegate();
        public _GWSGetDatasDelegate ReqDatasDelegate;
        private DispatcherTimer _TimeOutTimer = new DispatcherTimer();
        HMGatewayStatus source;
        public HMGatewayStatusMonitor()
        {
            InitializeComponent();
            // The window keeps this one instance for its lifetime, because the bindings point at
            // it; updates overwrite its properties rather than replacing it.
            source = new HMGatewayStatus();
            this.DataContext = source;
            if (_TimeOutTimer != null)
            {
                _TimeOutTimer = new DispatcherTimer();
                _TimeOutTimer.Interval = TimeSpan.FromMilliseconds(300);
                StartTimer();
            }
        }

        /// <summary>
        /// Ticks run on the UI thread. Ticks that arrive before a callback is registered do
        /// nothing.
        /// </summary>
        void Timer_Elapsed(Object sender, EventArgs e)
        {
            if (ReqDatasDelegate != null)
            {
                this.ReqDatasDelegate();
            }
        }

        /// <summary>
        /// Any SystemException is swallowed, including a null argument, which leaves the displayed
        /// values unchanged.
        /// </summary>
        public void UpdateStatusDatas(HMGatewayStatus datas)
        {
            try
            {
                source.HardVersion = datas.HardVersion;
                source.SoftVersion = datas.SoftVersion;
                source.SendHARTReqCount = datas.SendHARTReqCount;
                source.RcvHARTReqCount = datas.RcvHARTReqCount;
                source.WorkMode = datas.WorkMode;
                source.DevOnlineStatusData = datas.DevOnlineStatusData;
                source.GatewayErrorInfo = datas.GatewayErrorInfo;
                source.HardVersion = datas.HardVersion;
                source.SoftVersion = datas.SoftVersion;
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// A null callback is ignored and keeps the previously registered one.
        /// </summary>
        public void GetGWSDatasCallBackFunc(_GWSGetDatasDelegate func)
        {
            if (func != null)
            {
                ReqDatasDelegate = func;                
            }
        }
        /// <summary>
        /// The handler is attached only when the timer is not running, so repeated calls do not
        /// stack duplicate Tick handlers.
        /// </summary>
        public void StartTimer()
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    if (!_TimeOutTimer.IsEnabled)
                    {
                        _TimeOutTimer.Tick += new EventHandler(Timer_Elapsed);
                        _TimeOutTimer.Start();
                    }
                }
            }
            catch (SystemException)
            {
                
            }
        }

        /// <summary>
        /// The handler is detached only when the timer is running, mirroring StartTimer so that
        /// start and stop stay paired.
        /// </summary>
        public void StopTimer()
        {
            try
            {
                if (_TimeOutTimer != null)
                {
                    if (_TimeOutTimer.IsEnabled)
                    {
                        _TimeOutTimer.Stop();
                        _TimeOutTimer.Tick -= new EventHandler(Timer_Elapsed);
                    }
                }
            }
            catch (SystemException)
            {
                
            }
        }

        /// <summary>
        /// Only stops the timer; the Tick handler stays attached.
        /// </summary>
        private void WindowsClose(object sender, EventArgs e)
        {
            _TimeOutTimer.Stop();
        }
    }
}
