namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Header of a file library tree node, shown through the TplPathItem template. An empty
    /// FullName marks the placeholder child that ViewItem_Expanded replaces.
    /// </summary>
    public class APPathData
    {
        public APPathType PathType { get; set; }

        private string _Title;
        /// <summary>
        /// Text shown for the node: the given title (the root's), else the last part of FullName.
        /// </summary>
        public string Title
        {
            get { return string.IsNullOrEmpty(_Title) ? System.IO.Path.GetFileName(FullName) : _Title; }
            set { _Title = value; }
        }

        public string FullName { get; set; }
    }
}
