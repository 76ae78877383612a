/*
 * Walks the order page Pay_state_info.aspx through its states. Each test makes an order in a
 * chosen yx_orderstart, drives the page as buyer, seller or stranger through the falg, action and
 * usertype query values, and reads state, balance, stock and credits back. As the tests move them,
 * orders go from 0 to 1 when shown, then 2 when paid, 3 when shipped, 4 when confirmed, 5 when
 * finished and 6 when closed.
 */
using Xunit;

namespace Tests;

public class PayStateInfoTests
{
    private readonly (int id, string name) _seller = Site.NewMember("卖家");
    /// <summary>
    /// The buyer starts with 500, so paying a 200 order leaves 300.
    /// </summary>
    private readonly (int id, string name) _buyer = Site.NewMember("买家", money: 500);
    private readonly int _product;

    public PayStateInfoTests()
    {
        // The product has price 100, stock 10 and 2 sold, and the close test returns those 2 to
        // stock.
        Site.Exec("insert into YX_Product (YX_Userid, YX_ProductName, YX_ProPrice, YX_KcNum, YX_xsnum, YX_jyfs) values (@p0, '红茶', 100, 10, 2, 1)", _seller.id);
        _product = Site.LastId("YX_Product");
        Site.Exec("insert into yx_bankcard (yx_userid, yx_bankname, yx_cardno, yx_name) values (@p0, '工商银行', '6222001', '王卖')", _seller.id);
    }

    /// <summary>
    /// yx_userid holds the seller and yx_reuserid the buyer. Every order has 2 items for 200 and
    /// the same order number, 'DD' plus the product id. Tests therefore identify orders by yx_id,
    /// which Url passes as orderid.
    /// </summary>
    private int NewOrder(int state)
    {
        Site.Exec("insert into YX_OrderForm (yx_orderformid, yx_proid, yx_proname, yx_userid, yx_reuserid, yx_sumprice, yx_sumcount, yx_rgoodsuser, yx_rgoodsaddr, yx_orderstart) values ('DD' || @p0, @p0, '红茶', @p1, @p2, 200, 2, '李收', '北京路1号', @p3)",
            _product, _seller.id, _buyer.id, state);
        return Site.LastId("YX_OrderForm");
    }

    private static long State(int order) => (long)Site.Scalar("select yx_orderstart from YX_OrderForm where yx_id=@p0", order);

    private static Task<Site> As((int id, string name) member) => Site.SignedIn(member.name);

    private string Url(int order, string rest = "") => "VipUser/Pay_state_info.aspx?orderid=" + order + "&YX_proID=" + _product + rest;

    [Fact]
    public async Task Show_GivesTheOrderToItsBuyer_AndMovesStateZeroToOne()
    {
        int order = NewOrder(0);
        Site.Exec("update yx_userinfo set yx_userqq='2876543210' where yx_userid=@p0", _seller.id);
        string page = await (await As(_buyer)).Get(Url(order));
        Assert.Contains("红茶", page);
        Assert.Contains("DD" + _product, page);
        Assert.Contains("款到发货", page);
        Assert.Contains("6222001", page);
        // The seller's yx_userqq value follows the name in brackets.
        Assert.Contains(_seller.name + "(2876543210)", page);
        Assert.Contains("李收&nbsp;&nbsp;北京路1号", page);
        // An unpaid order offers the pay-outside link.
        Assert.Contains("falg=otherpay", page);
        Assert.Equal(1, State(order));
    }

    [Fact]
    public async Task Show_WithoutTheLoginCookie_AsksToSignIn()
    {
        string page = await new Site().Get(Url(NewOrder(1)));
        Assert.Contains("alert('请先登录')", page);
    }

    [Fact]
    public async Task OfficialGuarantee_TakesTheTotalFromTheBuyer()
    {
        int order = NewOrder(1);
        string page = await (await As(_buyer)).Get(Url(order, "&falg=update"));
        Assert.Contains("通过官方担保支付成功", page);
        // 500 minus the 200 total gives 300. YX_Money comes back as a double, hence 300.0.
        Assert.Equal(300.0, Site.Scalar("select YX_Money from YX_UserInfo where yx_userid=@p0", _buyer.id));
        Assert.Equal(2, State(order));

        // Paying again from state 3 is refused and takes nothing more.
        Site.Exec("update YX_OrderForm set yx_orderstart=3 where yx_id=@p0", order);
        Assert.Contains("当前状态不能进行此操作", await (await As(_buyer)).Get(Url(order, "&falg=update")));
        Assert.Equal(300.0, Site.Scalar("select YX_Money from YX_UserInfo where yx_userid=@p0", _buyer.id));
        Assert.Equal(3, State(order));
    }

    [Fact]
    public async Task OfficialGuarantee_RefusesASmallBalance_AndAnotherMember()
    {
        int order = NewOrder(1);
        Site.Exec("update YX_UserInfo set YX_Money=50 where yx_userid=@p0", _buyer.id);
        Assert.Contains("帐户余额不足", await (await As(_buyer)).Get(Url(order, "&falg=update")));
        // Signed in as the seller, the same request is refused as paying oneself.
        Assert.Contains("自己不能向自己支付", await (await As(_seller)).Get(Url(order, "&falg=update")));
        Assert.Equal(50.0, Site.Scalar("select YX_Money from YX_UserInfo where yx_userid=@p0", _buyer.id));
        Assert.Equal(1, State(order));
    }

    [Fact]
    public async Task PayOutsideTheSite_MovesToStateTwo()
    {
        int order = NewOrder(1);
        Assert.Contains("非在线支付", await (await As(_buyer)).Get(Url(order, "&falg=otherpay")));
        Assert.Equal(2, State(order));
    }

    [Fact]
    public async Task SellerShips_StoresTheDelivery_WhichTheBuyerThenSees()
    {
        int order = NewOrder(2);
        Site seller = await As(_seller);
        // usertype=1 gives the seller view, with the shipping form and its date picker.
        string form = await seller.Get(Url(order, "&usertype=1"));
        Assert.Contains("name=\"ydfrm\"", form);
        Assert.Contains("setday(this)", form);
        Assert.Contains("你不是卖家无权改变状态", await (await As(_buyer)).Get(Url(order, "&falg=send")));
        Assert.Equal(2, State(order));

        // The carrier name holds double quotes. It is stored as typed and shown HTML-encoded in
        // the buyer's value attribute.
        string answer = await seller.Post(Url(order, "&falg=send&usertype=1"),
            new Dictionary<string, string> { ["fhsj"] = "2026-12-01", ["dhsj"] = "2026-12-05", ["ydgs"] = "顺丰\"速运\"", ["lxfs"] = "13800000000" });
        Assert.Contains("发货成功", answer);
        Assert.Equal(3, State(order));
        // yx_postform keys the delivery by the order's yx_id as text, and only the start of dhsj
        // is compared.
        Assert.Equal("顺丰\"速运\"", Site.Scalar("select yx_ydgs from yx_postform where yx_orderid=@p0", order.ToString()));
        Assert.StartsWith("2026-12-05", (string)Site.Scalar("select yx_dhsj from yx_postform where yx_orderid=@p0", order.ToString()));

        string buyerPage = await (await As(_buyer)).Get(Url(order));
        Assert.Contains("value=\"顺丰&quot;速运&quot;\"", buyerPage);
        Assert.Contains("value=\"13800000000\"", buyerPage);
        Assert.Contains("falg=rel", buyerPage);
    }

    [Fact]
    public async Task BuyerConfirms_MovesToStateFour()
    {
        int order = NewOrder(3);
        Assert.Contains("确认成功", await (await As(_buyer)).Get(Url(order, "&falg=rel")));
        Assert.Equal(4, State(order));
    }

    [Fact]
    public async Task Finish_RaisesBothCredits()
    {
        int order = NewOrder(4);
        Site buyer = await As(_buyer);
        Assert.Contains("此笔交易已成功完成", await buyer.Get(Url(order, "&falg=end")));
        // A second finish is refused, so each credit rises by exactly one.
        Assert.Contains("当前状态不能进行此操作", await buyer.Get(Url(order, "&falg=end")));
        Assert.Equal(5, State(order));
        Assert.Equal(1L, Site.Scalar("select YX_credit from YX_UserInfo where yx_userid=@p0", _seller.id));
        Assert.Equal(1L, Site.Scalar("select YX_bcredit from YX_UserInfo where yx_userid=@p0", _buyer.id));
    }

    [Fact]
    public async Task Close_ReturnsTheStock()
    {
        int order = NewOrder(1);
        string page = await (await As(_seller)).Get(Url(order, "&action=close&usertype=1"));
        Assert.Contains("此笔交易已关闭", page);
        Assert.Equal(6, State(order));
        // 10 plus the order's 2 makes 12 in stock, and 2 minus 2 leaves 0 sold.
        Assert.Equal(12L, Site.Scalar("select YX_KcNum from YX_Product where yx_id=@p0", _product));
        Assert.Equal(0L, Site.Scalar("select YX_xsnum from YX_Product where yx_id=@p0", _product));

        // A second close must leave the stock at 12.
        await (await As(_seller)).Get(Url(order, "&action=close&usertype=1"));
        Assert.Equal(12L, Site.Scalar("select YX_KcNum from YX_Product where yx_id=@p0", _product));
    }

    [Fact]
    public async Task Strangers_NeitherSeeNorChangeAnOrder()
    {
        Site stranger = await As(Site.NewMember("路人"));
        int unpaid = NewOrder(1), paid = NewOrder(2), confirmed = NewOrder(4);
        // A member who is neither buyer nor seller gets only 参数错误, without the bank card or the
        // receiver.
        string page = await stranger.Get(Url(unpaid));
        Assert.Contains("参数错误", page);
        Assert.DoesNotContain("6222001", page);
        Assert.DoesNotContain("李收", page);

        // Close, ship and finish by the stranger must leave state, stock, delivery rows and credit
        // unchanged.
        await stranger.Get(Url(unpaid, "&action=close"));
        Assert.Equal(1, State(unpaid));
        Assert.Equal(10L, Site.Scalar("select YX_KcNum from YX_Product where yx_id=@p0", _product));
        await stranger.Post(Url(paid, "&falg=send"),
            new Dictionary<string, string> { ["fhsj"] = "2026-12-01", ["dhsj"] = "2026-12-05", ["ydgs"] = "圆通", ["lxfs"] = "1" });
        Assert.Equal(0L, Site.Scalar("select count(*) from yx_postform where yx_orderid=@p0", paid.ToString()));
        await stranger.Get(Url(confirmed, "&falg=end"));
        Assert.Equal(4, State(confirmed));
        Assert.Equal(0L, Site.Scalar("select YX_credit from YX_UserInfo where yx_userid=@p0", _seller.id));
    }

    [Fact]
    public async Task OnlinePaymentButtons_FollowTheSellersSettings()
    {
        Site.Exec("insert into YX_Onlinepayment (yx_userid, YX_HankName, YX_CaiFuTongZH, YX_HankOk) values (@p0, '财付通', 'cft', 1)", _seller.id);
        // YX_jyfs 6, together with the seller's online-payment row, is expected to show a payment
        // link for the order.
        Site.Exec("update YX_Product set YX_jyfs=6 where yx_id=@p0", _product);
        int order = NewOrder(1);
        // A second order is made if the ids coincide, so the link check can tell the order id from
        // the product id.
        if (order == _product) order = NewOrder(1);
        // The space after the id keeps, for example, id=1 from matching id=12.
        Assert.Contains("tenpay_med/md5_pay.aspx?type=1&id=" + order + " ", await (await As(_buyer)).Get(Url(order)));

        Site.Exec("update YX_Product set YX_jyfs=5 where yx_id=@p0", _product);
        int paid = NewOrder(2);
        string page = await (await As(_seller)).Get(Url(paid, "&usertype=1"));
        // With YX_jyfs 5, the seller of a paid order gets a plain send link and no advice to use
        // the official guarantee.
        Assert.Contains("href=?falg=send&orderid=" + paid + ">", page);
        Assert.DoesNotContain("推荐您使用官方担保", page);
    }
}
