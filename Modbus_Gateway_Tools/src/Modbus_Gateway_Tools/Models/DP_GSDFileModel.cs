/*
 * Loads display fields from the device description file MCYB_DP under the Conf folder. The
 * constructor opens a StreamReader, InitDisp walks it line by line with a zero-based counter, and
 * a finally block closes the reader. Positions 1 to 4 of that count are read by position,
 * splitting on ';', ';', ':' and ','. Every other line, including the first, is scanned for
 * Vendor_Name, Model_Name, Ident_Number and Bitmap_Device assignments. A parse error is logged
 * through WriteExceptionLog and ends the scan early, and properties that InitDisp never assigns
 * keep null.
 */
using LogToFile;
using MultiLang;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Reads header lines and key entries from the device description file once, at construction.
    /// </summary>
    public class DP_GSDFileModel : APNpcBase
    {
        /// <summary>
        /// Replaced by the constructor before the file is opened, so the initializer value never
        /// reaches the reader.
        /// </summary>
        public string _FilePath = "";
        /// <summary>
        /// Closed when the constructor ends, so reading from it afterwards throws
        /// ObjectDisposedException.
        /// </summary>
        public StreamReader _Reader;
        /// <summary>
        /// The StreamReader is created before the try block, so a missing file or folder throws out
        /// of this constructor and no object is created.
        /// </summary>
        public DP_GSDFileModel()
        {
            // The path is taken from the application base directory, so the working directory has
            // no effect.
            _FilePath = AppDomain.CurrentDomain.BaseDirectory + "Conf\\MCYB_DP";
            // The file is decoded with Encoding.Default, the system ANSI code page on .NET
            // Framework.
            _Reader = new StreamReader(_FilePath, Encoding.Default);
            // The finally block closes the reader even when InitDisp throws an exception that is
            // not a SystemException, which its own catch lets through.
            try
            {
                // The returned flag is discarded here.
                InitDisp();
            }
            finally
            {
                _Reader.Close();
            }
        }
        private bool InitDisp()
        {
            string line;
            // i is the zero-based index of the line just read, so case 1 is the second line of the
            // file and the first line (i = 0) falls to default.
            int i = 0;
            try
            {
                while ((line = _Reader.ReadLine()) != null)
                {
                    switch (i)
                    {
                        case 1:
                            {
                                // Keeps the text between the first and second ';' with leading
                                // spaces removed, so "x; abc" gives "abc". A line without ';'
                                // makes tmp[1] throw IndexOutOfRangeException, and the catch ends
                                // reading there.
                                string[] tmp = line.Split(';');
                                GSDFileDsc = tmp[1].TrimStart();
                                break;
                            }
                        case 2:
                            {
                                string[] tmp = line.Split(';');
                                // Date is not trimmed, unlike the other header fields.
                                Date = tmp[1];
                                break;
                            }
                        case 3:
                            {
                                string[] tmp = line.Split(':');
                                // Takes the first four characters after the first ':'. Shorter
                                // text throws ArgumentOutOfRangeException, which the catch below
                                // handles, and reading stops at that line.
                                ManufacturerAbbreviation = tmp[1].TrimStart().Substring(0, 4);
                                break;
                            }
                        case 4:
                            {
                                // Splits on ',' instead of ';', so AuthorInfo is the text after
                                // the first comma, up to any second comma.
                                string[] tmp = line.Split(',');
                                AuthorInfo = tmp[1].TrimStart();
                                break;
                            }
                        // Each keyword is tested on every remaining line and the loop keeps going,
                        // so a later matching line overwrites an earlier value and the last
                        // Vendor_Name line in the file wins.
                        default:
                            {
                                // Whitespace is allowed before '='. One line can match several
                                // keywords, and only the text between the first and second '=' is
                                // used.
                                if (Regex.IsMatch(line, @"Vendor_Name[\s]*="))
                                {
                                    // The patterns are not anchored, so a line that only contains
                                    // the keyword followed by '=', such as a longer key ending in
                                    // it, matches as well.
                                    string[] tmp = line.Split(('='));
                                    // Every double quote is removed and leading spaces are
                                    // trimmed, but trailing spaces stay. Model_Name below trims
                                    // both ends. Vendor_Name = "ABC" gives ABC.
                                    Vendor_Name = tmp[1].Replace("\"", "").TrimStart();
                                }
                                if (Regex.IsMatch(line, @"Model_Name[\s]*="))
                                {
                                    string[] tmp = line.Split(('='));
                                    Model_Name = tmp[1].Replace("\"", "").TrimStart().TrimEnd();
                                }
                                if (Regex.IsMatch(line, @"Ident_Number[\s]*="))
                                {
                                    string[] tmp = line.Split(('='));
                                    // Only a lowercase "0x" prefix is removed. "Ident_Number =
                                    // 0x1234" gives "1234".
                                    Ident_Number = tmp[1].Replace("0x", "").TrimStart();
                                }
                                if (Regex.IsMatch(line, @"Bitmap_Device[\s]*="))
                                {
                                    string[] tmp = line.Split(('='));
                                    // Bitmap_Device keeps the raw text, including quotes and
                                    // leading spaces.
                                    Bitmap_Device = tmp[1];
                                }
                                break;
                            }
                    }
                    // Incremented for every line read, matched or not, so positions 1 to 4 always
                    // refer to physical lines, blank ones included.
                    i++;
                }
            }
            catch (SystemException e)
            {
                // Any SystemException stops reading at the current line. Fields already read keep
                // their values, and later fields stay null.
                WriteExceptionLog(e);
            }
            // Always returns true, whether or not reading completed.
            return true;
        }

        #region public property define 
        /// <summary>
        /// Backed by _Data, not by a field named after Date.
        /// </summary>
        public string Date
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
                Npc("Date");
            }
        }
        /// <summary>
        /// InitDisp never sets FileName or Caption, so they hold null until assigned through these
        /// setters.
        /// </summary>
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
                Npc("FileName");
            }
        }
        public string AuthorInfo
        {
            get
            {
                return _AuthorInfo;
            }
            set
            {
                _AuthorInfo = value;
                Npc("AuthorInfo");
            }
        }
        public string Caption
        {
            get
            {
                return _Caption;
            }
            set
            {
                _Caption = value;
                Npc("Caption");
            }
        }
        public string ManufacturerAbbreviation
        {
            get
            {
                return _ManufacturerAbbreviation;
            }
            set
            {
                _ManufacturerAbbreviation = value;
                Npc("ManufacturerAbbreviation");
            }
        }
        public string Vendor_Name
        {
            get
            {
                return _Vendor_Name;
            }
            set
            {
                _Vendor_Name = value;
                Npc("Vendor_Name");
            }
        }
        public string Model_Name
        {
            get
            {
                return _Model_Name;
            }
            set
            {
                _Model_Name = value;
                Npc("Model_Name");
            }
        }

        /// <summary>
        /// Holds the Ident_Number text with "0x" removed. The separate IdentNumber property below
        /// is not touched by InitDisp.
        /// </summary>
        public string Ident_Number
        {
            get
            {
                return _Ident_Number;
            }
            set
            {
                _Ident_Number = value;
                Npc("Ident_Number");
            }
        }
        public string Bitmap_Device
        {
            get
            {
                return _Bitmap_Device;
            }
            set
            {
                _Bitmap_Device = value;
                Npc("Bitmap_Device");
            }
        }
        /// <summary>
        /// This property and Ext_User_Prm_Data_Const, InputLen and OutputLen are not filled by
        /// InitDisp and raise no notification.
        /// </summary>
        public string Ext_Module_Prm_Data_Len
        {
            get
            {
                return _Ext_Module_Prm_Data_Len;
            }
            set
            {
                _Ext_Module_Prm_Data_Len = value;
            }
        }
        public string Ext_User_Prm_Data_Const
        {
            get
            {
                return _Ext_User_Prm_Data_Const;
            }
            set
            {
                _Ext_User_Prm_Data_Const = value;
            }
        }
        #endregion

        #region private property define
        /// <summary>
        /// Field initializers run before the constructor body, so the logger already exists when
        /// InitDisp calls WriteExceptionLog.
        /// </summary>
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("PAParamsViewModel");
        private string _Data;
        private string _FileName;
        private string _AuthorInfo;
        private string _Caption;
        private string _ManufacturerAbbreviation;
        private string _Vendor_Name;
        private string _Model_Name;
        private string _Ident_Number;
        private string _Bitmap_Device;
        private string _Ext_Module_Prm_Data_Len;
        private string _Ext_User_Prm_Data_Const;
        #endregion
        /// <summary>
        /// Any failure while logging is swallowed, so no exception leaves this method, which runs
        /// inside the constructor's parse.
        /// </summary>
        private void WriteExceptionLog(Exception ex)
        {
            try
            {
                // Message, data, stack trace and source go into labelled sections separated by
                // blank lines, written in a single Writelog call.
                string errLogInfo = "UnhandledException:\n";
                errLogInfo += "Message: \n" + ex.Message + "\n\n";
                errLogInfo += "Data: \n" + ex.Data + "\n\n";
                errLogInfo += "Call Stack: \n" + ex.StackTrace + "\n\n";
                errLogInfo += "Source: \n" + ex.Source + "";
                m_LogToFile.Writelog(string.Format("{0}", errLogInfo));
            }
            catch (Exception)
            {
            }
        }
        #region test field define
        private string _IdentNumber;
        /// <summary>
        /// Unlike the other notifying properties, IdentNumber and Module compare before storing.
        /// InitDisp sets neither of them.
        /// </summary>
        public string IdentNumber
        {
            get
            {
                return _IdentNumber;
            }
            set
            {

                // Assigning the same value again raises no notification.
                if (_IdentNumber == value)
                {
                    return;
                }
                _IdentNumber = value;
                Npc("IdentNumber");
            }
        }

        private string _Module;
        public string Module
        {
            get
            {
                return _Module;
            }
            set
            {
                if (_Module == value)
                {
                    return;
                }
                _Module = value;
                Npc("Module");
            }
        }

        /// <summary>
        /// Filled from the second line of the file (i = 1), trimmed at the start.
        /// </summary>
        private string _GSDFileDsc;
        public string GSDFileDsc
        {
            get
            {
                return _GSDFileDsc;
            }
            set
            {
                _GSDFileDsc = value;
                Npc("GSDFileDsc");
            }
        }

        /// <summary>
        /// DevID is not filled by InitDisp and notifies on every set.
        /// </summary>
        private string _DevID;
        public string DevID
        {
            get
            {
                return _DevID;
            }
            set
            {
                _DevID = value;
                Npc("DevID");
            }
        }

        private string _InputLen;
        public string InputLen
        {
            get
            {
                return _InputLen;
            }
            set
            {
                _InputLen = value;
            }
        }

        private string _OutputLen;
        public string OutputLen
        {
            get
            {
                return _OutputLen;
            }
            set
            {
                _OutputLen = value;
            }
        }

        #endregion
    }


}
