/*
 * Builds the parameter report data and prints it. GetModbusPrintDatas copies the header controls,
 * the public settings, the rows of nine parameter grids and a fixed set of exclusive parameters
 * into the shared _MdPrintTable, turning selected indexes and bit-flag IDs into display names;
 * Log2 maps a single-bit function-code ID to its list index. Print_DoWork, a DoWork handler, moves
 * the print dialog, the rendering of _MdPrintTable and the print call onto the UI thread, so the
 * table must be filled first. Print_RunWorkerCompleted reports the end of a cancelled run, and
 * DoPrint prints a paginator the caller supplies. Failures are caught as SystemException and
 * passed to WriteExceptionLog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using LogToFile;
using System.Data.SqlClient;
using System.Windows.Media.Animation;
using System.Media;
using Modbus_Gateway_Tools;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.ViewModels;
using Modbus_Gateway_Tools.Models;
using System.Security.Cryptography;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Windows.Xps.Packaging;
using System.Windows.Documents.Serialization;
using System.Timers;
using System.Windows.Xps;
using System.Windows.Markup;
using System.IO.Ports;
using System.Linq;

using Modbus_Gateway_Tools.Views;
using Modbus_Gateway_Tools.Models;
namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region
        // 数据打印
        // 导出报告菜单中的打印
        private void DoPrint(PrintDialog pdlg, DocumentPaginator paginator)
        {
            // Prints a paginator that the caller has already built, using a dialog the caller has
            // already confirmed. The second argument is the job description the print queue shows
            // for this document.
            try
            {
                // PrintDocument runs on the calling thread, which owns the paginator, so the try
                // covers the printing itself.
                pdlg.PrintDocument(paginator, "Modbus Document");
            }
            catch (SystemException er)
            {
                // Errors here are only logged. Unlike Print_DoWork, no status text is set on
                // HelpInfo, so the screen gives no sign that printing failed.
                WriteExceptionLog(er);
            }
        }

        private void Print_ProgressChanged(object sender, ProgressChangedEventArgs e)
        { 
            // Dispatcher.Invoke blocks the worker until the UI thread has run the action. The
            // action has no body, so a progress report changes nothing on screen.
            this.Dispatcher.Invoke(new Action(() =>
            {
              
            }));
        }

        private void Print_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a cancelled run reaches the finish message. A run that completes normally, or
            // ends with e.Error set, leaves HelpInfo and the screen unchanged here.
            if (e.Cancelled)
            {
                // The status text is bound through LanguageSource's LangText indexer, so it is
                // resolved from the language source. The message box below reads the current text
                // only once.
                this.HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishPrint]") { Source = LanguageSource });
                MessageBox.Show(LanguageSource.LangText["Msg_FinishPrint"]);
            }

        }

        /// <summary>
        /// 数据打印
        /// </summary>
        private void Print_DoWork(object sender, DoWorkEventArgs e)
        {
            // The try has to enclose the Invoke. Dispatcher.Invoke rethrows on this worker thread
            // any exception raised inside the dispatched action, so failures in the dialog, the
            // rendering or the print all reach the catch below.
            try
            {
                // PrintDialog and FlowDocument are UI objects that must be created and used on the
                // dispatcher thread, so the whole dialog, render and print sequence is marshalled
                // there. Invoke is synchronous, so DoWork, and with it the worker's completion,
                // waits until the print call returns.
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        PrintDialog pdlg = new PrintDialog();
                    // ShowDialog returns bool?. Comparing it with true treats both false and null
                    // as a cancel, and in that case nothing is rendered or printed.
                    if (pdlg.ShowDialog() == true)
                    {
                        // 文档布局生成
                        FlowDocument lofd = PrintPreviewWindow.LoadDocumentAndRender("ParamDocument.xaml",_MdPrintTable, new FlowDocumentTable());
                        // The document is rendered from whatever _MdPrintTable holds at this
                        // moment, because nothing in this handler refreshes it.
                        // GetModbusPrintDatas must therefore run beforehand, or earlier contents
                        // are printed. The cast exposes the FlowDocument's paginator to
                        // PrintDocument.
                        pdlg.PrintDocument(((IDocumentPaginatorSource)lofd).DocumentPaginator, "Modbus Parameter Document");
                        }
                    }));
            }
            catch (SystemException er)
            {
                // HelpInfo belongs to the UI thread while this catch runs on the worker, so the
                // error text is set through the dispatcher. The log write itself happens on the
                // worker thread.
                this.Dispatcher.Invoke(new Action(() => { this.HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ErrorPrint]") { Source = LanguageSource }); }));
                WriteExceptionLog(er);
            }
           
        }

        /// <summary>
        /// Turns a single-bit function-code ID into a 1-based list index: a power of two 2^k
        /// returns k+1, so 4 gives 3 and 1 gives 1. An ID that is not a power of two skips the loop
        /// and also returns 1, as 0 does. Callers in this file handle ID 0 themselves before
        /// calling.
        /// </summary>
        private int Log2(int value)
        {
            try
            {
                int result = 0;
                int judge = value - 1;
                // value & (value - 1) clears the lowest set bit, so the result is zero only when
                // at most one bit is set. For 6, 6 & 5 = 4, so 6 fails the test and yields 1. In
                // the default unchecked context int.MinValue passes, because value - 1 wraps to
                // int.MaxValue, and it yields 1 since the loop needs value > 1.
                if ((value & judge) == 0)
                {
                    // Each shift halves value and counts one step. For 8, the steps 8 → 4 → 2 → 1
                    // take three shifts, so result is 3 and the method returns 4.
                    while (value > 1)
                    {
                        value >>= 1;
                        result++;
                    }
                }
                // The +1 moves the bit position past index 0 of the lists the result indexes, so
                // bit 0 (ID 1) selects entry 1 and ID 16 selects entry 5.
                return result+1;
            }
            catch (SystemException er)
            {
                // This catch touches HelpInfo on the caller's thread without the dispatcher,
                // unlike Print_DoWork. The 0 it returns becomes a list index at the call site.
                this.HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ErrorPrint]") { Source = LanguageSource });
                WriteExceptionLog(er);
                return 0;
            }
        
        }

        #endregion
        /// <summary>
        /// 从数据源中获取打印的值赋给  _MdPrintTable
        /// </summary>
        private void GetModbusPrintDatas() 
        {
            // Fills _MdPrintTable in a fixed order: header fields, public rows, the nine parameter
            // grids, then the exclusive rows. Each list is cleared just before it is refilled, so
            // a failure part way through leaves the earlier lists rebuilt and the later ones
            // holding their previous rows.
            try
            {
                // The header is taken from the controls' displayed Text rather than from a data
                // source, so it prints exactly what the window shows.
                _MdPrintTable.MfgID = this.mftID.Text.ToString();
                _MdPrintTable.DevTypeID = this.devType.Text.ToString();
                _MdPrintTable.ProtocolType = this.protocolType.Text.ToString();
                _MdPrintTable.PublicTableList.Clear();
                // One public row is added per PublicDataSource entry, in the same order. Entries 2
                // through 10, which are read below as grid row counts, are printed here as well.
                for (int i = 0; i < PublicDataSource.Count; i++)
                {
                    PublicTableInfo mdPublicTable = new PublicTableInfo();
                    mdPublicTable.Name = PublicDataSource[i].Name;
                    // For "Cb" entries the printed value is the display name of the CbData item
                    // whose ID is SelectedID. A SelectedID of -1 means
                    // nothing was chosen, so the cell is empty. Other entries print Values as
                    // entered.
                    if (PublicDataSource[i].DataType == "Cb")
                    {
                        if (PublicDataSource[i].SelectedID == -1)
                        {
                            mdPublicTable.Value = "";
                        }
                        else
                        {
                            // FirstOrDefault yields null when no CbData item carries the selected
                            // ID, and the cell is then null rather than an empty string.
                            mdPublicTable.Value = PublicDataSource[i].CbData.Where(x => x.ID == PublicDataSource[i].SelectedID).Select(x => x.Name).FirstOrDefault();
                        }
                    }
                    else
                    {
                        mdPublicTable.Value = PublicDataSource[i].Values;
                    }
                    _MdPrintTable.PublicTableList.Add(mdPublicTable);
                }
                // 模拟输入表格数据
                _MdPrintTable.AnalogInputParamTableList.Clear();
                // Each grid's row count is the SelectedID of a fixed PublicDataSource entry, here
                // index 2, and only that many leading rows are printed; a count of 3 prints rows 0
                // to 2. A count of 0 or -1 adds no rows. A count larger than the grid, or fewer
                // than 11 public entries, throws an out-of-range index exception, which the outer
                // catch logs before it stops filling.
                for (int i = 0; i < PublicDataSource[2].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    // SelectModeIndex is a position in DataModeList; -1 means nothing is selected
                    // and prints a blank cell.
                    if (AnalogInputDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = AnalogInputDataSource[i].DataModeList[AnalogInputDataSource[i].SelectModeIndex].Name;
                    }
                    // The cell is blank when SelectDataFormat is -1; otherwise DataFormatList is
                    // indexed by SelectDataFormatID, a separate property.
                    mdParameterTable.DataFormat = AnalogInputDataSource[i].SelectDataFormat == -1 ? "" : AnalogInputDataSource[i].DataFormatList[AnalogInputDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = AnalogInputDataSource[i].Address;
                    // A read function-code ID of 0 prints the literal None and never reaches Log2.
                    // Any other ID is treated as a bit flag and mapped to a list index; for
                    // example, ID 4 reads ReadFuncCodeList[3].
                    if (AnalogInputDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = AnalogInputDataSource[i].ReadFuncCodeList[Log2(AnalogInputDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    // Write codes follow the same rule against WriteFuncCodeList: ID 1 reads entry
                    // 1, and ID 8 reads entry 4.
                    if (AnalogInputDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = AnalogInputDataSource[i].WriteFuncCodeList[Log2(AnalogInputDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.AnalogInputParamTableList.Add(mdParameterTable);
                }
                // 模拟输出表格数据
                _MdPrintTable.AnalogOutputParamTableList.Clear();
                // The analog-output grid is built exactly like the analog-input one, with its row
                // count taken from PublicDataSource[3].
                for (int i = 0; i < PublicDataSource[3].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (AnalogOutputDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = AnalogOutputDataSource[i].DataModeList[AnalogOutputDataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = AnalogOutputDataSource[i].SelectDataFormat == -1 ? "" : AnalogOutputDataSource[i].DataFormatList[AnalogOutputDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = AnalogOutputDataSource[i].Address;
                    if (AnalogOutputDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = AnalogOutputDataSource[i].ReadFuncCodeList[Log2(AnalogOutputDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (AnalogOutputDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = AnalogOutputDataSource[i].WriteFuncCodeList[Log2(AnalogOutputDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.AnalogOutputParamTableList.Add(mdParameterTable);
                }
                // 数字输入数据
                _MdPrintTable.DigitalInputParamTableList.Clear();
                // The digital-input row count comes from PublicDataSource[4]; mode, format,
                // address and function-code cells follow the same rules as above.
                for (int i = 0; i < PublicDataSource[4].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (DigitalInputDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = DigitalInputDataSource[i].DataModeList[DigitalInputDataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = DigitalInputDataSource[i].SelectDataFormat == -1 ? "" : DigitalInputDataSource[i].DataFormatList[DigitalInputDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = DigitalInputDataSource[i].Address;
                    if (DigitalInputDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = DigitalInputDataSource[i].ReadFuncCodeList[Log2(DigitalInputDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (DigitalInputDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = DigitalInputDataSource[i].WriteFuncCodeList[Log2(DigitalInputDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.DigitalInputParamTableList.Add(mdParameterTable);
                }
                // 数字输出数据
                _MdPrintTable.DigitalOutputParamTableList.Clear();
                // The digital-output row count comes from PublicDataSource[5].
                for (int i = 0; i < PublicDataSource[5].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (DigitalOutputDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = DigitalOutputDataSource[i].DataModeList[DigitalOutputDataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = DigitalOutputDataSource[i].SelectDataFormat == -1 ? "" : DigitalOutputDataSource[i].DataFormatList[DigitalOutputDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = DigitalOutputDataSource[i].Address;
                    if (DigitalOutputDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = DigitalOutputDataSource[i].ReadFuncCodeList[Log2(DigitalOutputDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (DigitalOutputDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = DigitalOutputDataSource[i].WriteFuncCodeList[Log2(DigitalOutputDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.DigitalOutputParamTableList.Add(mdParameterTable);
                }
                // Flot数据
                _MdPrintTable.FloatParamTableList.Clear();
                // The float row count comes from PublicDataSource[6].
                for (int i = 0; i < PublicDataSource[6].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (FloatDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = FloatDataSource[i].DataModeList[FloatDataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = FloatDataSource[i].SelectDataFormat == -1 ? "" : FloatDataSource[i].DataFormatList[FloatDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = FloatDataSource[i].Address;
                    if (FloatDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = FloatDataSource[i].ReadFuncCodeList[Log2(FloatDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (FloatDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = FloatDataSource[i].WriteFuncCodeList[Log2(FloatDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.FloatParamTableList.Add(mdParameterTable);
                }
                // USIGN32数据
                _MdPrintTable.USIGN32ParamTableList.Clear();
                // The USIGN32 row count comes from PublicDataSource[7].
                for (int i = 0; i < PublicDataSource[7].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (UNSIGN32DataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = UNSIGN32DataSource[i].DataModeList[UNSIGN32DataSource[i].SelectModeIndex].Name;
                    }
                    // In this grid the blank test reads SelectDataFormatID, the same property used
                    // for the lookup, whereas the other grids test SelectDataFormat.
                    mdParameterTable.DataFormat = UNSIGN32DataSource[i].SelectDataFormatID == -1 ? "" : UNSIGN32DataSource[i].DataFormatList[UNSIGN32DataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = UNSIGN32DataSource[i].Address;
                    if (UNSIGN32DataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = UNSIGN32DataSource[i].ReadFuncCodeList[Log2(UNSIGN32DataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (UNSIGN32DataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = UNSIGN32DataSource[i].WriteFuncCodeList[Log2(UNSIGN32DataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.USIGN32ParamTableList.Add(mdParameterTable);
                }
                // USIGN16数据
                _MdPrintTable.USIGN16ParamTableList.Clear();
                // The USIGN16 row count comes from PublicDataSource[8].
                for (int i = 0; i < PublicDataSource[8].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (UNSIGN16DataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = UNSIGN16DataSource[i].DataModeList[UNSIGN16DataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = UNSIGN16DataSource[i].SelectDataFormat == -1 ? "" : UNSIGN16DataSource[i].DataFormatList[UNSIGN16DataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = UNSIGN16DataSource[i].Address;
                    if (UNSIGN16DataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = UNSIGN16DataSource[i].ReadFuncCodeList[Log2(UNSIGN16DataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (UNSIGN16DataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = UNSIGN16DataSource[i].WriteFuncCodeList[Log2(UNSIGN16DataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.USIGN16ParamTableList.Add(mdParameterTable);
                }
                //USIGN8 数据
                _MdPrintTable.USIGN8ParamTableList.Clear();
                // The USIGN8 row count comes from PublicDataSource[9].
                for (int i = 0; i < PublicDataSource[9].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (UNSIGN8DataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = UNSIGN8DataSource[i].DataModeList[UNSIGN8DataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = UNSIGN8DataSource[i].SelectDataFormat == -1 ? "" : UNSIGN8DataSource[i].DataFormatList[UNSIGN8DataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = UNSIGN8DataSource[i].Address;
                    if (UNSIGN8DataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = UNSIGN8DataSource[i].ReadFuncCodeList[Log2(UNSIGN8DataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (UNSIGN8DataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = UNSIGN8DataSource[i].WriteFuncCodeList[Log2(UNSIGN8DataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.USIGN8ParamTableList.Add(mdParameterTable);
                }
                //OctetString 数据
                _MdPrintTable.OctetParamTableList.Clear();
                // The octet-string row count comes from PublicDataSource[10], the highest public
                // index this method reads.
                for (int i = 0; i < PublicDataSource[10].SelectedID; i++)
                {
                    ParameterTableInfo mdParameterTable = new ParameterTableInfo();
                    if (OctetStrDataSource[i].SelectModeIndex == -1)
                    {
                        mdParameterTable.ReadMode = "";
                    }
                    else
                    {
                        mdParameterTable.ReadMode = OctetStrDataSource[i].DataModeList[OctetStrDataSource[i].SelectModeIndex].Name;
                    }
                    mdParameterTable.DataFormat = OctetStrDataSource[i].SelectDataFormat == -1 ? "" : OctetStrDataSource[i].DataFormatList[OctetStrDataSource[i].SelectDataFormatID].Name;
                    mdParameterTable.Address = OctetStrDataSource[i].Address;
                    if (OctetStrDataSource[i].SelectReadFunCodeID == 0)
                    {
                        mdParameterTable.ReadFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.ReadFunCode = OctetStrDataSource[i].ReadFuncCodeList[Log2(OctetStrDataSource[i].SelectReadFunCodeID)].Name;
                    }
                    if (OctetStrDataSource[i].SelectWriteFunCodeID == 0)
                    {
                        mdParameterTable.WriteFunCode = "None";
                    }
                    else
                    {
                        mdParameterTable.WriteFunCode = OctetStrDataSource[i].WriteFuncCodeList[Log2(OctetStrDataSource[i].SelectWriteFunCodeID)].Name;
                    }
                    _MdPrintTable.OctetParamTableList.Add(mdParameterTable);
                }
                // 专有参数
                _MdPrintTable.ExclusiveTableList.Clear();
                // The exclusive section is a fixed list of ten label and value rows, added in
                // print order. Labels come from App.Source.LangText by key, not from
                // LanguageSource, and most values are copied straight from
                // PA_ExclusiveParamsSource.
                PublicTableInfo mdExclusiveManufacturerID = new PublicTableInfo();
                mdExclusiveManufacturerID.Name = App.Source.LangText["PA_MftID"];
                mdExclusiveManufacturerID.Value = PA_ExclusiveParamsSource.ManufacturerID;
                _MdPrintTable.ExclusiveTableList.Add(mdExclusiveManufacturerID);
                //devId
                PublicTableInfo devID = new PublicTableInfo();
                devID.Name = App.Source.LangText["PA_DevID"];
                devID.Value = PA_ExclusiveParamsSource.DevID;
                _MdPrintTable.ExclusiveTableList.Add(devID);
                //Profile
                PublicTableInfo profile = new PublicTableInfo();
                profile.Name = App.Source.LangText["PA_ProfileID"];
                profile.Value = PA_ExclusiveParamsSource.Profile;
                _MdPrintTable.ExclusiveTableList.Add(profile);
                //DeviceType
                PublicTableInfo devtype = new PublicTableInfo();
                devtype.Name = App.Source.LangText["PA_DeviceType"];
                devtype.Value = PA_ExclusiveParamsSource.DevType;
                _MdPrintTable.ExclusiveTableList.Add(devtype);
                //SN 设备序列号
                PublicTableInfo devSN = new PublicTableInfo();
                devSN.Name = App.Source.LangText["PA_SN"];
                devSN.Value = PA_ExclusiveParamsSource.DevSN;
                _MdPrintTable.ExclusiveTableList.Add(devSN);
                // EC 设备认证
                PublicTableInfo devAuthentication = new PublicTableInfo();
                devAuthentication.Name = App.Source.LangText["PA_EC"];
                devAuthentication.Value = PA_ExclusiveParamsSource.DeviceAuthentication;
                _MdPrintTable.ExclusiveTableList.Add(devAuthentication);
                // InstallationTime 安装时间
                PublicTableInfo installationTime = new PublicTableInfo();
                installationTime.Name = App.Source.LangText["PA_InstallationTimep"];
                installationTime.Value = PA_ExclusiveParamsSource.InstallationTime;
                _MdPrintTable.ExclusiveTableList.Add(installationTime);
                // FunCode 
                PublicTableInfo funcode = new PublicTableInfo();
                funcode.Name = App.Source.LangText["PA_FunCode"];
                // FunCode holds the available choices. The printed value is the Name of the entry
                // whose ID equals SelectedFunCodeID, or null when no entry matches.
                string f = PA_ExclusiveParamsSource.FunCode.Where(x => x.ID == PA_ExclusiveParamsSource.SelectedFunCodeID).Select(x => x.Name).FirstOrDefault();
                funcode.Value = f;
                _MdPrintTable.ExclusiveTableList.Add(funcode);
                // Datatype
                PublicTableInfo datatype = new PublicTableInfo();
                datatype.Name = App.Source.LangText["PA_DataType"];
                // The data type is resolved the same way, by matching SelectedDataTypeID against
                // the IDs in DataType; an unmatched ID leaves the value null.
                string s = PA_ExclusiveParamsSource.DataType.Where(x => x.ID == PA_ExclusiveParamsSource.SelectedDataTypeID).Select(x => x.Name).FirstOrDefault();
                datatype.Value = s;
                _MdPrintTable.ExclusiveTableList.Add(datatype);
                // Addr
                PublicTableInfo addr = new PublicTableInfo();
                addr.Name = App.Source.LangText["PA_Addr"];
                // Addr is copied as stored and is the last row of the exclusive table.
                addr.Value = PA_ExclusiveParamsSource.Addr;
                _MdPrintTable.ExclusiveTableList.Add(addr);
            }
            catch (SystemException er)
            {
                // Logging is the only reaction here. The method returns normally, so its caller
                // cannot tell that the table was only partly refreshed.
                WriteExceptionLog(er);

            }
        }
    }
}
