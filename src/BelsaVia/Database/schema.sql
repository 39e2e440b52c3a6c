-- 公共模块的表结构，为此处代替 Oracle 的 PostgreSQL 所写。
-- DUAL：Oracle 自带的单行表，PostgreSQL 没有，以视图代替。
CREATE VIEW DUAL AS SELECT 'X'::varchar AS DUMMY;

CREATE TABLE TP_MST_SYSTEMSETTING
(
    AccountID    integer      NOT NULL,
    SettingCode  varchar(50)  NOT NULL,
    SettingValue varchar(500)
);

CREATE TABLE TP_MST_SystemDate
(
    AccountID      integer   NOT NULL,
    SystemDateType integer   NOT NULL,
    DateValue      timestamp NOT NULL
);

CREATE TABLE TP_MST_Post
(
    PostID    integer      NOT NULL PRIMARY KEY,
    AccountID integer      NOT NULL,
    PostCode  varchar(50)  NOT NULL,
    PostName  varchar(100),
    Remarks   varchar(500),
    ValueFlag integer      NOT NULL DEFAULT 1
);

CREATE TABLE TP_MST_DataDictionary
(
    DictionaryID    integer      NOT NULL PRIMARY KEY,
    AccountID       integer      NOT NULL,
    DictionaryType  varchar(50)  NOT NULL,
    DictionaryValue varchar(500),
    ValueFlag       integer      NOT NULL DEFAULT 1
);

CREATE TABLE TP_MST_BarCode
(
    AccountID integer     NOT NULL,
    BarCode   varchar(50) NOT NULL,
    LabelCode varchar(50)
);

-- 账户日期：账户系统日期时间（类型 1）的日期部分，没有时为 NULL
CREATE FUNCTION FUN_CMN_GetAccountDate(pAccountID integer) RETURNS date LANGUAGE sql AS $$
    SELECT DateValue::date FROM TP_MST_SystemDate WHERE AccountID = pAccountID AND SystemDateType = 1
$$;

-- 条形码：账户中条码或标签码等于 pCode 的条码，没有时为 NULL；pCodeType 未使用
CREATE FUNCTION FUN_CMN_GetBarCode(pCode text, pCodeType text, pAccountID integer) RETURNS varchar LANGUAGE sql AS $$
    SELECT BarCode FROM TP_MST_BarCode WHERE AccountID = pAccountID AND (BarCode = pCode OR LabelCode = pCode)
$$;

-- 数据字典：账户中该类型、该有效标志的行，按 DictionaryID 排序
CREATE FUNCTION PRO_MST_GetDataDictionary("accountID" integer, "dictionaryType" text, "valueFlag" integer)
    RETURNS SETOF TP_MST_DataDictionary LANGUAGE sql AS $$
    SELECT * FROM TP_MST_DataDictionary
    WHERE AccountID = "accountID" AND DictionaryType = "dictionaryType" AND ValueFlag = "valueFlag"
    ORDER BY DictionaryID
$$;
