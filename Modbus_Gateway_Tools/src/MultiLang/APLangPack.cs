/*
 * Loads translated UI text from XML language files and serves it by key for data binding. The
 * constructor first scans the language folder for *.lang.xml files, then restores the language id
 * from the Lang app setting through the LangId setter, which, when the id changes, loads that
 * file's key/text pairs, saves the id back to the config and calls App.UpdateCulture. Changing
 * LangDir rescans the folder and reloads. Both setters raise LangText so bindings that index it
 * re-read every string, and lookups fall back to the key itself when no translation is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using LogToFile;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Windows;
using System.Windows.Threading;
using Modbus_Gateway_Tools;

namespace MultiLang
{
    public class APLangPack : INotifyPropertyChanged
    {
        /// <summary>
        /// Joins the exception's message, data, stack trace and source into one log entry; any
        /// failure while logging is swallowed so reporting an error never throws.
        /// </summary>
        protected void WriteExceptionLog(Exception ex)
        {
            try
            {
                string sEx = "UnhandledException:\n";
                sEx += "Message: \n" + ex.Message + "\n\n";
                sEx += "Data: \n" + ex.Data + "\n\n";
                sEx += "Call Stack: \n" + ex.StackTrace + "\n\n";
                sEx += "Source: \n" + ex.Source;

                m_LogToFile.Writelog(string.Format("{0}", sEx));
            }
            catch (Exception logex)
            {

            }
        }

        LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("APLangPack");

        class CPri
        {
            public List<CTypePair> LangTypeList;
            public List<CValuePair> LangValueList;
        }

        CPri Pri = new CPri();

        public APLangPack()
        {
            // At this point LangId is still empty, so only the file list is built; the text list
            // is loaded when RestoreLangId assigns LangId.
            this.RefreshDataList();
            this.RestoreLangId();
        }

        string _LangDir = "";
        public string LangDir
        {
            get { return this._LangDir; }
            set
            {
                // Names are compared trimmed and case-insensitively, so a value differing only in
                // case or spacing changes nothing and triggers no rescan.
                if ((this._LangDir ?? "").Trim().ToUpper() != (value ?? "").Trim().ToUpper())
                {
                    this._LangDir = value;

                    this.RefreshDataList();

                    this.Npc("LangDir");
                    this.Npc("LangText");
                }
            }
        }

        string _LangId = "";
        public string LangId
        {
            get { return this._LangId; }
            set
            {
                if ((this._LangId ?? "").Trim().ToUpper() != (value ?? "").Trim().ToUpper())
                {
                    this._LangId = value;

                    // May replace _LangId with the id of the file actually loaded, so the
                    // notifications and the saved setting below use that id.
                    this.RefreshLangValueList();

                    this.Npc("LangId");
                    this.Npc("LangText");

                    this.SaveLangId();
                }
            }
        }

        public List<CTypePair> LangTypeList
        {
            get
            {
                return this.Pri.LangTypeList;
            }
        }

        public List<CValuePair> LangValueList
        {
            get
            {
                return this.Pri.LangValueList;
            }
        }

        public CTextIndexer LangText
        {
            get
            {
                return new CTextIndexer(this.Pri.LangValueList);
            }
        }

        #region ====内部机制====

        void RefreshDataList()
        {
            this.RefreshLangTypeList();
            this.RefreshLangValueList();
        }

        void RefreshLangTypeList()
        {
            try
            {
                //日志语种目录
                string sLangDir = Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), this.LangDir);

                // Takes the third segment from the end after dropping one-character segments:
                // x.en.lang.xml splits into x, en, lang, xml, which reversed and filtered gives
                // xml, lang, en, so the id is en; a.lang.xml leaves only two segments and yields
                // null, so that file is dropped.
                Func<string, string> GetLangId = (xFileName) =>
                {
                    xFileName = Path.GetFileName(xFileName);
                    return xFileName.Split(new string[] { "." }, StringSplitOptions.None).Reverse().Where(x => x.Length > 1).Skip(2).FirstOrDefault();
                };

                // If the folder is missing the previous list is kept, which is null before the
                // first successful scan.
                if (Directory.Exists(sLangDir))
                {
                    this.Pri.LangTypeList = Directory.GetFiles(sLangDir, "*.lang.xml").Select(x => new CTypePair() { LangFileName = x, LangId = GetLangId(x)}).Where(x => !string.IsNullOrWhiteSpace(x.LangId)).ToList();
                }
            }
            catch (SystemException ex)
            {
                this.WriteExceptionLog(ex);
            }
        }

        void RefreshLangValueList()
        {
            if (!string.IsNullOrWhiteSpace(this.LangId))
            {
                this.RefreshLangValueList_Sub();
            }
        }

        void RefreshLangValueList_Sub()
        {
            try
            {
                // Reset first so a failed read leaves an empty list instead of the previous
                // language's text.
                this.Pri.LangValueList = new List<CValuePair>();

                if (this.Pri.LangTypeList != null)
                {
                    //默认语种文件
                    var ti = this.LangTypeList.Where(x => SEq(x.LangId, this.LangId)).FirstOrDefault();
                    // An id with no matching file falls back to the first file found, so an
                    // unknown setting still loads some language.
                    ti = ti ?? this.LangTypeList.FirstOrDefault();

                    //提供一个默认的语种文件
                    if (ti != null)
                    {
                        string sValueList_Xml = "";

                        try
                        {
                            sValueList_Xml = File.ReadAllText(ti.LangFileName);
                        }
                        catch { }

                        //解码有效
                        if (sValueList_Xml != "")
                        {
                            this.Pri.LangValueList = LangValueListFromXml(sValueList_Xml);
                            // Written to the field, not the property, so loading raises no
                            // notification, does not save and does not re-enter this method. If
                            // parsing failed the list is null, which CTextIndexer tolerates.
                            this._LangId = ti.LangId;
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                this.WriteExceptionLog(ex);
            }
        }

        void SaveLangId()
        {
            try
            {
                var c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // UpdateCulture runs only after the Lang setting is written and saved without an
                // exception.
                c.AppSettings.Settings["Lang"].Value = this.LangId;

                c.Save();

                App.UpdateCulture(this.LangId);
            }
            catch (SystemException ex)
            {
                this.WriteExceptionLog(ex);
            }
        }

        void RestoreLangId()
        {
            // Goes through the LangId setter; a missing or blank setting equals the initial empty
            // id, so nothing is loaded and the text list stays null.
            this.LangId = ConfigurationManager.AppSettings["Lang"];
        }

        static bool SEq(string S1, string S2)
        {
            return (S1 ?? "").Trim().ToUpper() == (S2 ?? "").Trim().ToUpper();
        }
        #endregion ====/内部逻辑====

        #region ====文件交互====

        /// <summary>
        /// Writes the list as indented UTF-8 XML without a byte order mark; returns an empty string
        /// for a null or empty list or when serialization fails.
        /// </summary>
        public static string LangValueListToXml(List<CValuePair> ValueList)
        {
            string r = "";

            try
            {
                if (ValueList != null && ValueList.Count > 0)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        XmlWriterSettings st = new System.Xml.XmlWriterSettings()
                        {
                            Encoding = new UTF8Encoding(false),
                            Indent = true,
                            IndentChars = " ",
                        };
                        using (XmlWriter writer = XmlWriter.Create(ms, st))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<CValuePair>));
                            try
                            {
                                serializer.Serialize(writer, ValueList);
                                r = Encoding.UTF8.GetString(ms.ToArray());
                                writer.Close();
                            }
                            catch { }
                        }
                        ms.Close();
                    }
                }
            }
            catch (SystemException ex)
            {

            }

            return r;
        }

        /// <summary>
        /// Expects the XmlSerializer form of List&lt;CValuePair&gt;, an ArrayOfCValuePair root
        /// holding CValuePair elements with Key and Text children; returns null for blank input or
        /// any parse failure.
        /// </summary>
        public static List<CValuePair> LangValueListFromXml(string Xml)
        {
            List<CValuePair> r = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(Xml))
                {
                    using (StringReader sr = new StringReader(Xml))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<CValuePair>));
                        try
                        {
                            r = (List<CValuePair>)serializer.Deserialize(sr);
                            sr.Close();
                        }
                        catch { }
                    }
                }

            }
            catch (SystemException ex)
            {

            }

            return r;

        }

        #endregion ====/文件交互====


        #region ====INotifyPropertyChanged====
        public event PropertyChangedEventHandler PropertyChanged;

        void Npc(string P)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(P));
            }
        }
        #endregion ====/INotifyPropertyChanged====

        public class CTextIndexer
        {
            List<CValuePair> LangValueList;

            /// <summary>
            /// Keeps a reference to the list; LangText builds a new indexer on each read, so it
            /// sees the list loaded at that time.
            /// </summary>
            public CTextIndexer(List<CValuePair> TheLangValueList)
            {
                this.LangValueList = TheLangValueList;
            }

            public string this[string Key]
            {
                get
                {
                    // Example: key " Save " with no matching entry returns Save, while a matching
                    // entry with null Text returns an empty string rather than the key; keys match
                    // trimmed and case-insensitively via SEq.
                    string r = (Key ?? "").Trim();
                    if (this.LangValueList != null)
                    {
                        string sLT = this.LangValueList.Where(x => SEq(x.Key, Key)).Select(x => (x.Text ?? "").Trim()).FirstOrDefault();
                        if (sLT != null)
                        {
                            r = sLT;
                        }
                    }

                    return r;
                }
            }
        }

        public class CTypePair
        {
            public string LangId { get; set; }
            public string LangFileName { get; set; }
        }

        public class CValuePair
        {
            public string Key { get; set; }
            public string Text { get; set; }
        }
    }
}
