/*
 * Holds the state behind a parametric Modbus message grid: an observable collection of row models
 * created in the constructor, a total data length capped at 200, and a message group count. The
 * length and count setters store the value and then call Npc with their property name.
 */
using Modbus_Gateway_Tools.Models;
using System.Collections.ObjectModel;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// DXPS 产品页面配置界面中的ViewModel.负责多功能报文参数化界面的数据
    /// </summary>
    public class DP_ParametricModbusVM : APNpcBase
    {
        private ObservableCollection<DP_ParametricModbusModel> _ParametricModbusDGSource;
        private int _DataTotalLen;//参数化的数据总长度
        private ushort _CMDCount;//参数化的报文组数

        public DP_ParametricModbusVM()
        {
            _ParametricModbusDGSource = new ObservableCollection<DP_ParametricModbusModel>();
        }

        /// <summary>
        /// 当前数据表的数据源
        /// </summary>
        public ObservableCollection<DP_ParametricModbusModel> ParametricModbusDGSource
        {
            get { return _ParametricModbusDGSource; }
            set { _ParametricModbusDGSource = value; }
        }

        /// <summary>
        /// 参数化数据的总长度
        /// </summary>
        public int DataTotalLen
        {
            get { return _DataTotalLen; }
            set
            {
                if (_DataTotalLen == value)
                    return;
                // A value of 201 or more shows a localized message and returns before storing, so
                // the previous length stays and Npc is not called; 200 itself, and any negative
                // value, is accepted.
                if (value > 200)//根据设备要求参数化总长度应小于200字节
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["DP_MsgParametericTotalLenOutOfRange"]);
                    return;
                }
                _DataTotalLen = value;
                Npc("DataTotalLen");
            }
        }

        /// <summary>
        /// 参数化数据的组数.
        /// </summary>
        public ushort CMDCount
        {
            get { return _CMDCount; }
            set
            {
                // There is no equality check here, so Npc runs on every assignment, even when the
                // count is unchanged.
                _CMDCount = value;
                Npc("CMDCount");
            }
        }
    }
}
