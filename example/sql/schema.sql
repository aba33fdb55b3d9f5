-- スキーマとサンプルデータ（Shift_JIS）。起動時に毎回読み込み直す。
set client_encoding = 'SJIS';

drop view if exists v_hanyo_all;
drop table if exists m_hanyo, m_bumon, m_ope_kind, t_log, t_customer_item, m_customer;
drop sequence if exists seq_session_id, seq_cust_id;

-- 汎用コードマスタ（子コードは親コード p_han_cd の下の c_han_cd）
create table m_hanyo (
	han_kbn text not null,
	p_han_cd text not null default '',
	c_han_cd text not null,
	han_nm text not null,
	sort_key integer not null default 0,
	primary key (han_kbn, p_han_cd, c_han_cd)
);
create view v_hanyo_all as
	select han_kbn, p_han_cd || c_han_cd as han_cd, p_han_cd, c_han_cd, han_nm, sort_key from m_hanyo;

create sequence seq_session_id;

create table t_log (
	batch_no integer,
	detail text,
	log_date timestamp not null default current_timestamp
);

create table m_bumon (
	bumon_cd text primary key,
	bumon_nm text not null
);

create table m_ope_kind (
	ope_kind text primary key,
	ope_kind_nm text not null
);

insert into m_hanyo (han_kbn, p_han_cd, c_han_cd, han_nm, sort_key) values
	('KBN', '', '1', '法人', 1),
	('KBN', '', '2', '個人', 2),
	('PREF', '', '13', '東京都', 1),
	('PREF', '', '27', '大阪府', 2),
	('CITY', '13', '01', '千代田区', 1),
	('CITY', '13', '02', '中央区', 2),
	('CITY', '27', '01', '大阪市', 1),
	('ITEM', '', 'A01', 'りんご', 1),
	('ITEM', '', 'A02', 'みかん', 2),
	('ITEM', '', 'B01', 'キャベツ', 3);

insert into m_bumon (bumon_cd, bumon_nm) values ('100', '営業部'), ('200', '総務部');
insert into m_ope_kind (ope_kind, ope_kind_nm) values ('1', '登録'), ('2', '更新'), ('3', '削除');

-- サンプルプログラム：顧客と明細（日付は yyyyMMdd の文字列）
create sequence seq_cust_id start 1001;

create table m_customer (
	cust_id integer primary key,
	cust_nm text not null,
	cust_kana text,
	credit_limit integer,
	start_date text,
	kbn text,
	pref_cd text,
	dm_flg text,
	visit_date text,
	upd_user text
);

create table t_customer_item (
	cust_id integer not null references m_customer,
	line_no integer not null,
	item_cd text,
	qty integer,
	unit_price integer,
	deliv_date text,
	amount bigint,
	primary key (cust_id, line_no)
);

insert into m_customer (cust_id, cust_nm, cust_kana, credit_limit, start_date, kbn, pref_cd, dm_flg, visit_date, upd_user) values
	(1, '東京商事', 'ﾄｳｷｮｳｼｮｳｼﾞ', 1000000, '20240401', '1', '13', '1', '20240510', 'example'),
	(2, '大阪太郎', 'ｵｵｻｶﾀﾛｳ', 300000, '20240701', '2', '27', '0', '', 'example');
insert into t_customer_item (cust_id, line_no, item_cd, qty, unit_price, deliv_date, amount) values
	(1, 1, 'A01', 10, 120, '20240415', 1200),
	(1, 2, 'B01', 5, 200, '20240420', 1000);
