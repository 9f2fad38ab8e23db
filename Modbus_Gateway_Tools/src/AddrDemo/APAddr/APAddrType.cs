namespace AddrDemo.APAddr
{
    /// <summary>
    /// Colour state of an address cell; Unknown is 0, so an unset value shows no colour.
    /// </summary>
    public enum APAddrType
    {
        /// <summary>
        /// 无类型
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 正常色
        /// </summary>
        Normal,

        /// <summary>
        /// 空白色
        /// </summary>
        Blank,

        /// <summary>
        /// 冲突色
        /// </summary>
        Confilict,

        /// <summary>
        /// 选中色
        /// </summary>
        Selected
    }
}
