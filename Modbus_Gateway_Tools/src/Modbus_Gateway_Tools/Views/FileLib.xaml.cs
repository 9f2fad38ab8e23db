/*
 * Dialog that lists the subfolders of a given folder and saves a given XDocument into that folder
 * as an .xml file named by the user. The constructor fills FileSave.DicNamesList with the folder
 * names, and the view reads SaveName through the same FileSave object. SaveFile_Clicked builds the
 * path, asks before overwriting and sets DialogResult. Exceptions are written to a log file
 * through CLogToFile rather than shown to the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    ///     FileLib.xaml 的交互逻辑
    /// </summary>
    public partial class FileLib
    {
        /// <summary>
        /// DataContext of the window. It supplies folder names to the view and SaveName back to
        /// SaveFile_Clicked.
        /// </summary>
        private readonly FileSave dicName = new FileSave();
        private List<string> _DicNames;
        private string _FilePath = string.Empty;
        private List<string> _FileNamesList;
        private XDocument _SaveDocument;
        /// <summary>
        /// Public. Holds the last path built by SaveFile_Clicked, which the caller can read after
        /// the dialog closes.
        /// </summary>
        public string _SavePath = string.Empty;

        #region 异常处理函数

        /// <summary>
        /// ex.Data is joined as text directly, which writes the collection's type name rather than
        /// its entries. Any failure while logging is swallowed.
        /// </summary>
        private void WriteExceptionLog(Exception ex)
        {
            try
            {
                string strMessage = "UnhandledException:\n";
                strMessage += "Message: \n" + ex.Message;
                strMessage += "\n\nData: \n" + ex.Data;
                strMessage += "\n\nCall Stack: \n" + ex.StackTrace;
                strMessage += "\n\nSource: \n" + ex.Source;

                m_LogToFile.Writelog(string.Format("{0}", strMessage));
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Field initializers run before the constructor body, so logging works even if
        /// InitializeComponent throws.
        /// </summary>
        private readonly LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("FilesLibrariesModel");

        #region 构造函数

        /// <summary>
        /// Takes the folder to list and save into, and the document to write later.
        /// </summary>
        public FileLib(string filePath, XDocument doc)
        {
            try
            {
                InitializeComponent();
                this.DataContext = dicName;

                _FileNamesList = new List<string>();
                _DicNames = new List<string>();
                _FilePath = filePath;
                _SaveDocument = doc;

                // 获取filePath中所有目录文件的名字
                string[] dicNames = Directory.GetDirectories(_FilePath);
                foreach (var key in dicNames)
                {
                    // Keeps the text after the last backslash, so "C:\cfg\A" becomes "A". Paths
                    // without a backslash are skipped.
                    int index = key.LastIndexOf(@"\");
                    if (-1 != index)
                    {
                        _DicNames.Add(key.Substring(index + 1));
                    }
                }

                dicName.DicNamesList = _DicNames;
            }
            catch (SystemException error)
            {
                // Errors such as a missing folder (DirectoryNotFoundException) are logged, and the
                // window is still built with whatever names were collected.
                WriteExceptionLog(error);
            }
        }

        #endregion

        #region 保存文件

        /// <summary>
        /// Writes the document to filePath\SaveName.xml. An existing file is overwritten only after
        /// OK, and Cancel skips the write and leaves the window open. DialogResult is set to true
        /// after a write and to false when the write throws; either closes the window.
        /// </summary>
        private void SaveFile_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = _FilePath.LastIndexOf(@"\");
                // For example, _FilePath "C:\cfg" and SaveName "plc1" give "C:\cfg\plc1.xml".
                _SavePath = _FilePath + @"\" + dicName.SaveName + ".xml";

                // 如果文件所存在的路径中已经存在同名文件时
                if (File.Exists(_SavePath))
                {
                    var btn = MessageBox.Show(App.Source.LangText["Msg_FileExists"], App.Source.LangText["Msg_Caption"],
                        MessageBoxButton.OKCancel,
                        MessageBoxImage.Question);

                    switch (btn)
                    {
                        case MessageBoxResult.OK:
                            // 保存配置中修改过的配置项
                            _SaveDocument.Save(_SavePath);
                            this.DialogResult = true;
                            break;
                    }
                }
                else
                {
                    // 保存配置中修改过的配置项
                    _SaveDocument.Save(_SavePath);
                    this.DialogResult = true;
                }
            }
            catch (SystemException error)
            {
                #region 日志

                WriteExceptionLog(error);

                #endregion
                // A failed save also closes the window, and the caller sees false.
                this.DialogResult = false;
            }
            finally
            {
                e.Handled = true;
            }
        }

        #endregion

        #region 取消保存

        // 用于关闭窗体和取消操作
        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }

        #endregion
    }
}
