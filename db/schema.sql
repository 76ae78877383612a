-- The site's database, as T-SQL for SQL Server; the stand-in (stubs/SqlServer) runs it on a new data file.
create table YX_WebInfo (
    YX_ID int identity(1,1) not null,
    YX_WebTitle nvarchar(100) not null,
    YX_WebUrl nvarchar(200) not null,
    YX_SkinName nvarchar(50) not null,
    yx_guaopen int not null default 1
)
GO
insert into YX_WebInfo (YX_WebTitle, YX_WebUrl, YX_SkinName, yx_guaopen) values ('易购商城', 'http://127.0.0.1:8080/', 'default', 1)
GO
create table YX_Onlinepayment (
    YX_ID int identity(1,1) not null,
    yx_userid int not null default 0,
    YX_HankName nvarchar(50) null,
    YX_HankUser nvarchar(100) null,
    YX_HankXX nvarchar(100) null,
    YX_AdiUser nvarchar(100) null,
    YX_HankOk int not null default 0,
    YX_CaiFuTongUser nvarchar(100) null,
    YX_CaiFuTongKey nvarchar(100) null,
    YX_CaiFuTongZH nvarchar(100) null
)
GO
insert into YX_Onlinepayment (YX_ID, yx_userid, YX_HankName, YX_HankUser, YX_HankXX, YX_AdiUser, YX_HankOk) values (1, 0, '支付宝', '', '', '', 0)
GO
insert into YX_Onlinepayment (YX_ID, yx_userid, YX_HankName, YX_HankUser, YX_HankXX, YX_AdiUser, YX_HankOk) values (2, 0, '网银在线', '', '', '', 0)
GO
insert into YX_Onlinepayment (YX_ID, yx_userid, YX_HankName, YX_HankUser, YX_HankXX, YX_AdiUser, YX_HankOk) values (11, 0, '财付通', '', '', '', 0)
GO
create procedure ShowSql @str varchar(500) as exec(@str)
GO
create table YX_UserInfo (
    yx_userid int identity(1,1) not null,
    yx_user nvarchar(50) not null,
    yx_usertname nvarchar(50) null,
    yx_userqq nvarchar(20) null,
    YX_Money float not null default 0,
    YX_credit int not null default 0,
    YX_bcredit int not null default 0,
    YX_user_icd nvarchar(20) null,
    yx_sfz nvarchar(30) null,
    yx_sfzpic nvarchar(200) null,
    YX_Authentication int not null default 0,
    YX_Mobel nvarchar(30) null,
    yx_useraddr nvarchar(200) null
)
GO
create table yx_bankcard (
    yx_id int identity(1,1) not null,
    yx_userid int not null,
    yx_bankname nvarchar(50) null,
    yx_cardno nvarchar(50) null,
    yx_name nvarchar(50) null
)
GO
create table YX_Product (
    yx_id int identity(1,1) not null,
    YX_Class int not null default 0,
    YX_Userid int not null,
    YX_ProductName nvarchar(50) not null,
    YX_prosxid varchar(100) null,
    YX_proskin int not null default 0,
    YX_Sm int not null default 0,
    YX_TPrice int not null default 0,
    YX_Tj int not null default 0,
    YX_Display int not null default 0,
    YX_Spic varchar(200) not null default '',
    YX_Bpic varchar(200) null,
    YX_ProCon ntext null,
    YX_ProWeight float not null default 0,
    YX_YnBs varchar(50) null,
    YX_YnNum int not null default 0,
    YX_StarNum int not null default 0,
    YX_KcNum int not null default 0,
    YX_xsnum int not null default 0,
    YX_ProPrice float not null default 0,
    YX_Veri int not null default 0,
    YX_JFNum float not null default 0,
    YX_ZT1 int not null default 0,
    YX_ZT2 int not null default 0,
    YX_ZT3 int not null default 0,
    YX_ZT4 int not null default 0,
    YX_PinPai int not null default 0,
    YX_proyxq int not null default 7,
    YX_sf int not null default 0,
    YX_cs int not null default 0,
    YX_hp int not null default 0,
    YX_yb int not null default 0,
    YX_bx int not null default 0,
    YX_jyfs int not null default 1,
    YX_yhdyf int not null default 0,
    YX_py float not null default 0,
    YX_kd float not null default 0,
    yx_EMS float not null default 0,
    YX_gmcount int not null default 1,
    YX_progmfs int not null default 0,
    YX_projjfd float not null default 0,
    YX_paimaijssj datetime null,
    YX_zt int not null default 0,
    YX_xjsj datetime null,
    YX_wgyy nvarchar(200) null,
    yx_xjzt int not null default 0,
    yx_comity varchar(50) null,
    yx_num int not null default 0,
    yx_sstart int not null default 0,
    yx_shopclassid int not null default 0,
    YX_sjsj int not null default 0,
    YX_addtime datetime not null default getdate()
)
GO
create table YX_OrderForm (
    yx_id int identity(1,1) not null,
    yx_orderformid nvarchar(50) not null,
    yx_proid int not null,
    yx_proname nvarchar(50) null,
    yx_userid int not null,
    yx_reuserid int not null,
    yx_sumprice float not null default 0,
    yx_sumcount int not null default 1,
    yx_dgoodsType int not null default 1,
    yx_dgoodsprice float not null default 0,
    yx_rgoodsuser nvarchar(50) null,
    yx_rgoodsaddr nvarchar(200) null,
    yx_rgoodscode nvarchar(20) null,
    yx_userpromoble nvarchar(50) null,
    yx_orderdate datetime not null default getdate(),
    yx_orderstart int not null default 0,
    yx_zfborderid nvarchar(50) not null default '',
    yx_zfType int not null default 0
)
GO
create table yx_postform (
    yx_id int identity(1,1) not null,
    yx_orderid nvarchar(50) not null,
    yx_fhsj datetime null,
    yx_dhsj datetime null,
    yx_ydgs varchar(100) null,
    yx_lxfs varchar(50) null
)
GO
create table yx_productclass (
    YX_ID int identity(1,1) not null,
    YX_ClassName nvarchar(50) not null,
    YX_ParentID int not null default 0,
    YX_RootID int not null default 0,
    YX_OrderID int not null default 0,
    YX_DePath int not null default 0,
    YX_ParentPath nvarchar(200) not null default '0',
    yx_paientcsid int null
)
GO
create table yx_prosx (
    yx_id int identity(1,1) not null,
    yx_classid int not null default 0,
    yx_parentid int not null default 0,
    yx_name nvarchar(50) not null,
    yx_check int not null default 0
)
GO
create table yx_pinpai (
    yx_id int identity(1,1) not null,
    yx_pinpainame nvarchar(50) not null,
    yx_classid nvarchar(200) not null default ''
)
GO
create table yx_shopclass (
    yx_id int identity(1,1) not null,
    yx_userid int not null,
    yx_classname nvarchar(50) not null
)
GO
create table yx_mark (
    yx_id int identity(1,1) not null,
    yx_userid int not null,
    yx_classid int not null,
    yx_name nvarchar(50) not null
)
GO
