namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Kind of path node; Drv is 0, so an unset value reads as a disk partition.
    /// </summary>
    public enum APPathType
    {
        /// <summary>
        /// 磁盘分区
        /// </summary>
        Drv,

        /// <summary>
        /// 目录、文件夹
        /// </summary>
        Dir,

        /// <summary>
        /// 文件
        /// </summary>
        File,

        /// <summary>
        /// 虚拟根目录，用[我的电脑]和[网上邻居]初始化
        /// </summary>
        Root
    }
}
