/*
 * Exercises AuditFlowInfo, which stores approval flows, and AuditFlowType, which links a type to
 * flows for a given year with an optional filter and an order index. Each test makes its own rows
 * with fresh Guids, a fresh name prefix or an unusual year, so counts and lists see only those
 * rows. Assertions then check what later DAL calls return.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using Xunit;

namespace Audit.Tests
{
    public class FlowTests
    {
        [Fact]
        public void Flows_AddUpdateListsSoftDeletesAndNames()
        {
            var dal = new AuditFlowInfo();
            string prefix = Db.NewName("f");
            var flow = Db.Flow(prefix + "1");
            var two = Db.Flow(prefix + "2");
            var three = Db.Flow(prefix + "3");
            Assert.True(dal.Exists(Db.Token, flow.FlowId));
            flow.FlowRemark = "remark";
            flow.OrderNo = 7;
            Assert.True(dal.Update(Db.Token, flow));
            var model = dal.GetModel(Db.Token, flow.FlowId);
            // Reading the flow back shows that Update saved the remark and order number and left
            // the name unchanged.
            Assert.Equal(("remark", 7, flow.FlowName), (model.FlowRemark, model.OrderNo, model.FlowName));
            Assert.Equal(flow.FlowName, dal.GetFlowName(Db.Token, flow.FlowId));
            // Only a lower bound is checked, because other flows in the table may have a higher
            // order number.
            Assert.True(dal.GetMaxOrderNo(Db.Token) >= 7);

            // The where clause is raw SQL. Matching on the shared prefix limits counts to the
            // three flows made here.
            string where = "flow_name like '" + prefix + "%'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            // With a top count of 1 and descending name order, the flow ending in 3 comes first.
            Assert.Equal(new[] { three.FlowName }, Db.Column(dal.GetList(Db.Token, 1, where, "flow_name desc"), "flow_name"));
            var page = new PageInfo { PageIndex = 2, PageSize = 2 };
            // Page 2 of size 2 over three rows holds one row. The expected name means the paged
            // query puts the third flow last.
            Assert.Equal(new[] { three.FlowName }, Db.Column(dal.GetList(Db.Token, where, page), "flow_name"));

            // All three removals succeed: Delete, DeleteList with a quoted id, and DeleteList with
            // a bare id plus an employee id. The list afterwards still has all three rows with
            // del_sign 1, so the removals are soft.
            Assert.True(dal.Delete(Db.Token, flow.FlowId));
            Assert.True(dal.DeleteList(Db.Token, "'" + two.FlowId + "'"));
            Assert.True(dal.DeleteList(Db.Token, three.FlowId.ToString(), "boss"));
            Assert.Equal(new[] { "1", "1", "1" }, Db.Column(dal.GetList(Db.Token, where), "del_sign"));
            // The three-argument DeleteList records the given employee as the modifier.
            Assert.Equal("boss", dal.GetModel(Db.Token, three.FlowId).ModifyEmpId);
        }

        [Fact]
        public void FlowActionIds()
        {
            var flow = Db.Flow();
            var role = Guid.NewGuid();
            var first = Db.Step(flow.FlowId, Guid.NewGuid(), role, 1);
            var gone = Db.Step(flow.FlowId, Guid.NewGuid(), role, 2);
            new AuditStepInfo().Delete(Db.Token, gone.StepId);
            var dal = new AuditFlowInfo();

            // Without the flag, only the remaining step's action is returned and the deleted
            // step's action is left out.
            Assert.Equal(first.ActionId.ToString(), dal.GetFlowActionIDs(Db.Token, flow.FlowId, false));
            // With the flag, both actions come back joined by '|'. Both sides are sorted because
            // the order of the ids is not fixed.
            Assert.Equal(new[] { first.ActionId.ToString(), gone.ActionId.ToString() }.OrderBy(s => s), dal.GetFlowActionIDs(Db.Token, flow.FlowId, true).Split('|').OrderBy(s => s));
            // A flow with no steps gives an empty string, not null.
            Assert.Equal("", dal.GetFlowActionIDs(Db.Token, Guid.NewGuid(), true));
        }

        [Fact]
        public void FlowAuthorisations_AddUpdateListsDeletesAndModelList()
        {
            var dal = new AuditFlowType();
            var type = Guid.NewGuid();
            var ft = Db.FlowType(type, Guid.NewGuid(), 2040, "%a%");
            var other = Db.FlowType(type, Guid.NewGuid(), 2040);
            Assert.True(dal.Exists(Db.Token, ft.FlowTypeId));
            ft.Description = "desc";
            ft.OrderIndex = 5;
            Assert.True(dal.Update(Db.Token, ft));
            var model = dal.GetModel(Db.Token, ft.FlowTypeId);
            // Filter and year keep their values, and the updated description and order index are
            // read back.
            Assert.Equal(("desc", 5, "%a%", 2040), (model.Description, model.OrderIndex, model.Filter, model.YearInfo));

            string where = "type_id='" + type + "'";
            Assert.Equal(2, dal.GetList(Db.Token, where).Rows.Count);
            Assert.Single(dal.GetList(Db.Token, 1, where, "order_index").Rows);
            var page = new PageInfo { PageSize = 1 };
            Assert.Single(dal.GetList(Db.Token, where, page).Rows);
            // GetList sets RecordCount on the given page to the total match count, 2, while
            // returning only one row.
            Assert.Equal(2, page.RecordCount);

            Assert.True(dal.Delete(Db.Token, ft.FlowTypeId));
            // Delete removed the first link, so the model list for this type and year holds only
            // the other one.
            Assert.Equal(new[] { other.FlowTypeId }, dal.GetModelList(Db.Token, type, 2040).Select(m => m.FlowTypeId));
            // An entry that is not a quoted Guid does not stop the valid one from being deleted. A
            // list made only of such entries returns false.
            Assert.True(dal.DeleteList(Db.Token, "no-guid,'" + other.FlowTypeId + "'"));
            Assert.Empty(dal.GetModelList(Db.Token, type, 2040));
            Assert.False(dal.DeleteList(Db.Token, "no-guid"));
        }

        [Fact]
        public void AuthorisationYears()
        {
            var dal = new AuditFlowType();
            var ft = Db.FlowType(Guid.NewGuid(), Guid.NewGuid(), 1990);
            // HasType returns the link's id when year and type match, and Guid.Empty when the year
            // differs.
            Assert.Equal(ft.FlowTypeId, dal.HasType(Db.Token, 1990, ft.TypeId));
            Assert.Equal(Guid.Empty, dal.HasType(Db.Token, 1991, ft.TypeId));
            // Only an upper bound is checked, since older links may exist elsewhere in the table.
            Assert.True(dal.GetMinYear(Db.Token) <= 1990);
        }

        [Fact]
        public void CopyLastYearsAuthorisations()
        {
            var dal = new AuditFlowType();
            var type = Guid.NewGuid();
            var flow = Guid.NewGuid();
            Db.FlowType(type, flow, 2051, "%x%", 3);
            var replaced = Db.FlowType(type, Guid.NewGuid(), 2052);
            var notAuthorisedLastYear = Db.FlowType(Guid.NewGuid(), Guid.NewGuid(), 2052);

            // Copying 2051 into 2052 replaces this type's 2052 link with a copy of its 2051 link.
            // Flow, filter and order index carry over, and the adder becomes the given employee.
            // The unrelated type had no 2051 link, so its 2052 link is kept.
            Assert.True(dal.CopyFlowType(Db.Token, 2052, 2051, "copier"));
            var copies = dal.GetModelList(Db.Token, type, 2052);
            Assert.Equal(new[] { (flow, "%x%", 3, "copier") }, copies.Select(m => (m.FlowId, m.Filter, m.OrderIndex, m.AddEmpId)));
            Assert.False(dal.Exists(Db.Token, replaced.FlowTypeId));
            Assert.True(dal.Exists(Db.Token, notAuthorisedLastYear.FlowTypeId));
        }

        [Fact]
        public void FlowsThatSuitAResource()
        {
            var dal = new AuditFlowType();
            var type = Guid.NewGuid();
            var any = Db.FlowType(type, Guid.NewGuid(), 2060, null, 2);
            var money = Db.FlowType(type, Guid.NewGuid(), 2060, "%money%", 1);
            Db.FlowType(type, Guid.NewGuid(), 2060, "%car%", 0);

            // The string '|money|100|' matches '%money%' but not '%car%', and a null filter
            // accepts any string. The result is the money link (order 1) and then the unfiltered
            // one (order 2). The car link's lower order 0 is irrelevant once it is filtered out.
            var list = dal.GetAppropriateModelList(Db.Token, type, 2060, "|money|100|");
            Assert.Equal(new[] { money.FlowTypeId, any.FlowTypeId }, list.Select(m => m.FlowTypeId));
            Assert.Equal("%money%", list[0].Filter);
        }
    }
}
