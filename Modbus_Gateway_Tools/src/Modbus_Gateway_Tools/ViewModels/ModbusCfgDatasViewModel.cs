/*
 * Presents Modbus serial settings as bindable rows, with one class serving as both the container
 * and each row. The public constructor builds seven child rows, named MB_BautRate through MB_Mode,
 * and gives each one a combo-box option list from a private builder. Every property reads and
 * writes a field of the wrapped HMModbusCfgDatas model, and most setters skip unchanged values
 * before calling Npc.
 */
using Modbus_Gateway_Tools.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// DXPS 产品页面配置界面中的ViewModel.负责Modbus通讯参数
    /// </summary>
    public class ModbusCfgDatasViewModel : APNpcBase
    {
        private HMModbusCfgDatas _ModbusCfgDatas;
        private List<ModbusCfgDatasViewModel> _Source;

        public ModbusCfgDatasViewModel() : this(true)
        {
        }

        /// <summary>
        /// The flag stops recursion: children are built with false, so they skip InitDatas; if they
        /// ran it, each child would build seven more children without end.
        /// </summary>
        private ModbusCfgDatasViewModel(bool initDatas)
        {
            _ModbusCfgDatas = new HMModbusCfgDatas();
            if (initDatas)
                InitDatas();
        }

        private void InitDatas()
        {
            try
            {
                // The first row sets SelectIndex to -1 while the other six set SelectedID to -1;
                // these are separate model fields, so setting one does not change the other.
                _Source = new List<ModbusCfgDatasViewModel>()
            {
                new ModbusCfgDatasViewModel(false){Name="MB_BautRate",DataType = "Cb", CbData = this.GetBautRateCbDatas(),SelectIndex=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_DataBits",DataType = "Cb", CbData = this.GetDataBitsCbDatas(),SelectedID=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_Parity",DataType = "Cb", CbData = this.GetParityCbDatas(),SelectedID=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_StopBits",DataType = "Cb", CbData = this.GetStopBitsCbDatas(),SelectedID=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_CRC",DataType = "Cb", CbData = this.GetCRCCbDatas(),SelectedID=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_SlaveAddr",DataType = "Cb", CbData = this.GetNumRange("1~247"),SelectedID=-1},
                new ModbusCfgDatasViewModel(false){Name="MB_Mode",DataType = "Cb", CbData = this.GetModeCbDatas(),SelectedID=-1}
            };

            }
            catch (System.SystemException se)
            {

            }
           
        }

        private List<CBNameID> GetBautRateCbDatas()
        {
            // Each ID equals the numeric baud rate, so a selected ID can be used as the rate
            // directly, for example ID 9600 for Name "9600".
            return new List<CBNameID>()
            {
                new CBNameID{Name="300",ID=300},
                new CBNameID{Name="600",ID=600},
                new CBNameID{Name="1200",ID=1200},
                new CBNameID{Name="2400",ID=2400},
                new CBNameID{Name="4800",ID=4800},
                new CBNameID{Name="9600",ID=9600},
                new CBNameID{Name="19200",ID=19200},
                new CBNameID{Name="38400",ID=38400},
                new CBNameID{Name="57600",ID=57600},
                new CBNameID{Name="115200",ID=115200}
            };
        }

        private List<CBNameID> GetDataBitsCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name="8",ID=8},
                new CBNameID{Name="7",ID=7}
            };
        }

        private List<CBNameID> GetParityCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name="DG1_Parity_None",ID=0},
                new CBNameID{Name="DG1_Parity_Even",ID=1},
                new CBNameID{Name="DG1_Parity_Odd",ID=2}
            };
        }

        private List<CBNameID> GetStopBitsCbDatas()
        {
            // IDs here are list codes, not stop-bit counts: two stop bits map to ID 1.
            return new List<CBNameID>()
            {
                new CBNameID{Name="DG1_StopBits_One",ID=0},
                new CBNameID{Name="DG1_StopBits_Two",ID=1}
            };
        }

        private List<CBNameID> GetCRCCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name="DG1_Normal",ID=0},
                new CBNameID{Name="DG1_Swapped",ID=1}
            };
        }

        /// <summary>
        /// Splits on '~' and parses both ends as inclusive bounds, so "1~247" yields 247 entries
        /// whose Name and ID both run from 1 to 247. Input without a '~' throws on str[1], a
        /// non-numeric part throws in int.Parse, and a start above the end returns an empty list.
        /// </summary>
        private List<CBNameID> GetNumRange(string Value)
        {
            string[] str = Value.Split(new char[] { '~'});
            List<CBNameID> res = new List<CBNameID>();
            int start = int.Parse(str[0]);
            for (int i= start; i < int.Parse(str[1])+1; i++)
            {
                res.Add(new CBNameID { Name=i.ToString(),ID=i });
            }
            
            return res;
        }

        private List<CBNameID> GetModeCbDatas()
        {
            // ASCII comes first in the list but has ID 1, while RTU has ID 0, so a list position
            // does not equal the ID here.
            return new List<CBNameID>()
            {
                new CBNameID{Name="ASCII",ID=1},
                new CBNameID{Name="RTU",ID=0}
            };
        }

        public string Name
        {
            get { return _ModbusCfgDatas.Name; }
            // Unlike the guarded setters below, this one calls Npc on every assignment, even when
            // the name is unchanged.
            set
            {
                _ModbusCfgDatas.Name = value;
                Npc("Name");
            }
        }

        public string Values
        {
            get { return _ModbusCfgDatas.Values; }
            set
            {
                if (_ModbusCfgDatas.Values == value)
                    return;
                _ModbusCfgDatas.Values = value;
                Npc("Values");
            }
        }

        public int SelectedID
        {
            get { return _ModbusCfgDatas.SelectedID; }
            set
            {
                if (_ModbusCfgDatas.SelectedID == value)
                    return;
                _ModbusCfgDatas.SelectedID = value;
                Npc("SelectedID");
            }
        }

        public List<CBNameID> CbData
        {
            get { return _ModbusCfgDatas.CbData; }
            set
            {
                // This compares list references, so assigning a new list with the same items still
                // replaces the old one and calls Npc.
                if (_ModbusCfgDatas.CbData == value)
                    return;
                _ModbusCfgDatas.CbData = value;
                Npc("CbData");
            }
        }

        public int SelectIndex
        {
            get { return _ModbusCfgDatas.SelectIndex; }
            set
            {
                if (_ModbusCfgDatas.SelectIndex == value)
                    return;
                _ModbusCfgDatas.SelectIndex = value;
                Npc("SelectIndex");
            }
        }

        public string DataType
        {
            get { return _ModbusCfgDatas.DataType; }
            // Stores the type without an equality check and without calling Npc, unlike the other
            // setters.
            set
            {
                _ModbusCfgDatas.DataType = value;
            }
        }

      
    }
}
