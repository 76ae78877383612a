/*
 * Seeds row 2 of YX_Onlinepayment, fetches the admin online-payment page, and expects UTF-8 with
 * that row's values in TextBox2, TextBox3 and CheckBox1. It then posts the form back through
 * Button2 and checks that row 11 holds the posted values.
 */
using Xunit;

namespace Tests;

public class AdminTests
{
    [Fact]
    public async Task OnlinePaymentPage_ShowsRowTwo_AndButton2StoresRowEleven()
    {
        Site.Exec("update YX_Onlinepayment set YX_HankName='工商银行', YX_HankUser='商户8', YX_HankOk=1 where YX_ID=2");
        var site = new Site();
        HttpResponseMessage response = await site.Send("Admin/Matches/YX_OnlineHK.aspx");
        Assert.Equal("utf-8", response.Content.Headers.ContentType?.CharSet);
        string page = await response.Content.ReadAsStringAsync();
        Assert.Contains("value=\"工商银行\" name=\"TextBox2\"", page);
        Assert.Contains("value=\"商户8\" name=\"TextBox3\"", page);
        Assert.Matches("id=\"CheckBox1\" type=\"checkbox\" name=\"CheckBox1\" checked", page);

        string answer = await site.PostBack("Admin/Matches/YX_OnlineHK.aspx", page,
            ("TextBox1", "财付通'新"), ("TextBox5", "1900"), ("TextBox6", "密钥"), ("CheckBox2", "on"), ("Button2", "保存"));

        Assert.Contains("alert('操作成功！');location.href='YX_OnlineHK.aspx'", answer);
        // The apostrophe in the name must come back unchanged. The flag is compared as 1L because
        // Site.Scalar gives integer columns as long, as in the other tests.
        Assert.Equal("财付通'新", Site.Scalar("select YX_HankName from YX_Onlinepayment where YX_ID=11"));
        Assert.Equal("1900", Site.Scalar("select YX_HankUser from YX_Onlinepayment where YX_ID=11"));
        Assert.Equal(1L, Site.Scalar("select YX_HankOk from YX_Onlinepayment where YX_ID=11"));
    }
}
