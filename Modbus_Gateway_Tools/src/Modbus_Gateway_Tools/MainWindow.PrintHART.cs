/*
 * Builds a HART-to-Modbus gateway configuration report from a Word template and sends it to a
 * print preview. The one method first calls MappingHTTableDatas and then reads only
 * `_HT_PrintTableData` and `App.Source.LangText`. It fills the template's named bookmarks with
 * localized captions and device values, then builds three bordered tables at bookmarks: Modbus
 * settings, HART settings and per-command mappings. Each table takes its column widths from a
 * table already in the template. The report is built before the printer dialog opens, so
 * cancelling that dialog discards it. Any SystemException raised along the way is passed to
 * WriteExceptionLog instead of reaching the caller.
 */
using global::System;
using global::System.CodeDom.Compiler;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Data;
using global::System.Diagnostics;
using global::System.Drawing;
using global::System.Drawing.Printing;
using global::System.IO;
using global::System.IO.Ports;
using global::System.Linq;
using global::System.Printing;
using global::System.Runtime.CompilerServices;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::System.Windows;
using global::System.Windows.Controls;
using global::System.Windows.Data;
using global::System.Windows.Documents;
using global::System.Windows.Input;
using global::System.Windows.Interop;
using global::System.Windows.Markup;
using global::System.Windows.Media;
using global::System.Windows.Media.Imaging;
using global::System.Windows.Threading;
using global::Aspose.Words;
using global::Aspose.Words.Rendering;
using global::Aspose.Words.Tables;
using global::Microsoft.Win32;
using global::Modbus_Gateway_Tools;
using global::Modbus_Gateway_Tools.Data;
using global::Modbus_Gateway_Tools.Models;
using global::Modbus_Gateway_Tools.Utils;

namespace Modbus_Gateway_Tools
{
	public partial class MainWindow : Window, IComponentConnector
	{
		/// <summary>
		/// Runs as one sequence: map the data, fill the captions and values, insert the tables, ask
		/// for a printer, then preview. Each table block depends on the builder state left by the
		/// block before it.
		/// </summary>
		private void PrintHARTToModbusDatas()
		{
			try
			{
				// Called before the template is opened, and every value written below comes from
				// `_HT_PrintTableData`.
				this.MappingHTTableDatas();
				// The template path is the application base directory plus a relative Templates
				// path. A missing file makes the Document constructor throw, and the catch below
				// handles it.
				Document doc = new Document(AppDomain.CurrentDomain.BaseDirectory + "Templates\\HT.docx");
				DocumentBuilder builder = new DocumentBuilder(doc);
				// One variable is reused for every lookup. The indexer returns null for a name the
				// template lacks, and each null check then skips that caption instead of throwing.
				Bookmark bookmark = null;
				bookmark = doc.Range.Bookmarks["Title"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_Title"];
				}
				// Captions and values come in pairs: a "...Tab" bookmark takes the localized label
				// and its partner bookmark takes the device value.
				bookmark = doc.Range.Bookmarks["MftIDTab"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["Info_MftID"];
				}
				bookmark = doc.Range.Bookmarks["MftID"];
				if (bookmark != null)
				{
					bookmark.Text = this._HT_PrintTableData.MfgID;
				}
				bookmark = doc.Range.Bookmarks["DevIDTab"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["Info_DevType"];
				}
				bookmark = doc.Range.Bookmarks["DevID"];
				if (bookmark != null)
				{
					bookmark.Text = this._HT_PrintTableData.DevTypeID;
				}
				bookmark = doc.Range.Bookmarks["ProtocolTab"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["Info_ProType"];
				}
				bookmark = doc.Range.Bookmarks["Protocol"];
				if (bookmark != null)
				{
					bookmark.Text = this._HT_PrintTableData.ProtocolType;
				}
				bookmark = doc.Range.Bookmarks["MdCfgTableTitle"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_MdCfgTableTile"];
				}
				bookmark = doc.Range.Bookmarks["MdCfgInfoName"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["DG1_Name"];
				}
				bookmark = doc.Range.Bookmarks["MdCfgInfoValue"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["DG1_Value"];
				}
				// The Modbus table is built only when its list exists. With a null list, the
				// template keeps whatever the "MdCfgTable" bookmark already holds.
				if (this._HT_PrintTableData.ModbusCfgDatasTableList != null)
				{
					// The rows are first copied into a two-column string DataTable, so the
					// insertion loop below can address every cell by row and column index.
					DataTable ModbusCfgTable = new DataTable();
					DataColumn ModbusCfgName = new DataColumn("名称", Type.GetType("System.String"));
					DataColumn ModbusCfgValue = new DataColumn("值", Type.GetType("System.String"));
					int ModbusCfgTableLength = this._HT_PrintTableData.ModbusCfgDatasTableList.Count;
					ModbusCfgTable.Columns.Add(ModbusCfgName);
					ModbusCfgTable.Columns.Add(ModbusCfgValue);
					DataRow row = null;
					HTModbusCfgInfo HTModbusCfgInfo_Item = null;
					for (int rowIdx = 0; rowIdx < ModbusCfgTableLength; rowIdx++)
					{
						HTModbusCfgInfo_Item = new HTModbusCfgInfo();
						HTModbusCfgInfo_Item = this._HT_PrintTableData.ModbusCfgDatasTableList[rowIdx];
						row = ModbusCfgTable.NewRow();
						row["名称"] = HTModbusCfgInfo_Item.Name;
						row["值"] = HTModbusCfgInfo_Item.Value;
						ModbusCfgTable.Rows.Add(row);
					}

					// Widths come from table 0, row 0, cells 0 and 1 of the template. For example,
					// two columns give a list of two widths, indexed 0 and 1 by the insertion
					// loop. This must run before MoveToBookmark, because MoveToCell also moves the
					// builder. The template's first table needs at least as many cells in that row
					// as this DataTable has columns.
					List<double> ModbusCfgTableList_ColumnsWidth = new List<double>();
					for (int colIdx2 = 0; colIdx2 < ModbusCfgTable.Columns.Count; colIdx2++)
					{
						builder.MoveToCell(0, 0, colIdx2, 0);
						ModbusCfgTableList_ColumnsWidth.Add(builder.CellFormat.Width);
					}

					// StartTable begins a new table at the bookmark position rather than filling
					// the template table the widths were read from.
					builder.MoveToBookmark("MdCfgTable");
					builder.StartTable();
					for (int rowIdx2 = 0; rowIdx2 < ModbusCfgTableLength; rowIdx2++)
					{
						for (int colIdx3 = 0; colIdx3 < ModbusCfgTable.Columns.Count; colIdx3++)
						{
							// Formatting is set after InsertCell, so it applies to the cell just
							// created. The builder keeps these settings, so each later cell gets
							// the same borders, width and centering.
							builder.InsertCell();
							builder.CellFormat.Borders.LineStyle = LineStyle.Single;
							builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
							builder.CellFormat.Width = ModbusCfgTableList_ColumnsWidth[colIdx3];
							builder.CellFormat.VerticalMerge = CellMerge.None;
							builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
							builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
							// Column index order matches the order the columns were added, so name
							// is written before value in each row.
							builder.Write(ModbusCfgTable.Rows[rowIdx2][colIdx3].ToString());
						}
						// For two columns, each row gets exactly two cells before EndRow closes
						// it.
						builder.EndRow();
					}
					// Clears the text the bookmark held, then closes the table and ends the
					// bookmark again at the builder position.
					doc.Range.Bookmarks["MdCfgTable"].Text = "";
					builder.EndTable();
					builder.EndBookmark("MdCfgTable");
				}

				bookmark = doc.Range.Bookmarks["HTCfgTableTitle"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_HTCfgTableTile"];
				}
				bookmark = doc.Range.Bookmarks["HTCfgTInfoName"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["DG1_Name"];
				}
				bookmark = doc.Range.Bookmarks["HTCfgTInfoValue"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["DG1_Value"];
				}
				// Same steps as the Modbus block, for the HART parameter list.
				if (this._HT_PrintTableData.HARTCfgParamTableList != null)
				{
					DataTable HTCfgTable = new DataTable();
					DataColumn HTCfgName = new DataColumn("名称", Type.GetType("System.String"));
					DataColumn HTCfgValue = new DataColumn("值", Type.GetType("System.String"));
					int HTCfgTableLength = this._HT_PrintTableData.HARTCfgParamTableList.Count;
					HTCfgTable.Columns.Add(HTCfgName);
					HTCfgTable.Columns.Add(HTCfgValue);
					DataRow row = null;
					HTHARTCfgInfo HTHARTCfgInfo_Item = null;
					for (int rowIdx3 = 0; rowIdx3 < HTCfgTableLength; rowIdx3++)
					{
						HTHARTCfgInfo_Item = new HTHARTCfgInfo();
						HTHARTCfgInfo_Item = this._HT_PrintTableData.HARTCfgParamTableList[rowIdx3];
						row = HTCfgTable.NewRow();
						row["名称"] = HTHARTCfgInfo_Item.Name;
						row["值"] = HTHARTCfgInfo_Item.Value;
						HTCfgTable.Rows.Add(row);
					}
					// These widths also come from table 0, the same template table the Modbus
					// block read. So both two-column tables get identical cell widths.
					List<double> HTCfgTableList_ColumnsWidth = new List<double>();
					for (int colIdx4 = 0; colIdx4 < HTCfgTable.Columns.Count; colIdx4++)
					{
						builder.MoveToCell(0, 0, colIdx4, 0);
						HTCfgTableList_ColumnsWidth.Add(builder.CellFormat.Width);
					}

					builder.MoveToBookmark("HARTCfgTable");
					builder.StartTable();
					for (int rowIdx4 = 0; rowIdx4 < HTCfgTableLength; rowIdx4++)
					{
						for (int colIdx5 = 0; colIdx5 < HTCfgTable.Columns.Count; colIdx5++)
						{
							builder.InsertCell();
							builder.CellFormat.Borders.LineStyle = LineStyle.Single;
							builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
							builder.CellFormat.Width = HTCfgTableList_ColumnsWidth[colIdx5];
							builder.CellFormat.VerticalMerge = CellMerge.None;
							builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
							builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
							builder.Write(HTCfgTable.Rows[rowIdx4][colIdx5].ToString());
						}
						builder.EndRow();
					}
					doc.Range.Bookmarks["HARTCfgTable"].Text = "";
					builder.EndTable();
					builder.EndBookmark("HARTCfgTable");
				}

				// Header captions for the twelve command columns. Each bookmark name here matches
				// a DataColumn name used below.
				bookmark = doc.Range.Bookmarks["CmdCfgTableTitle"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_CMDCfgTableTile"];
				}
				bookmark = doc.Range.Bookmarks["Index"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_Index"];
				}
				bookmark = doc.Range.Bookmarks["ShortAddr"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_ShortAddr"];
				}
				bookmark = doc.Range.Bookmarks["CMDNumber"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_CMDNumber"];
				}
				bookmark = doc.Range.Bookmarks["CMDModeName"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_CMDModeName"];
				}
				bookmark = doc.Range.Bookmarks["SBAStart"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_SendBufferStartAddr"];
				}
				bookmark = doc.Range.Bookmarks["SBALength"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_SendBufferAddrLength"];
				}
				bookmark = doc.Range.Bookmarks["RBAStart"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_RcvBufferStartAddr"];
				}
				bookmark = doc.Range.Bookmarks["RBALength"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_RcvBufferAddrLength"];
				}
				bookmark = doc.Range.Bookmarks["SMdRAStart"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_SendModbusRegStartAddr"];
				}
				bookmark = doc.Range.Bookmarks["SMdbRALength"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_SendModbusRegAddrLength"];
				}
				bookmark = doc.Range.Bookmarks["RMdRaStart"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_RcvModbusRegStartAddr"];
				}
				bookmark = doc.Range.Bookmarks["RMdRAlength"];
				if (bookmark != null)
				{
					bookmark.Text = App.Source.LangText["HT_RcvModbusRegAddrLength"];
				}
				if (this._HT_PrintTableData.CMDDataTableList != null)
				{
					// Twelve string columns are added in a fixed order. That order is the
					// left-to-right order of the printed cells and of the widths read below.
					DataTable CmdTable = new DataTable("CmdTable");
					DataColumn CmdIndex = new DataColumn("Index", Type.GetType("System.String"));
					DataColumn CmdShortAddr = new DataColumn("ShortAddr", Type.GetType("System.String"));
					DataColumn CmdNumber = new DataColumn("CMDNumber", Type.GetType("System.String"));
					DataColumn CmdModeName = new DataColumn("CMDModeName", Type.GetType("System.String"));
					DataColumn CmdSBAStart = new DataColumn("SBAStart", Type.GetType("System.String"));
					DataColumn CmdSBALen = new DataColumn("SBALength", Type.GetType("System.String"));
					DataColumn CmdRBAStart = new DataColumn("RBAStart", Type.GetType("System.String"));
					DataColumn CmdRBALen = new DataColumn("RBALength", Type.GetType("System.String"));
					DataColumn CmdSMdRAStart = new DataColumn("SMdRAStart", Type.GetType("System.String"));
					DataColumn CmdSMdRALen = new DataColumn("SMdbRALength", Type.GetType("System.String"));
					DataColumn CmdRMdRAStart = new DataColumn("RMdRAStart", Type.GetType("System.String"));
					DataColumn CmdRMdbRALen = new DataColumn("RMdRAlength", Type.GetType("System.String"));
					int CmdTableLength = this._HT_PrintTableData.CMDDataTableList.Count;
					CmdTable.Columns.Add(CmdIndex);
					CmdTable.Columns.Add(CmdShortAddr);
					CmdTable.Columns.Add(CmdNumber);
					CmdTable.Columns.Add(CmdModeName);
					CmdTable.Columns.Add(CmdSBAStart);
					CmdTable.Columns.Add(CmdSBALen);
					CmdTable.Columns.Add(CmdRBAStart);
					CmdTable.Columns.Add(CmdRBALen);
					CmdTable.Columns.Add(CmdSMdRAStart);
					CmdTable.Columns.Add(CmdSMdRALen);
					CmdTable.Columns.Add(CmdRMdRAStart);
					CmdTable.Columns.Add(CmdRMdbRALen);
					DataRow row = null;
					CMDCfgInfo CMDCfgInfo_Item = null;
					for (int rowIdx5 = 0; rowIdx5 < CmdTableLength; rowIdx5++)
					{
						CMDCfgInfo_Item = new CMDCfgInfo();
						CMDCfgInfo_Item = this._HT_PrintTableData.CMDDataTableList[rowIdx5];
						row = CmdTable.NewRow();
						// For a column with no expression, DataColumn.ToString returns its
						// ColumnName, so each property lands in the column with the matching name.
						row[CmdIndex.ToString()] = CMDCfgInfo_Item.Index;
						row[CmdShortAddr.ToString()] = CMDCfgInfo_Item.ShortAddrID;
						row[CmdNumber.ToString()] = CMDCfgInfo_Item.CMDNumber;
						row[CmdModeName.ToString()] = CMDCfgInfo_Item.CMDModeName;
						row[CmdSBAStart.ToString()] = CMDCfgInfo_Item.SBAStart;
						row[CmdSBALen.ToString()] = CMDCfgInfo_Item.SBALength;
						row[CmdRBAStart.ToString()] = CMDCfgInfo_Item.RBAStart;
						row[CmdRBALen.ToString()] = CMDCfgInfo_Item.RBALength;
						row[CmdSMdRAStart.ToString()] = CMDCfgInfo_Item.SMdRAStart;
						row[CmdSMdRALen.ToString()] = CMDCfgInfo_Item.SMdbRALength;
						row[CmdRMdRAStart.ToString()] = CMDCfgInfo_Item.RMdRaStart;
						row[CmdRMdbRALen.ToString()] = CMDCfgInfo_Item.RMdRALength;
						CmdTable.Rows.Add(row);
					}

					List<double> CmdTableList_ColumnsWidth = new List<double>();
					for (int colIdx6 = 0; colIdx6 < CmdTable.Columns.Count; colIdx6++)
					{
						// Command widths come from template table 4, row 0. For example, colIdx6 =
						// 11 reads the twelfth cell, so that row must hold at least twelve cells.
						builder.MoveToCell(4, 0, colIdx6, 0);
						CmdTableList_ColumnsWidth.Add(builder.CellFormat.Width);
					}

					builder.MoveToBookmark("CmdTable");
					builder.StartTable();
					for (int rowIdx6 = 0; rowIdx6 < CmdTableLength; rowIdx6++)
					{
						for (int colIdx7 = 0; colIdx7 < CmdTable.Columns.Count; colIdx7++)
						{
							builder.InsertCell();
							builder.CellFormat.Borders.LineStyle = LineStyle.Single;
							builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
							builder.CellFormat.Width = CmdTableList_ColumnsWidth[colIdx7];
							builder.CellFormat.VerticalMerge = CellMerge.None;
							builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
							builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
							builder.Write(CmdTable.Rows[rowIdx6][colIdx7].ToString());
						}
						builder.EndRow();
					}
					// Unlike the two blocks above, this one ends the table before clearing the
					// bookmark text and does not call EndBookmark.
					builder.EndTable();
					doc.Range.Bookmarks["CmdTable"].Text = "";
				}
				// The WPF dialog is used only to let the user pick a printer. Printing itself goes
				// through the System.Drawing preview below.
				System.Windows.Controls.PrintDialog pdg = new System.Windows.Controls.PrintDialog();
				bool? dialogResult = pdg.ShowDialog();
				// Only an explicit false (Cancel) stops here; a null result would continue to the
				// preview.
				if (dialogResult == false)
				{
					return;
				}
				// Bridges the two printing APIs: the WPF queue's FullName becomes the GDI printer
				// name that the Aspose print document uses.
				PrinterSettings pdgSettings = new PrinterSettings();
				pdgSettings.PrinterName = pdg.PrintQueue.FullName;
				PrintQueue pdgPrintQueue = pdg.PrintQueue;
				// Wraps the finished Aspose document as a System.Drawing.Printing.PrintDocument so
				// a preview control can render its pages.
				AsposeWordsPrintDocument printDocument = new AsposeWordsPrintDocument(doc);
				ActivePrintPreviewDialog printPreviewDialog = new ActivePrintPreviewDialog();
				printPreviewDialog.Hide();
				printPreviewDialog.PrintPreviewControl.InvalidatePreview();
				// Printer settings are assigned before the document is attached to the preview, so
				// the preview lays out pages for the chosen printer.
				printDocument.PrinterSettings = pdgSettings;
				printPreviewDialog.Document = printDocument;
				printPreviewDialog.ShowInTaskbar = true;
				printPreviewDialog.MinimizeBox = true;
				// A zoom of 1.0 shows pages at 100 percent.
				printPreviewDialog.PrintPreviewControl.Zoom = 1.0;
				// DocumentName is the job name that PrintDocument reports to the print spooler.
				printPreviewDialog.Document.DocumentName = "Modbus Parameters.docx";
				// ShowDialog blocks until the preview closes, after which both the dialog and the
				// print document are disposed.
				printPreviewDialog.ShowDialog();
				printPreviewDialog.Dispose();
				printDocument.Dispose();
			}
			catch (SystemException ex)
			{
				// Only exceptions derived from SystemException are caught and logged. Others
				// propagate to the caller, and in either case the method leaves no report behind.
				this.WriteExceptionLog(ex);
			}
		}
	}
}
