using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditStepInfo
    /// </summary>
    public interface IStepInfo
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken,Guid step_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditStepInfo model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditStepInfo model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken,Guid step_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken,string step_idlist );
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetModel(string customerToken,Guid step_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken,string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken,int Top,string strWhere,string filedOrder);
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        DataTable GetList(string customerToken,string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 批量添加关联关系
        /// </summary>
        int AddBatch(string customerToken,List<TortaVia.NetTrmp.Audit.Model.AuditStepInfo> list);
        /// <summary>
        /// 根据流程id和动作id获取对象
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetModel(string customerToken, Guid flow_id, Guid action_id);
        /// <summary>
        /// 根据step_id得到下一步的对象
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditStepInfo GetNextStep(string customerToken, Guid flow_id, Guid cur_step_id);
        /// <summary>
        /// 根据step_id得到下一步的ID,没有的话返回空GUID
        /// </summary>
        Guid GetNextStepID(string customerToken, Guid cur_flow_id, Guid cur_step_id);
        /// <summary>
        /// 根据当前步骤和流程得到上一步的，没有的话返回空GUID
        /// </summary>
        Guid GetPrevStepID(string customerToken, Guid cur_flow_id, Guid cur_step_id);
        /// <summary>
        /// 获取流程的第一步ID
        /// </summary>
        Guid GetFirstStepID(string customerToken, Guid flow_id);
        /// <summary>
        /// 判断当前步骤是否是该流程第一步
        /// </summary>
        bool IsFirstStep(string customerToken, Guid flow_id, Guid step_id);
        /// <summary>
        /// 通过一级审批阶段步骤ID获取指定角色ID值，如果没有则返回空GUID
        /// </summary>
        Guid GetStepRoleID(string customerToken, Guid step_id);
        /// <summary>
        /// 根据审核步骤ID返回步骤名称
        /// </summary>
        string GetStepName(string customerToken, Guid step_id);
        /// <summary>
        /// 根据项目、流程和当前权限角色的步骤获取项目审核可选步骤列表
        /// </summary>
        DataTable GetStepInfo(string customerToken, Guid proj_id, Guid flow_id, Guid step_id);
        /// <summary>
        /// 获得流程的第一个步骤
        /// </summary>
        Model.AuditStepInfo GetFirstStep(string customerToken, Guid flowId);
        /// <summary>
        /// 获得动作所在的步骤id
        /// </summary>
        DataTable GetStepByAction(string customerToken, Guid proj_ID);
        /// <summary>
        /// 根据model集合循环插入对应的记录
        /// </summary>
        bool InsertList(string customerToken, List<Model.AuditStepInfo> step_list);
    }
}
