using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 分页信息
    /// </summary>
    public class PageInfo
    {
        /// <summary>
        /// 页码(从1开始)
        /// </summary>
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// 每页记录数
        /// </summary>
        public int PageSize { get; set; } = 20;

        /// <summary>
        /// 总记录数
        /// </summary>
        public int RecordCount { get; set; }

        /// <summary>
        /// 第一排序字段
        /// </summary>
        public string SortField1 { get; set; }

        /// <summary>
        /// 第一排序方式
        /// </summary>
        public SortType SortType1 { get; set; }

        /// <summary>
        /// 第二排序字段
        /// </summary>
        public string SortField2 { get; set; }

        /// <summary>
        /// 第二排序方式
        /// </summary>
        public SortType SortType2 { get; set; }
    }
}
