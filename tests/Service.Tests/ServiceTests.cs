using System;
using ADODB;
using DBCommonTools;
using Tests.Shared;
using Xunit;

public class ServiceTests : IClassFixture<ServiceFixture>
{
    static string NewIdentity()
    {
        return "S-1-5-21-" + Guid.NewGuid().ToString("N");
    }

    [Fact]
    public void InsertedRowReadsBackThroughRecordset()
    {
        string id = NewIdentity();
        Assert.True(DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES ('" + id + "', 'alice', 'host')"));

        Recordset rs;
        Assert.True(DBCommon.GetRecordsetOfSQL(out rs, "SELECT PK, UserName FROM SmartFaceAccounts WHERE UserIdentity = '" + id + "'"));
        Assert.Equal(1, rs.RecordCount);
        Assert.Equal("alice", rs.Fields["UserName"].Value);
        Assert.True(Convert.ToInt32(rs.Fields[0].Value) > 0);
        rs.MoveNext();
        Assert.True(rs.EOF);
    }

    [Fact]
    public void BadSqlAnswersFailed()
    {
        Assert.False(DBCommon.ExecuteSQL("INSERT INTO NoSuchTable VALUES (1)"));
    }

    [Fact]
    public void ValuesAreBoundToMarks()
    {
        string id = NewIdentity();
        Assert.True(DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES (?, ?, ?)", id, "o'brien", "host"));

        Recordset rs;
        Assert.True(DBCommon.GetRecordsetOfSQL(out rs, "SELECT UserName FROM SmartFaceAccounts WHERE UserIdentity = ?", id));
        Assert.Equal("o'brien", rs.Fields["UserName"].Value);
    }

    [Fact]
    public void GroupOrderListFollowsAccountOrder()
    {
        string first = NewIdentity(), second = NewIdentity();
        DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES (?, 'a', 'host')", first);
        DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES (?, 'b', 'host')", second);
        Assert.True(DBCommon.ExecuteCommand("<<CHECK_SERVICE_GROUP_ORDER_LIST>>"));

        Assert.Equal(Column("SELECT PK FROM SmartFaceAccounts ORDER BY PK"), Column("SELECT AccountsPK FROM ServiceGroupOrderList ORDER BY OrderNo"));
        Assert.StartsWith("1,2,", Column("SELECT OrderNo FROM ServiceGroupOrderList ORDER BY OrderNo"));
    }

    static string Column(string sql)
    {
        Recordset rs;
        Assert.True(DBCommon.GetRecordsetOfSQL(out rs, sql));
        string values = "";
        for (; !rs.EOF; rs.MoveNext())
            values += rs.Fields[0].Value + ",";
        return values;
    }
}
