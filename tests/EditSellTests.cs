/*
 * Tests the seller's product edit page against a catalog that the constructor builds for each
 * test: a two-level category tree, a colour attribute on the camera class, a brand, a shop class,
 * an online-payment row and one product. The tests load the page, post Form back through Site and
 * read the product row. xUnit makes a new instance for each test, so every test gets its own rows
 * and ids.
 */
using Xunit;

namespace Tests;

public class EditSellTests
{
    private readonly (int id, string name) _seller = Site.NewMember("卖家");
    private readonly int _root, _camera, _lens, _black, _white, _brand, _product;

    public EditSellTests()
    {
        // The root has parent 0, path "0" and depth 0. Each child gets path "0," plus the root id
        // and depth 1, and the show test expects the trail 数码>>相机 from this tree.
        _root = Class("数码", 0, "0", 0);
        _camera = Class("相机", _root, "0," + _root, 1);
        _lens = Class("镜头", _root, "0," + _root, 1);
        // The colour attribute is bound to the camera class with parent 0. Its values have class 0
        // and the attribute as parent, and the product starts on white.
        int color = Attribute(_camera, 0, "颜色");
        _black = Attribute(0, color, "黑色");
        _white = Attribute(0, color, "白色");
        Site.Exec("insert into yx_pinpai (yx_pinpainame, yx_classid) values ('佳能', @p0)", _root + "," + _camera);
        _brand = Site.LastId("yx_pinpai");
        Site.Exec("insert into yx_shopclass (yx_userid, yx_classname) values (@p0, '相机专区')", _seller.id);
        Site.Exec("insert into YX_Onlinepayment (yx_userid, YX_HankName, YX_AdiUser, YX_HankOk) values (@p0, '支付宝', 'pay@shop', 1)", _seller.id);
        // YX_prosxid stores the white value's id as text. YX_sf 20 and YX_cs 3 reappear in the
        // province and city script that the show test checks.
        Site.Exec("insert into YX_Product (YX_Userid, YX_ProductName, YX_Class, YX_ProPrice, YX_KcNum, YX_YnNum, YX_jyfs, YX_prosxid, YX_PinPai, YX_sf, YX_cs, yx_num, YX_ProCon, YX_Spic, YX_yb) values (@p0, '单反相机', @p1, 3000, 5, 5, 2, @p2, @p3, 20, 3, 2, '好相机', '', 2)",
            _seller.id, _camera, _white.ToString(), _brand);
        _product = Site.LastId("YX_Product");
    }

    private static int Class(string name, int parent, string path, int depth)
    {
        Site.Exec("insert into yx_productclass (YX_ClassName, YX_ParentID, YX_ParentPath, YX_DePath) values (@p0, @p1, @p2, @p3)", name, parent, path, depth);
        return Site.LastId("yx_productclass");
    }

    private static int Attribute(int classid, int parent, string name)
    {
        Site.Exec("insert into yx_prosx (yx_classid, yx_parentid, yx_name) values (@p0, @p1, @p2)", classid, parent, name);
        return Site.LastId("yx_prosx");
    }

    private Task<Site> SignedIn() => Site.SignedIn(_seller.name);

    private string Page => "VipUser/YX_editsell_type.aspx?yx_id=" + _product;

    /// <summary>
    /// These are the base posted fields. Tests extend them with Append or Select, which build new
    /// sequences, so this shared array stays the same for every test.
    /// </summary>
    private static readonly (string, string)[] Form =
    {
        ("sTitle", "微单相机"), ("content", "<p>新说明</p>"), ("SkinStyle", "1"), ("cNewType", "1"), ("dwNum", "8"),
        ("dwPrice_bin", "2999.5"), ("dwOpNum", "2"), ("dwValidDuration", "14"), ("prov", "11"), ("city", "5"),
        ("cInvoiceType", "1"), ("cRepairType", "1"), ("cTransportType", "2"), ("dwNormalMailPrice", "10"),
        ("dwExpressMailPrice", "15"), ("dwEMSMailPrice", "25"), ("cSendType", "4"), ("pro_sjsj", "0"), ("Button1", "保存修改"),
    };

    [Fact]
    public async Task Show_FillsTheFormWithTheProduct()
    {
        Site site = await SignedIn();
        string page = await site.Get(Page);
        Assert.Contains("value=\"单反相机\" name=\"sTitle\"", page);
        Assert.Contains("<span id=\"classroot\">数码>>相机</span>", page);
        Assert.Contains("<option selected value=" + _brand + ">佳能</option>", page);
        Assert.Contains("<option selected value=" + _white + ">白色</option>", page);
        Assert.Contains("<option  value=" + _black + ">黑色</option>", page);
        Assert.Contains("<option selected=\"selected\" value=\"2\">二手</option>", page);
        Assert.Contains("<option selected=\"selected\" value=\"2\">货到付款</option>", page);
        Assert.Contains("<option value=\"4\">支付宝交易</option>", page);
        Assert.Contains(">相机专区</option>", page);
        Assert.Contains("name=\"dwPrice_bin\"", page);
        Assert.DoesNotContain("name=\"dwPrice_auc\"", page);
        // province(20) and the 3 given to cityName are the product's YX_sf and YX_cs.
        Assert.Contains("window.onload = function(){province(20);cityName(document.form1.prov.value,3);}", page);

        // Without yx_id the page answers with the missing-product message.
        Assert.Contains("没有此商品ＩＤ", await site.Get("VipUser/YX_editsell_type.aspx"));
    }

    [Fact]
    public async Task Save_StoresThePostedValues()
    {
        Site site = await SignedIn();
        string page = await site.Get(Page);
        int shopclass = Site.LastId("yx_shopclass");
        // The attribute, brand and shop class are not in Form, so they are appended here, and the
        // product switches from white to black.
        string answer = await site.PostBack(Page, page, Form.Append(("prosx", _black.ToString())).Append(("propp", _brand.ToString())).Append(("sShopClassid", shopclass.ToString())).ToArray());
        Assert.Contains("商品已修改", answer);
        string row = (string)Site.Scalar("select YX_ProductName||'|'||YX_YnNum||'|'||YX_KcNum||'|'||YX_ProPrice||'|'||YX_proyxq||'|'||YX_sf||'|'||YX_cs||'|'||YX_yb||'|'||YX_jyfs||'|'||YX_yhdyf||'|'||YX_kd||'|'||YX_prosxid||'|'||yx_shopclassid||'|'||YX_ProCon from YX_Product where yx_id=@p0", _product);
        // Traced from Form: dwNum 8 fills both YX_YnNum and YX_KcNum, dwValidDuration 14 gives
        // YX_proyxq, prov 11 and city 5 give YX_sf and YX_cs, and cSendType 4 gives YX_jyfs.
        // dwExpressMailPrice 15 is stored as 15.0, and the content is kept HTML-encoded.
        Assert.Equal("微单相机|8|8|2999.5|14|11|5|1|4|2|15.0|" + _black + "|" + shopclass + "|&lt;p&gt;新说明&lt;/p&gt;", row);
    }

    [Fact]
    public async Task Save_RefusesACountBelowTheGroupBuy()
    {
        Site site = await SignedIn();
        string page = await site.Get(Page);
        // Only dwNum changes, to 1. After the refusal, the name and YX_YnNum must still hold their
        // constructor values.
        string answer = await site.PostBack(Page, page, Form.Select(f => f.Item1 == "dwNum" ? ("dwNum", "1") : f).ToArray());
        Assert.Contains("商品数量小于团购数量", answer);
        Assert.Equal("单反相机", Site.Scalar("select YX_ProductName from YX_Product where yx_id=@p0", _product));
        Assert.Equal(5L, Site.Scalar("select YX_YnNum from YX_Product where yx_id=@p0", _product));
    }

    [Fact]
    public async Task Save_ANewPictureReplacesTheOldOne()
    {
        string old = "YX_UpFile/Small/old" + _product + ".jpg";
        Directory.CreateDirectory(Path.Combine(Site.Root, "YX_UpFile/Small"));
        // The old picture is a real file under Site.Root, so its removal can be checked on disk.
        File.WriteAllBytes(Path.Combine(Site.Root, old), new byte[] { 1 });
        Site.Exec("update YX_Product set YX_Spic=@p0 where yx_id=@p1", old, _product);
        Site site = await SignedIn();
        string page = await site.Get(Page);
        Assert.Contains("name=\"hidpic\" value=\"" + old + "\"", page);

        await site.PostFile(Page, page, "photo", "new.gif", new byte[] { 0x47, 0x49, 0x46 }, Form);
        string pic = (string)Site.Scalar("select YX_Spic from YX_Product where yx_id=@p0", _product);
        Assert.StartsWith("YX_UpFile/Small/", pic);
        Assert.NotEqual(old, pic);
        Assert.True(File.Exists(Path.Combine(Site.Root, pic)));
        Assert.False(File.Exists(Path.Combine(Site.Root, old)));

        // Two more uploads check what is kept: a hidpic that names a file other than the stored
        // picture, and a stored picture that lies under YX_UpFile/Usercard rather than
        // YX_UpFile/Small.
        string others = "YX_UpFile/Small/others" + _product + ".jpg", card = "YX_UpFile/Usercard/card" + _product + ".jpg";
        Directory.CreateDirectory(Path.Combine(Site.Root, "YX_UpFile/Usercard"));
        File.WriteAllBytes(Path.Combine(Site.Root, others), new byte[] { 1 });
        File.WriteAllBytes(Path.Combine(Site.Root, card), new byte[] { 1 });
        await site.PostFile(Page, page, "photo", "new.gif", new byte[] { 0x47, 0x49, 0x46 }, Form.Append(("hidpic", others)).ToArray());
        Assert.True(File.Exists(Path.Combine(Site.Root, others)));
        Site.Exec("update YX_Product set YX_Spic=@p0 where yx_id=@p1", card, _product);
        await site.PostFile(Page, page, "photo", "new.gif", new byte[] { 0x47, 0x49, 0x46 }, Form.Append(("hidpic", card)).ToArray());
        Assert.True(File.Exists(Path.Combine(Site.Root, card)));
    }

    [Fact]
    public async Task ChangeCategory_PicksAChildClass_AndSavesIt()
    {
        Site site = await SignedIn();
        string edit = await site.Get(Page);
        string link = "VipUser/YX_editsell_type.aspx?action=type&yx_id=" + _product + "&YX_classID=" + _camera + "&cSellType=0";
        // link[8..] drops the leading VipUser/, and & appears as &amp; inside the page's markup.
        Assert.Contains(link[8..].Replace("&", "&amp;"), edit);

        // The same link is refused when the second Get argument names another host, and served
        // when it names the site's own edit page.
        Assert.Contains("禁止从外部提交数据", await site.Get(link, "http://elsewhere.example/"));
        string choose = await site.Get(link, Site.Url + Page);
        Assert.Contains("<option value=" + _root + ">&nbsp;数码</option>", choose);
        // The class-list handler returns one "id,name" line per child of the root, each ending in
        // \n, with camera before lens.
        Assert.Equal(_camera + ",相机\n" + _lens + ",镜头\n", await site.Get("VipUser/YX_classlist.ashx?id=" + _root));

        string form = await site.PostBack(link, choose, ("classroot", _root.ToString()), ("DropDownList2", _lens.ToString()), ("nextID", "下一步"));
        Assert.Contains("<span id=\"classroot\">数码>>镜头</span>", form);
        // The colour attribute is bound to the camera class only, so after the move to lens no
        // prosx list is expected.
        Assert.DoesNotContain("name=prosx", form);
        await site.PostBack(link, form, Form);
        Assert.Equal((long)_lens, Site.Scalar("select YX_Class from YX_Product where yx_id=@p0", _product));
    }
}
