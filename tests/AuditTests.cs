/*
 * Tests the Audit query class and the per-customer helper cache on rows built through Db. The
 * to-do list is driven by role membership limited to a company subtree, by people chosen for a
 * project's current step, and by the step's agreement count. The done list is selected by step
 * result and year. The flow-of-year query and the write-then-read of a business record's audit
 * state are checked at the end. The Projects helper reads proj_name from each row so lists can be
 * compared by name.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Audit.Model.Constants;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using Xunit;
using M = TortaVia.NetTrmp.Audit.Model;

namespace Audit.Tests
{
    public class AuditTests
    {
        private static string[] Projects(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => r["proj_name"].ToString()).ToArray();

        [Fact]
        public void CustomerDatabase_OneHelperPerCustomer_UnknownCustomerNamed()
        {
            var helper = ClassInstance.GetSqlHelper(Db.Token);
            // Repeated calls for the same customer return the same helper instance.
            Assert.Same(helper, ClassInstance.GetSqlHelper(Db.Token));
            Assert.Equal(1, Convert.ToInt32(helper.ExecuteScalar("select 1")));
            // An unknown customer throws ArgumentNullException, and the message carries the
            // customer name.
            var error = Assert.Throws<ArgumentNullException>(() => ClassInstance.GetSqlHelper("nobody"));
            Assert.Contains("nobody", error.Message);
        }

        [Fact]
        public void ToDoList_RoleMembersInScopeAndChosenPeople()
        {
            string emp = Db.NewName("e"), chosen = Db.NewName("e");
            var role = Db.Role();
            Db.Member(role.RoleId, emp, "c1");
            // The member's scope is c1: c1:2 lies below it and c1 is the same company, but c10 is
            // not under c1 even though it shares the prefix.
            var below = Db.Proj(Guid.NewGuid(), role.RoleId, "c1:2");
            var same = Db.Proj(Guid.NewGuid(), role.RoleId, "c1");
            var sibling = Db.Proj(Guid.NewGuid(), role.RoleId, "c10");
            var deleted = Db.Proj(Guid.NewGuid(), role.RoleId, "c1");
            // The deleted project must also drop out of the to-do list.
            new AuditProj().Delete(Db.Token, deleted.ProjId);
            // An empty role id means only people chosen for the step can reach this project.
            var picked = Db.Proj(Guid.NewGuid(), Guid.Empty, "c2:1");
            Db.Chosen(picked.ProjId, picked.StepId, chosen, "c2");
            // emp is chosen for a step that is not the project's current step, so this choice must
            // not add the project to emp's list.
            Db.Chosen(picked.ProjId, Guid.NewGuid(), emp, "c2");

            var list = new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetToAuditList(Db.Token, emp);
            // Both sides are sorted because the test does not fix the list order.
            Assert.Equal(new[] { below.ProjName, same.ProjName }.OrderBy(n => n), Projects(list).OrderBy(n => n));
            Assert.Equal(2, new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetCountToAudit(Db.Token, emp));
            Assert.Equal(new[] { picked.ProjName }, Projects(new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetToAuditList(Db.Token, chosen)));
            // An empty employee id returns to-do rows for everyone, including the chosen person; a
            // null id in the count gives at least the three rows made here.
            var everyone = new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetToAuditList(Db.Token, "");
            Assert.Contains(everyone.Rows.Cast<DataRow>(), r => r["emp_id"].ToString() == chosen);
            Assert.True(new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetCountToAudit(Db.Token, null) >= 3);
        }

        [Fact]
        public void ToDoList_WhoActedOnStepDropsOutWhenAgreementsAreCounted()
        {
            string acted = Db.NewName("e"), waiting = Db.NewName("e");
            var role = Db.Role();
            Db.Member(role.RoleId, acted, "c1");
            Db.Member(role.RoleId, waiting, "c1");
            // With StepAgreeNo 2, the member who already recorded a result for the step drops out
            // while the other member still has it to do.
            var proj = Db.Proj(Guid.NewGuid(), role.RoleId, "c1", stepAgreeNo: 2);
            Db.Proc(proj, acted, 1, Db.Now);

            Assert.Equal(0, new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetCountToAudit(Db.Token, acted));
            Assert.Equal(1, new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetCountToAudit(Db.Token, waiting));
            // When StepAgreeNo is 0, the employee who acted is listed again.
            proj.StepAgreeNo = 0;
            new AuditProj().Update(Db.Token, proj);
            Assert.Equal(1, new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit().GetCountToAudit(Db.Token, acted));
        }

        [Fact]
        public void DoneList_PassedOrRejectedOfTheYear()
        {
            string emp = Db.NewName("e");
            var passed = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            var rejected = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            Db.Proc(passed, emp, 1, Db.Now);
            // Result 1 is the passed list and result 3 the rejected list, each limited to the
            // given year.
            Db.Proc(rejected, emp, 3, Db.Now);
            var audit = new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit();

            Assert.Equal(new[] { passed.ProjName }, Projects(audit.GetAuditedList(Db.Token, 1, emp, DateTime.Now.Year)));
            Assert.Equal(new[] { rejected.ProjName }, Projects(audit.GetAuditedList(Db.Token, 3, emp, DateTime.Now.Year)));
            Assert.Empty(audit.GetAuditedList(Db.Token, 1, emp, DateTime.Now.Year - 1).Rows);
            // Result 2 returns null rather than an empty table.
            Assert.Null(audit.GetAuditedList(Db.Token, 2, emp, DateTime.Now.Year));
        }

        [Fact]
        public void TypesWithFlowOfYear_FilteredByNameAndDate_Paged()
        {
            string prefix = Db.NewName("t");
            var flow = Db.Flow();
            var typeA = Db.Type(prefix + "A");
            var typeB = Db.Type(prefix + "B");
            var typeC = Db.Type(prefix + "C");
            // B has a flow for 2031, C one for 2030 and A none.
            var authorised = Db.FlowType(typeB.TypeId, flow.FlowId, 2031);
            Db.FlowType(typeC.TypeId, flow.FlowId, 2030);
            var audit = new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit();

            var page = new PageInfo { PageIndex = 1, PageSize = 2 };
            // No date filter here: RecordCount 3 shows every type matching the prefix is listed
            // for 2031, whether or not it has a flow that year.
            var dt = audit.GetFlowInfoOfAuditType(Db.Token, 2031, prefix, DateTime.MinValue, page);
            Assert.Equal(3, page.RecordCount);
            Assert.Equal(new[] { typeC.TypeName, typeB.TypeName }, dt.Rows.Cast<DataRow>().Select(r => r["type_name"].ToString()));
            Assert.Equal(flow.FlowName, dt.Rows[1]["flow_name"].ToString());
            // Row 0 is C, whose flow is for 2030, so its flow_name is null for 2031.
            Assert.Equal(DBNull.Value, dt.Rows[0]["flow_name"]);

            page = new PageInfo { PageIndex = 1, PageSize = 10 };
            // Filtering on the flow link's add date leaves only B.
            dt = audit.GetFlowInfoOfAuditType(Db.Token, 2031, prefix, authorised.AddDate.Date, page);
            Assert.Equal(1, page.RecordCount);
            Assert.Equal(typeB.TypeName, dt.Rows[0]["type_name"].ToString());
        }

        [Fact]
        public void AuditStateOfABusinessRecord_WrittenAndReadBack()
        {
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            var audit = new TortaVia.NetTrmp.Audit.SQLServerDAL.Audit();

            // The project record names audit_proj, proj_id and audit_value, so the result is
            // written into the project's own row and read back as Rejected.
            Assert.True(audit.SetProjAuditResult(Db.Token, "audit_proj", "proj_id", proj.ProjId, "audit_value", (int)StepResult.Rejected));
            Assert.Equal(StepResult.Rejected, audit.GetProjAuditState(Db.Token, proj.ProjId, "audit_proj", "proj_id", "audit_value"));
            // An unknown key updates nothing and returns false.
            Assert.False(audit.SetProjAuditResult(Db.Token, "audit_proj", "proj_id", Guid.NewGuid(), "audit_value", 1));
        }
    }
}
