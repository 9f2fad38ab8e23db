using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// Custom command page of a HART to Modbus gateway (page 2). Its DataContext is the CustomCMD
    /// whose CMDDataGridDatas HARTToModbus writes; the form's Edit* members give the values of a
    /// command that is added or put into the selected row.
    /// </summary>
    public partial class HMCustomCmd : UserControl
    {
        public HMCustomCmd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the selected command into the form, so it can be changed and modified.
        /// </summary>
        private void DgCustomCMD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var Source = DataContext as CustomCMD;
                var Sel = DgCustomCMD.SelectedItem as CMDDataGridDatas;
                if (Source == null || Sel == null)
                {
                    return;
                }
                Source.EditShortAddrSelectedID = Sel.ShortAddrSelectedID;
                Source.EditCMDNumber = Sel.CMDNumber.ToString();
                // The row keeps the mode's shown name; the form keeps its ID.
                Source.EditCMDModeSelectedID = Source.EditCMDModeCbDatas.Where(x => x.Name == Sel.CMDModeName).Select(x => x.ID.ToString()).FirstOrDefault();
                Source.EditSendBufferStartAddr = Sel.SendBufferStartAddr;
                Source.EditSendBufferAddrLength = Sel.SendBufferAddrLength.ToString();
                Source.EditRcvBufferStartAddr = Sel.RcvBufferStartAddr;
                Source.EditRcvBufferAddrLength = Sel.RcvBufferAddrLength.ToString();
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Appends the form's command; commands are numbered from 1 in table order.
        /// </summary>
        private void BtnAddCMD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Source = DataContext as CustomCMD;
                var Item = new CMDDataGridDatas();
                Item.Index = Source.CMDDataGridDatas.Count + 1;
                this.SetFormDatas(Source, Item);
                Source.CMDDataGridDatas.Add(Item);
                DgCustomCMD.Items.Refresh();
            }
            catch (SystemException ex)
            {
            }
        }

        private void BtnModifyCMD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Source = DataContext as CustomCMD;
                var Sel = DgCustomCMD.SelectedItem as CMDDataGridDatas;
                if (Sel == null)
                {
                    return;
                }
                this.SetFormDatas(Source, Sel);
                // CMDModeName raises no change, so the rows are read again.
                DgCustomCMD.Items.Refresh();
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Removes the selected command and numbers the rest from 1 again.
        /// </summary>
        private void BtnDeleteCMD_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var Source = DataContext as CustomCMD;
                var Sel = DgCustomCMD.SelectedItem as CMDDataGridDatas;
                if (Sel == null)
                {
                    return;
                }
                Source.CMDDataGridDatas.Remove(Sel);
                for (int i = 0; i < Source.CMDDataGridDatas.Count; i++)
                {
                    Source.CMDDataGridDatas[i].Index = i + 1;
                }
                DgCustomCMD.Items.Refresh();
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Copies the form into a row. Each start address is set before its length, because the
        /// length's register count is worked out from the start.
        /// </summary>
        private void SetFormDatas(CustomCMD Source, CMDDataGridDatas Item)
        {
            Item.ShortAddrSelectedID = Source.EditShortAddrSelectedID;
            Item.CMDNumber = int.Parse(Source.EditCMDNumber);
            Item.CMDModeName = Source.EditCMDModeCbDatas.Where(x => x.ID.ToString() == Source.EditCMDModeSelectedID).Select(x => x.Name).FirstOrDefault();
            Item.SendBufferStartAddr = Source.EditSendBufferStartAddr;
            Item.SendBufferAddrLength = int.Parse(Source.EditSendBufferAddrLength);
            Item.RcvBufferStartAddr = Source.EditRcvBufferStartAddr;
            Item.RcvBufferAddrLength = int.Parse(Source.EditRcvBufferAddrLength);
        }
    }
}
