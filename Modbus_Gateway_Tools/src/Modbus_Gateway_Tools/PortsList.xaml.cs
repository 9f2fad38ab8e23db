/*
 * Runs a serial-port picker with two lists. LbPort shows the ports reported by
 * SerialPort.GetPortNames that are not already in the shared App._SelectedPortsNameList, and
 * lbSelected shows the ports picked here. Ports move between the lists by double-click, or by
 * checking items and pressing a move button. Each move updates _PortsListData, _SelectedPortsList,
 * _TempSelectedPorts and the shared name list together, and moves to the right stop once the
 * shared list holds 16 names. OK only sets DialogResult, while Cancel takes every port in
 * _TempSelectedPorts back out of the selected list and the shared name list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Item shown in both list boxes. IsChecked marks it for the next MoveRight or MoveLeft, and
    /// Name is the string kept in App._SelectedPortsNameList.
    /// </summary>
    public class PortInfo
    {
        private string _Name;
        private Image _ImgPath;
        private string _ImgUrl;
        public bool IsChecked { get; set; }
        public string Name { get { return _Name; } set { _Name = value; } }
        public Image ImgPath { get { return _ImgPath; } set { _ImgPath = value; } }
        public string ImgUrl { get { return _ImgUrl; } set { _ImgUrl = value; } }
    }
    /// <summary>
    /// PortsList.xaml 的交互逻辑
    /// </summary>
    public partial class PortsList : Window
    {
        /// <summary>
        /// Backs lbSelected; because it is observable, adds and removes show up in the list box at
        /// once.
        /// </summary>
        public ObservableCollection<Modbus_Gateway_Tools.PortInfo> _SelectedPortsList = new ObservableCollection<PortInfo>();
        public ObservableCollection<Modbus_Gateway_Tools.PortInfo> _PortsListData = new ObservableCollection<PortInfo>();
        /// <summary>
        /// Ports added to the right list since this window was created; MoveLeft and the right-list
        /// double-click take entries out again, and Cancel_Clicked uses the rest to undo them.
        /// </summary>
        public List<PortInfo> _TempSelectedPorts;
        public PortsList()
        {
            InitializeComponent();
            this.Loaded += PortsList_Loaded;
            if (_TempSelectedPorts == null)
            {
                _TempSelectedPorts = new List<PortInfo>();
            }
        }
        private void PortsList_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding happens on Loaded, so GetDataList reads the shared name list as it stands
            // when the window appears.
            LbPort.ItemsSource = GetDataList();
            lbSelected.ItemsSource = _SelectedPortsList;
            e.Handled = true;
        }
        public ObservableCollection<Modbus_Gateway_Tools.PortInfo> GetDataList()
        {
            // Example: with COM1, COM3 and COM4 present and COM3 already in the shared list, the
            // left list gets COM1 and COM4. Results are appended to _PortsListData without
            // clearing it.
            List<string> allSerialPorts = new List<string>(SerialPort.GetPortNames());
            for (int i = 0; i < allSerialPorts.Count; i++)
            {
                string portname = allSerialPorts[i];
                bool isUsedPort = false;
                foreach (string _portname in App._SelectedPortsNameList)
                {
                    if (portname == _portname)
                    {
                        isUsedPort = true;
                        break;
                    }
                }
                if (!isUsedPort)
                {
                    PortInfo pif = new PortInfo();
                    pif.Name = allSerialPorts[i];
                    pif.ImgUrl = @"\Resources\images\PNG\home.png";
                    pif.IsChecked = false;
                    this._PortsListData.Add(pif);
                }
            }

            return _PortsListData;
        }

        private void LeftLIstBoxItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                PortInfo pif = LbPort.SelectedItem as PortInfo;
                // The cap is checked before adding, so this path never takes the shared list past
                // 16 names; a double-click with no selected item does nothing.
                if (pif != null && App._SelectedPortsNameList.Count >= 16)
                {
                    MessageBox.Show("已经达到端口数量上限！");
                }
                else if (pif != null)
                {
                    string name = pif.Name;

                    _PortsListData.Remove(pif);
                    _SelectedPortsList.Add(pif);
                    _TempSelectedPorts.Add(pif);
                    Modbus_Gateway_Tools.App._SelectedPortsNameList.Add(name);
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // Set whether or not an exception was swallowed, so the event never bubbles
                // further.
                e.Handled = true;
            }
        }

        private void RightLIstBoxItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                PortInfo pif = lbSelected.SelectedItem as PortInfo;
                if (pif != null)
                {
                    string name = pif.Name;
                    // Cleared so the port is not still marked on the left, where the next
                    // MoveRight_Clicked would send it straight back.
                    pif.IsChecked = false;
                    _SelectedPortsList.Remove(pif);
                    _TempSelectedPorts.Remove(pif);
                    _PortsListData.Add(pif);
                    Modbus_Gateway_Tools.App._SelectedPortsNameList.Remove(name);
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        private void RightListBoxItem_MouseButtonDownClick(object sender, RoutedEventArgs e)
        {
            try
            {
                PortInfo pif = lbSelected.SelectedItem as PortInfo;

                if (pif != null)
                {
                    // Marks the clicked right-hand item for MoveLeft_Clicked; only a move clears
                    // the mark.
                    pif.IsChecked = true;
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        private void MoveRight_Clicked(object sender, RoutedEventArgs e)
        {
            if (App._SelectedPortsNameList.Count >= 16)
            {
                MessageBox.Show("已经达到端口数量上限！");
                e.Handled = true;
                return;
            }
            var pifs = new List<PortInfo>();
            // Checked items are gathered first and moved only when i reaches the last index, so
            // _PortsListData is not changed while it is being indexed; count is captured once for
            // the same reason.
            for (int i = 0, count = _PortsListData.Count; i < count; i++)
            {
                var pif = _PortsListData[i];
                if (pif.IsChecked)
                {
                    pif.IsChecked = false;
                    pifs.Add(pif);
                }
                if (i >= count - 1)
                {
                    for (int s = 0; s < pifs.Count; s++)
                    {
                        // The cap is checked again for each item. With 14 names and four ports
                        // checked, two ports move, the message is shown, and the other two stay on
                        // the left with their checks already cleared.
                        if (App._SelectedPortsNameList.Count >= 16)
                        {
                            MessageBox.Show("已经达到端口数量上限！");
                            break;
                        }
                        _PortsListData.Remove(pifs[s]);
                        _SelectedPortsList.Add(pifs[s]);
                        _TempSelectedPorts.Add(pifs[s]);
                        Modbus_Gateway_Tools.App._SelectedPortsNameList.Add(pifs[s].Name);
                    }
                }
            }

            e.Handled = true;
        }

        private void MoveLeft_Clicked(object sender, RoutedEventArgs e)
        {
            var pifs = new List<PortInfo>();
            // Uses the same collect-then-move pattern, with no cap because moving left only frees
            // names.
            for (int i = 0, count = _SelectedPortsList.Count; i < count; i++)
            {
                var pif = _SelectedPortsList[i];
                if (pif.IsChecked)
                {
                    pif.IsChecked = false;
                    pifs.Add(pif);
                }
                if (i >= count - 1)
                {
                    for (int s = 0; s < pifs.Count; s++)
                    {
                        _SelectedPortsList.Remove(pifs[s]);
                        _TempSelectedPorts.Remove(pifs[s]);
                        Modbus_Gateway_Tools.App._SelectedPortsNameList.Remove(pifs[s].Name);
                        _PortsListData.Add(pifs[s]);
                    }
                }
            }
            e.Handled = true;
        }

        private void Ok_Clicked(object sender, RoutedEventArgs e)
        {
            // Closes a window opened with ShowDialog; the moves have already applied the selection
            // to the shared list.
            this.DialogResult = true;

            e.Handled = true;
        }

        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_TempSelectedPorts != null)
                {
                    // Looping by the captured count works because this loop removes only from
                    // _SelectedPortsList and the shared list, never from _TempSelectedPorts. The
                    // ports removed here are not put back into _PortsListData.
                    int count = _TempSelectedPorts.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var pif = _TempSelectedPorts[i];
                        _SelectedPortsList.Remove(pif);
                        Modbus_Gateway_Tools.App._SelectedPortsNameList.Remove(pif.Name);
                    }
                }
                this.Close();
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }
        private void Move_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Lets the user drag the window while holding the left button over the element
                // that raises this event.
                this.DragMove();
            }
        }
    }
}
