namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 审核步骤方式
    /// </summary>
    public enum AuditAuto
    {
        /// <summary>
        /// 手动
        /// </summary>
        Manual = 0
    }
}
