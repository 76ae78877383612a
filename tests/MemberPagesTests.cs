/*
 * Tests three member pages: the mark list in UserDetail.aspx, identity verification in
 * Vipuseryz.aspx, and the list of products taken down for violations. Each test instance has its
 * own member from NewMember. Helpers insert rows straight into the database and the tests drive
 * the pages through a signed-in Site. Ownership checks read the rows back afterwards to show that
 * another member's data stayed unchanged.
 */
using Xunit;

namespace Tests;

public class MemberPagesTests
{
    private readonly (int id, string name) _member = Site.NewMember("赵六");

    private Task<Site> SignedIn() => Site.SignedIn(_member.name);

    /// <summary>
    /// Each call inserts its own 手机 class with only a name and ties the mark to it through
    /// max(YX_ID), which is the class just inserted. The mark's id comes back from Site.LastId.
    /// </summary>
    private static int Mark(int userid, string name)
    {
        Site.Exec("insert into yx_productclass (YX_ClassName) values ('手机')");
        Site.Exec("insert into yx_mark (yx_userid, yx_classid, yx_name) values (@p0, (select max(YX_ID) from yx_productclass), @p1)", userid, name);
        return Site.LastId("yx_mark");
    }

    [Fact]
    public async Task UserDetail_ListsTheMembersMarks_EditsAndDeletes()
    {
        int mine = Mark(_member.id, "华为");
        int gone = Mark(_member.id, "小米");
        // This mark belongs to a second member and is used to check that the list, edit and delete
        // do not reach it.
        int others = Mark(Site.NewMember().id, "别人的");
        Site site = await SignedIn();

        string list = await site.Get("VipUser/UserDetail.aspx");
        Assert.Contains("<td>手机</td><td>华为</td>", list);
        Assert.Contains("UserDetail.aspx?Flag=Del&amp;YX_ID=" + gone, list);
        Assert.DoesNotContain("别人的", list);

        string edit = await site.Get("VipUser/UserDetail.aspx?Flag=edit&YX_ID=" + mine);
        Assert.Contains("value=\"华为\" name=\"TextBox1\"", edit);
        string answer = await site.PostBack("VipUser/UserDetail.aspx?Flag=edit&YX_ID=" + mine, edit, ("TextBox1", "荣耀"), ("Button1", "修改"));
        Assert.Contains("操作成功", answer);
        Assert.Equal("荣耀", Site.Scalar("select yx_name from yx_mark where yx_id=@p0", mine));

        // The delete is a plain GET, and the page it returns must no longer list 小米.
        Assert.DoesNotContain("小米", await site.Get("VipUser/UserDetail.aspx?Flag=Del&YX_ID=" + gone));
        Assert.Equal(0L, Site.Scalar("select count(*) from yx_mark where yx_id=@p0", gone));

        // Edit and delete are tried on the other member's mark, and its name must be left as it
        // was.
        string foreign = await site.Get("VipUser/UserDetail.aspx?Flag=edit&YX_ID=" + others);
        Assert.DoesNotContain("别人的", foreign);
        await site.PostBack("VipUser/UserDetail.aspx?Flag=edit&YX_ID=" + others, foreign, ("TextBox1", "荣耀"), ("Button1", "修改"));
        await site.Get("VipUser/UserDetail.aspx?Flag=Del&YX_ID=" + others);
        Assert.Equal("别人的", Site.Scalar("select yx_name from yx_mark where yx_id=@p0", others));
    }

    [Fact]
    public async Task Vipuseryz_StoresTheVerificationAndThePicture()
    {
        Site site = await SignedIn();
        string form = await site.Get("VipUser/Vipuseryz.aspx");
        Assert.Contains("value=\"赵六\" name=\"sName\"", form);

        // The card number carries the member id, so it differs for each member.
        string card = "1101" + _member.id;
        string answer = await site.PostFile("VipUser/Vipuseryz.aspx", form, "photo", "card.jpg", new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 },
            ("sName", "赵六六"), ("cIdentitycardType", "护照"), ("sIdentityCardNum", card), ("Telephone", "010-1234"), ("Address", "上海路2号"), ("Button1", "提交认证"));
        Assert.Contains("认证信息已提交", answer);

        var row = (string)Site.Scalar("select yx_userTname||'|'||YX_user_icd||'|'||yx_sfz||'|'||YX_Mobel||'|'||yx_useraddr||'|'||YX_Authentication from yx_userinfo where yx_userid=@p0", _member.id);
        // Telephone lands in YX_Mobel, and the submission sets YX_Authentication to 2.
        Assert.Equal("赵六六|护照|" + card + "|010-1234|上海路2号|2", row);
        string pic = (string)Site.Scalar("select yx_sfzpic from yx_userinfo where yx_userid=@p0", _member.id);
        Assert.StartsWith("YX_UpFile/Usercard/", pic);
        Assert.True(File.Exists(Path.Combine(Site.Root, pic)));
    }

    [Fact]
    public async Task Vipuseryz_RefusesStrangers_TakenCards_AndVerifiedMembers()
    {
        // A Site that never signed in is told to log in first.
        Assert.Contains("alert('请先登录')", await new Site().Get("VipUser/Vipuseryz.aspx"));

        var other = Site.NewMember();
        Site.Exec("update yx_userinfo set yx_sfz='taken" + other.id + "' where yx_userid=@p0", other.id);
        Site site = await SignedIn();
        // ifnull keeps the concatenation from becoming NULL when the member has no card yet,
        // because || with NULL gives NULL in SQL.
        const string state = "select ifnull(yx_sfz,'')||'|'||YX_Authentication from yx_userinfo where yx_userid=@p0";
        object before = Site.Scalar(state, _member.id);
        string form = await site.Get("VipUser/Vipuseryz.aspx");
        (string, string)[] fields = { ("sName", "赵六"), ("cIdentitycardType", "身份证"),
            ("sIdentityCardNum", "taken" + other.id), ("Telephone", "1"), ("Address", "2"), ("Button1", "提交认证") };
        // The other member already holds this card, so the submission is refused and this member's
        // card and status stay as they were.
        Assert.Contains("此身份证已被使用", await site.PostBack("VipUser/Vipuseryz.aspx", form, fields));
        Assert.Equal(before, Site.Scalar(state, _member.id));

        string answer = await site.PostFile("VipUser/Vipuseryz.aspx", form, "photo", "card.exe", new byte[] { 1 }, ("sName", "赵六"),
            ("cIdentitycardType", "身份证"), ("sIdentityCardNum", "x" + _member.id), ("Telephone", "1"), ("Address", "2"), ("Button1", "提交认证"));
        Assert.Contains("只能上传jpeg|jpg|bmp|gif格式的图片", answer);
        Assert.Equal(0L, Site.Scalar("select count(*) from yx_userinfo where yx_sfz=@p0", "x" + _member.id));

        Site.Exec("update yx_userinfo set YX_Authentication=1 where yx_userid=@p0", _member.id);
        Assert.Contains("你已经是认证会员", await site.Get("VipUser/Vipuseryz.aspx"));
        // Index 2 is sIdentityCardNum. A free number shows that the refusal comes from the
        // verified status, not from the card.
        fields[2] = ("sIdentityCardNum", "free" + _member.id);
        Assert.Contains("你已经是认证会员", await site.PostBack("VipUser/Vipuseryz.aspx", form, fields));
        Assert.Equal(1L, Site.Scalar("select YX_Authentication from yx_userinfo where yx_userid=@p0", _member.id));
    }

    /// <summary>
    /// Counts every violation row inserted in the run. Because it is static, it survives xUnit's
    /// new instance per test, so each row's YX_addtime is one minute later than any row before it.
    /// </summary>
    private static int _added;

    /// <summary>Products taken down for a violation, each added after the one before.</summary>
    private static int[] Violations(int userid, int count, string name)
    {
        for (int i = 0; i < count; i++)
            Site.Exec("insert into YX_Product (YX_Userid, YX_ProductName, YX_ProPrice, YX_zt, YX_wgyy, YX_addtime) values (@p0, @p1, 10, 2, '假货', @p2)",
                userid, name + i, new DateTime(2026, 1, 1).AddMinutes(++_added).ToString("yyyy-MM-dd HH:mm:ss.fff"));
        // Ids are looked up by name, so names must not repeat in YX_Product, which is why the
        // later tests add the member id to theirs.
        return Enumerable.Range(0, count).Select(i => Convert.ToInt32(Site.Scalar("select yx_id from YX_Product where YX_ProductName=@p0", name + i))).ToArray();
    }

    [Fact]
    public async Task Violations_ArePaged_AndNarrowedByTitle()
    {
        Violations(_member.id, 12, "违规鞋");
        Violations(_member.id, 1, "违规帽");
        Site site = await SignedIn();

        string first = await site.Get("VipUser/violation_commodity.aspx");
        // 共13条 is the pager's record count: 12 shoes and 1 hat. The first page starts with the
        // newest rows, the hat and 违规鞋11.
        Assert.Contains("共13条", first);
        Assert.Contains("违规帽0", first);
        Assert.Contains("违规鞋11", first);
        Assert.DoesNotContain("违规鞋0<", first);

        // These two fields make ASP.NET call WebPager1's RaisePostBackEvent with "2". That value
        // lies within 1..PageCount, so PageChanged is raised.
        string second = await site.PostBack("VipUser/violation_commodity.aspx", first, ("__EVENTTARGET", "WebPager1"), ("__EVENTARGUMENT", "2"));
        // 第2/2页 is CurrentPageIndex/PageCount from the pager, so 13 rows make exactly two pages,
        // and the oldest row, 违规鞋0, moves to the second one.
        Assert.Contains("第2/2页", second);
        Assert.Contains("违规鞋0<", second);
        Assert.DoesNotContain("违规鞋11", second);

        string found = await site.Get("VipUser/violation_commodity.aspx?sTitle=" + Uri.EscapeDataString("违规帽"));
        Assert.Contains("共1条", found);
    }

    [Fact]
    public async Task Violations_DeleteOnlyTheMembersOwn_AndButton2PutsBackOnSale()
    {
        int[] mine = Violations(_member.id, 3, "违规包" + _member.id + "_");
        int[] theirs = Violations(Site.NewMember().id, 1, "他人包" + _member.id + "_");
        Site site = await SignedIn();

        // The list mixes the member's own product with another member's, and only the member's own
        // product is deleted.
        await site.Get("VipUser/violation_commodity.aspx?del=del&submitdel=" + Uri.EscapeDataString("删除") + "&YX_CH=" + mine[0] + "," + theirs[0]);
        Assert.Equal(0L, Site.Scalar("select count(*) from YX_Product where yx_id=@p0", mine[0]));
        Assert.Equal(1L, Site.Scalar("select count(*) from YX_Product where yx_id=@p0", theirs[0]));

        string page = await site.Get("VipUser/violation_commodity.aspx");
        // Button2 acts only on the checked id: YX_zt goes from 2 to 0 for it and stays 2 for
        // mine[2].
        await site.PostBack("VipUser/violation_commodity.aspx", page, ("YX_CH", mine[1].ToString()), ("Button2", "重新上架"));
        Assert.Equal(0L, Site.Scalar("select YX_zt from YX_Product where yx_id=@p0", mine[1]));
        Assert.Equal(2L, Site.Scalar("select YX_zt from YX_Product where yx_id=@p0", mine[2]));
    }

    [Fact]
    public async Task Violations_WantCheckedNumericIds()
    {
        Site site = await SignedIn();
        string delete = "VipUser/violation_commodity.aspx?del=del&submitdel=" + Uri.EscapeDataString("删除");
        Assert.Contains("请选择要删除的商品", await site.Get(delete));
        int[] mine = Violations(_member.id, 1, "违规表" + _member.id + "_");
        // One non-numeric entry rejects the whole list, so the numeric id in it is not deleted
        // either.
        Assert.Contains("参数错误", await site.Get(delete + "&YX_CH=" + mine[0] + ",x"));
        Assert.Equal(1L, Site.Scalar("select count(*) from YX_Product where yx_id=@p0", mine[0]));
        string page = await site.Get("VipUser/violation_commodity.aspx");
        Assert.Contains("请选择要操作的商品", await site.PostBack("VipUser/violation_commodity.aspx", page, ("Button2", "重新上架")));
        // A YX_CH value that is not a list of numbers is refused the same way on the put-back
        // path.
        Assert.Contains("参数错误", await site.PostBack("VipUser/violation_commodity.aspx", page, ("YX_CH", "1) or (1=1"), ("Button2", "重新上架")));
    }
}
