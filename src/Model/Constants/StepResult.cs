namespace TortaVia.NetTrmp.Audit.Model.Constants
{
    /// <summary>
    /// 审核结果
    /// </summary>
    public enum StepResult
    {
        /// <summary>
        /// 撤消提交
        /// </summary>
        Cancelled = -2,

        /// <summary>
        /// 已通过
        /// </summary>
        Passed = 1,

        /// <summary>
        /// 已拒绝
        /// </summary>
        Rejected = 3
    }
}
