namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// 升序
        /// </summary>
        ASC = 0,
        Asc = ASC,
        Ascending = ASC,

        /// <summary>
        /// 降序
        /// </summary>
        DESC = 1,
        Desc = DESC,
        Descending = DESC
    }
}
