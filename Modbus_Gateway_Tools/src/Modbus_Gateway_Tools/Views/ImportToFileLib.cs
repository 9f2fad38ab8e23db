/*
 * A dialog that copies a chosen source file into one subfolder of a file library, under an
 * editable name with an .xml extension. The two-argument constructor takes the library folder and
 * the source path. It proposes the source file name without its extension as the save name and
 * offers the library's immediate subfolders through ImportFileVM. The save button builds the
 * target path from those choices, asks before overwriting, copies the file and closes the dialog
 * by setting DialogResult. Failures are written to a log file rather than shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using LogToFile;

using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;
using Microsoft.Win32;

using System.Resources;

using System.IO;



namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// ImportToFileLib.xaml 的交互逻辑
    /// </summary>
    public partial class ImportToFileLib : Window
    {
        /// <summary>
        /// 存储文件库名称的列表
        /// </summary>
        private List<string> _DicNames = null;

        /// <summary>
        /// 存储文件库中文件名的列表
        /// </summary>
        private List<string> _FileNamesList = null;
        
        /// <summary>
        /// 导入到库的ViewModel
        /// </summary>
        private ImportFileVM ImportFileVM = null;

        /// <summary>
        /// Logger used only by WriteExceptionLog.
        /// </summary>
        CLogToFile m_LogToFile = new CLogToFile("ImportToFileLib");
        
        /// <summary>
        /// 文件库存储的地址（Lib）
        /// </summary>
        private string _FilePath = string.Empty;

        /// <summary>
        /// 库名
        /// </summary>
        FileSave dicName = new FileSave();

        /// <summary>
        /// 保存的文件路径
        /// </summary>
        public string _SavePath = string.Empty;

        /// <summary>
        /// 源文件的地址（for 安装文件路径）
        /// </summary>
        private string _SourceFilePath = string.Empty;


        /// <summary>
        /// Only loads the XAML, leaving ImportFileVM and both lists null and the paths empty.
        /// </summary>
        public ImportToFileLib ()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 异常日志记录
        /// </summary>
        /// <param name="ex">异常对象</param>
        private void WriteExceptionLog(Exception ex)
        {
            // Any failure while logging is swallowed, so the handler that called this method is
            // not interrupted by a second exception.
            try
            {
                string logStr = "UnhandledException:\n";

                logStr += "Message: \n" + ex.Message + "\n\n";
                logStr += "Data: \n" + ex.Data + "\n\n";
                logStr += "Call Stack: \n" + ex.StackTrace + "\n\n";
                logStr += "Source: \n" + ex.Source;

                m_LogToFile.Writelog(String.Format("{0}", logStr));
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="openFileName"></param>
        public ImportToFileLib (string filePath, string openFileName)
        {
            InitializeComponent();
            try
            {
                ImportFileVM = new ImportFileVM();
                this.DataContext = ImportFileVM;

                _FileNamesList = new List<string>();
                _DicNames = new List<string>();
                
                _FilePath = filePath;
                _SourceFilePath = openFileName;

                string fileName = "";
                // Takes the text after the last backslash, e.g. "C:\in\dev.v1.xml" gives
                // "dev.v1.xml". Without a backslash, fileName stays empty.
                if (string.Empty != _SourceFilePath)
                {
                    int i = _SourceFilePath.LastIndexOf(@"\");
                    if (-1 != i)
                    {
                        fileName = _SourceFilePath.Substring(i + 1);
                    }
                }
                // Cuts at the last dot, so "dev.v1.xml" becomes "dev.v1". A name without a dot
                // leaves SaveName unset.
                int j = fileName.LastIndexOf(@".");
                if (-1 != j)
                {
                    ImportFileVM.SaveName = fileName.Substring(0, j);
                }              


                // Only immediate subfolders are listed, and their names after the last backslash
                // become the choices. If this call throws, the error is logged, the list is not
                // handed to the view model, and the window still opens.
                string[] dicPaths = Directory.GetDirectories(_FilePath);

               
                foreach (string dicPath in dicPaths)
                {
                    int i = dicPath.LastIndexOf(@"\");
                    if (-1 != i)
                    {
                        _DicNames.Add(dicPath.Substring(i + 1));
                    }
                }

                ImportFileVM.DicNamesList = _DicNames;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        
        /// <summary>
        /// 保存文件按钮
        /// </summary>
        private void SaveFile_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                int i = _FilePath.LastIndexOf(@"\");
                    
                // Keeps _FilePath up to and including its last backslash, then appends the folder,
                // name and ".xml". For example, "C:\Lib\" with "Sensors" and "dev" gives
                // "C:\Lib\Sensors\dev.xml".
                _SavePath = _FilePath.Substring(0, i + 1) + ImportFileVM.SelectedValue + "\\" + ImportFileVM.SaveName + ".xml";

                // Choosing Cancel in the overwrite prompt returns without setting DialogResult, so
                // the dialog stays open.
                if (File.Exists(_SavePath))
                {
                    if (MessageBox.Show(App.Source.LangText["Msg_FileExists"], App.Source.LangText["Msg_Caption"],
                            MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                // Overwrite is allowed because the user has either confirmed it or the file did
                // not exist.
                File.Copy(_SourceFilePath, _SavePath, true);
                // Setting DialogResult closes the dialog, and _SavePath then holds the written
                // path.
                DialogResult = true;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                // After logging, errors close the dialog with a false result.
                DialogResult = false;
            }
            finally
            {
                // Runs on every path, including the early return after the overwrite prompt.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void Cancel_Clicked(object sender, RoutedEventArgs e)
        {            
            // Closes without setting DialogResult, so ShowDialog returns false.
            Close();
        }
    }
    
}
