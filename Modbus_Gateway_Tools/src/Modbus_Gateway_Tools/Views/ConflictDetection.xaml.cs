/*
 * Shows the send-buffer and receive-buffer address ranges of a port's command list. The
 * constructor stores the command rows and builds a two-level tree: one device node per short
 * address, each holding its command nodes with their start addresses and lengths. APAddrHelper
 * receives that tree, and the tree and both grids are bound to its data. Selecting a tree node or
 * clicking a checkbox stores the selected command and regenerates both grids from the helper.
 */
using AddrDemo.APAddr;
using Modbus_Gateway_Tools.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;

namespace Modbus_Gateway_Tools.Views
{
	/// <summary>
	/// ConflictDetection.xaml 的交互逻辑
	/// </summary>
    public partial class ConflictDetection : Window
    {
        /// <summary>
        /// PriSource must be assigned before AddrDemoInit, because Get_AddrPort groups it while the
        /// tree is built. InitializeComponent runs first so the named controls and the converter
        /// resource exist.
        /// </summary>
        public ConflictDetection(List<CMDDataGridDatas> Source, string PortName)
        {
            this.InitializeComponent();
            this.TbPortName.Text = PortName;
            this.PriSource = Source;
            this.AddrDemoInit();
        }

        private void TreeViewItem_Selected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (!Pri.LstsAddrPortEx_SelectionChangedByCode)
                {
                    var Sel = (this.treeView1.SelectedItem as APAddrPort);
                    if (Sel != null && !Sel.IsChecked)
                    {
                        Pri.LstsAddrPortEx_SelectionChangedByCode = true;
                        Pri.LstsAddrPortEx_SelectionChangedByCode = false;
                    }
                    //第1级节点为设备分组，不对应具体地址，选中时清除已选地址
                    if (Sel != null && Sel.Level == 1) Pri.AddrHelper.PIn.SelectedAddrPortEx = null;
                    this.RefreshAddrBox();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // The event is marked handled even when an exception is swallowed, so the
                // selection change never bubbles further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Recurses up the TemplatedParent chain until it reaches an element of type T. It returns
        /// null when the chain ends or the parent is not a FrameworkElement.
        /// </summary>
        private T GetTemplatedAncestor<T>(FrameworkElement element) where T : FrameworkElement
        {
            try
            {
                if (element is T)
                {
                    return element as T;
                }
                var AncestorElement = element.TemplatedParent as FrameworkElement;
                if (AncestorElement != null)
                {
                    return GetTemplatedAncestor<T>(AncestorElement);
                }
            }
            catch (SystemException) { }
            return null;
        }

        private class CPri
        {
            public APAddrHelper AddrHelper;
            /// <summary>选项变更用于代码控制Tree</summary>
            public bool LstsAddrPortEx_SelectionChangedByCode;
        }
        CPri Pri = new CPri();

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Pri.LstsAddrPortEx_SelectionChangedByCode = true;
                Pri.LstsAddrPortEx_SelectionChangedByCode = false;
                this.RefreshAddrBox();
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true; 
            }
        }

        #region 地址配置

        /// <summary>
        /// The helper starts with no selected command. The converter is given the helper's display
        /// base so grid cells render values in the same base.
        /// </summary>
        private void AddrDemoInit()
        {
            Pri.AddrHelper = new AddrDemo.APAddr.APAddrHelper()
            {
                PIn = new APAddrHelper_PIn()
                {
                    AddrPortExList = this.Get_AddrPort(),
                    SelectedAddrPortEx = null
                }
            };
            (this.Resources["CovValue2Text"] as APAddrValue2TextConverter).ConvertBase = Pri.AddrHelper.PIn.AddrValueDisplayBase;

            // Clearing ItemsSource before reassigning makes each control rebuild from the new
            // list. The grid columns and row headers are initialised while no data is bound.
            this.ItmsAddrTypeEx.ItemsSource = null;
            this.ItmsAddrTypeEx.ItemsSource = Pri.AddrHelper.GetAPAddrTypeExList();

            this.treeView1.ItemsSource = null;
            this.treeView1.ItemsSource = Pri.AddrHelper.PIn.AddrPortExList;

            this.SBDgrAddrBox.ItemsSource = null;
            Pri.AddrHelper.InitAddrBoxColsAndRowHeaders(this.SBDgrAddrBox);
            this.SBDgrAddrBox.ItemsSource = Pri.AddrHelper.GenSBAddrBoxDataList();

            this.RBDgrAddrBox.ItemsSource = null;
            Pri.AddrHelper.InitAddrBoxColsAndRowHeaders(this.RBDgrAddrBox);
            this.RBDgrAddrBox.ItemsSource = Pri.AddrHelper.GenRBAddrBoxDataList();
        }

        /// <summary>
        /// Only level-2 (command) nodes become the selection. A null selection keeps the previous
        /// one, and a level-1 node keeps it here too, leaving the clearing to the tree handler.
        /// Both grids are then regenerated.
        /// </summary>
        private void RefreshAddrBox()
        {
            var node = this.treeView1.SelectedItem as APAddrPort;
            if (node != null && node.Level != 1)
            {
                Pri.AddrHelper.PIn.SelectedAddrPortEx = this.treeView1.SelectedItem as APAddrPort;
            }
            this.SBDgrAddrBox.ItemsSource = Pri.AddrHelper.GenSBAddrBoxDataList();
            this.RBDgrAddrBox.ItemsSource = Pri.AddrHelper.GenRBAddrBoxDataList();
        }

        /// <summary>
        /// Groups follow the first appearance of each key. For example, rows with
        /// ShortAddrSelectedID 1, 1, 2 give "Device 1" with two commands and "Device 2" with one.
        /// </summary>
        private List<APAddrPort> Get_AddrPort()
        {
            var xAddrPortExList = new List<APAddrPort>();

            this.PriSource.GroupBy(p => p.ShortAddrSelectedID).ToList().ForEach(p =>
            {
                var DataGroup = p.ToList();
                var xGP = new APAddrPort();
                xGP.Children = new List<APAddrPort>();
                xGP.Level = 1;
                xGP.Desc = "Device " + p.Key.ToString();
                DataGroup.ForEach(x =>
                {
                    var xAP = new APAddrPort();
                    xAP.Parent = xGP;
                    xAP.Level = 2;
                    xAP.Desc = "Command " + x.CMDNumber.ToString();
                    // Empty or non-numeric text gives 0 through StrToInt.
                    xAP.RBAStart = StrToInt(x.RcvBufferStartAddr);
                    // Lengths are copied as stored, while start addresses arrive as text and are
                    // parsed.
                    xAP.RBALength = (x.RcvBufferAddrLength);
                    xAP.SBAStart = StrToInt(x.SendBufferStartAddr);
                    xAP.SBALength = (x.SendBufferAddrLength);
                    xGP.Children.Add(xAP);
                });
                xAddrPortExList.Add(xGP);
            });

            return xAddrPortExList;

        }

        /// <summary>
        /// Null becomes empty and surrounding spaces are trimmed, so " 40 " gives 40. Def is
        /// reassigned on failure because TryParse leaves 0 in the out value, which matters whenever
        /// Def is not 0.
        /// </summary>
        private int StrToInt(string Num, int Def = 0)
        {
            int xRevNum = Def;
            if (!int.TryParse((Num ?? "").Trim(), out xRevNum)) xRevNum = Def;
            return xRevNum;
        }
        #endregion

        #region 传参列表

        /// <summary>
        /// The tree is built from these rows once, during construction, so later changes to the
        /// list do not appear in the window.
        /// </summary>
        private List<CMDDataGridDatas> PriSource; 

        #endregion

    }
}
