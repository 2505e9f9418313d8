using System;
using System.IO;
using System.Threading.Tasks;
using ADODB;
using DBCommonTools;
using Tests.Shared;
using Xunit;

public class ServiceTests : IClassFixture<ServiceFixture>
{
    [Fact]
    public void BoundValuesAreInsertedAndReadBackThroughTheRecordset()
    {
        string id = "S-1-5-21-" + Guid.NewGuid().ToString("N");
        // Values are bound to the "?" markers, so the quote in o'brien is stored as written and
        // does not break the SQL text.
        Assert.True(DBCommon.ExecuteSQL("INSERT INTO SmartFaceAccounts (UserIdentity, UserName, Domain) VALUES (?, ?, ?)", id, "o'brien", "host"));

        Recordset rs;
        Assert.True(DBCommon.GetRecordsetOfSQL(out rs, "SELECT PK, UserName FROM SmartFaceAccounts WHERE UserIdentity = ?", id));
        Assert.Equal("o'brien", rs.Fields["UserName"].Value);
        Assert.True(Convert.ToInt32(rs.Fields[0].Value) > 0);
        // Exactly one row matches the unique identity.
        rs.MoveNext();
        Assert.True(rs.EOF);
    }

    [Fact]
    public void BadSqlAnswersFailed()
    {
        Assert.False(DBCommon.ExecuteSQL("INSERT INTO NoSuchTable VALUES (1)"));
    }

    [Fact]
    public void EachExchangeClosesItsPipe()
    {
        // Counts this process's open descriptors on Linux. Five exchanges that each kept a pipe
        // open would add five.
        int before = Directory.GetFiles("/proc/self/fd").Length;
        for (int i = 0; i < 5; i++)
            Assert.True(DBCommon.ExecuteSQL("DELETE FROM SmartFaceAccounts WHERE UserIdentity = ?", "none"));
        Assert.True(Directory.GetFiles("/proc/self/fd").Length < before + 5);
    }
}

public class NoServiceTests
{
    [Fact]
    public void WithoutTheServiceSqlFailsAfterTheConnectRetries()
    {
        // There is no fixture here, so no service should answer. The task bounds the wait while
        // the connection retries run out.
        Task<bool> run = Task.Run(() => DBCommon.ExecuteSQL("DELETE FROM SmartFaceAccounts"));
        Assert.True(run.Wait(30000));
        Assert.False(run.Result);
    }
}
