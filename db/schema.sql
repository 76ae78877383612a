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
