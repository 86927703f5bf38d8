/*
 * Writes an UpdateConfig.xml to a temp file and reads it with Configs. It then overwrites the file
 * with a sparse, partly unreadable version and reads it again. The test checks the parsed email
 * settings, address lists and boolean params, and the defaults used when values are missing or
 * invalid.
 */
using CATSUpdater;

namespace WCATS.Tests.Updater;

public class ConfigsTests
{
    [Fact]
    public void ConfigsReadsTheEmailReportAndTheParamsOfUpdateConfigXml()
    {
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_UpdateConfig.xml");
        File.WriteAllText(file, """
            <configuration>
              <email host="127.0.0.1" port="2525" from="updater@example.com" username="updater" password="pw" displayname="Updater">
                <to addr="ops@example.com"/><to addr="desk@example.com"/>
                <cc addr="lead@example.com"/>
              </email>
              <config>
                <param name="autoconfirm" value="TRUE"/>
                <param name="keepcache" value="false"/>
              </config>
            </configuration>
            """);
        var configs = new Configs(file);
        // The first Configs is asserted only after the file is rewritten and deleted, so its
        // constructor must already have read every value.
        File.WriteAllText(file, """<configuration><email host="h" port="x"/><config><param name="autoconfirm" value="yes"/></config></configuration>""");
        var fallback = new Configs(file);
        File.Delete(file);

        Assert.Equal(("127.0.0.1", 2525, "updater@example.com", "updater", "pw", "Updater"),
            (configs.EmailHost, configs.EmailPort, configs.EmailFrom, configs.EmailUserName, configs.EmailPassword, configs.EmailDisplayName));
        Assert.Equal(["ops@example.com", "desk@example.com"], configs.EmailToAddressList);
        Assert.Equal(["lead@example.com"], configs.EmailCCAddressList);
        // "TRUE" reads as true, so the match ignores case; in the fallback, port "x" gives 25,
        // "yes" is not true, and a missing keepcache defaults to true.
        Assert.True(configs.AutoConfirm);
        Assert.False(configs.KeepCache);

        Assert.Equal(25, fallback.EmailPort);
        Assert.Empty(fallback.EmailToAddressList);
        Assert.False(fallback.AutoConfirm);
        Assert.True(fallback.KeepCache);
    }
}
