/*
 * Appends timestamped entries to text log files in a folder under the application's base
 * directory, which either constructor sets and creates. Both Writelog overloads share one
 * dictionary that maps a key to the current file path, so a path is built once per key and then
 * reused. The one-argument overload keys by today's date, which gives one file per day. The
 * two-argument overload keys by a name the caller picks and moves to a new timestamped file once
 * the current one grows past 10485760 bytes. Any exception during construction or writing is
 * caught and dropped, so callers get no error signal.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace LogToFile
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class CLogToFile
    {
        /// <summary>
        /// 日志写入地址的文件夹信息
        /// </summary>
        private string m_LogPath = null;

        /// <summary>
        /// 日志名
        /// </summary>
        private string m_LogName = null;

        /// <summary>
        /// 日志文件名和地址集合
        /// </summary>
        Dictionary<string, string> m_FilePathNameDic = new Dictionary<string, string>();

        /// <summary>
        /// 构造函数
        /// logName:日志名
        /// </summary>
        /// <param name="logName"></param>
        public CLogToFile(string logName)
        {
            try
            {
                this.m_LogName = logName;
                // The base directory plus "Log\" is the folder, so with logName "app" the daily
                // files are named like Log\app-<yyyy-MM-dd>.log.
                this.m_LogPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\";

                if (!Directory.Exists(this.m_LogPath))
                {
                    Directory.CreateDirectory(this.m_LogPath);
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 构造函数
        /// logName:日志文件名
        /// directoryName:日志目录名
        /// </summary>
        /// <param name="logName">日志文件名</param>
        /// <param name="directoryName">日志目录名</param>
        public CLogToFile(string logName, string directoryName)
        {
            try
            {
                // The directory name gets a trailing backslash so that Writelog can append the
                // file name directly.
                string str1 = string.Format(@"{0}\", directoryName);
                this.m_LogName = logName;
                this.m_LogPath = AppDomain.CurrentDomain.BaseDirectory + str1;

                if (!Directory.Exists(this.m_LogPath))
                {
                    Directory.CreateDirectory(this.m_LogPath);
                }


            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 析构函数
        /// </summary>
        ~CLogToFile()
        {
            // Only the cached paths are cleared; no file is touched.
            m_FilePathNameDic.Clear();
        }

        /// <summary>
        /// 写入日志
        /// logInfo:日志信息
        /// </summary>
        /// <param name="logInfo"></param>
        public void Writelog(string logInfo)
        {
            string logFileName = null;
            string key = null;
            try
            {
                // The key changes at local midnight, so the first write of a new day builds and
                // caches a new path, while entries for earlier days stay in the dictionary.
                key = DateTime.Now.ToString("yyyy-MM-dd");
                if (this.m_FilePathNameDic.ContainsKey(key))
                {
                    logFileName = this.m_FilePathNameDic[key];
                }
                else
                {
                    logFileName = this.m_LogPath + this.m_LogName + "-" + key + ".log";
                    this.m_FilePathNameDic.Add(key, logFileName);
                }

                // Creating the empty file and disposing it at once releases the handle before
                // AppendText opens the same path.
                if (!File.Exists(m_FilePathNameDic[key]))
                {
                    using (File.Create(this.m_FilePathNameDic[key]))
                    {

                    }
                }

                // Each entry is three lines: a timestamp, the message and a dashed separator, each
                // ending in "\t\n" plus WriteLine's own newline.
                using (var sw = File.AppendText(m_FilePathNameDic[key]))
                {
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "：\t\n");
                    sw.WriteLine(logInfo + "\t\n");
                    sw.WriteLine("------------------------------------------------------------------------\t\n");
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 写入日志，以文件名fileName分类，生成新文件
        /// </summary>
        /// <param name="fileName">日志文件名</param>
        /// <param name="logInfo">日志信息</param>
        public void Writelog(string fileName, string logInfo)
        {
            string logFileName = null;

            try
            {
                if (this.m_FilePathNameDic.ContainsKey(fileName))
                {
                    logFileName = this.m_FilePathNameDic[fileName];
                }
                else
                {
                    // This overload joins with an underscore where the daily overload uses a
                    // hyphen, so "app" and "net" give app_net.log.
                    logFileName = this.m_LogPath + this.m_LogName + "_" + fileName + ".log";
                    this.m_FilePathNameDic.Add(fileName, logFileName);
                }

                if (!File.Exists(m_FilePathNameDic[fileName]))
                {
                    using (File.Create(this.m_FilePathNameDic[fileName]))
                    {

                    }
                }
                // FileInfo is read fresh on each call, so Length includes everything written by
                // earlier calls.
                System.IO.FileInfo logFile = new System.IO.FileInfo(m_FilePathNameDic[fileName]);

                //文件长度达到10M的时候，自动新建一个
                if (logFile.Length > 10485760L)
                {
                    string curDate = @DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");

                    // Overwriting the cached entry sends every later call for this fileName to the
                    // new file, e.g. <yyyy-MM-dd_HH-mm-ss>_app_net.log. The old file stays as it
                    // is, and the new one is measured against the same limit on later calls.
                    m_FilePathNameDic[fileName] = m_LogPath + curDate + "_" + this.m_LogName + "_" + fileName + ".log";
                    if (!File.Exists(m_FilePathNameDic[fileName]))
                    {
                        using (File.Create(this.m_FilePathNameDic[fileName]))
                        {

                        }
                    }
                }

                using (var sw = File.AppendText(m_FilePathNameDic[fileName]))
                {
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "：\t\n");
                    sw.WriteLine(logInfo + "\t\n");
                    sw.WriteLine("------------------------------------------------------------------------\t\n");
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
