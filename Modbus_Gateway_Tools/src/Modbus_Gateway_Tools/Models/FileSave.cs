/*
 * Holds folder and save-name choices as plain settable properties, with no logic or validation of
 * its own.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class FileSave
    {
        //文件夹名称
        private string _DicName;

        /// <summary>
        /// Starts null; the getter returns whatever list was last assigned, not a copy.
        /// </summary>
        private List<string> _dicNamesList;
        

        /// <summary>
        /// Defaults to 0 and is never checked against the list's length.
        /// </summary>
        private int _DicNameSelectedIndex;
        

        private string _SaveName;

        public List<string> DicNamesList
        {
            get { return _dicNamesList; }
            set { _dicNamesList = value; }
        }
        /// <summary>
        /// Stored separately; nothing here keeps it in step with DicNameSelectedIndex or DicName.
        /// </summary>
        public string SelectedValue
        {
            get;
            set;
        }
        public string DicName
        {
            get { return _DicName; }
            set { _DicName = value; }
        }
        public int DicNameSelectedIndex
        {
            get { return _DicNameSelectedIndex; }
            set { _DicNameSelectedIndex = value; }
        }
        public string SaveName
        {
            get { return _SaveName; }
            set { _SaveName = value; }
        }
    }
}
