/*
 * Tests AuditRoleInfo for approval roles and AuditStepInfo for the ordered steps of a flow.
 * Coverage includes employees' roles, batch inserts, moving between steps and a project's view of
 * its steps. Steps are placed by their order number within a flow, and deleted or automatic steps
 * change what navigation and role lookups return. The two classes delete differently: roles are
 * removed by Delete and flagged by DeleteList, while both calls only flag steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using Xunit;
using M = TortaVia.NetTrmp.Audit.Model;

namespace Audit.Tests
{
    public class RoleStepTests
    {
        [Fact]
        public void Roles_AddUpdateListsDeletesAndName()
        {
            var dal = new AuditRoleInfo();
            string prefix = Db.NewName("r");
            var role = Db.Role(prefix + "1");
            var two = Db.Role(prefix + "2");
            var three = Db.Role(prefix + "3");
            Assert.True(dal.Exists(Db.Token, role.RoleId));
            role.RoleRemark = "remark";
            role.IsSystem = true;
            Assert.True(dal.Update(Db.Token, role));
            var model = dal.GetModel(Db.Token, role.RoleId);
            // The remark and system flag are saved, and the role stays not deleted.
            Assert.Equal(("remark", true, false), (model.RoleRemark, model.IsSystem, model.IsDeleted));
            Assert.Equal(role.RoleName, dal.GetRoleName(Db.Token, role.RoleId));
            // An unknown id gives an empty name.
            Assert.Equal("", dal.GetRoleName(Db.Token, Guid.NewGuid()));

            string where = "role_name like '" + prefix + "%'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            // Descending name order puts the role ending in 3 first.
            Assert.Equal(new[] { three.RoleName }, Db.Column(dal.GetList(Db.Token, 1, where, "role_name desc"), "role_name"));
            var page = new PageInfo { PageSize = 2 };
            // With no sort given, page 1 of size 2 holds the roles ending in 1 and 2.
            Assert.Equal(new[] { role.RoleName, two.RoleName }, Db.Column(dal.GetList(Db.Token, where, page), "role_name"));

            // DeleteList keeps the role but sets IsDeleted. Delete removes the role, so Exists
            // turns false.
            Assert.True(dal.DeleteList(Db.Token, "'" + two.RoleId + "'"));
            Assert.True(dal.GetModel(Db.Token, two.RoleId).IsDeleted);
            Assert.True(dal.Delete(Db.Token, three.RoleId));
            Assert.False(dal.Exists(Db.Token, three.RoleId));
        }

        [Fact]
        public void EmployeesApprovalRoles()
        {
            string emp = Db.NewName("e"), custom = Db.NewName("r");
            // The employee belongs to a role with a fixed literal name and to a role with a fresh
            // name, both in company c1.
            var leader = Db.Role("单位主管领导");
            var other = Db.Role(custom);
            Db.Member(leader.RoleId, emp, "c1");
            Db.Member(other.RoleId, emp, "c1");
            var dal = new AuditRoleInfo();

            // GetAuditRole returns only the fixed-name role, not the custom one.
            var dt = dal.GetAuditRole(Db.Token, emp);
            Assert.Equal(new[] { "单位主管领导" }, Db.Column(dt, "role_name"));
            // The given names select roles by exact name. The custom name matches, while the fixed
            // name with an added x matches nothing.
            Assert.Equal(new[] { custom }, Db.Column(dal.GetAuditRoleData(Db.Token, new[] { custom, "单位主管领导x" }, emp), "role_name"));
            // A null array applies no name filter, so both memberships come back.
            Assert.Equal(2, dal.GetAuditRoleData(Db.Token, null, emp).Rows.Count);
        }

        [Fact]
        public void Steps_AddUpdateModelsListsAndSoftDeletes()
        {
            var dal = new AuditStepInfo();
            var flow = Guid.NewGuid();
            var role = Guid.NewGuid();
            var step = Db.Step(flow, Guid.NewGuid(), role, 1);
            var two = Db.Step(flow, Guid.NewGuid(), role, 2);
            Assert.True(dal.Exists(Db.Token, step.StepId));
            step.StepRepeatNo = 2;
            step.isauto = 1;
            Assert.True(dal.Update(Db.Token, step));
            var model = dal.GetModel(Db.Token, step.StepId);
            // StepRepeatNo and isauto are saved, and RoleId keeps its creation value.
            Assert.Equal(((int?)2, 1, role), (model.StepRepeatNo, model.isauto, model.RoleId));
            // A step can also be found by flow and action id. An unknown action gives null.
            Assert.Equal(two.StepId, dal.GetModel(Db.Token, flow, two.ActionId).StepId);
            Assert.Null(dal.GetModel(Db.Token, flow, Guid.NewGuid()));

            string where = "flow_id='" + flow + "'";
            Assert.Equal(2, dal.GetList(Db.Token, where).Rows.Count);
            // Descending step_order_no puts the order-2 step first.
            Assert.Equal(new[] { two.StepId.ToString() }, Db.Column(dal.GetList(Db.Token, 1, where, "step_order_no desc"), "step_id"));
            var page = new PageInfo { PageSize = 1 };
            Assert.Single(dal.GetList(Db.Token, where, page).Rows);
            // RecordCount holds the total of 2, while the page returns one row.
            Assert.Equal(2, page.RecordCount);

            Assert.True(dal.Delete(Db.Token, step.StepId));
            Assert.True(dal.DeleteList(Db.Token, "'" + two.StepId + "'"));
            // Both deletions are soft: the rows are still listed with del_sign 1.
            Assert.Equal(new[] { "1", "1" }, Db.Column(dal.GetList(Db.Token, where), "del_sign"));
            // An entry that is not a quoted Guid makes DeleteList throw ArgumentException instead
            // of being skipped. A blank list returns false.
            Assert.Throws<ArgumentException>(() => dal.DeleteList(Db.Token, "'" + two.StepId + "',oops"));
            Assert.False(dal.DeleteList(Db.Token, " "));
        }

        /// <summary>
        /// Builds an unsaved step for the given flow and order number, with fresh step, action and
        /// role ids.
        /// </summary>
        private static M.AuditStepInfo NewStep(Guid flow, int order) =>
            new M.AuditStepInfo { StepId = Guid.NewGuid(), FlowId = flow, ActionId = Guid.NewGuid(), RoleId = Guid.NewGuid(), StepOrderNo = order, AddDate = Db.Now, AddEmpId = "admin", ModifyEmpId = "" };

        [Fact]
        public void Steps_AddBatchAndInsertListAllOrNothing()
        {
            var dal = new AuditStepInfo();
            var flow = Guid.NewGuid();
            // AddBatch returns the number of rows inserted, which is 0 for an empty list.
            Assert.Equal(2, dal.AddBatch(Db.Token, new List<M.AuditStepInfo> { NewStep(flow, 1), NewStep(flow, 2) }));
            Assert.Equal(0, dal.AddBatch(Db.Token, new List<M.AuditStepInfo>()));
            // InsertList reports success as a bool. After both calls the flow has four steps.
            Assert.True(dal.InsertList(Db.Token, new List<M.AuditStepInfo> { NewStep(flow, 3), NewStep(flow, 4) }));
            Assert.Equal(4, dal.GetList(Db.Token, "flow_id='" + flow + "'").Rows.Count);

            var other = Guid.NewGuid();
            var twice = NewStep(other, 1);
            // Passing the same step twice makes InsertList fail, and none of the three rows
            // remain, so the insert is all or nothing.
            Assert.False(dal.InsertList(Db.Token, new List<M.AuditStepInfo> { NewStep(other, 1), twice, twice }));
            Assert.Empty(dal.GetList(Db.Token, "flow_id='" + other + "'").Rows);
        }

        [Fact]
        public void StepNavigation()
        {
            var dal = new AuditStepInfo();
            var flow = Guid.NewGuid();
            var action = Db.Action("审批");
            var manualRole = Guid.NewGuid();
            var first = Db.Step(flow, action.ActionId, manualRole, 1);
            var removed = Db.Step(flow, Guid.NewGuid(), Guid.NewGuid(), 2);
            dal.Delete(Db.Token, removed.StepId);
            // The order-2 step is deleted, so navigation goes straight from order 1 to the
            // automatic order-3 step.
            var automatic = Db.Step(flow, Guid.NewGuid(), Guid.NewGuid(), 3, isauto: 1);

            Assert.Equal(first.StepId, dal.GetFirstStep(Db.Token, flow).StepId);
            Assert.Equal(first.StepId, dal.GetFirstStepID(Db.Token, flow));
            Assert.Equal(automatic.StepId, dal.GetNextStep(Db.Token, flow, first.StepId).StepId);
            Assert.Equal(automatic.StepId, dal.GetNextStepID(Db.Token, flow, first.StepId));
            Assert.Equal(first.StepId, dal.GetPrevStepID(Db.Token, flow, automatic.StepId));
            // At the ends, GetNextStep gives null and the id-returning calls give Guid.Empty.
            // GetFirstStepID does the same for a flow with no steps.
            Assert.Null(dal.GetNextStep(Db.Token, flow, automatic.StepId));
            Assert.Equal(Guid.Empty, dal.GetNextStepID(Db.Token, flow, automatic.StepId));
            Assert.Equal(Guid.Empty, dal.GetPrevStepID(Db.Token, flow, first.StepId));
            Assert.Equal(Guid.Empty, dal.GetFirstStepID(Db.Token, Guid.NewGuid()));
            Assert.True(dal.IsFirstStep(Db.Token, flow, first.StepId));
            Assert.False(dal.IsFirstStep(Db.Token, flow, automatic.StepId));
            Assert.Equal(manualRole, dal.GetStepRoleID(Db.Token, first.StepId));
            // The automatic step reports Guid.Empty as its role even though it was given a role
            // id.
            Assert.Equal(Guid.Empty, dal.GetStepRoleID(Db.Token, automatic.StepId));
            Assert.Equal(Guid.Empty, dal.GetStepRoleID(Db.Token, Guid.NewGuid()));
            // The step name comes from its action. The automatic step, whose action id is a fresh
            // Guid, gets an empty string.
            Assert.Equal("审批", dal.GetStepName(Db.Token, first.StepId));
            Assert.Equal("", dal.GetStepName(Db.Token, automatic.StepId));
        }

        [Fact]
        public void StepsOfAProject()
        {
            var dal = new AuditStepInfo();
            var flow = Db.Flow();
            var role = Guid.NewGuid();
            var one = Db.Action("one");
            var two = Db.Action("two");
            var s1 = Db.Step(flow.FlowId, one.ActionId, role, 1);
            var s2 = Db.Step(flow.FlowId, two.ActionId, role, 2, isauto: 1);
            var proj = Db.Proj(s2.StepId, role, "c1", flowId: flow.FlowId);
            // The record is tied to s1 through a project model built inline, while the project
            // itself sits at s2.
            Db.Proc(new M.AuditProj { ProjId = proj.ProjId, StepId = s1.StepId, RoleId = role }, "e1", 1, Db.Now);

            // Both steps appear in order. s1 carries the employee who acted on it, and s2, which
            // has no record, reads as empty.
            var dt = dal.GetStepInfo(Db.Token, proj.ProjId, flow.FlowId, s2.StepId);
            Assert.Equal(new[] { s1.StepId, s2.StepId }.Select(g => g.ToString()), Db.Column(dt, "step_id"));
            Assert.Equal(new[] { "e1", "" }, Db.Column(dt, "step_emp_id"));

            // Action names come in step order with each step's isauto value, and the first row
            // carries the project's company.
            dt = dal.GetStepByAction(Db.Token, proj.ProjId);
            Assert.Equal(new[] { "one", "two" }, Db.Column(dt, "action_name"));
            Assert.Equal(new[] { "0", "1" }, Db.Column(dt, "isauto"));
            Assert.Equal("c1", dt.Rows[0]["company_id"].ToString());
        }
    }
}
